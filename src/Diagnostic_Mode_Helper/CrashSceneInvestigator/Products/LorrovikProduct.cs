/*
 * Keeps a static registry of products keyed by canonical name, trimmed and lowercased. Each
 * product holds its own registry of modules, keyed the same way. The static constructor registers
 * four built-in products, and GetProduct and GetModule create entries on demand. FindFiles
 * defaults to FindConfigFiles, which builds a regex per module and then one without a module. It
 * scans fixed root folders plus the install folder and turns each new match into a CsiConfigFile.
 * The foundPaths list passed through every call is the shared dedup record, so whichever scan
 * matches a path first owns it. Subclasses add their own scans through CountFiles and report with
 * PostCount.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using CrashSceneInvestigator.CSI_files;
using Microsoft.Win32;
using OSL_Logging;
using OSL_Persist;

namespace CrashSceneInvestigator.Products
{
	/// <summary>
	/// Known, separately-releaseable products (e.g., Trapeze Capture for RenbeVia ECM, Lorrovik)
	/// </summary>
	public class LorrovikProduct
	{
		#region static Properties and methods...

		public static readonly UnknownProduct UnknownProduct = new UnknownProduct();

		/// <summary>
		/// Static field initializers run before the static constructor body, so this dictionary
		/// exists when the constructor calls Add.
		/// </summary>
		protected static Dictionary<string, LorrovikProduct> productsByName = 
			new Dictionary<string, LorrovikProduct>();

		protected string name;

		static LorrovikProduct()
		{
			Add(new CsiProduct());
			Add(new RapidRedactProduct());
			Add(new TC4HPTProduct());
			Add(new TC4ECMProduct());
		}

		/// <summary>
		/// Repeat calls with names that differ only in case or surrounding spaces reuse the same
		/// product and module.
		/// </summary>
		public static void Add(string productName, string moduleName)
		{
			// Accessing the module will add it when necessary
			GetProduct(productName).AddModule(moduleName);
		}

		/// <summary>
		/// A new product keeps the name exactly as passed, while the key is canonical. For example,
		/// " TC4 " is stored under "tc4" with Name " TC4 ".
		/// </summary>
		public static LorrovikProduct GetProduct(string name)
		{
			string canonicalName = MakeCanonicalName(name);

			if (!productsByName.ContainsKey(canonicalName))
			{
				var product = new LorrovikProduct(name);
				productsByName.Add(canonicalName, product);
			}

			return productsByName[canonicalName];
		}

		#endregion static Properties and methods...

		#region Generic Properties and methods...

		public static ICollection<LorrovikProduct> Products
		{
			// This is a live view of the dictionary, so products added later through GetProduct
			// appear in it.
			get { return productsByName.Values; }
		}

		public string Name {get; private set;}

		/// <summary>
		/// When true, AddIfNewFile still claims matching paths in foundPaths but adds no
		/// CsiConfigFile for them.
		/// </summary>
		public virtual bool Exclude
		{
			get
			{
				return false;
			}
		}

		#region ArchivePath property

		/// <summary>
		/// Generic – returns the archive folder path for the program
		/// </summary>
		public virtual string ArchivePath
		{
			get
			{
				// Wraps the name in backslashes, e.g. Name "CSI" gives @"\CSI\".
				return String.Format(@"\{0}\", Name);
			}
		}

		#endregion  // ArchivePath property

		#region GetModule(...) method

		/// <summary>
		/// Creates the module on first request, so a misspelled name yields a new empty module
		/// instead of failing.
		/// </summary>
		public ProductModule GetModule(string name)
		{
			string canonicalName = MakeCanonicalName(name);

			if (!modulesByName.ContainsKey(canonicalName))
			{
				var module = new ProductModule(name);
				modulesByName.Add(canonicalName, module);
			}
			return modulesByName[canonicalName];
		}

		#endregion  // GetModule(...) method

		public ICollection<ProductModule> Modules
		{
			// An aliased module is stored under each of its keys, so this collection returns it
			// once per key.
			get { return modulesByName.Values; }
		}

		public string InstallFolderPath
		{
			// Calls the virtual method so that overrides such as a registry lookup take effect.
			get { return GetInstallFolderPath(); }
		}

		#region FindFiles(...) method

		/// <summary>
		/// Generic – Finds files having the given product name as a fragment of their path. 
		/// This should often be sufficient for discovery of the program's key configuration 
		/// files. But for files in non-conventional locations, it won't be of use. 
		/// </summary>
		public virtual void FindFiles(
			Notifier    notifier, 
			List<string> foundPaths, 
			List<ICsiFile> csiFiles)
		{
			FindConfigFiles(notifier, foundPaths, csiFiles);
		}
		#endregion  // FindFiles(...) method

		#region GetInstallFolderPath() method

		/// <summary>
		/// Generic – Returns the default installation path for the program
		/// </summary>
		/// <returns>A folder path for the program</returns>
		public virtual string GetInstallFolderPath()
		{
			var installFolder = Environment.SpecialFolder.ProgramFiles;
			// Gives Program Files plus Name, e.g. C:\Program Files\CSI.
			return System.IO.Path.Combine(Environment.GetFolderPath(installFolder), Name);
		}
		#endregion  // GetInstallFolderPath() method

		#endregion Generic Properties and methods...

		protected static string MakeCanonicalName(string name)
		{
			// Name must not be null, because Trim is called on it directly.
			return name.Trim().ToLower();
		}

		protected Dictionary<string, ProductModule> modulesByName = 
			new Dictionary<string, ProductModule>();

		/// <summary>
		/// Protected, so outside code gets instances only through GetProduct or subclasses.
		/// </summary>
		protected LorrovikProduct(string name)
		{
			Name = name;
		}

		protected ProductModule AddModule(string name)
		{
			// Accessing the module will add it to the collection
			return GetModule(name);
		}

		/// <summary>
		/// GetModule creates moduleName if it is missing. An alias that already maps to the same
		/// module, or equals moduleName canonically, is a no-op.
		/// </summary>
		protected void AddAlias(string moduleName, string alias)
		{
			ProductModule module         = GetModule(moduleName);
			string        aliasCanonical = MakeCanonicalName(alias);

			if (!modulesByName.ContainsKey(aliasCanonical))
			{
				modulesByName.Add(aliasCanonical, module);
			}
			// Reached with a different module only when the alias key was already taken, which is
			// reported as an ArgumentException.
			if (!module.Equals(modulesByName[aliasCanonical]))
			{
				throw new ArgumentException(
					String.Format("Failed to make module alias, \"{0}\" refers to an existing module", alias), "alias");
			}
		}

		#region FindConfigFiles(...) method

		/// <summary>
		/// Generic – Finds files having the given product name as a fragment of their path. 
		/// This should often be sufficient for discovery of the program's key configuration 
		/// files. But for files in non-conventional locations, it won't be of use. 
		/// </summary>
		protected void FindConfigFiles(
			Notifier        notifier, 
			List<string>    foundPaths, 
			List<ICsiFile>  csiFiles)
		{
			// The count is taken from foundPaths, not csiFiles, so files claimed by an Exclude
			// product are counted even though they are not collected.
			int initialCount = foundPaths.Count;

			// Module regexes run first, so a file under a module folder is claimed with that
			// module before the module-less pass could claim it with null.
			foreach (var module in Modules)
			{
				Regex regex = MakeRegex(Name, module.Name);
				GatherConfigFiles(regex, module, foundPaths, csiFiles);
			}
			Regex moduleOmittedRegex = MakeRegex(Name);
			GatherConfigFiles(moduleOmittedRegex, null, foundPaths, csiFiles);

			var newCount = foundPaths.Count - initialCount;
			switch (newCount)
			{
				// A zero count goes only to the log at DiagnosticMessage2. One or more is shown
				// through the notifier with singular or plural wording.
				case 0:
					Logger.LogMessage(
						OSL_Logging.LoggingLevels.DiagnosticMessage2,
						String.Format(
							"Found {0} {1} configuration files", newCount, Name));
					break;

				case 1:
					notifier.PostMessage(
						"", 
						String.Format(
							"Found {0} {1} configuration file", newCount, Name));
					break;

				default:
					notifier.PostMessage(
						"", 
						String.Format(
							"Found {0} {1} configuration files", newCount, Name));
					break;
			}
		}

		#endregion  // FindConfigFiles(...) method

		protected void CountFiles(
			string           folderPath,
			string           fileNamePattern, 
			string           archiveSubPath,
			List<ICsiFile>   csiFiles, 
			List<string>     foundPaths)
		{
			// Ignores Exclude and adds a content file for each unseen path, tagged with the
			// caller's archive sub-path.
			List<string> paths = CsiFileHelper.FindFiles(folderPath, fileNamePattern);

			foreach (string path in paths)
			{
				if (!foundPaths.Contains(path))
				{
					foundPaths.Add(path);
					csiFiles.Add(new CsiFileContentFile(path, this, archiveSubPath));
				}
			}
		}

		/// <summary>
		/// This overload collects unseen paths into one list file instead of one entry per file.
		/// </summary>
		protected void CountFiles(
			string          folderPath,
			string          fileNamePattern, 
			CsiFileListFile csiFile,
			List<string>    foundPaths)
		{
			List<string> paths = CsiFileHelper.FindFiles(folderPath, fileNamePattern);

			foreach (string path in paths)
			{
				if (!foundPaths.Contains(path))
				{
					foundPaths.Add(path);
					csiFile.Add(path);
				}
			}
		}

		/// <summary>
		/// Applies the same zero, one or many reporting rule as FindConfigFiles, using nouns the
		/// caller supplies.
		/// </summary>
		protected void PostCount(
			Notifier      notifier, 
			int           count, 
			string        pluralNoun, 
			string        singularNoun)
		{
			string message;
			switch (count)
			{
				case 0:
					message = String.Format("Found {0} {1}", count, pluralNoun);
					Logger.LogMessage(
						OSL_Logging.LoggingLevels.DiagnosticMessage2,
						message);
					break;

				case 1:
					message = String.Format("Found {0} {1}", count, singularNoun);
					notifier.PostMessage("", message);
					break;

				default:
					message = String.Format("Found {0} {1}", count, pluralNoun);
					notifier.PostMessage("", message);
					break;
			}
		}

		private static void Add(LorrovikProduct product)
		{
			string canonicalName = MakeCanonicalName(product.Name);
			// Assigning through the indexer replaces any product already under this key, unlike
			// GetProduct, which keeps the first.
			productsByName[canonicalName] = product;
		}

		private void GatherConfigFiles(
			Regex           regex, 
			ProductModule   module, 
			List<string>    foundPaths, 
			List<ICsiFile>  csiFiles)
		{
			// Eleven searches run in a fixed order: ini and xml under four roots, then ini, xml
			// and config under the install folder. Earlier searches win any path that later ones
			// also match.
			FindFiles(regex, module, CsiFileHelper.OslRootPath, "*.ini", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OslRootPath, "*.xml", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OslCommonRootPath, "*.ini", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OslCommonRootPath, "*.xml", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OclRootPath, "*.ini", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OclRootPath, "*.xml", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OclCommonRootPath, "*.ini", foundPaths, csiFiles);
			FindFiles(regex, module, CsiFileHelper.OclCommonRootPath, "*.xml", foundPaths, csiFiles);

			// Uses the virtual method, so a subclass's install location is searched.
			string programPath = GetInstallFolderPath();
			FindFiles(regex, module, programPath, "*.ini", foundPaths, csiFiles);
			FindFiles(regex, module, programPath, "*.xml", foundPaths, csiFiles);
			FindFiles(regex, module, programPath, "*.config", foundPaths, csiFiles);
		}

		#region FindFiles(...) method

		private void FindFiles(
			Regex           regex, 
			ProductModule   module, 
			string          folderPath, 
			string          fileNamePattern,
			List<string>    foundPaths, 
			List<ICsiFile>  csiFiles)
		{
			// Missing roots or install folders are skipped silently, costing nothing and adding
			// nothing.
			if (!System.IO.Directory.Exists(folderPath))
			{
				return;
			}

			List<string> paths = CsiFileHelper.FindFiles(regex, folderPath, fileNamePattern);

			foreach (string path in paths)
			{
				AddIfNewFile(path, module, foundPaths, csiFiles);
			}
		}

		private void AddIfNewFile(
			string          path,
			ProductModule   module, 
			List<string>    foundPaths, 
			List<ICsiFile>  csiFiles)
		{
			if (foundPaths.Contains(path))
			{
				return;
			}

			// The path is claimed before the Exclude check, so later scans that share foundPaths
			// skip it even when this product keeps nothing.
			foundPaths.Add(path);

			if (Exclude)
			{
				return;
			}

			csiFiles.Add(new CsiConfigFile(path, this, module));
		}
		#endregion  // FindFiles(...) method

		#region MakeRegex...

		private Regex MakeRegex(string productName)
		{
			// Generates... 
			//    @"\\<productName>\\.*(?:ini|xml|config)"
			// E.g.:
			//    @"\\TRAPEZE CAPTURE FOR RENBEVIA ECM SP3\\.*(?:ini|xml|config)"
			return new Regex(String.Format("[\\\\/]{0}[\\\\/].*(?:ini|xml|config)", Regex.Escape(productName)));
		}

		private Regex MakeRegex(string productName, string moduleName)
		{
			// Generates... 
			//    @"\\<productName>\\<moduleName>\\[^\\]+\.(?:ini|xml|config)"
			// E.g.:
			//    @"\\TRAPEZE CAPTURE FOR RENBEVIA ECM SP3\\CAPWIN\\[^\\]+\.(?:ini|xml|config)"
			return new Regex(
				String.Format(
					"[\\\\/]{0}[\\\\/]{1}[\\\\/][^\\\\/]+\\.(?:ini|xml|config)", 
					Regex.Escape(productName), 
					Regex.Escape(moduleName)));
		}
		#endregion  // MakeRegex...
	}
}
