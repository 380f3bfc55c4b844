/*
 * Locates files under the per-user and machine-wide application-data roots and maps matching paths
 * to products and modules through a regex's capture groups. FindFiles normalizes the folder, walks
 * it recursively with a wildcard, and keeps each path that the optional regex accepts. GetProduct
 * and GetModule then read group 1 as the product name and group 2 as the module name from the same
 * kind of regex. Search failures are logged and swallowed, so callers always receive a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using CrashSceneInvestigator.Products;
using OSL_Logging;

namespace CrashSceneInvestigator.CSI_files
{
    public class CsiFileHelper
    {
        public static string OslCommonRootPath = MakePath(Environment.SpecialFolder.CommonApplicationData, @"Lorrovik");
        public static string OclCommonRootPath = MakePath(Environment.SpecialFolder.CommonApplicationData, @"Objective");
        public static string OslRootPath = MakePath(Environment.SpecialFolder.ApplicationData, @"Lorrovik");
        public static string OclRootPath = MakePath(Environment.SpecialFolder.ApplicationData, @"Objective");

        /// <summary>
        /// Backslashes in relativePath become the platform separator, so callers can write nested
        /// paths such as "A\B" on any OS.
        /// </summary>
        public static string MakePath(Environment.SpecialFolder specialFolder, string relativePath)
        {
            return Path.Combine(Environment.GetFolderPath(specialFolder), relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public static List<string> FindFiles(string folderPath, string fileNamePattern)
        {
            return FindFiles(null, folderPath, fileNamePattern);
        }

        /// <summary>
        /// A null regex accepts every file the wildcard finds. On any exception the error is logged
        /// and the list collected so far is returned, so an unreadable folder yields an empty or
        /// partial list instead of a throw.
        /// </summary>
        public static List<string> FindFiles(Regex regex, string folderPath, string fileNamePattern)
        {
            Logger.LogMessage(LoggingLevels.DEBUG, string.Format("Finding \"{2}\" files under \"{1}\" that match \"{0}\"", regex, folderPath, fileNamePattern));
            var files = new List<string>();
            try
            {
                FindFiles(files, regex, GetCanonicalFolderPath(folderPath), fileNamePattern);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to find files");
            }
            return files;
        }

        /// <summary>
        /// Returns UnknownProduct rather than null when the regex fails, so callers can use the
        /// result without a null check.
        /// </summary>
        public static LorrovikProduct GetProduct(Regex regex, string filePath)
        {
            Match match = regex.Match(filePath);
            if (!match.Success)
            {
                Logger.LogMessage(LoggingLevels.INFO, "Failed to get product from file path: reg. ex. does not match");
                return LorrovikProduct.UnknownProduct;
            }
            return GetProduct(match.Groups);
        }

        /// <summary>
        /// Unlike GetProduct, a non-matching path gives null, which callers treat as having no
        /// module.
        /// </summary>
        public static ProductModule GetModule(Regex regex, string filePath)
        {
            Match match = regex.Match(filePath);
            if (!match.Success)
            {
                Logger.LogMessage(LoggingLevels.INFO, "Failed to get product from file path: reg. ex. does not match");
                return null;
            }
            return GetModule(match.Groups);
        }


        /// <summary>
        /// Combining with a file name and then taking its directory back resolves relative segments
        /// and drops a trailing separator, e.g. "C:\a\b\..\" becomes "C:\a".
        /// </summary>
        private static string GetCanonicalFolderPath(string folderPath)
        {
            return Path.GetDirectoryName(Path.GetFullPath(Path.Combine(folderPath, "fred.wtf")));
        }

        private static void FindFiles(List<string> files, Regex regex, string folderPath, string fileNamePattern)
        {
            // A missing folder is not an error: it simply adds nothing.
            if (!Directory.Exists(folderPath)) return;

            // AllDirectories makes the search recursive, so files in every subfolder are included.
            string[] foundFiles = Directory.GetFiles(folderPath, fileNamePattern, SearchOption.AllDirectories);
            foreach (string filePath in foundFiles)
                AddIfMatch(files, regex, filePath);
        }

        private static void AddIfMatch(List<string> files, Regex regex, string filePath)
        {
            if (!IsMatch(regex, filePath))
                return;
            files.Add(filePath);
        }

        private static bool IsMatch(Regex regex, string filePath)
        {
            if (regex == null) return true;

            Match match = regex.Match(filePath);
            if (!match.Success) return false;

            AddProduct(match.Groups);
            return true;
        }

        private static void AddProduct(GroupCollection groups)
        {
            GetProduct(groups);
        }

        /// <summary>
        /// GroupCollection also counts group 0 (the whole match), so Count &gt;= 2 means group 1
        /// exists; an absent or empty group 1 maps to UnknownProduct.
        /// </summary>
        private static LorrovikProduct GetProduct(GroupCollection groups)
        {
            string productName = groups.Count >= 2 ? groups[1].Value : "";
            return productName == "" ? LorrovikProduct.UnknownProduct : LorrovikProduct.GetProduct(productName);
        }

        /// <summary>
        /// The module is looked up on the product from group 1, so an unknown product is still
        /// asked for the module; an absent or empty group 2 gives null.
        /// </summary>
        private static ProductModule GetModule(GroupCollection groups)
        {
            LorrovikProduct product = GetProduct(groups);
            string moduleName = groups.Count >= 3 ? groups[2].Value : "";
            return moduleName == "" ? null : product.GetModule(moduleName);
        }
    }
}
