using System;
using System.IO;
using Microsoft.Win32;

namespace Engkoo.Ehc.Core
{
    /// <summary>
    /// The main dictionary's settings and folders, as this library reads them. Internal, so that
    /// callers importing another SettingHelper beside this namespace see no ambiguity.
    /// </summary>
    internal class SettingHelper
    {
        /// <summary>
        /// Where the main dictionary keeps its settings, under HKEY_CURRENT_USER.
        /// </summary>
        private const string ConfigKeyPath = @"Software\Microsoft\BingDict\Config\";

        /// <summary>
        /// Returns the value kept under the dictionary's config key, or "" when it is absent.
        /// </summary>
        public static string GetBingDictKeyAsString(string key)
        {
            using (RegistryKey config = Registry.CurrentUser.OpenSubKey(ConfigKeyPath))
            {
                object value = config == null ? null : config.GetValue(key);
                return value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// The dictionary's folder in the user's application data, created when missing.
        /// </summary>
        public static string UserApplicationDataFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BingDict");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
