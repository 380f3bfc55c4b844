/*
 * Main reads the options, then either shows the usage dialog and exits (on a bad option or on
 * help), or goes on to the investigation. With --diagnostic, RunDiagnosticMode first halts at a
 * message box while the problem is reproduced. Meanwhile the registry value named by --reg-path,
 * if given, is raised to the diagnostic logging level, and a finally block restores or deletes it.
 * Only then does an Investigation run, with a Notifier that prints every activity and message text
 * to the console.
 */
using System;
using System.Windows.Forms;
using CrashSceneInvestigator.Products;
using Microsoft.Win32;
using OSL_Logging;

namespace CrashSceneInvestigator
{
	internal static class Program
	{
		#region Main(...) method

		/// <summary>
		/// Reads the command line, then shows the usage window or gathers the products' files into an archive
		/// </summary>
		[STAThread]
		internal static int Main(string[] args)
		{
			string productName = null;
			string regPath     = null;
			bool   diagnostic  = false;
			bool   findEvents  = true;
			bool   help        = false;
			string error       = null;

			// Parsing stops at the first error, so only that error reaches the usage dialog.
			for (int i = 0; i < args.Length && error == null; i++)
			{
				switch (args[i])
				{
					case "--product":
					case "/p":
						// GetValue moves i onto the value, so the loop's i++ steps past it instead
						// of reading it as an option.
						productName = GetValue(args, ref i, ref error);
						break;
					case "--diagnostic":
					case "/d":
						diagnostic = true;
						break;
					case "--reg-path":
					case "/l":
						regPath = GetValue(args, ref i, ref error);
						break;
					case "--no-events":
					case "/-e":
						findEvents = false;
						break;
					case "--help":
					case "/?":
						help = true;
						break;
					default:
						error = String.Format("Unknown option \"{0}\"", args[i]);
						break;
				}
			}
			if (error == null && diagnostic && productName == null)
			{
				error = "--diagnostic requires the product name to be set with --product";
			}

			if (error != null || help)
			{
				using (UsageForm form = (error == null) ? new UsageForm() : new UsageForm(error))
				{
					form.ShowDialog();
				}
				return (error == null) ? 0 : 1;
			}

			if (productName != null)
			{
				LorrovikProduct.GetProduct(productName);
			}
			if (diagnostic)
			{
				// This blocks until OK is pressed and the registry is restored, so the
				// investigation below starts only after the problem was reproduced.
				RunDiagnosticMode(productName, regPath);
			}

			var notifier = new Notifier();
			notifier.Activity += WriteToConsole;
			notifier.Message  += WriteToConsole;
			new Investigation(notifier, findEvents).Run();
			return 0;
		}

		#endregion  // Main(...) method

		private static string GetValue(string[] args, ref int index, ref string error)
		{
			// For args {"/p"} and index 0, 1 is not below 1, so the error is set and null returned
			// because the option is the last argument.
			if (index + 1 < args.Length)
			{
				return args[++index];
			}
			error = String.Format("Option \"{0}\" needs a value", args[index]);
			return null;
		}

		private static void WriteToConsole(object sender, InvestigationEventArgs e)
		{
			Console.WriteLine(e.Text);
		}

		#region Diagnostic mode...

		/// <summary>
		/// Waits while the user reproduces the problem; the logging level at regPath, when given, 
		/// is raised meanwhile. regPath is the hive's name, the key's path and the value's name.
		/// </summary>
		private static void RunDiagnosticMode(string productName, string regPath)
		{
			string            keyPath   = null;
			string            valueName = null;
			object            oldValue  = null;
			RegistryValueKind oldKind   = RegistryValueKind.Unknown;

			if (regPath != null)
			{
				// For "HKEY_CURRENT_USER\Software\X\Level", keyPath is
				// "HKEY_CURRENT_USER\Software\X" and valueName is "Level". Without any backslash,
				// Substring gets length -1 and throws.
				keyPath   = regPath.Substring(0, regPath.LastIndexOf('\\'));
				valueName = regPath.Substring(regPath.LastIndexOf('\\') + 1);
				using (RegistryKey key = OpenKey(keyPath))
				{
					// Reading the value unexpanded and keeping its kind lets an expandable string
					// be written back exactly as it was.
					oldValue = key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
					if (oldValue != null)
					{
						oldKind = key.GetValueKind(valueName);
					}
					key.SetValue(valueName, (int) LoggingLevels.DiagnosticMessage2, RegistryValueKind.DWord);
					key.Flush();
				}
			}

			try
			{
				MessageBox.Show(
					String.Format(
						"{0} is in diagnostic mode.\n\nReproduce the problem, then press OK.", productName),
					"Diagnostic Mode Helper");
			}
			finally
			{
				if (regPath != null)
				{
					using (RegistryKey key = OpenKey(keyPath))
					{
						// When there was no value before, it is removed again; false keeps
						// DeleteValue from throwing if it is already gone.
						if (oldValue == null)
						{
							key.DeleteValue(valueName, false);
						}
						else
						{
							key.SetValue(valueName, oldValue, oldKind);
						}
						key.Flush();
					}
				}
			}
		}

		private static RegistryKey OpenKey(string keyPath)
		{
			// The hive is the text before the first backslash, matched case-insensitively against
			// these keys' names, such as HKEY_LOCAL_MACHINE; CreateSubKey opens the rest writable,
			// creating it if missing.
			string hiveName = keyPath.Substring(0, keyPath.IndexOf('\\'));
			RegistryKey[] hives = { Registry.ClassesRoot, Registry.CurrentUser, Registry.LocalMachine, Registry.Users };
			foreach (RegistryKey hive in hives)
			{
				if (String.Equals(hive.Name, hiveName, StringComparison.OrdinalIgnoreCase))
				{
					return hive.CreateSubKey(keyPath.Substring(hiveName.Length + 1));
				}
			}
			throw new ArgumentException(String.Format("Unknown registry hive \"{0}\"", hiveName), "keyPath");
		}

		#endregion  // Diagnostic mode...
	}
}
