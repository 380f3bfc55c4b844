/*
 * Product for Trapeze Capture for RenbeVia ECM. It first collects xml, ini and ddf files from its
 * common application data folder, plus ini files from the Scanner Info subfolder. It then runs the
 * generic config search. Its install folder comes from the registry value InstallLocation, falling
 * back to Program Files plus Name.
 */
using System;
using System.Collections.Generic;

using CrashSceneInvestigator.CSI_files;
using OSL_Persist;

namespace CrashSceneInvestigator.Products
{
	public class TC4ECMProduct :
		LorrovikProduct
	{
		public TC4ECMProduct() :
			base(ProductName)
		{}

		public override void FindFiles(
			Notifier        notifier, 
			List<string>    foundPaths, 
			List<ICsiFile> csiFiles)
		{
			AddTC4ECMFiles(notifier, foundPaths, csiFiles);
			base.FindFiles(notifier, foundPaths, csiFiles);
		}

		public override string GetInstallFolderPath()
		{
			const string keyPath   = @"HKEY_LOCAL_MACHINE\SOFTWARE\Lorrovik Systems" + 
			                         @"\Capture for LANNEFEN";
			const string valueName = "InstallLocation";
			// A null result from the registry lookup falls through to the base Program Files path.
			string folderPath = RegistryHelper.GetString(
				valueName, keyPath, null, Microsoft.Win32.Registry.LocalMachine);
			return folderPath ?? base.GetInstallFolderPath();
		}

		private void AddTC4ECMFiles(
			Notifier        notifier, 
			List<string>    foundPaths, 
			List<ICsiFile> csiFiles)
		{
			var initialCount = csiFiles.Count;

			string folderPath = 
				CsiFileHelper.MakePath(Environment.SpecialFolder.CommonApplicationData,
				                       @"Lorrovik\Trapeze Capture for LANNEFEN\");
			// "AppData" sets the archive sub-path for these files, and Scanner Info files go under
			// "AppData\ScannerInfo".
			CountFiles(folderPath, "*.xml", "AppData", csiFiles, foundPaths);
			CountFiles(folderPath, "*.ini", "AppData", csiFiles, foundPaths);
			CountFiles(folderPath, "*.ddf", "AppData", csiFiles, foundPaths);

			folderPath = 
				CsiFileHelper.MakePath(Environment.SpecialFolder.CommonApplicationData,
				                       @"Lorrovik\Trapeze Capture for LANNEFEN\Scanner Info\");
			CountFiles(folderPath, "*.ini", "AppData\\ScannerInfo", csiFiles, foundPaths);

			// The count covers files from both folders and excludes any path already claimed in
			// foundPaths.
			var fileCount = csiFiles.Count - initialCount;
			PostCount(
				notifier, fileCount, "Trapeze Capture for RenbeVia ECM files", 
				"Trapeze Capture for RenbeVia ECM file");
		}

		/// <summary>
		/// Records an unseen path and appends it to the given list file. A path already in
		/// foundPaths leaves both unchanged.
		/// </summary>
		private static void AddIfNewFile(
			List<string>          foundPaths, 
			List<ICsiFile> csiFiles, 
			string                path, 
			CsiFileListFile       file)
		{
			if (foundPaths.Contains(path))
			{
				return;
			}

			foundPaths.Add(path);
			file.Add(path);
		}
		private const string ProductName = "Trapeze Capture for RenbeVia ECM";
	}
}
