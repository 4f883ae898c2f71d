/*
 * Contract for turning DataPackageFile items into one archive byte array and back; reading reports
 * undecodable input as a failed Result.
 */
using FluentResults;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.DataPackage
{
    public interface IDataPackageService
    {
        Task<byte[]> CreateDataPackageAsync(
            IReadOnlyCollection<DataPackageFile> data,
            CancellationToken ct);

        Task<Result<IReadOnlyCollection<DataPackageFile>>> ReadDataPackageAsync(
            byte[] data,
            CancellationToken ct);
    }
}
