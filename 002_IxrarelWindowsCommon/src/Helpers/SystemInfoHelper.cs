/*
 * Collects system details (Windows edition and bitness, Office suite versions, spell-check package
 * versions and a disk serial) from WMI, the registry and the entry assembly's embedded resources.
 * The two OS strings are cached in static fields after the first query, so WMI is read at most
 * once per process. Most lookups swallow exceptions and return a fallback such as "N/A" or an
 * empty string instead of throwing.
 */
using Ixrarel.Windows.Logger;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Xml.Linq;

namespace Ixrarel.Windows.Common.Helpers
{
    public class SystemInfoHelper
    {
        /// <summary>
        /// Cache for the caption with bitness appended, filled by GetOSVersionNameWithBits.
        /// </summary>
        private static string _osName;
        /// <summary>
        /// Cache for the bare WMI caption, filled by GetOSVersionName; null means not yet queried.
        /// </summary>
        private static string _osNameWithBits;

        public static string GetOSVersionName()
        {
            // The result is cached even when it is the "Unknown" fallback, but a WMI exception
            // here is not caught and leaves the cache null.
            if (_osNameWithBits == null)
            {
                // returns something like "Microsoft Windows 8.1 Pro"
                _osNameWithBits = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get()
                    .Cast<ManagementObject>()
                    .Select(x => x.GetPropertyValue("Caption")).FirstOrDefault()?.ToString() ?? "Unknown";
            }
            return _osNameWithBits;
        }

        public static string GetOSVersionNameWithBits()
        {
            if (_osName == null)
            {
                try
                {
                    var version = GetOSVersionName();
                    // Reports the bitness of the operating system, not of the current process, so
                    // a 32-bit process on 64-bit Windows still gets "64-bit", e.g. "Microsoft
                    // Windows 8.1 Pro (64-bit)".
                    var bits = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
                    _osName = version + " (" + bits + ")";
                }
                catch (Exception ex)
                {
                    // A failure is cached as an empty string, so later calls return empty without
                    // retrying.
                    _osName = string.Empty;
                }
            }

            return _osName;
        }

        #region Microsoft Office version

        public static string GetMicrosoftOfficeReadableVersion()
        {
            // on 32-bit Windows this should be in: HKEY_CLASSES_ROOT\Word.Application\CurVer
            var curverRegKeyValue = Registry.GetValue(@"HKEY_CLASSES_ROOT\Word.Application\CurVer", "", null) as string;
            var wordMajorVersion = 0;
            if (curverRegKeyValue != null)
            {
                // expecting something like "Word.Application.8" or "Word.Application.12" etc.
                int.TryParse(curverRegKeyValue.Substring(17), out wordMajorVersion);
            }

            // Example: "Word.Application.16" parses to 16 and yields "Microsoft Office 2016"; any
            // number not listed, including 0 when the key is missing, yields "N/A".
            switch (wordMajorVersion)
            {
                case 11:
                    return "Microsoft Office 2003";
                case 12:
                    return "Microsoft Office 2007";
                case 14:
                    return "Microsoft Office 2010";
                case 15:
                    return "Microsoft Office 2013";
                case 16:
                    return "Microsoft Office 2016";
                default:
                    return "N/A";
            }
        }

        #endregion

        #region OpenOffice version

        public static string GetOpenOfficeVersion()
        {
            return GetOfficeVersion("OpenOffice");
        }

        /// <summary>
        /// Scans the machine-wide uninstall entries and returns the DisplayVersion of the first
        /// entry whose DisplayName contains officeType (case-sensitive). When several products
        /// match, the first subkey enumerated wins. Entries missing either value are skipped, and
        /// any registry error yields "N/A".
        /// </summary>
        private static string GetOfficeVersion(string officeType)
        {
            try
            {
                var uninstallRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                if (uninstallRegistryKey != null)
                {
                    foreach (var productKeyName in uninstallRegistryKey.GetSubKeyNames())
                    {
                        var entryRegistryKey = uninstallRegistryKey.OpenSubKey(productKeyName);
                        if (entryRegistryKey != null)
                        {
                            var displayName = entryRegistryKey.GetValue("DisplayName");
                            var displayVersion = entryRegistryKey.GetValue("DisplayVersion");
                            if (displayName != null && displayVersion != null && displayName.ToString().Contains(officeType))
                            {
                                return displayVersion.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return "N/A";
        }

        #endregion

        #region LibreOffice version

        public static string GetLibreOfficeVersion()
        {
            return GetOfficeVersion("LibreOffice");
        }

        #endregion

        #region Lingspell version

        /// <summary>
        /// The resource name comes from the product name, e.g. ProductName "X" gives
        /// "Ixrarel.X.packages.config". The result has the form "&lt;provider version&gt; /
        /// &lt;wordlist version&gt;". A missing resource or a missing package entry throws inside
        /// the try and yields "N/A".
        /// </summary>
        public static string GetLingspellVersion(IIxrarelProductConfig config)
        {
            //Ixrarel.CheckAll.packages.config
            using (var resourceStream = Assembly.GetEntryAssembly().GetManifestResourceStream($"Ixrarel.{config.ProductName}.packages.config"))
            {
                try
                {
                    var fileContent = string.Empty;
                    var packages = XDocument.Load(resourceStream).Element("packages");
                    var versions = packages?.Elements().FirstOrDefault(x => x.Attribute("id").Value.Equals("Ixrarel.SpellCheckProvider"))
                                       .Attribute("version").Value + " / " +
                                   packages?.Elements().FirstOrDefault(x => x.Attribute("id").Value.Equals("Ixrarel.Wordlist.No.Merged")).Attribute("version").Value;
                    return fileContent + versions;
                }
                catch (Exception ex)
                {
                    // do nothing
                }
            }
            return "N/A";
        }

        #endregion

        #region HD

        /// <summary>
        ///     Finds a hard disk's serial number.
        /// </summary>
        /// <returns></returns>
        public static string GetHDNumber()
        {
            try
            {
                // Queries every disk drive, not only the system disk.
                var searcher =
                    new ManagementObjectSearcher("Select * From Win32_DiskDrive");
                var items = searcher.Get();
                var serial = "";
                // Each non-empty serial overwrites the previous one, so the last drive enumerated
                // with a serial wins; the result is trimmed, and it is empty when no drive reports
                // a serial or when the query throws.
                foreach (var item in items)
                    if (!string.IsNullOrEmpty(item["SerialNumber"]?.ToString()))
                    {
                        serial = item["SerialNumber"].ToString();
                    }
                return serial.Trim();
            }
            catch (Exception ex)
            {
            }
            return string.Empty;
        }

        #endregion HD

    }
}
