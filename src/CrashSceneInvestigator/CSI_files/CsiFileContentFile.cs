/*
 * Adds one existing file to the archive under the product's archive folder, in a subfolder the
 * caller gives, keeping the file's own name.
 */
using System.IO;
using CrashSceneInvestigator.Products;
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    public class CsiFileContentFile : ICsiFile
    {
        private readonly string _filePath;
        private readonly LorrovikProduct _product;
        private readonly string _relativeFolderPath;

        public CsiFileContentFile(string filePath,
                                  LorrovikProduct product,
                                  string relativeFolderPath)
        {
            _filePath = Path.GetFullPath(filePath);
            _product = product;
            _relativeFolderPath = relativeFolderPath;
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            archive.Add(_filePath, GetArchivePath());
        }

        private string GetArchivePath()
        {
            string fileName = Path.GetFileName(_filePath);
            // Path.Combine inserts separators as needed. Example: "C:\a\log.txt" with folder
            // "Logs" becomes ArchivePath joined with "Logs\log.txt"; a rooted folder path would
            // replace ArchivePath entirely.
            string relativePath = Path.Combine(_relativeFolderPath, fileName);
            return Path.Combine(_product.ArchivePath, relativePath);
        }
    }
}
