/*
 * Runs one diagnostic collection. File finders and the event and registry readers fill a shared
 * list of ICsiFile items, and system and per-product information items are appended to it. Every
 * item is then written into a timestamped zip in the current folder. The path of the finished
 * archive is posted through the notifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CrashSceneInvestigator.CSI_files;
using CrashSceneInvestigator.Products;
using OSL_Persist;

namespace CrashSceneInvestigator
{
    public delegate void InvestigationDelegate(object sender, InvestigationEventArgs e);

    public class InvestigationEventArgs : EventArgs
    {
        public InvestigationEventArgs(string title, string text)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }
    }

    /// <summary>
    /// Finds the files, events, registry keys and system information of the Lorrovik products,
    /// and puts them into one archive in the current folder
    /// </summary>
    public class Investigation
    {
        private readonly Notifier _notifier;
        private readonly bool _findEvents;

        public Investigation(Notifier notifier, bool findEvents)
        {
            _notifier = notifier;
            _findEvents = findEvents;
        }

        public void Run()
        {
            // The file finders share foundPaths in the order below. CsiLogFile skips paths that
            // are already listed, so an earlier finder wins for a duplicate path. The event and
            // registry readers only add items.
            var foundPaths = new List<string>();
            var csiFiles = new List<ICsiFile>();

            CsiLogFile.FindFiles(_notifier, foundPaths, csiFiles);
            CsiProblemFile.FindFiles(_notifier, foundPaths, csiFiles);
            foreach (LorrovikProduct product in LorrovikProduct.Products)
            {
                product.FindFiles(_notifier, foundPaths, csiFiles);
            }
            CsiFileListFile.FindFiles(_notifier, foundPaths, csiFiles);
            if (_findEvents)
            {
                CsiEventsFile.FindEvents(_notifier, csiFiles);
            }
            CsiRegistryFile.FindEntries(_notifier, csiFiles);
            csiFiles.Add(new CsiSysInfoFile());
            foreach (LorrovikProduct product in LorrovikProduct.Products)
            {
                if (!product.Exclude)
                {
                    csiFiles.Add(new CsiProductFile(product));
                }
            }

            _notifier.TellActivity("Archiving ...");
            // Dots replace colons in the time, because Windows forbids colons in file names; the
            // name is resolved against the current folder.
            string archivePath = Path.GetFullPath(string.Format("CSI {0:yyyy-MM-dd HH.mm.ss}.zip", DateTime.Now));
            // Both objects are disposed at the end of the block, tempFileHelper first. If an
            // AddToArchive call throws, both are still disposed, but the final message is not
            // posted.
            using (var archive = new SampleBag(archivePath))
            using (var tempFileHelper = new TempFileHelper())
            {
                foreach (ICsiFile csiFile in csiFiles)
                {
                    csiFile.AddToArchive(archive, tempFileHelper);
                }
            }
            _notifier.PostMessage("", archivePath);
        }
    }
}
