/*
 * Finds files lying directly inside a "*_files" folder under the two machine-wide application-data
 * roots and adds each one as an archive entry filed under its product and module. Group 1 of the
 * regex gives the product name and group 2 the module name, both resolved through CsiFileHelper.
 * Paths already claimed in the shared foundPaths list are skipped, and files of excluded products
 * are claimed but not added.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CrashSceneInvestigator.Products;
using OSL_Logging;
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    internal class CsiProblemFile : ICsiFile
    {
        /// <summary>
        /// Matches a file directly inside a folder whose name ends in "_files". For
        /// "...\Prod\Mod_files\x.log", group 1 is "Prod" and group 2 is "Mod". For
        /// "...\Prod\_files\x.log", group 2 is empty, so there is no module.
        /// </summary>
        private static readonly Regex ProblemFileRegex = new Regex(@"[\\/]([^\\/]+)[\\/]([^\\/]*)_files[\\/][^\\/]+$");
        private readonly string _filePath;
        private readonly LorrovikProduct _product;
        private readonly ProductModule _module;


        public static void FindFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            notifier.TellActivity("Searching ...");
            int oldCount = foundPaths.Count;
            foreach (string path in CsiFileHelper.FindFiles(ProblemFileRegex, CsiFileHelper.OslCommonRootPath, "*"))
                AddIfNewFile(foundPaths, csiFiles, path);
            foreach (string path in CsiFileHelper.FindFiles(ProblemFileRegex, CsiFileHelper.OclCommonRootPath, "*"))
                AddIfNewFile(foundPaths, csiFiles, path);
            // This counts every path newly claimed, including files of excluded products that were
            // not added to csiFiles.
            int newCount = foundPaths.Count - oldCount;

            switch (newCount)
            {
                case 0:
                    Logger.LogMessage(LoggingLevels.DEBUG, "Found 0 problem files");
                    break;
                case 1:
                    notifier.PostMessage("", string.Format("Found {0} problem file", newCount));
                    break;
                default:
                    notifier.PostMessage("", string.Format("Found {0} problem files", newCount));
                    break;
            }
        }

        public string Path
        {
            get { return _filePath; }
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            archive.Add(_filePath, GetArchivePath());
        }

        private CsiProblemFile(string path, LorrovikProduct product, ProductModule module)
        {
            // Stored as a full path, while foundPaths keeps the path exactly as the search
            // returned it.
            _filePath = System.IO.Path.GetFullPath(path);
            _product = product;
            _module = module;
            var text = new StringBuilder("Found");
            text.AppendFormat(" problem file \"{0}\"", _filePath);
            text.AppendFormat(", product: \"{0}\"", product.Name);
            if (module != null)
            {
                text.AppendFormat(", module: \"{0}\"", module.Name);
            }
            Logger.LogMessage(LoggingLevels.DEBUG, text.ToString());
        }

        private static void AddIfNewFile(List<string> foundPaths, List<ICsiFile> csiFiles, string path)
        {
            if (foundPaths.Contains(path))
            {
                Logger.LogMessage(LoggingLevels.VERBOSE, string.Format("Skipping problem file \"{0}\" because we already have an ICsiFile instance for it.", path));
                return;
            }
            foundPaths.Add(path);
            LorrovikProduct product = CsiFileHelper.GetProduct(ProblemFileRegex, path);
            // The path stays in foundPaths, so no later finder picks up a file of an excluded
            // product either.
            if (product.Exclude)
            {
                return;
            }
            ProductModule module = CsiFileHelper.GetModule(ProblemFileRegex, path);
            csiFiles.Add(new CsiProblemFile(path, product, module));
        }

        /// <summary>
        /// Archive paths use backslashes. With ArchivePath "\" and no module this gives "\Problem
        /// files\x.log", and with module "Mod" it gives "\Mod\Problem files\x.log".
        /// </summary>
        private string GetArchivePath()
        {
            string fileName = System.IO.Path.GetFileName(_filePath);
            if (_module == null)
            {
                return string.Format("{0}Problem files\\{1}", _product.ArchivePath, fileName);
            }
            return string.Format("{0}{2}\\Problem files\\{1}", _product.ArchivePath, fileName, _module.Name);
        }
    }
}
