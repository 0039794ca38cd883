using Microsoft.Win32;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Xml.Linq;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    public class SystemInfoHelper
    {
        private static string osVersion;
        private static string osVersionName;
        private static Version osVersionCore;

        public static string GetOSVersionName()
        {
            if (osVersionName == null)
            {
                // Takes the Caption of the first Win32_OperatingSystem instance, or "Unknown" if
                // there is none. There is no catch here, so WMI errors reach the caller.
                osVersionName = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>()
                        .Select(mo => mo.GetPropertyValue("Caption")).FirstOrDefault()?.ToString() ?? "Unknown";
            }

            return osVersionName;
        }

        public static Version GetOSVersion()
        {
            try
            {
                // default(Version) is null, so this checks whether a version has been cached yet.
                if (osVersionCore == default(Version))
                {
                    // Parses the WMI Version string, so "10.0.19045" becomes Version 10.0.19045; a
                    // null or malformed string throws and is caught below.
                    osVersionCore = new Version(new ManagementObjectSearcher("SELECT Version FROM Win32_OperatingSystem").Get().Cast<ManagementObject>()
                            .Select(mo => mo.GetPropertyValue("Version")).FirstOrDefault()?.ToString());
                }
            }
            catch (Exception)
            {
                osVersionCore = new Version(0, 0, 0, 0);
            }

            return osVersionCore;
        }

        public static string GetOSVersionNameWithBits()
        {
            if (osVersion == null)
            {
                try
                {
                    var osBase = GetOSVersionName();
                    var cpubits = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
                    // A caption "X" on a 64-bit OS becomes "X (64-bit)"; if GetOSVersionName
                    // throws, the empty string is cached instead.
                    osVersion = osBase + " (" + cpubits + ")";
                }
                catch (Exception)
                {
                    osVersion = string.Empty;
                }
            }

            return osVersion;
        }

        public static string GetMicrosoftOfficeReadableVersion()
        {
            var cu = Registry.GetValue(@"HKEY_CLASSES_ROOT\Word.Application\CurVer", "", null) as string;

            var fileVersion = string.Empty;
            var officeVersion = 0;
            var bitness = string.Empty;
            if (cu != null)
            {
                // CurVer holds a ProgID such as "Word.Application.16". Skipping the 17-character
                // prefix "Word.Application." leaves 16. A non-numeric tail leaves officeVersion at
                // 0, which maps to "N/A".
                int.TryParse(cu.Substring(17), out officeVersion);
                // For version 16 these become SOFTWARE\Microsoft\Office\16.0\Word\InstallRoot and
                // SOFTWARE\Microsoft\Office\16.0\Outlook under HKLM.
                var root = string.Format(@"SOFTWARE\Microsoft\Office\{0}.0\Word\InstallRoot", officeVersion);
                var outlook = string.Format(@"SOFTWARE\Microsoft\Office\{0}.0\Outlook", officeVersion);

                var rootKey = Registry.LocalMachine.OpenSubKey(root);
                var outlookKey = Registry.LocalMachine.OpenSubKey(outlook);
                var path = string.Empty;
                if (rootKey != null)
                {
                    path = rootKey.GetValue("Path") as string;
                    if (path != null)
                    {
                        // The Path value is joined directly to WINWORD.EXE, so it is expected to
                        // end with a separator.
                        fileVersion = FileVersionInfo.GetVersionInfo(path + "WINWORD.EXE").FileVersion;
                    }
                }

                if (outlookKey != null)
                {
                    // Bitness comes from the Outlook key and is empty when the value is absent.
                    bitness = outlookKey.GetValue("Bitness", "") as string;
                }
            }

            // Only major versions 11, 12, 14, 15 and 16 get a name; any other number, including 0
            // when Word is not registered, gives "N/A" even if a file version was found. For a
            // named version, the name is followed by file version and bitness, each after a space,
            // so empty parts leave extra spaces.
            switch (officeVersion)
            {
            case 11:
                return "Microsoft Office 2003 " + fileVersion + " " + bitness;
            case 12:
                return "Microsoft Office 2007 " + fileVersion + " " + bitness;
            case 14:
                return "Microsoft Office 2010 " + fileVersion + " " + bitness;
            case 15:
                return "Microsoft Office 2013 " + fileVersion + " " + bitness;
            case 16:
                return "Microsoft Office 2016 " + fileVersion + " " + bitness;
            default:
                return "N/A";
            }
        }

        /// <summary>
        /// Scans the HKLM Uninstall subkeys in the order the registry returns them. It returns the
        /// DisplayVersion of the first entry whose DisplayName contains the given text, compared
        /// case-sensitively. No match, or any exception, yields "N/A". Each display name read is
        /// also written to the console.
        /// </summary>
        private static string FindSubkeyVersion(string subkey)
        {
            try
            {
                RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                if (uninstallKey != null)
                {
                    var subkeyNames = uninstallKey.GetSubKeyNames();

                    foreach (var subkeyName in subkeyNames)
                    {
                        var officeKeyOpen = uninstallKey.OpenSubKey(subkeyName);
                        if (officeKeyOpen != null)
                        {
                            var displayName = officeKeyOpen.GetValue("DisplayName");
                            var versionNumber = officeKeyOpen.GetValue("DisplayVersion");
                            Console.WriteLine(displayName);
                            if (displayName != null && versionNumber != null && displayName.ToString().Contains(subkey))
                            {
                                return versionNumber.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return "N/A";
        }

        public static string GetOpenOfficeVersion()
        {
            return FindSubkeyVersion("OpenOffice");
        }

        public static string GetLibreOfficeVersion()
        {
            return FindSubkeyVersion("LibreOffice");
        }

        public static string GetLingspellVersion(IIxrarelProductConfig config)
        {
            const string IxrarelPackagesNugetPrefix = "Ixrarel.";

            // The packages file is read from a resource in the entry assembly named
            // "Ixrarel.<ProductName>.packages.config".
            using (Stream stream = Assembly.GetEntryAssembly().GetManifestResourceStream($"{IxrarelPackagesNugetPrefix}{config.ProductName}.packages.config"))
            {
                try
                {
                    string lingspell = "";
                    var packagesElement = XDocument.Load(stream).Element("packages");
                    // The result joins the two package versions with " / ", for example "3.2.0 /
                    // 1.5". A missing package or id attribute, or an absent resource, throws and
                    // ends in "N/A". If the document has no packages root, the ?. chains give null
                    // and the result is just " / ".
                    lingspell += packagesElement?.Elements().FirstOrDefault(x => x.Attribute("id").Value.Equals($"{IxrarelPackagesNugetPrefix}SpellCheckProvider")).Attribute("version").Value + " / ";
                    lingspell += packagesElement?.Elements().FirstOrDefault(x => x.Attribute("id").Value.Equals($"{IxrarelPackagesNugetPrefix}Wordlist.No.Merged")).Attribute("version").Value;

                    return lingspell;
                }
                catch (Exception)
                {
                }
            }

            return "N/A";
        }

        public static string GetHDNumber()
        {
            try
            {
                ManagementObjectSearcher searcherInfo = new ManagementObjectSearcher("Select * From Win32_DiskDrive");
                ManagementObjectCollection hdInformation = searcherInfo.Get();
                string driverSerial = "";
                foreach (ManagementObject hdInfo in hdInformation)
                {
                    // Every disk is visited and the last non-empty serial wins. A null
                    // SerialNumber makes ToString throw, so the method returns empty text.
                    if (!string.IsNullOrEmpty(hdInfo["SerialNumber"].ToString()))
                    {
                        driverSerial = hdInfo["SerialNumber"].ToString();
                    }
                }

                // With no disks, or no non-empty serials, the trimmed result is the empty string.
                return driverSerial.Trim();
            }
            catch (Exception e)
            {
            }

            return string.Empty;
        }
    }
}
