/*
 * Extends the base product with its own install-folder lookup and an extra file search. FindFiles
 * first collects the product's data files and scanner-information files from the common
 * application data folder. It then runs the base search with the same lists, so these files come
 * ahead of the base results in csiFiles.
 */
using System;
using System.Collections.Generic;
using CrashSceneInvestigator.CSI_files;
using Microsoft.Win32;
using OSL_Persist;

namespace CrashSceneInvestigator.Products
{
    public class TC4HPTProduct : LorrovikProduct
    {
        private const string ProductName = "Trapeze Capture for HP TRIM";


        public TC4HPTProduct()
            : base(ProductName)
        {
        }

        public override void FindFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            AddTC4HPTFiles(notifier, foundPaths, csiFiles);
            base.FindFiles(notifier, foundPaths, csiFiles);
        }

        public override string GetInstallFolderPath()
        {
            const string keyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Lorrovik Systems\TrimCapture";
            // The registry value is used when present; a null result falls back to the base class
            // lookup.
            string folderPath = RegistryHelper.GetString("InstallLocation", keyPath, null, Registry.LocalMachine);
            return (folderPath == null) ? base.GetInstallFolderPath() : folderPath;
        }

        private void AddTC4HPTFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            // The count is the growth of csiFiles across the four searches, so files added before
            // this method are not included.
            int initial = csiFiles.Count;
            string folderPath = CsiFileHelper.MakePath(Environment.SpecialFolder.CommonApplicationData,
                                                       @"Lorrovik\Trapeze Capture for HP TRIM\");
            CountFiles(folderPath, "*.xml", "AppData", csiFiles, foundPaths);
            CountFiles(folderPath, "*.ini", "AppData", csiFiles, foundPaths);
            CountFiles(folderPath, "*.ddf", "AppData", csiFiles, foundPaths);
            folderPath = CsiFileHelper.MakePath(Environment.SpecialFolder.CommonApplicationData,
                                                       @"Lorrovik\Trapeze Capture for HP TRIM\Scanner Info\");
            // Scanner files are archived under a nested AppData folder whose name has no space,
            // unlike the source folder.
            CountFiles(folderPath, "*.ini", @"AppData\ScannerInfo", csiFiles, foundPaths);
            int count = csiFiles.Count - initial;
            // Both plural and singular labels are passed, so the posted text can match the count.
            PostCount(notifier, count, "Trapeze Capture for HP TRIM files", "Trapeze Capture for HP TRIM file");
        }

        private static void AddIfNewFile(List<string> foundPaths, List<ICsiFile> csiFiles, string path, CsiFileListFile file)
        {
            if (foundPaths.Contains(path))
            {
                return;
            }
            foundPaths.Add(path);
            file.Add(path);
        }
    }
}
