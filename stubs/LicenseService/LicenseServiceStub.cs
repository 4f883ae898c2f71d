// A stand-in for the licence server, which is not here: it refuses every call.
using FluentResults;

using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Services.License
{
    public class LicenseServiceStub : ILicenseService
    {
        private static Result Refusal() => Result.Fail("Сервер лицензий недоступен");

        public async Task<Result<LicenseInfo>> GetLicenseInfoAsync(CancellationToken ct) => Refusal();

        public async Task<Result> RegisterDeviceAsync(Device device, CancellationToken ct) => Refusal();

        public async Task<Result> RenameDeviceAsync(string deviceCode, string newDeviceName, CancellationToken ct) => Refusal();

        public async Task<Result<byte[]>> SignAsync(byte[] data, CancellationToken ct) => Refusal();
    }
}
