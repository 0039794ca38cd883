/*
 * Reads and writes INI values through the Windows private-profile functions. If an exception
 * occurs, GetIniValue and SetIniValue log it, and the read returns its default. ReadSections and
 * ReadKeys list names by passing null for the section or key, and grow the buffer until the whole
 * list fits.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;

namespace Talsatec
{
    class IniFiles
    {
        public static string GetIniValue(string section, string key, string iniFilePath, string defaultValue)
        {
            try
            {
                // returns the setting for the Key and speech type selected
                StringBuilder returnString = new StringBuilder(1024);
                // A missing file returns the default without the native call. A value longer than
                // the 1024-character buffer is cut short to fit.
                if (!File.Exists(iniFilePath))
                    return defaultValue;
                IniFilesNativeMethods.NativeMethods.GetPrivateProfileString(section, key, defaultValue, returnString, (uint)returnString.Capacity, iniFilePath);
                return returnString.ToString();
            }
            catch (Exception ex)
            {
                Language.Program.LogError(new Exception("Error reading ini file: " + iniFilePath + " > [" + section + "] > " + key, ex), 1002, System.Diagnostics.EventLogEntryType.Error);
                return defaultValue;
            }
        }

        public static void SetIniValue(string section, string key, string iniFilePath, string value)
        {
            try
            {
                IniFilesNativeMethods.NativeMethods.WritePrivateProfileString(section, key, value, iniFilePath);
            }
            catch (Exception ex)
            {
                Language.Program.LogError(new Exception("Error writing ini file: " + iniFilePath + " > [" + section + "] > " + key, ex), 1002, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Returns every section name, or null when there are none. The native call fills the
        /// buffer with names, each ending in a null character, and the split drops the empty
        /// entries.
        /// </summary>
        public static string[] ReadSections(string filePath)
        {
            // Read in buffers of this size until we've read the entire ini file.
            int lenBuf = 1024;
            while (true)
            {
                char[] charBuf = new char[lenBuf];
                int lenRet = IniFilesNativeMethods.NativeMethods.GetPrivateProfileString(null, null, "", charBuf, lenBuf, filePath);
                if (lenRet == 0)
                {
                    return null;
                }
                else if (lenRet < lenBuf - 2)
                {
                    string sectionString = new string(charBuf, 0, lenRet);
                    return sectionString.Split(new char[] { (char)0 }, StringSplitOptions.RemoveEmptyEntries);
                }
                // When the list does not fit, the native function returns the buffer size minus
                // two, so the buffer doubles (1024, 2048, and so on) and the call is repeated.
                lenBuf *= 2;
            }  
        }

        /// <summary>
        /// Works like ReadSections but lists the key names in one section; it returns null when the
        /// section is empty or absent.
        /// </summary>
        public static string[] ReadKeys(string section, string filePath)
        {
            // Read in buffers of this size until we've read the entire section.
            int lenBuf = 1024;
            while (true)
            {
                char[] charBuf = new char[lenBuf];
                int lenRet = IniFilesNativeMethods.NativeMethods.GetPrivateProfileString(section, null, "", charBuf, lenBuf, filePath);
                if (lenRet == 0)
                {
                    return null;
                }
                if (lenRet < lenBuf - 2)
                {
                    string keysString = new string(charBuf, 0, lenRet);
                    return keysString.Split(new char[] { (char)0 }, StringSplitOptions.RemoveEmptyEntries);
                }
                lenBuf *= 2;
            }           
        }
    }
}
