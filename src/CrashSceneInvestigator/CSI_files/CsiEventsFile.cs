/*
 * Collects entries from the Windows Application event log and groups them into one archive text
 * file per product module, plus a shared file for entries with the generic source. FindEvents
 * scans for the generic source first, then, for each product not marked Exclude, makes one pass
 * over the log per module, matching Source to the module name. A module's group is created, and
 * appended to the caller's list, when it gets its first entry, so groups with no entries are not
 * added. AddToArchive writes a group to a temporary file, one line per entry, archives it and
 * deletes the temporary copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CrashSceneInvestigator.Products;
using OSL_Logging;
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    public class CsiEventsFile : ICsiFile
    {
        /// <summary>
        /// Static, and nothing here clears it, so groups and the entries in them persist across
        /// FindEvents calls.
        /// </summary>
        private static readonly Dictionary<LorrovikProduct, Dictionary<ProductModule, CsiEventsFile>> FilesByProductAndModule =
            new Dictionary<LorrovikProduct, Dictionary<ProductModule, CsiEventsFile>>();
        /// <summary>
        /// Shared group built on the unknown product with no module, so it is archived at that
        /// product's root.
        /// </summary>
        private static readonly CsiEventsFile UnknownProductFile = new CsiEventsFile();

        private readonly LorrovikProduct _product;
        private readonly ProductModule _module;
        private readonly List<EventLogEntry> _events;


        public static void FindEvents(Notifier notifier, List<ICsiFile> csiFiles)
        {
            notifier.TellActivity("Searching ...");
            // Opens the local machine's Application log; each scan below enumerates its Entries
            // again.
            var eventLog = new EventLog("Application");
            int eventCount = 0;
            // Runs first, so if the shared file gets entries it precedes the module files in
            // csiFiles.
            FindNonProductEvents(eventLog, csiFiles, ref eventCount);
            foreach (LorrovikProduct product in LorrovikProduct.Products)
            {
                FindEvents(product, eventLog, csiFiles, ref eventCount);
            }

            // Zero is only logged at debug level; one or more is posted to the user with singular
            // or plural wording.
            switch (eventCount)
            {
                case 0:
                    Logger.LogMessage(LoggingLevels.DEBUG, "Found 0 events");
                    break;
                case 1:
                    notifier.PostMessage("", string.Format("Found {0} event", eventCount));
                    break;
                default:
                    notifier.PostMessage("", string.Format("Found {0} events", eventCount));
                    break;
            }
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            string tempFilePath = WriteFile(tempFileHelper);
            archive.Add(tempFilePath, GetArchivePath());
            tempFileHelper.DeleteFile(tempFilePath);
        }

        private static void FindEvents(LorrovikProduct product,
                                       EventLog eventLog,
                                       List<ICsiFile> csiFiles,
                                       ref int eventCount)
        {
            // Excluded products contribute no event files.
            if (product.Exclude)
            {
                return;
            }
            foreach (ProductModule module in product.Modules)
            {
                FindEvents(product, module, eventLog, csiFiles, ref eventCount);
            }
        }

        private static void FindEvents(LorrovikProduct product,
                                       ProductModule module,
                                       EventLog eventLog,
                                       List<ICsiFile> csiFiles,
                                       ref int eventCount)
        {
            foreach (EventLogEntry entry in eventLog.Entries)
            {
                // Exact, case-sensitive comparison with the module name.
                if (entry.Source == module.Name)
                    AddEvent(product, module, entry, csiFiles, ref eventCount);
            }
        }

        private static void FindNonProductEvents(EventLog eventLog, List<ICsiFile> csiFiles, ref int eventCount)
        {
            int initialCount = eventCount;

            foreach (EventLogEntry entry in eventLog.Entries)
            {
                // Only this exact literal qualifies; entries whose source is a module name are
                // left to the per-module passes.
                if (entry.Source != "Lorrovik") continue;

                UnknownProductFile.AddEvent(entry, ref eventCount);
            }

            // Added only if this pass found at least one entry, so an empty shared file is not
            // added here.
            if (eventCount > initialCount)
                csiFiles.Add(UnknownProductFile);
        }

        private static void AddEvent(LorrovikProduct product,
                                     ProductModule module,
                                     EventLogEntry entry,
                                     List<ICsiFile> csiFiles,
                                     ref int eventCount)
        {
            GetFile(product, module, csiFiles).AddEvent(entry, ref eventCount);
        }

        private static CsiEventsFile GetFile(LorrovikProduct product, ProductModule module, List<ICsiFile> csiFiles)
        {
            // Falls back to the shared file, which this branch does not append to csiFiles.
            if (product == null || module == null)
            {
                return UnknownProductFile;
            }

            if (!FilesByProductAndModule.ContainsKey(product))
            {
                FilesByProductAndModule.Add(product, new Dictionary<ProductModule, CsiEventsFile>());
            }

            Dictionary<ProductModule, CsiEventsFile> filesByModule = FilesByProductAndModule[product];
            // The first entry for a product and module pair creates the file and registers it with
            // csiFiles; later entries reuse it.
            if (!filesByModule.ContainsKey(module))
            {
                var file = new CsiEventsFile(product, module);
                filesByModule.Add(module, file);
                csiFiles.Add(file);
            }

            return filesByModule[module];
        }

        private CsiEventsFile(LorrovikProduct product, ProductModule module)
        {
            _product = product;
            _module = module;
            _events = new List<EventLogEntry>();
            var text = new StringBuilder("Found events");
            text.AppendFormat(" for product: \"{0}\"", product.Name);
            if (module != null)
            {
                text.AppendFormat(", module: \"{0}\"", module.Name);
            }

            Logger.LogMessage(LoggingLevels.DEBUG, text.ToString());
        }

        private CsiEventsFile()
            : this(LorrovikProduct.UnknownProduct, null)
        {
        }

        private void AddEvent(EventLogEntry entry, ref int eventCount)
        {
            _events.Add(entry);
            // eventCount is passed by ref through every scan, so this one counter totals entries
            // across all groups.
            ++eventCount;
        }

        private string GetArchivePath()
        {
            // Example: module M gives ArchivePath followed by "M\Application events.txt"; no
            // module gives ArchivePath followed by "Application events.txt".
            if (_module == null)
            {
                return string.Format("{0}Application events.txt", _product.ArchivePath);
            }

            return string.Format("{0}{1}\\Application events.txt", _product.ArchivePath, _module.Name);
        }

        private string WriteFile(TempFileHelper tempFileHelper)
        {
            string path = tempFileHelper.CreateFile(_product.Name);
            // The writer is disposed before the path is returned, so the file is flushed and
            // closed when the archive reads it.
            using (TextWriter writer = new StreamWriter(path))
            {
                WriteFile(writer);
            }
            return path;
        }

        private void WriteFile(TextWriter writer)
        {
            foreach (EventLogEntry entry in _events)
            {
                WriteEvent(writer, entry);
            }
        }

        private void WriteEvent(TextWriter writer, EventLogEntry entry)
        {
            // Preset to the raw text so the finally block has a message to write if a later step
            // throws.
            string message = entry.Message;
            try
            {
                // Argument 1, TimeWritten, appears twice: as a day/month/year date, then as a
                // 12-hour time with an AM/PM marker.
                string preMessage = string.Format(
                    "Written: {1:dd/MM/yyyy} {1:hh:mm:ss tt}, Source: {2}, Type: {0}, Category: {3}, User: {4}, Computer: {5}"
                    , entry.EntryType
                    , entry.TimeWritten
                    , entry.Source
                    , entry.Category
                    , entry.UserName
                    , entry.MachineName);
                writer.Write(preMessage);

                // Extract really useful Lorrovik messages
                writer.Write(", Message: ");
                // Line breaks become ¶, so each entry stays on one output line and the pattern,
                // whose dot does not match newlines, can run to the end of the message.
                message = entry.Message.Replace(Environment.NewLine, "¶");
                // Matches the fallback text produced when an entry's description cannot be
                // resolved; group 1 captures the quoted insertion text at the end, dropping the
                // boilerplate around it.
                var regEx = new Regex(
                    @"The description for Event ID '[-0-9]+' in Source '.+' cannot be found.  The local computer may not have the necessary registry information or message DLL files to display the message, or you may not have permission to access them.  The following information is part of the event:'(.*)'$");
                Match match = regEx.Match(message);
                if (match.Success)
                {
                    message = match.Groups[1].Value;
                }
            }
            catch (Exception e)
            {
                // The exception text takes the place of the rest of the entry, and the finally
                // block then writes whatever message holds at that point.
                writer.Write(e.Message);
            }
            finally
            {
                // Runs on every path, so each entry ends with one line terminator.
                writer.WriteLine(message);
            }
        }
    }
}
