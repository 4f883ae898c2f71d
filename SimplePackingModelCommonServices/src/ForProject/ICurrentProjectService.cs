/*
 * Holds the current Project, which can be set directly or loaded asynchronously from a stream.
 */
using Common;

using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.ForProject
{
    public interface ICurrentProjectService
    {
        Project Project { get; set; }

        Task LoadProjectAsync(Stream stream, CancellationToken cancelationToken);
    }
}
