/*
 * Contract for building a package byte array from a Project, in a full variant and a demo variant,
 * either of which can fail.
 */
using Common;

using FluentResults;

using SimplePacking.Model.Common.Services.DataPackage;
using SimplePacking.Model.Services.License;

using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.DataPackage
{
    public interface ISpbCreator
    {
        Task<Result<byte[]>> CreateSbpAsync(Project project, CancellationToken ct);
        Task<Result<byte[]>> CreateSbpDemoAsync(Project project, CancellationToken ct);
    }
}
