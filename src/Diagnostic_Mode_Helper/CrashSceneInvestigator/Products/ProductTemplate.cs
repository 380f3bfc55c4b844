/*
 * Shows the two ways a product can gather extra files before the generic config search. Dongle
 * files become one content file each under an archive sub-path. Widget files are merged into a
 * single list file that is kept only when it is non-empty. This class is not among the products
 * the base static constructor registers.
 */
using System;
using System.Collections.Generic;
using CrashSceneInvestigator.CSI_files;

namespace CrashSceneInvestigator.Products
{
	public class ProductTemplate :
		LorrovikProduct
	{
		public ProductTemplate() :
			base("Template only - not a product")
		{}

		public override void FindFiles(
			Notifier        notifier, 
			List<string>    foundPaths, 
			List<ICsiFile>  csiFiles)
		{
			// The custom scans run before base.FindFiles, so they claim their paths first in the
			// shared foundPaths.
			AddDongleFiles(notifier, foundPaths, csiFiles);
			CountWidgetFiles(notifier, foundPaths, csiFiles);
			base.FindFiles(notifier, foundPaths, csiFiles);
		}

		private void AddDongleFiles(
			Notifier        notifier, 
			List<string>    foundPaths, 
			List<ICsiFile>  csiFiles)
		{
			// The count is the growth of csiFiles, so it covers only files this method added.
			var initialCount = csiFiles.Count;

			string folderPath =
				CsiFileHelper.MakePath(
					Environment.SpecialFolder.ApplicationData,
					"Lorrovik\\Dongle data");
			// The foundPaths check means a file matched by both patterns, or found in both
			// folders, is added once.
			CountFiles(folderPath, "*.wtf",  "AppData\\Dongles", csiFiles, foundPaths);
			CountFiles(folderPath, "*.wtfx", "AppData\\Dongles", csiFiles, foundPaths);

			string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			CountFiles(desktopPath, "*.wtf",  "Desktop\\Dongles", csiFiles, foundPaths);
			CountFiles(desktopPath, "*.wtfx", "Desktop\\Dongles", csiFiles, foundPaths);

			var fileCount = csiFiles.Count - initialCount;
			PostCount(notifier, fileCount, "bogus files", "bogus file");
		}

		private void CountWidgetFiles(
			Notifier notifier, 
			List<string> foundPaths, 
			List<ICsiFile> csiFiles)
		{
			var combinedFile = new CsiFileListFile(this, "Widget files.txt", false);

			string folderPath =
				CsiFileHelper.MakePath(
					Environment.SpecialFolder.ApplicationData, "Lorrovik\\Widgets");
			CountFiles(folderPath, "*.wtf",  combinedFile, foundPaths);
			CountFiles(folderPath, "*.wtfx", combinedFile, foundPaths);

			string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			CountFiles(desktopPath, "*.wtf",  combinedFile, foundPaths);
			CountFiles(desktopPath, "*.wtfx", combinedFile, foundPaths);

			PostCount(notifier, combinedFile.Count, "reporting data files", "reporting data file");
			// Adding only when the count is above zero keeps an empty list file out of the
			// results. Its paths are still recorded in foundPaths.
			if (combinedFile.Count > 0)
			{
				csiFiles.Add(combinedFile);
			}
		}

		private const string ProductName = "Template only - not a product";
	}
}
