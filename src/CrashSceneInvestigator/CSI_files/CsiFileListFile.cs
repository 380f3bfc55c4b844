/*
 * Builds a text listing of data files and adds it to a diagnostic archive as a single entry. The
 * static FindFiles scans four application-data roots and collects every path not already claimed
 * in the shared foundPaths list, so files taken by earlier finders are left out. AddToArchive
 * writes the listing to a temp file grouped by folder, then hands that file to the archive and
 * deletes it. The full form gives one line per file with its last write time, and the condensed
 * form gives a per-folder count of files by age.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CrashSceneInvestigator.Products;
using OSL_Logging;
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    public class CsiFileListFile : ICsiFile
    {
        public readonly LorrovikProduct Product;
        public readonly string FileName;

        private readonly bool _condensed;
        private readonly List<string> _dataFilePaths;
        /// <summary>
        /// These three cut-offs are fixed when the object is created. Each is converted from local
        /// midnight to UTC so it compares directly with LastWriteTimeUtc, and a listing written
        /// later still buckets against the creation day.
        /// </summary>
        private readonly DateTime _startOfDay = DateTime.Now.Date.ToUniversalTime();
        private readonly DateTime _startOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToUniversalTime();
        private readonly DateTime _startOfYear = new DateTime(DateTime.Now.Year, 1, 1).ToUniversalTime();

        public static void FindFiles(Notifier notifier, List<string> foundPaths, List<ICsiFile> csiFiles)
        {
            // No regex is passed below, so every file under the roots is a candidate, and the
            // listing belongs to UnknownProduct.
            var dataFiles = new CsiFileListFile(LorrovikProduct.UnknownProduct, "Data files.txt", false);
            foreach (string path in CsiFileHelper.FindFiles(CsiFileHelper.OslRootPath, "*"))
                AddIfNewFile(foundPaths, path, dataFiles);
            foreach (string path in CsiFileHelper.FindFiles(CsiFileHelper.OslCommonRootPath, "*"))
                AddIfNewFile(foundPaths, path, dataFiles);
            foreach (string path in CsiFileHelper.FindFiles(CsiFileHelper.OclRootPath, "*"))
                AddIfNewFile(foundPaths, path, dataFiles);
            foreach (string path in CsiFileHelper.FindFiles(CsiFileHelper.OclCommonRootPath, "*"))
                AddIfNewFile(foundPaths, path, dataFiles);

            // The listing is queued for the archive only when it holds at least one path; the two
            // non-zero cases differ only in the singular or plural message.
            switch (dataFiles.Count)
            {
                case 0:
                    Logger.LogMessage(LoggingLevels.DEBUG, "Counted 0 other Lorrovik data files");
                    break;
                case 1:
                    csiFiles.Add(dataFiles);
                    notifier.PostMessage("", string.Format("Counted {0} other Lorrovik data file", dataFiles.Count));
                    break;
                default:
                    csiFiles.Add(dataFiles);
                    notifier.PostMessage("", string.Format("Counted {0} other Lorrovik data files", dataFiles.Count));
                    break;
            }
        }

        public CsiFileListFile(LorrovikProduct product, string fileName, bool condensed)
        {
            Product = product;
            FileName = fileName;
            _condensed = condensed;
            _dataFilePaths = new List<string>();
            Logger.LogMessage(LoggingLevels.DEBUG,
                              string.Format("Found data file \"{0}\", product: \"{1}\"", fileName, product.Name));
        }

        public void Add(string path)
        {
            _dataFilePaths.Add(path);
        }

        public int Count
        {
            get { return _dataFilePaths.Count; }
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            // ArchivePath is used as a prefix with no separator added, e.g. UnknownProduct's "\"
            // gives "\Data files.txt".
            string archivePath = String.Format("{0}{1}", Product.ArchivePath, FileName);
            string tempFilePath = WriteFile(tempFileHelper);
            archive.Add(tempFilePath, archivePath);
            // The temp file is removed as soon as it has been passed to the archive.
            tempFileHelper.DeleteFile(tempFilePath);
        }

        private static void AddIfNewFile(List<string> foundPaths, string path, CsiFileListFile file)
        {
            // foundPaths is shared by all finders, so the first one to claim a path wins, and a
            // path found under two roots is listed once.
            if (foundPaths.Contains(path))
            {
                return;
            }
            foundPaths.Add(path);
            file.Add(path);
        }

        private string WriteFile(TempFileHelper tempFileHelper)
        {
            string path = tempFileHelper.CreateFile(FileName);
            // Disposing the writer before returning flushes the text, so the file is complete when
            // AddToArchive hands it on.
            using (TextWriter writer = new StreamWriter(path))
            {
                if (_condensed)
                {
                    WriteCondensedFile(writer);
                }
                else
                {
                    WriteFile(writer);
                }
            }
            return path;
        }


        private void WriteFile(TextWriter writer)
        {
            Dictionary<string, List<string>> fileNamesByFolderPath = GroupFilesByFolder();
            foreach (string folderPath in fileNamesByFolderPath.Keys)
            {
                WriteFolderContent(writer, fileNamesByFolderPath, folderPath);
            }
        }

        /// <summary>
        /// Each folder is written as a blank line and the folder path, followed by one tab-indented
        /// line per file with its name and its UTC last write time in the sortable "s" pattern.
        /// </summary>
        private static void WriteFolderContent(TextWriter writer,
                                               Dictionary<string, List<string>> fileNamesByFolderPath,
                                               string folderPath)
        {
            writer.WriteLine();
            writer.WriteLine(folderPath);
            foreach (string fileName in fileNamesByFolderPath[folderPath])
            {
                var fileInfo = new FileInfo(Path.Combine(folderPath, fileName));
                writer.WriteLine("\t{0}\t{1:s}", fileName, fileInfo.LastWriteTimeUtc);
            }
        }

        private void WriteCondensedFile(TextWriter writer)
        {
            Dictionary<string, List<string>> fileNamesByFolderPath = GroupFilesByFolder();
            foreach (string folderPath in fileNamesByFolderPath.Keys)
            {
                WriteCondensedFolder(writer, fileNamesByFolderPath, folderPath);
            }
        }

        /// <summary>
        /// Uses the same folder header as the full listing, followed by one line per age bucket,
        /// e.g. "\tToday\t1 file" or "\tThis year\t3 files"; buckets with no files are not written.
        /// </summary>
        private void WriteCondensedFolder(TextWriter writer,
                                          IReadOnlyDictionary<string, List<string>> fileNamesByFolderPath,
                                          string folderPath)
        {
            writer.WriteLine();
            writer.WriteLine(folderPath);
            Dictionary<string, int> countsByAge = CountFilesByAge(folderPath, fileNamesByFolderPath[folderPath]);
            foreach (string ageName in countsByAge.Keys)
            {
                int fileCount = countsByAge[ageName];
                string fileWord = fileCount == 1 ? "file" : "files";
                writer.WriteLine("\t{0}\t{1} {2}", ageName, fileCount, fileWord);
            }
        }

        /// <summary>
        /// Buckets are tested from newest to oldest, and each file lands in the first one it
        /// reaches. For example, a file written yesterday is "This month". On the 1st of a month it
        /// is "This year" instead, and on the 1st of January it is "Previous years".
        /// </summary>
        private Dictionary<string, int> CountFilesByAge(string folderPath, List<string> fileNames)
        {
            var countsByAge = new Dictionary<string, int>();
            foreach (string fileName in fileNames)
            {
                var fileInfo = new FileInfo(Path.Combine(folderPath, fileName));
                DateTime fileDateUtc = fileInfo.LastWriteTimeUtc;
                if (fileDateUtc >= _startOfDay)
                {
                    AddFile(countsByAge, "Today");
                }
                else if (fileDateUtc >= _startOfMonth)
                {
                    AddFile(countsByAge, "This month");
                }
                else if (fileDateUtc >= _startOfYear)
                {
                    AddFile(countsByAge, "This year");
                }
                else
                {
                    AddFile(countsByAge, "Previous years");
                }
            }
            return countsByAge;
        }

        /// <summary>
        /// A missing bucket is created at zero before the increment, so the first file gives a
        /// count of 1.
        /// </summary>
        private void AddFile(Dictionary<string, int> countsByAge, string ageName)
        {
            if (!countsByAge.ContainsKey(ageName))
                countsByAge.Add(ageName, 0);
            ++countsByAge[ageName];
        }

        /// <summary>
        /// Groups the collected full paths by directory, keeping the file names in the order they
        /// were added.
        /// </summary>
        private Dictionary<string, List<string>> GroupFilesByFolder()
        {
            var dictionary = new Dictionary<string, List<string>>();
            foreach (string path in _dataFilePaths)
            {
                string folderPath = Path.GetDirectoryName(path);
                if (!dictionary.ContainsKey(folderPath))
                {
                    dictionary.Add(folderPath, new List<string>());
                }
                List<string> fileNames = dictionary[folderPath];
                string fileName = Path.GetFileName(path);
                fileNames.Add(fileName);
            }
            return dictionary;
        }
    }
}
