/*
 * Reads and writes the per-user settings INI through the inherited helpers. Before each access it
 * makes sure the user file exists, copying the installed default into place if needed.
 */
using System;
using System.IO;
using Jalnetro.Components.WindowsAPI;


namespace RalveVex.Utility
{
    class IniFiles : Jalnetro.Components.WindowsAPI.IniFiles
    {
        private static bool mInitialised;
        private static void Init()
        {
            if (mInitialised == true)
                return;

            // The flag is set before the copy, so a failed copy is logged once and not retried for
            // the rest of the process.
            mInitialised = true;

            try
            {
                // An existing user file is never overwritten; only a missing one is seeded from
                // DefaultUserSettingsIniFile.
                if (!File.Exists(Paths.SettingsFile))
                {
                    File.Copy(Paths.DefaultUserSettingsIniFile, Paths.SettingsFile);
                }
            }
            catch (Exception e) { ErrorHandler.LogError(e); }
        }

        public static string GetRalveVexSetting(string section, string key, string defaultValue)
        {
            Init();
            return GetIniValue(section, key, Paths.SettingsFile, defaultValue);
        }

        public static bool SaveRalveVexSetting(string section, string key, string value)
        {
            Init();
            return SetIniValue(section, key, Paths.SettingsFile, value);
        }

        /// <summary>
        /// Only "true" in any letter case, or "1", gives true. Null, empty and anything else, such
        /// as "yes" or "0", give false.
        /// </summary>
        public static bool IniValueToBool(string IniValue)
        {
            if (String.IsNullOrEmpty(IniValue))
                return false;

            string ini = IniValue.ToUpperInvariant();
            if ((ini == "TRUE") || (ini == "1"))
                return true;
            else
                return false;
        }
    }

}
