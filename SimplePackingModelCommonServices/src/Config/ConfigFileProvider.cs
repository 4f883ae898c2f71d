/*
 * Stores and reads named byte arrays as files in a config directory, taken once from
 * IApplicationData in the constructor. Saving creates that directory when it is missing and
 * replaces any existing file. Loading reports a missing file as a failed Result carrying
 * FileNotFoundError instead of throwing.
 */
using FluentResults;

using SimplePacking.Model.Common.Services.ApplicationData;

using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.Config
{
    internal class ConfigFileProvider : IConfigFileProvider
    {
        private readonly string _configDirectory;

        public ConfigFileProvider(
            IApplicationData applicationData)
        {
            _configDirectory = applicationData.ConfigDirectory;
        }

        public async Task SaveConfigAsync(
            string fileName,
            byte[] data,
            CancellationToken ct)
        {
            // Created on demand so the first save works before the directory exists; loading never
            // creates it.
            if (!Directory.Exists(_configDirectory))
            {
                Directory.CreateDirectory(_configDirectory);
            }

            // FileMode.Create below truncates an existing file, so each save replaces the whole
            // content.
            string path = Path.Combine(_configDirectory, fileName);
            using FileStream fileStream =
                new FileStream(path, FileMode.Create, FileAccess.Write);
            await fileStream.WriteAsync(data, 0, data.Length, ct);
        }

        public async Task<Result<byte[]>> LoadConfigAsync(
            string fileName,
            CancellationToken ct)
        {
            string path = Path.Combine(_configDirectory, fileName);
            if (!File.Exists(path))
            {
                // CredentialsService checks for this error type with HasError to tell "no file
                // yet" apart from other outcomes.
                return Result.Fail(FileNotFoundError.Instance);
            }

            using FileStream fileStream =
                new FileStream(path, FileMode.Open, FileAccess.Read);
            // The buffer is sized from the stream length; a zero-length file gives an empty array
            // and the loop doesn't run.
            byte[] bytes = new byte[fileStream.Length];

            // Gets a proper amount of bytes
            for (int i = 0; i < fileStream.Length;)
            {
                // ReadAsync may return fewer bytes than requested, so the offset advances by the
                // count actually read.
                i += await fileStream.ReadAsync(bytes, i, bytes.Length - i, ct);
            }

            return bytes;
        }
    }

    /// <summary>
    /// A marker error with no message, shared through Instance.
    /// </summary>
    public class FileNotFoundError : Error
    {
        public static FileNotFoundError Instance { get; } = new();

        public FileNotFoundError()
        {
        }
    }
}
