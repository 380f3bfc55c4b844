/*
 * Dumps the registry values beneath one fixed software key into text files for the archive.
 * FindEntries registers two instances, one for the local-machine hive and one for the current
 * user's hive. Each instance later writes its temp file, adds it under its own archive name and
 * deletes it. Writing walks the key tree depth first. It prints a header for each key that has
 * values, then one Name/Type/Data block per value, with the layout chosen by the value's registry
 * kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using OSL_Logging;
using OSL_Persist;

namespace CrashSceneInvestigator.CSI_files
{
    class CsiRegistryFile : ICsiFile
    {
        /// <summary>
        /// The hive whose subtree is dumped. Only the constructor sets it.
        /// </summary>
        private RegistryKey rootKey;
        /// <summary>
        /// The entry name inside the archive, such as \HKLM.txt.
        /// </summary>
        private string archivePath;

        /// <summary>
        /// Only appends the two registry dumps to the caller's list. Nothing is read or written
        /// until each entry's AddToArchive runs.
        /// </summary>
        internal static void FindEntries(Notifier notifier, List<ICsiFile> csiFiles)
        {
            notifier.TellActivity("Searching ...");

            csiFiles.Add(new CsiRegistryFile(Registry.LocalMachine, @"\HKLM.txt"));
            // The current user's name becomes part of the entry name, so this file is named after
            // whoever runs the tool.
            csiFiles.Add(new CsiRegistryFile(Registry.CurrentUser,
                                             string.Format(@"\HKCU - {0}.txt", Environment.UserName)));
        }

        public void AddToArchive(SampleBag archive, TempFileHelper tempFileHelper)
        {
            string path = WriteFile(rootKey, tempFileHelper);
            archive.Add(path, archivePath);
            tempFileHelper.DeleteFile(path);
        }

        /// <summary>
        /// The constructor is private, so instances can come only from FindEntries.
        /// </summary>
        private CsiRegistryFile(RegistryKey rootKey, string archivePath)
        {
            this.rootKey = rootKey;
            this.archivePath = archivePath;
        }

        private string WriteFile(RegistryKey rootKey, TempFileHelper tempFileHelper)
        {
            // The temp file is named after the hive, for example HKEY_LOCAL_MACHINE.
            string path = tempFileHelper.CreateFile(rootKey.Name);
            using (TextWriter writer = new StreamWriter(path))
            {
                WriteFile(writer, rootKey);
            }
            return path;
        }

        private void WriteFile(TextWriter writer, RegistryKey rootKey)
        {
            // Only this one subtree is written, not the whole hive.
            WriteKey(writer, rootKey, @"Software\Lorrovik Systems");
        }

        private void WriteKey(TextWriter writer, RegistryKey rootKey, string keyPath)
        {
            // A key with no values gets no header, but its subkeys are still visited below. The
            // traversal is depth first, so a key's own values come before anything from its
            // subkeys.
            WriteValues(writer, rootKey, keyPath, RegistryHelper.GetValueNames(keyPath, rootKey));

            foreach (string subKeyName in RegistryHelper.GetSubKeys(keyPath, rootKey))
            {
                // Path.Combine joins with the directory separator, which on Windows is the
                // backslash that registry paths also use.
                WriteKey(writer, rootKey, Path.Combine(keyPath, subKeyName));
            }
        }

        private void WriteValues(TextWriter writer, RegistryKey rootKey, string keyPath, string[] valueNames)
        {
            // If the key has no values then there is nothing to write
            if (valueNames.Length == 0)
                return;

            // A blank line separates each key's block from the previous one.
            writer.WriteLine();
            writer.WriteLine("Key: {0}", keyPath);

            foreach (string valueName in valueNames)
            {
                WriteValue(writer, rootKey, keyPath, valueName);
                // Each value block is followed by a blank line.
                writer.WriteLine();
            }
        }

        private void WriteValue(TextWriter writer, RegistryKey rootKey, string keyPath, string valueName)
        {
            Logger.LogMessage(LoggingLevels.Detailed,
                              string.Format("Writing registry value \"{0}\\{1}\\{2}\"", rootKey, keyPath, valueName));

            RegistryValueKind kind = RegistryHelper.GetValueKind(keyPath, valueName, rootKey);
            // Every branch writes the Name, Type and Data lines. The named kinds get a REG_* type
            // label, while the fallbacks print the enum name and the object's ToString.
            switch (kind)
            {
                case RegistryValueKind.DWord:
                    WriteDWord(writer, rootKey, keyPath, valueName);
                    break;
                case RegistryValueKind.QWord:
                    WriteQWord(writer, rootKey, keyPath, valueName);
                    break;
                case RegistryValueKind.String:
                    WriteStringValue(writer, rootKey, keyPath, valueName, "REG_SZ");
                    break;
                case RegistryValueKind.ExpandString:
                    WriteStringValue(writer, rootKey, keyPath, valueName, "REG_EXPAND_SZ");
                    break;
                case RegistryValueKind.MultiString:
                    WriteMultiStringValue(writer, rootKey, keyPath, valueName);
                    break;
                case RegistryValueKind.Binary:
                    WriteBinaryValue(writer, rootKey, keyPath, valueName);
                    break;
                // Unknown and unlisted kinds are logged at different levels but written in the
                // same generic way.
                case RegistryValueKind.Unknown:
                    Logger.LogMessage(LoggingLevels.Warning, "Writing value of Unknown type");
                    WriteValue(writer, kind, rootKey, keyPath, valueName);
                    break;
                default:
                    Logger.LogMessage(LoggingLevels.ErrorsOnly,
                                      string.Format("Writing value of unrecognised type \"{0}\"", kind));
                    WriteValue(writer, kind, rootKey, keyPath, valueName);
                    break;
            }
        }

        private void WriteDWord(TextWriter writer, RegistryKey rootKey, string keyPath, string valueName)
        {
            // The as-cast yields null when the data is not an int, and Data is then printed as a
            // dash.
            var data = RegistryHelper.GetValue(valueName, keyPath, rootKey) as int?;

            writer.WriteLine("  Name: {0}", valueName);
            writer.WriteLine("  Type: REG_DWORD");
            if (data.HasValue)
            {
                // Prints hex and decimal: 255 becomes 0x000000ff (255). A negative value shows its
                // two's-complement hex, so -1 becomes 0xffffffff (-1).
                writer.WriteLine("  Data: 0x{0:x8} ({0})", data.Value);
            }
            else
            {
                writer.WriteLine("  Data: -");
            }
        }

        private void WriteQWord(TextWriter writer, RegistryKey rootKey, string keyPath, string valueName)
        {
            var data = RegistryHelper.GetValue(valueName, keyPath, rootKey) as long?;

            writer.WriteLine("  Name: {0}", valueName);
            writer.WriteLine("  Type: REG_QWORD");
            if (data.HasValue)
            {
                // This is the same layout with 16 hex digits, for 64-bit values.
                writer.WriteLine("  Data: 0x{0:x16} ({0})", data.Value);
            }
            else
            {
                writer.WriteLine("  Data: -");
            }
        }

        private void WriteStringValue(TextWriter writer, RegistryKey rootKey, string keyPath, string valueName, string typeName)
        {
            // Passes null as the default, so the Data line is left blank when no string comes
            // back.
            string data = RegistryHelper.GetString(valueName, keyPath, null, rootKey);

            writer.WriteLine("  Name: {0}", valueName);
            writer.WriteLine("  Type: {0}", typeName);
            writer.WriteLine("  Data: {0}", data);
        }

        private void WriteMultiStringValue(TextWriter writer, RegistryKey rootKey, string keyPath, string valueName)
        {
            var data = RegistryHelper.GetValue(valueName, keyPath, rootKey) as string[];

            writer.WriteLine("  Name: {0}", valueName);
            writer.WriteLine("  Type: REG_MULTI_SZ");
            // The first string goes on the Data line, and later ones are indented eight spaces to
            // line up under it. An empty array prints no Data line at all.
            for (int i = 0; i < data.Length; i++)
            {
                if (i == 0)
                {
                    writer.WriteLine("  Data: {0}", data[i]);
                }
                else
                {
                    writer.WriteLine("        {0}", data[i]);
                }
            }
        }

        private void WriteBinaryValue(TextWriter writer, RegistryKey rootKey, string keyPath, string valueName)
        {
            writer.WriteLine("  Name: {0}", valueName);
            writer.WriteLine("  Type: REG_BINARY");

            var bytes = RegistryHelper.GetValue(valueName, keyPath, rootKey) as byte[];
            // An empty value prints only its Name and Type lines.
            if (bytes.Length == 0)
            {
                return;
            }

            // Rounds up to whole 16-byte lines: 20 bytes give 19/16 + 1 = 2 lines, and exactly 16
            // bytes give 1 line.
            int noLines = (bytes.Length-1)/16 + 1;
            for (int lineNum = 0; lineNum < noLines; lineNum++)
            {
                WriteBinaryLine(writer, bytes, lineNum, 16);
            }
        }

        /// <summary>
        /// Writes one hex-dump line: bytes in hex with a dash between the two groups of eight, then
        /// the same bytes as characters.
        /// </summary>
        private void WriteBinaryLine(TextWriter writer, byte[] bytes, int lineNum, int bytesPerLine)
        {
            if (lineNum == 0)
            {
                writer.Write("  Data: ");
            }
            else
            {
                writer.Write("        ");
            }

            // Write the hex digits
            for (int i = 0; i < bytesPerLine; i++)
            {
                // The dash goes before the ninth byte, splitting each line into two groups of
                // eight.
                if (i%8 == 0 && i > 0)
                {
                    writer.Write("- ");
                }
                int byteIndex = lineNum*bytesPerLine + i;
                if (byteIndex < bytes.Length)
                {
                    writer.Write("{0:x2} ", bytes[byteIndex]);
                }
                else
                {
                    // Missing bytes on the last line are padded with three spaces each, so the
                    // character column stays aligned. With 20 bytes, the second line shows 4 bytes
                    // and 12 blank slots.
                    writer.Write("   ");
                }
            }
            writer.Write(" ");

            // Write the string equivalent
            for (int i = 0; i < bytesPerLine; i++)
            {
                int byteIndex = lineNum*bytesPerLine + i;
                // The character column stops at the end of the data without padding, because
                // nothing follows it on the line.
                if (byteIndex == bytes.Length)
                {
                    break;
                }
                // Each byte becomes the char with the same code, 0 to 255. Control characters such
                // as line breaks print as '.', so they cannot break the layout.
                var c = (char) bytes[byteIndex];
                if (char.IsControl(c))
                {
                    writer.Write('.');
                }
                else
                {
                    writer.Write(c);
                }
            }

            writer.WriteLine();
        }

        /// <summary>
        /// This is the generic writer for kinds without a dedicated format. It prints the enum name
        /// and the data's default string form.
        /// </summary>
        private void WriteValue(TextWriter writer, RegistryValueKind kind, RegistryKey rootKey, string keyPath, string valueName)
        {
            object data = RegistryHelper.GetValue(valueName, keyPath, rootKey);

            writer.WriteLine("  Name: {0}", valueName);
            writer.WriteLine("  Type: {0}", kind);
            writer.WriteLine("  Data: {0}", data);
        }
    }
}
