/*
 * License operations: fetching license info, registering and renaming devices, and signing data,
 * each returning a FluentResults Result. SpbCreator uses the info's ExpiresAt and the signature
 * bytes when it builds a full package.
 */
using Common;

using FluentResults;

using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Services.License
{
    public interface ILicenseService
    {
        Task<Result<LicenseInfo>> GetLicenseInfoAsync(CancellationToken ct);

        /// <summary>
        /// Регистрация устройства
        /// </summary>
        Task<Result> RegisterDeviceAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Переименование устройства
        /// </summary>
        Task<Result> RenameDeviceAsync(string deviceCode, string newDeviceName, CancellationToken ct);

        /// <summary>
        /// Получить цифровую сигнатуру
        /// </summary>
        Task<Result<byte[]>> SignAsync(byte[] data, CancellationToken ct);
    }
}
