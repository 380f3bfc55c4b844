// Stand-in for the maker's OSL_Persist.SampleBag: the archive that Crash Scene Investigator writes, a zip file.
using System;
using System.IO.Compression;

namespace OSL_Persist
{
    public class SampleBag : IDisposable
    {
        private readonly ZipArchive _zip;

        public SampleBag(string path)
        {
            _zip = ZipFile.Open(path, ZipArchiveMode.Create);
        }

        // Copies the file in at once; archive paths may use \ or / and start with either
        public void Add(string filePath, string archivePath)
        {
            string[] names = archivePath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            _zip.CreateEntryFromFile(filePath, string.Join("/", names));
        }

        public void Dispose()
        {
            _zip.Dispose();
        }
    }
}
