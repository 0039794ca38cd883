/*
 * Describes update packages, which come from XML or from server results, and compares each
 * package's version with the version recorded for it under the Ixrarel AS key in the local machine
 * registry. The comparison decides whether a patch should run. The file also lists the locally
 * registered products and builds download file names.
 */
using Ixrarel.Updater.Server.Common.DTO;
using Ixrarel.Windows.Logger;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Ixrarel.Updater.XML

{
    [Serializable]
    public class Package
    {
        public const string RegistryBaseKey = @"HKEY_LOCAL_MACHINE\Software\Ixrarel AS";
        public const string RegistryPartialKey = @"Software\Ixrarel AS";
        private static readonly ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(Package));

        public Package() { }
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlAttribute("rc_flag")]
        public bool RCFlag { get; set; }
        [XmlElement("download")]
        public List<Download> Downloads { get; set; }
        public string LocalPackageVersion
        {
            get
            {
                try
                {
                    // Registry.GetValue gives null when the subkey is missing and the " " default
                    // when the Version value is missing; a non-string value makes the cast throw,
                    // which yields an empty string.
                    return (string)Registry.GetValue(RegistryBaseKey + "\\" + Id, "Version", " ");
                }
                catch (Exception)
                {
                }
                return string.Empty;
            }
        }
        public static List<ProductForUpdate> GetLocalPackages()
        {
            // When the parent key is missing, an empty list is returned rather than null.
            var parentKey = Registry.LocalMachine.OpenSubKey(RegistryPartialKey);
            if (parentKey == null)
            {
                return new List<ProductForUpdate>();
            }
            // Each subkey name under the parent key counts as one installed product, and its
            // Version value is read the same way as in LocalPackageVersion.
            return parentKey.GetSubKeyNames()
                   .Select(name =>
                   {
                       string keyPath = RegistryBaseKey + "\\" + name;
                       return new ProductForUpdate()
                       {
                           Product = name,
                           Version = (string)Registry.GetValue(keyPath, "Version", " "),
                           ActivationCode = string.Empty,
                       };
                   })
                   .ToList();
        }
        public string GetDownloadFileName(string downloadType)
        {
            // First throws when no download has the requested type; for example, Id "app", Version
            // "1.2" and a download value ending in "setup.msi" give "app-1.2.msi".
            return this.Id + "-" + this.Version + Path.GetExtension(this.Downloads.First(d => d.Type.Equals(downloadType)).Value);
        }
        public bool PatchExecutionNeeded() //is patch needed (if a local package exists)
        {
            // The non-short-circuit & evaluates both sides, so the registry is read even when
            // Version is empty.
            if (!string.IsNullOrEmpty(LocalPackageVersion) &
                !string.IsNullOrEmpty(Version))
            {
                Int32 compareResult = CompareVersionString(Version, LocalPackageVersion);
                // Only a strictly newer server version counts; for example, "2.1" against a local
                // "2.0.5" gives 1, while equal versions give 0 and need no patch.
                if (compareResult == 1)
                {
                    return true;
                }
            }
            return false;
        }
        private int CompareVersionString(string ver1, string ver2)
        {
            try
            {
                // Version needs two to four numeric parts, so "5" or the " " registry default
                // throws; the error is logged and 0 is returned, meaning no patch.
                Version na = new Version(ver1);
                Version nb = new Version(ver2);

                return na.CompareTo(nb);
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in CompareVersionString(\"{ver1}\",\"{ver2}\") for package: {this.Id}", ex);
            }
            return 0;
        }
    }
    [Serializable]
    [XmlRoot("packages")]
    public class PackagesList
    {
        public PackagesList() { }
        public PackagesList(ProductVersionUpdate[] result)
        {
            // Each server result becomes one package with exactly two downloads, typed "install"
            // and "patch", which are the types GetDownloadFileName looks up.
            Packages = result.Select(i => new Package()
            {
                Id = i.Name,
                Version = i.Version,
                RCFlag = i.RCFlag,
                Downloads = new List<Download>()
                {
                    new Download
                    {
                        Type = "install",
                        Hash = i.InstallHash,
                        Value = i.InstallUrl
                    },
                    new  Download
                    {
                        Type = "patch",
                        Hash = i.PatchHash,
                        Value = i.PatchUrl
                    }
                }
            }).ToList();
        }
        /// <summary>
        /// Serialized as repeated package elements directly under the packages root.
        /// </summary>
        [XmlElement("package")]
        public List<Package> Packages { get; set; }
    }


}
