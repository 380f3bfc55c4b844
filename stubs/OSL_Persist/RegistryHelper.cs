// Stand-in for the maker's OSL_Persist.RegistryHelper: reads the registry through Microsoft.Win32.
// A missing key or value gives the default, null or an empty array.
using System;
using Microsoft.Win32;

namespace OSL_Persist
{
    public static class RegistryHelper
    {
        public static string GetString(string valueName, string keyPath, string defaultValue, RegistryKey rootKey)
        {
            return GetValue(valueName, keyPath, rootKey) as string ?? defaultValue;
        }

        public static object GetValue(string valueName, string keyPath, RegistryKey rootKey)
        {
            using (RegistryKey key = OpenKey(keyPath, rootKey))
            {
                return key == null ? null : key.GetValue(valueName);
            }
        }

        public static RegistryValueKind GetValueKind(string keyPath, string valueName, RegistryKey rootKey)
        {
            using (RegistryKey key = OpenKey(keyPath, rootKey))
            {
                bool found = key != null && Array.IndexOf(key.GetValueNames(), valueName) >= 0;
                return found ? key.GetValueKind(valueName) : RegistryValueKind.Unknown;
            }
        }

        public static string[] GetValueNames(string keyPath, RegistryKey rootKey)
        {
            using (RegistryKey key = OpenKey(keyPath, rootKey))
            {
                return key == null ? new string[0] : key.GetValueNames();
            }
        }

        public static string[] GetSubKeys(string keyPath, RegistryKey rootKey)
        {
            using (RegistryKey key = OpenKey(keyPath, rootKey))
            {
                return key == null ? new string[0] : key.GetSubKeyNames();
            }
        }

        // The key path may start with the root key's name and end with a separator
        private static RegistryKey OpenKey(string keyPath, RegistryKey rootKey)
        {
            string path = keyPath.TrimEnd('\\');
            if (path.StartsWith(rootKey.Name + "\\", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(rootKey.Name.Length + 1);
            }
            return rootKey.OpenSubKey(path);
        }
    }
}
