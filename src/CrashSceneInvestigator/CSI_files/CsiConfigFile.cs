/*
 * Represents one configuration file found for a product, or for one module of it, and copies it
 * into the archive. The constructor stores the absolute path and logs the find at debug level.
 * AddToArchive then files it under the product's archive path: a file whose base name equals the
 * owner's name, ignoring case, sits in the owner's folder, and any other file goes into a "Config
 * files" subfolder; module files sit one folder down, named after the module.
 */
using System;
using System.IO;
using CrashSceneInvestigator.Products;
using OSL_Logging;
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    public class CsiConfigFile : ICsiFile
    {
        private readonly ProductModule _module;
        private readonly LorrovikProduct _product;

        public CsiConfigFile(string path, LorrovikProduct product, ProductModule module)
        {
            // Resolved here, so the log message and the archive source use the same absolute path.
            Path = System.IO.Path.GetFullPath(path);
            _product = product;
            _module = module;
            string message;
            if (module == null)
            {
                message = string.Format("Found config file \"{0}\", product: \"{1}\"", Path, product.Name);
            }
            else
            {
                message = string.Format("Found config file \"{0}\", product: \"{1}\", module: \"{2}\"", Path,
                                        product.Name, module.Name);
            }
            Logger.LogMessage(LoggingLevels.DEBUG, message);
        }

        public string Path { get; private set; }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            archive.Add(Path, GetArchivePath());
        }

        private string GetArchivePath()
        {
            string fileName = System.IO.Path.GetFileName(Path);
            if (_module != null)
            {
                return GetModuleArchivePath(fileName);
            }
            return GetProductArchivePath(fileName);
        }

        private string GetProductArchivePath(string fileName)
        {
            // The format strings join ArchivePath directly, so it needs its own trailing
            // separator. Example: product Foo, ArchivePath "X\": "foo.ini" gives "X\foo.ini", and
            // "bar.xml" gives "X\Config files\bar.xml".
            return string.Format(IsMatch(fileName, _product.Name) ? "{0}{1}" : @"{0}Config files\{1}"
                                 , _product.ArchivePath, fileName);
        }

        private string GetModuleArchivePath(string fileName)
        {
            // Example: module M, ArchivePath "X\": "m.cfg" gives "X\M\m.cfg", and "a.xml" gives
            // "X\M\Config files\a.xml".
            return string.Format(IsMatch(fileName, _module.Name) ? @"{0}{2}\{1}" : @"{0}{2}\Config files\{1}"
                                 , _product.ArchivePath, fileName, _module.Name);
        }

        private static bool IsMatch(string fileName, string name)
        {
            string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileName);
            return (fileNameWithoutExtension != null) &&
                   (String.Compare(fileNameWithoutExtension, name, StringComparison.CurrentCultureIgnoreCase) == 0);
        }
    }
}
