/*
 * Contract for saving and loading named byte arrays; ConfigFileProvider returns a failed Result
 * for a missing file.
 */
using FluentResults;

using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.Config
{
    public interface IConfigFileProvider
    {
        Task SaveConfigAsync(string fileName, byte[] data, CancellationToken ct);
        Task<Result<byte[]>> LoadConfigAsync(string fileName, CancellationToken ct);
    }
}
