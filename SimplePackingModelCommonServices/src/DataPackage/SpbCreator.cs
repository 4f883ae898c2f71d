/*
 * Builds a zip package from a Project by serializing the project to "project.xml" at the archive
 * root. The full variant adds "sign.json", which the license service produces by signing those
 * exact project bytes. It also adds a .dat file that holds the license expiry date as Base64 text.
 * Any license failure stops the build and returns those errors. The demo variant packs only the
 * project file and calls no license methods.
 */
using Common;

using FluentResults;

using SimplePacking.Model.Common.Services.DataPackage;
using SimplePacking.Model.Services.License;

using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.DataPackage
{
    internal class SpbCreator : ISpbCreator
    {
        private readonly IDataPackageService _dataPackageService;
        private readonly ILicenseService _licenseService;

        public SpbCreator(
            IDataPackageService dataPackageService,
            ILicenseService licenseService)
        {
            _dataPackageService = dataPackageService;
            _licenseService = licenseService;
        }

        public async Task<Result<byte[]>> CreateSbpAsync(Project project, CancellationToken ct)
        {
            // Project bytes are built first because the signature is computed over them.
            var projectDataFile = await CreateProjectDateFileAsync(project);

            var projectSignDataFileRes = await CreateSignDateFileAsync(projectDataFile, ct);
            if (projectSignDataFileRes.IsFailed)
                return Result.Fail(projectSignDataFileRes.Errors);

            var subscriptionEndDataFile = await CreateSubscriptionEndDateFileAsync(ct);
            if (subscriptionEndDataFile.IsFailed)
                return Result.Fail(subscriptionEndDataFile.Errors);

            var files = new[] {
                projectDataFile,
                projectSignDataFileRes.Value,
                subscriptionEndDataFile.Value,
            };

            // The returned byte[] converts implicitly to a successful Result.
            return await _dataPackageService.CreateDataPackageAsync(
               files,
               ct);
        }
        public async Task<Result<byte[]>> CreateSbpDemoAsync(Project project, CancellationToken ct)
        {
            var projectDataFile = await CreateProjectDateFileAsync(project);

            var files = new[] {
                projectDataFile,
            };

            return await _dataPackageService.CreateDataPackageAsync(
               files,
               ct);
        }

        /// <summary>
        /// Contains no await, so it runs synchronously although callers await it.
        /// </summary>
        private async Task<DataPackageFile> CreateProjectDateFileAsync(Project project)
        {
            using MemoryStream memoryStream = new();
            project.SaveToStream(memoryStream);
            return new DataPackageFile("project.xml", string.Empty, memoryStream.ToArray());
        }

        private async Task<Result<DataPackageFile>> CreateSignDateFileAsync(DataPackageFile projectDataFile, CancellationToken ct)
        {
            // The signature covers the serialized project bytes exactly as they are stored in the
            // archive.
            var licRes = await _licenseService.SignAsync(projectDataFile.Data, ct);
            if (licRes.IsFailed)
                return Result.Fail(licRes.Errors);

            return new DataPackageFile("sign.json", string.Empty, licRes.Value);
        }

        private async Task<Result<DataPackageFile>> CreateSubscriptionEndDateFileAsync(CancellationToken ct)
        {
            var licInfoRes = await _licenseService.GetLicenseInfoAsync(ct);
            if (licInfoRes.IsFailed)
                return Result.Fail(licInfoRes.Errors);

            // ToLongDateString follows the current culture, so the text depends on locale; that
            // text is UTF-8 encoded, then Base64 encoded, and the Base64 string is stored as UTF-8
            // bytes.
            var ss = licInfoRes.Value.ExpiresAt.ToLongDateString();
            var b64 = Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(ss));

            var b64b = Encoding.UTF8.GetBytes(b64);

            return new DataPackageFile("230120251633.dat", string.Empty, b64b);
        }
    }
}
