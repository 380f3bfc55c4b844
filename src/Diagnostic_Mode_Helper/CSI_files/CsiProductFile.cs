/*
 * Produces a text listing of every .exe and .dll under a product's install folder, each with its
 * file version and description, and adds that listing to an archive. The constructor searches the
 * folder recursively once and keeps the result. AddToArchive later writes a temp file from that
 * saved list, adds it under the product's archive path, then deletes the temp file. When the
 * folder is missing or holds no such files, nothing is added.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using OSL_Logging;
using OSL_Persist;
using CrashSceneInvestigator.Products;

namespace CrashSceneInvestigator.CSI_files
{
    public class CsiProductFile : ICsiFile
    {
        private readonly LorrovikProduct _product;
        private readonly string _outFileName;
        private readonly List<string> _programFiles;

        public CsiProductFile(LorrovikProduct product)
        {
            _product = product;
            // A product named Foo gets the listing name "Foo files.txt", which is used both for
            // the temp file and for the entry inside the archive.
            _outFileName = string.Format("{0} files.txt", product.Name);
            // The disk scan happens here, once, so files that appear after construction are not
            // listed.
            _programFiles = FindProgramFiles(product.GetInstallFolderPath());
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            // An empty list means the folder was missing or held no executables or libraries, so
            // no empty listing goes into the archive.
            if (_programFiles.Count == 0)
            {
                return;
            }

            string archivePath = string.Format("{0}{1}", _product.ArchivePath, _outFileName);
            string path = WriteFile(tempFileHelper);
            archive.Add(path, archivePath);
            // Deletion comes only after the file has been handed to the archive.
            tempFileHelper.DeleteFile(path);
        }

        private static List<string> FindProgramFiles(string installFolderPath)
        {
            var programFiles = new List<string>();
            if (!Directory.Exists(installFolderPath))
            {
                return programFiles;
            }

            // Executables are collected before libraries, so the listing is grouped by file type
            // rather than sorted by path.
            FindProgramFiles(installFolderPath, programFiles, "*.exe");
            FindProgramFiles(installFolderPath, programFiles, "*.dll");

            return programFiles;
        }

        private static void FindProgramFiles(string installFolderPath, List<string> programFiles, string searchPattern)
        {
            programFiles.AddRange(Directory.GetFiles(installFolderPath, searchPattern, SearchOption.AllDirectories));
        }

        private string WriteFile(TempFileHelper tempFileHelper)
        {
            string path = tempFileHelper.CreateFile(_outFileName);
            using (TextWriter writer = new StreamWriter(path))
            {
                WriteProgramFiles(writer);
            }
            return path;
        }

        private void WriteProgramFiles(TextWriter writer)
        {
            string installFolderPath = _product.GetInstallFolderPath();
            foreach (var filePath in _programFiles)
            {
                WriteProgramFile(writer, filePath, installFolderPath);
            }
        }

        private void WriteProgramFile(TextWriter writer, string filePath, string basePath)
        {
            Logger.LogMessage(LoggingLevels.Detailed, string.Format("Writing description for program file \"{0}\"", filePath));

            // A failure for one file is logged and that file's line is left out, so the remaining
            // files are still described.
            try
            {
                var relativePath = GetRelativePath(filePath, basePath);
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);
                // Left-aligns the relative path to 20 characters and the version to 10, separated
                // by tabs, with the description in parentheses.
                writer.WriteLine("{0,-20}\t{1,-10}\t({2})", relativePath, info.FileVersion, info.FileDescription);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to write program file description.");
            }
        }

        private string GetRelativePath(string filePath, string basePath)
        {
            // The prefix match ignores case, so base C:\App with file c:\app\bin\x.dll gives
            // bin\x.dll. A path that does not start with the base is written in full.
            if (!filePath.StartsWith(basePath, StringComparison.CurrentCultureIgnoreCase))
            {
                return filePath;
            }
            return filePath.Substring(basePath.Length).TrimStart(Path.DirectorySeparatorChar);
        }
    }
}
