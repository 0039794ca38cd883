/*
 * Central place for install and per-user locations; every property rebuilds its path on each read
 * from the current special folders.
 */
using System;
using System.IO;

namespace RalveVex.Utility
{
    public class Paths
    {
        /// <summary>
        /// Installed files live under the 32-bit Program Files folder, which on 32-bit Windows
        /// resolves to the ordinary Program Files.
        /// </summary>
        public static string RalveVexFolder
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Talsatec Software", "RalveVex");
            }
        }
        public static string EngineFolder
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Talsatec Software", "Engine");
            }
        }

        public static string SettingsFile
        {
            get
            {
                return SettingsFolder + @"\RalveVex.UserSettings.ini";
            }
        }

        /// <summary>
        /// Per-user settings are kept in the roaming application data folder, in a subfolder ending
        /// in RalveVex\6, separate from the install folder.
        /// </summary>
        public static string SettingsFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Talsatec Software\\RalveVex\\6";
            }
        }

        /// <summary>
        /// Returns the default user settings file.
        /// </summary>
        public static string DefaultUserSettingsIniFile
        {
            // This installed copy is the template that IniFiles copies to SettingsFile when the
            // user has none.
            get
            {
                return System.IO.Path.Combine(EngineFolder, @"RalveVex.UserSettings.ini");
            }
        }

        public static string TalsatecVoiceSetupExe
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Talsatec Software", "Talsatec Voice Setup", "TalsatecVoiceSetup.exe");
            }
        }
    }
}
