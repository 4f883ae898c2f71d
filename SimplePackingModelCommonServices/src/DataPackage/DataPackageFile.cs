/*
 * Get-only holder for a file name, a directory and content bytes; an empty directory puts the file
 * at the archive root.
 */
namespace SimplePacking.Model.Common.Services.DataPackage
{
    public class DataPackageFile
    {
        public string Directory { get; }
        public string FileName { get; }
        public byte[] Data { get; }

        /// <summary>
        /// The constructor takes fileName before directory.
        /// </summary>
        public DataPackageFile(string fileName, string directory, byte[] data)
        {
            Directory = directory;
            FileName = fileName;
            Data = data;
        }
    }
}
