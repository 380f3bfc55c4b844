/*
 * Collects .log files that sit in a folder whose name ends in "_logs" under two common root
 * folders, and wraps each new one as an archive entry. Each path is recorded in the shared
 * foundPaths list before the product's Exclude flag is checked, so excluded files still block
 * later duplicates. A kept file is copied into the archive under its product's folder, nested
 * under its module's name when it has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using OSL_Logging;
using OSL_Persist;
using CrashSceneInvestigator.Products;

namespace CrashSceneInvestigator.CSI_files
{
    class CsiLogFile : ICsiFile
    {
        /// <summary>
        /// Needs a folder segment, then a folder named "&lt;prefix&gt;_logs", then a file ending in
        /// .log; for "\Foo\Bar_logs\a.log" group 1 is "Foo" and group 2 is "Bar". The same pattern
        /// is passed to CsiFileHelper to find the product and module.
        /// </summary>
        private static readonly Regex LogFileRegex = new Regex(@"[\\/]([^\\/]+)[\\/]([^\\/]*)_logs[\\/][^\\/]+\.log");

        public static void FindFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            notifier.TellActivity("Searching ...");

            int oldCount = foundPaths.Count;
            foreach (string path in CsiFileHelper.FindFiles(LogFileRegex, CsiFileHelper.OslCommonRootPath, "*.log"))
            {
                AddIfNewFile(foundPaths, csiFiles, path);
            }
            foreach (string path in CsiFileHelper.FindFiles(LogFileRegex, CsiFileHelper.OclCommonRootPath, "*.log"))
            {
                AddIfNewFile(foundPaths, csiFiles, path);
            }
            // Counts only the paths this call added, including those of excluded products; zero is
            // only logged at Detailed level and not posted to the user.
            int newCount = foundPaths.Count - oldCount;
            switch (newCount)
            {
                case 0:
                    Logger.LogMessage(LoggingLevels.Detailed, "Found 0 log files");
                    break;
                case 1:
                    notifier.PostMessage("", string.Format("Found {0} log file", newCount));
                    break;
                default:
                    notifier.PostMessage("", string.Format("Found {0} log files", newCount));
                    break;
            }
        }

        private readonly string _filePath;
        private readonly LorrovikProduct _product;
        private readonly ProductModule _module;

        public string Path
        {
            get { return _filePath; }
        }

        private CsiLogFile(string path, LorrovikProduct product, ProductModule module)
        {
            // Stores the full path, so the archive source does not depend on the current folder
            // later; product must be non-null because its Name is read, while module may be null.
            _filePath = System.IO.Path.GetFullPath(path);
            _product = product;
            _module = module;

            var msg = new StringBuilder("Found");
            msg.AppendFormat(" log file \"{0}\"", _filePath);
            msg.AppendFormat(", product: \"{0}\"", product.Name);
            if (module != null)
            {
                msg.AppendFormat(", module: \"{0}\"", module.Name);
            }
            Logger.LogMessage(LoggingLevels.Detailed, msg.ToString());
        }

        private static void AddIfNewFile(List<string> foundPaths, List<ICsiFile> csiFiles, string path)
        {
            // Exact string match, so the same file reached through a differently cased or
            // formatted path is not caught here.
            if (foundPaths.Contains(path))
            {
                Logger.LogMessage(LoggingLevels.Warning,
                                  string.Format(
                                      "Skipping log file \"{0}\" because we already have an ICsiFile instance for it.",
                                      path));
                return;
            }

            foundPaths.Add(path);

            LorrovikProduct product = CsiFileHelper.GetProduct(LogFileRegex, path);
            if (product.Exclude)
                return;

            ProductModule module = CsiFileHelper.GetModule(LogFileRegex, path);
            csiFiles.Add(new CsiLogFile(path, product, module));
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            archive.Add(_filePath, GetArchivePath());
        }

        private string GetArchivePath()
        {
            string fileName = System.IO.Path.GetFileName(_filePath);
            if (_module == null)
            {
                // ArchivePath is joined with no separator, so with an ArchivePath of "P\" the file
                // a.log becomes "P\Log files\a.log", and with module "M" it becomes "P\M\Log
                // files\a.log".
                return string.Format(@"{0}Log files\{1}", _product.ArchivePath, fileName);
            }
            else
            {
                return string.Format(@"{0}{2}\Log files\{1}", _product.ArchivePath, fileName, _module.Name);
            }
        }
    }
}
