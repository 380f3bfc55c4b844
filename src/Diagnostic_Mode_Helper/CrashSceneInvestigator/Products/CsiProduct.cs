/*
 * Describes the diagnostic tool itself as a product. Its name is the folder that holds the running
 * assembly, and its version text is built from the calling assembly's file time. Its Exclude
 * override makes the base search record matching paths as found without collecting them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace CrashSceneInvestigator.Products
{
	internal class CsiProduct :
		LorrovikProduct
	{
		public CsiProduct() :
			base(ProductName)
		{}

		public override bool Exclude
		{
			get
			{
				return true;
			}
		}

		public static string Version
		{
			get
			{
				// GetCallingAssembly gives the assembly whose code read this property, so the
				// reported file time belongs to that caller's file.
				Assembly callingAssembly    = Assembly.GetCallingAssembly();
				Version  assemblyVersion    = callingAssembly.GetName().Version;
				FileInfo assemblyFileInfo   = new FileInfo(callingAssembly.Location);
				DateTime assemblyLinkerTime = assemblyFileInfo.LastWriteTime;

				string release = String.Format("Version {0}.{1,2:00}",
				                                assemblyVersion.Major, assemblyVersion.Minor);
				string beta = String.Format("Version {0}.{1,2:00}.{2} Beta",
				                            assemblyVersion.Major, assemblyVersion.Minor,
				                            assemblyVersion.Revision);
				string alpha = String.Format("Version {0}.{1,2:00}.{2} Alpha",
				                             assemblyVersion.Major, assemblyVersion.Minor,
				                             assemblyVersion.Revision);
				string devBuild = String.Format("Dev. build at {0}", assemblyLinkerTime);

				return devBuild;
			}
		}

		private static string ProductName
		{
			get
			{
				string executablePath = Assembly.GetExecutingAssembly().Location;
				string programFolderPath = Path.GetDirectoryName(executablePath);
				// Takes the last folder of the assembly location, e.g. C:\Tools\CSI\CSI.exe gives
				// "CSI", so renaming the folder changes the product's name and its lookup key.
				return Path.GetFileName(programFolderPath);
			}
		}

		/// <summary>
		/// Conditional drops every call to this from builds without DEBUG defined.
		/// </summary>
		[Conditional("DEBUG")]
		static private void AddBuildType(ref string version)
		{
			version += " - Debug";
		}
	} // End of CsiProduct class
} // End of CrashSceneInvestigator.Products namespace
