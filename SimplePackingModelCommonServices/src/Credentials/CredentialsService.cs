/*
 * Keeps credential objects encrypted on disk, one file per credential type, named after the type's
 * short name (OzonCreds goes to a file named "OzonCreds"). Putting serializes the object to JSON,
 * encrypts that string and saves its UTF-8 bytes. Getting reverses these steps and returns a
 * failed Result when the file is missing, decryption fails or the JSON yields null.
 */
using FluentResults;

using Newtonsoft.Json;

using SimplePacking.Model.Common.Services.Config;
using SimplePacking.Model.Common.Services.Encryption;
using SimplePacking.Model.Services.Credentials;

using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.Credentials
{
    internal class CredentialsService : ICredentialsService
    {
        private readonly IEncryptionService _encryptionService;
        private readonly IConfigFileProvider _configFileProvider;

        public CredentialsService(
            IEncryptionService encryptionService,
            IConfigFileProvider configFileProvider
            )
        {
            _encryptionService = encryptionService;
            _configFileProvider = configFileProvider;
        }

        public async Task<Result<T>> GetCredentialsAsync<T>(CancellationToken ct)
        {
            // The file name comes from typeof(T).Name, so a read must use the same T as the
            // earlier put.
            var fileRes = await _configFileProvider.LoadConfigAsync(typeof(T).Name, ct);
            // A missing file surfaces as CredsNotFoundError, the same error as a null
            // deserialization result below.
            if (fileRes.HasError<Common.Services.Config.FileNotFoundError>())
                return Result.Fail(Credentials.CredsNotFoundError.Instance);

            var encStr = Encoding.UTF8.GetString(fileRes.Value);
            var decRes = _encryptionService.Decrypt(encStr);
            // Decryption errors are passed through unchanged.
            if (decRes.IsFailed)
                return Result.Fail(decRes.Errors);

            var creds = JsonConvert.DeserializeObject<T>(decRes.Value);

            if (creds == null)
                return Result.Fail(Credentials.CredsNotFoundError.Instance);

            return Result.Ok(creds);
        }

        public async Task PutCredentialsAsync<T>(T creds, CancellationToken ct)
        {
            string rawStr = JsonConvert.SerializeObject(creds);

            string encStr = _encryptionService.Encrypt(rawStr);

            byte[] data = Encoding.UTF8.GetBytes(encStr);

            await _configFileProvider.SaveConfigAsync(typeof(T).Name, data, ct);
        }
    }
}
