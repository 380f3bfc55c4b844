/*
 * Adds this product's reporting data to the search and reads its install folder from the registry.
 * XML files under two reporting-data folders in the per-user application data go into one
 * condensed listing before the base search runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CrashSceneInvestigator.CSI_files;
using Microsoft.Win32;
using OSL_Persist;

namespace CrashSceneInvestigator.Products
{
    public class RapidRedactProduct : LorrovikProduct
    {
        private const string ProductName = "Objective Redact";


        public RapidRedactProduct()
            : base(ProductName)
        {
        }

        public override void FindFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            CountReportingDataFiles(notifier, foundPaths, csiFiles);
            base.FindFiles(notifier, foundPaths, csiFiles);
        }

        public override string GetInstallFolderPath()
        {
            const string keyPath = @"SOFTWARE\Lorrovik Systems\RapidRedact\1.0\";
            // Only the directory part of the stored registry value is returned. When the value is
            // absent, the base lookup is used instead.
            string path = RegistryHelper.GetString("DocumentManagerPath", keyPath, null, Registry.LocalMachine);
            return (path == null) ? base.GetInstallFolderPath() : Path.GetDirectoryName(path);
        }

        private void CountReportingDataFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            var file = new CsiFileListFile(this, "Reporting data files.txt", true);
            // MakePath turns these backslashes into the platform separator.
            string lorrovikPath = CsiFileHelper.MakePath(Environment.SpecialFolder.ApplicationData,
                                                         @"Lorrovik\Objective Redact\Reporting data");
            CountFiles(lorrovikPath, "*.xml", file, foundPaths);
            string objectivePath = CsiFileHelper.MakePath(Environment.SpecialFolder.ApplicationData,
                                                          @"Objective\Objective Redact\Reporting data");
            CountFiles(objectivePath, "*.xml", file, foundPaths);
            PostCount(notifier, file.Count, "reporting data files", "reporting data file");
            // An empty listing is not archived, though its count is still posted.
            if (file.Count > 0)
                csiFiles.Add(file);
        }
    }
}
