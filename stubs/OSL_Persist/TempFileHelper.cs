// Stand-in for the maker's OSL_Persist.TempFileHelper: named files in a temporary folder of its own.
using System;
using System.IO;

namespace OSL_Persist
{
    public class TempFileHelper : IDisposable
    {
        private readonly string _folderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public string CreateFile(string name)
        {
            Directory.CreateDirectory(_folderPath);
            string path = Path.Combine(_folderPath, name);
            File.Create(path).Dispose();
            return path;
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void Dispose()
        {
            if (Directory.Exists(_folderPath))
            {
                Directory.Delete(_folderPath, true);
            }
        }
    }
}
