/*
 * Builds a system-information text file for the archive from environment data, WMI queries, the
 * registry and the version resources of a few system DLLs. AddToArchive writes the whole report to
 * a temp file in one pass and adds that file under the name held in FileName. The report follows a
 * fixed order: tool version, machine and hardware details, operating system and DLL versions, then
 * environment variables. Several lookups fall back to placeholder text, or leave out a line, when
 * a query fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using Microsoft.Win32;
using OSL_Logging;
using OSL_Persist;
using CrashSceneInvestigator.Products;

namespace CrashSceneInvestigator.CSI_files
{
    class CsiSysInfoFile : ICsiFile
    {
        /// <summary>
        /// A public field naming the entry inside the archive. AddToArchive puts a backslash in
        /// front of it.
        /// </summary>
        public string FileName = "System Information.txt";

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            var archivePath = string.Format(@"\{0}", FileName);
            string filePath = WriteFile(tempFileHelper);
            archive.Add(filePath, archivePath);
        }

        private string WriteFile(TempFileHelper tempFileHelper)
        {
            string filePath = tempFileHelper.CreateFile("Data files.txt");
            using (TextWriter writer = new StreamWriter(filePath))
            {
                WriteFile(writer);
            }
            return filePath;
        }

        private void WriteFile(TextWriter writer)
        {
            writer.WriteLine("Crash Scene Investigator {0}", CsiProduct.Version);
            writer.WriteLine();

            writer.WriteLine("Machine name: {0}, ID: {1}", Environment.MachineName, GetMachineId());
            writer.WriteLine("Motherboard: {0}", GetMotherboardDescription());
            writer.WriteLine("Processors: {0} ({1})", Environment.ProcessorCount, GetProcessorDescription());
            // Writes one Id line per processor object that WMI reports, and none if the query
            // fails.
            foreach (var processorId in GetWmiValues("ProcessorId", "Win32_processor"))
            {
                writer.WriteLine("  Id = {0}", processorId);
            }
            ulong physicalMemory = GetPhysicalMemoryInBytes();
            // Two 8 GiB modules total 17179869184 bytes, shown as "16.0 gigabytes (17,179,869,184
            // bytes)". The grouping separator follows the current culture.
            writer.WriteLine("Physical memory: {0:0.0} gigabytes ({1:0,0} bytes)", physicalMemory/1024.0/1024.0/1024.0, physicalMemory);
            WriteOsVersions(writer);
            WriteEnvironmentVariables(writer);
        }

        private static string GetMotherboardDescription()
        {
            try
            {
                // Only the first board returned is used. No result, or any exception, gives "No
                // description".
                var finder = new ManagementObjectSearcher("Select Manufacturer, SerialNumber from Win32_BaseBoard");
                foreach (ManagementBaseObject wmiInfo in finder.Get())
                {
                    return string.Format("manafacturer {0}, serial No. {1}", wmiInfo["Manufacturer"], wmiInfo["SerialNumber"]);
                }
            }
            catch (Exception)
            {
            }
            return "No description";
        }

        private static string GetProcessorDescription()
        {
            var values = GetWmiValues("Description", "Win32_processor").ToList();
            // Only the first processor's description is shown, even on machines that report
            // several.
            return values.Any() ? values.First() : "No description";
        }

        private static IEnumerable<string> GetWmiValues(string propertyName, string className)
        {
            var list = new List<string>();
            try
            {
                // Builds a WQL query such as "Select Description from Win32_processor" and returns
                // that property as text for each object found. Exceptions are swallowed, so a
                // failing query does not stop the report.
                var finder = new ManagementObjectSearcher(string.Format("Select {0} from {1}", propertyName, className));
                list.AddRange(finder.Get().Cast<ManagementBaseObject>().Select(wmiObject => wmiObject[propertyName].ToString()));
            }
            catch (Exception)
            {
            }
            return list;
        }

        private static string GetMachineId()
        {
            // The 64-bit view is requested explicitly so that a 32-bit process reads the real key
            // rather than the redirected 32-bit view.
            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey subkey = rk.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    // The two fallback texts tell a missing key apart from a key that lacks the
                    // value.
                    if (subkey == null)
                    {
                        return "No machine ID location";
                    }
                    else
                    {
                        object id = subkey.GetValue("MachineGuid");
                        return id == null ? "No machine ID" : id.ToString();
                    }
                }
            }
        }

        private static ulong GetPhysicalMemoryInBytes()
        {
            var searcher = new ManagementObjectSearcher(new ObjectQuery("Select * from Win32_PhysicalMemory"));
            // Sums Capacity over every memory module, starting from 0, so a machine reporting no
            // modules shows 0 bytes.
            return searcher.Get().Cast<ManagementBaseObject>().Aggregate(0UL, (current, memoryDevice) => current + (ulong) memoryDevice["Capacity"]);
        }

        private static void WriteEnvironmentVariables(TextWriter writer)
        {
            writer.WriteLine();
            writer.WriteLine("Environment variables:");

            IDictionary variables = Environment.GetEnvironmentVariables();
            // Variables appear in the dictionary's enumeration order, which is not sorted.
            foreach (var key in variables.Keys)
            {
                writer.WriteLine("  {0}={1}", key, variables[key]);
            }
        }

        private void WriteOsVersions(TextWriter writer)
        {
            writer.WriteLine();
            writer.WriteLine("Operating system: {0}", Environment.OSVersion);

            // Each DLL is looked up in the system folder through CsiFileHelper.MakePath.
            WriteSystemFileDescription("Common controls", "Comctl32.dll", writer);
            WriteSystemFileDescription("Common dialogs", "comdlg32.dll", writer);
            WriteSystemFileDescription("Lightweight API", "Shlwapi.dll", writer);
            WriteSystemFileDescription("Windows shell", "Shell32.dll", writer);
        }

        private void WriteSystemFileDescription(string name, string fileName, TextWriter writer)
        {
            Logger.LogMessage(LoggingLevels.Detailed, string.Format("Writing description for system file \"{0}\"", fileName));

            try
            {
                var path = CsiFileHelper.MakePath(Environment.SpecialFolder.System, fileName);
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
                // Left-aligns the label to 18 characters and the version to 5, then adds the
                // description and file name in parentheses.
                writer.WriteLine("  {0,-18}{1,-5}  ({2} - {3})", name, info.FileVersion, info.FileDescription, fileName);
            }
            catch (Exception e)
            {
                // A failure for one DLL is logged and its line is skipped, so the remaining DLLs
                // are still written.
                Logger.LogError(e, "Failed to write system file description.");
            }
        }
    }
}
