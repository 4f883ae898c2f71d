/*
 * Packs a set of in-memory files into a zip archive held in a byte array and unpacks such an
 * archive back into files. Each entry name is the file's directory joined with its file name, and
 * reading splits the entry name at its last '/' to get them back. Zip decoding errors are logged
 * and returned as DataPackageDecodeError, while null input throws.
 */
using FluentResults;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.DataPackage
{
    internal class DataPackageCreatorService : IDataPackageService
    {
        private readonly ILogger _logger;

        public DataPackageCreatorService(
            ILogger<DataPackageCreatorService> logger)
        {
            _logger = logger;
        }

        public async Task<byte[]> CreateDataPackageAsync(
            IReadOnlyCollection<DataPackageFile> files,
            CancellationToken ct)
        {
            using MemoryStream memoryStream = new();
            // Disposing the zip stream writes the archive's closing directory and also closes
            // memoryStream; ToArray is called after this block because MemoryStream.ToArray still
            // works on a closed stream.
            using (ZipOutputStream zipOutStream = new(memoryStream))
            {
                foreach (DataPackageFile file in files)
                {
                    // With an empty Directory, Path.Combine returns FileName alone, which gives a
                    // root-level entry such as "project.xml".
                    ZipEntry ze = new(Path.Combine(file.Directory, file.FileName));

                    await zipOutStream.PutNextEntryAsync(ze, ct);
                    await zipOutStream.WriteAsync(file.Data, 0, file.Data.Length, ct);
                    await zipOutStream.CloseEntryAsync(ct);
                }
            }

            return memoryStream.ToArray();
        }

        public async Task<Result<IReadOnlyCollection<DataPackageFile>>> ReadDataPackageAsync(
            byte[] data,
            CancellationToken ct)
        {
            // Null input throws instead of returning a failed Result.
            if (data is null)
                throw new ArgumentNullException(nameof(data));

            List<DataPackageFile> res = new List<DataPackageFile>();

            try
            {
                using (MemoryStream memoryStream = new(data))
                using (ZipInputStream zipInputStream = new ZipInputStream(memoryStream))
                {
                    // GetNextEntry returns null after the last entry, which ends the loop; each
                    // entry's content is then read from zipInputStream itself.
                    for (ZipEntry entry = zipInputStream.GetNextEntry(); entry is not null; entry = zipInputStream.GetNextEntry())
                    {
                        string directory = string.Empty;
                        string fileName;

                        string path = entry.Name;
                        // For "a/b/c.txt" the last '/' is at index 3, which gives the directory
                        // "a/b" and the file name "c.txt"; a name without '/' keeps an empty
                        // directory.
                        int last = path.LastIndexOf('/');
                        if (last != -1)
                        {
                            fileName = path.Substring(last + 1);
                            directory = path.Substring(0, last);
                        }
                        else
                        {
                            fileName = path;
                        }

                        using (MemoryStream outputStream = new())
                        {
                            // The stream yields only the current entry's data, so copying to its
                            // end captures just this file.
                            await zipInputStream.CopyToAsync(outputStream, bufferSize: 4096, ct);

                            DataPackageFile outData = new(
                                fileName,
                                directory,
                                outputStream.ToArray()
                            );
                            res.Add(outData);
                        }
                    }
                }
            }
            catch (SharpZipBaseException ex)
            {
                // Only SharpZipLib exceptions are turned into a failed Result; other exceptions
                // propagate.
                _logger.LogError(ex, "Failed to decode data as zip");
                return Result.Fail(DataPackageDecodeError.Instance);
            }

            return res;
        }
    }

    /// <summary>
    /// Error returned, through the shared Instance, when the input can't be read as a zip archive.
    /// </summary>
    public class DataPackageDecodeError : Error
    {
        public static DataPackageDecodeError Instance { get; } = new();

        public DataPackageDecodeError()
        {
        }
    }
}
