/*
 * Builds the display model for one licensed product variant: name, version, image, sort order,
 * included features and update state. The first constructor only fills two tables keyed by the
 * product's language-pack claim names (ProductName + ".LanguagePack.Xx"). One maps those names to
 * variant names and the other to cultures. The claim constructors then normalize the claim value,
 * pick values per variant, and last check the update files. Feature flags come from the user's
 * full list of variant claims, update icons from text files under the common application data
 * folder, and pack versions from a registry key named after the package id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixrarel.Authorization.Common;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Microsoft.Win32;

namespace Ixrarel.Windows.Common.Licensing
{
    public class ProductVariantDisplayInfo
    {
        private const string HKeyLocalMachine = "HKEY_LOCAL_MACHINE\\";
        private const string IxrarelClaimsKey = "Software\\Ixrarel AS\\";
        public const string DownloadedUpdatesFileName = "DownloadedUpdates.txt";
        public const string InstalledUpdatesFileName = "InstalledUpdates.txt";

        private readonly IIxrarelProductConfig _ixrarelProductConfig;
        /// <summary>
        /// Maps each language-pack claim name to its configured variant. GetClaimToPackageId reads
        /// it in reverse and MapDemoLanguagesToProductVariants reads it forward.
        /// </summary>
        private readonly Dictionary<string, string> _claimToPackageIdMap;
        /// <summary>
        /// Maps the same claim names to each pack's main culture, so that a demo language can be
        /// matched back to a claim name.
        /// </summary>
        private readonly Dictionary<string, CultureInfo> _claimMapToLanguageCode;

        public string CommonDataFolder => _ixrarelProductConfig.CommonDataFolder;

        public ProductVariantDisplayInfo(IIxrarelProductConfig ixrarelProductConfig)
        {
            _ixrarelProductConfig = ixrarelProductConfig;
            _claimToPackageIdMap = new Dictionary<string, string>()
            {
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.No", _ixrarelProductConfig.NorwegianPackVariant },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.En", _ixrarelProductConfig.EnglishPackVariant },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.De", _ixrarelProductConfig.GermanPackVariant },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.Es", _ixrarelProductConfig.SpanishPackVariant },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.Fr", _ixrarelProductConfig.FrenchPackVariant },
            };

            _claimMapToLanguageCode = new Dictionary<string, CultureInfo>()
            {
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.No", new CultureInfo("nb-NO") },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.En", new CultureInfo("en-GB") },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.De", new CultureInfo("de-DE") },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.Es", new CultureInfo("es-ES") },
                    { _ixrarelProductConfig.ProductName + ".LanguagePack.Fr", new CultureInfo("fr-FR") },
            };
        }

        public ProductVariantDisplayInfo(string claimValue, List<IxrarelClaim> productVariantClaims, IIxrarelProductConfig ixrarelProductConfig)
            : this(ixrarelProductConfig)
        {
            // Normalizes prefixed Textpilot claims before anything else uses the value. ClaimValue
            // must be set here, ahead of the branches, because ShowDownloadIcon and
            // GetProductVersionFromRegistry both look up the package id through ClaimValue.
            claimValue = MapVariants(claimValue);
            ClaimValue = claimValue;

            DisplayName = ProductVariantsBaseHelper.GetLocalizedProductVariantName(claimValue);
            // The default version is the entry assembly's; the Textpilot German, Spanish and
            // French branches replace it with the registry version.
            Version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            ImageSource = ixrarelProductConfig.ImageSource;
            ReleaseNotesFileName = ixrarelProductConfig.ReleaseNotesFileName;
            DictionaryIncluded = ResolveDictionaryIncluded(claimValue, productVariantClaims);
            ReadAndWriteIncluded = ResolveReadAndWriteIncluded(claimValue, productVariantClaims);
            UpdateLabelText = TranslationSource.Instance["ProductVariantUpdateLabel"];
            ItemVisible = true;

            // Sort order is Plus and School 0, Norwegian 1, English 2, German 3, Spanish 4, French
            // 5, and any other variant 10. For example, the claim TEXTPILOTSPANSKORDBOK becomes
            // SpanishPackVariant in MapVariants and gets key 4.
            if (claimValue == _ixrarelProductConfig.PlusVariant)
            {
                SortingKey = 0;
            }
            else if (claimValue == _ixrarelProductConfig.SchoolVariant)
            {
                SortingKey = 0;
            }
            else
            {
                if (claimValue == _ixrarelProductConfig.NorwegianPackVariant)
                {
                    ImageSource = "/ResourcesNew/flag_nb.png";
                    SortingKey = 1;
                }
                else if (claimValue == _ixrarelProductConfig.EnglishPackVariant)
                {
                    ImageSource = "/ResourcesNew/flag_en.png";
                    SortingKey = 2;
                }
                else if (claimValue == _ixrarelProductConfig.GermanPackVariant)
                {
                    if (IsTextpilot)
                    {
                        UpdateLabelText = TranslationSource.Instance["LanguagePackProductVariantUpdateLabel"];
                        Version = GetProductVersionFromRegistry();
                        ReleaseNotesFileName = _ixrarelProductConfig.ProductName + ".LP.De.ReleaseNotes.txt";
                    }
                    ImageSource = "/ResourcesNew/flag_de.png";
                    SortingKey = 3;
                }
                else if (claimValue == _ixrarelProductConfig.SpanishPackVariant)
                {
                    if (IsTextpilot)
                    {
                        UpdateLabelText = TranslationSource.Instance["LanguagePackProductVariantUpdateLabel"];
                        Version = GetProductVersionFromRegistry();
                        ReleaseNotesFileName = ixrarelProductConfig.ProductName + ".LP.Es.ReleaseNotes.txt";
                    }
                    ImageSource = "/ResourcesNew/flag_es.png";
                    SortingKey = 4;
                }
                else if (claimValue == _ixrarelProductConfig.FrenchPackVariant)
                {
                    if (IsTextpilot)
                    {
                        UpdateLabelText = TranslationSource.Instance["LanguagePackProductVariantUpdateLabel"];
                        Version = GetProductVersionFromRegistry();
                    }
                    ImageSource = "/ResourcesNew/flag_fr.png";
                    // Unlike the German and Spanish branches, the French release notes name is set
                    // for every product, not only Textpilot.
                    ReleaseNotesFileName = ixrarelProductConfig.ProductName + ".LP.Fr.ReleaseNotes.txt";
                    SortingKey = 5;
                }
                else
                {
                    // Any other value is hidden and labelled with its raw claim; the value XYZ,
                    // for example, shows as "N/A (XYZ)".
                    ItemVisible = false;
                    DisplayName = "N/A (" + claimValue + ")";
                    UpdateLabelText = "N/A";
                    SortingKey = 10;
                }

            }

            // Runs last, so the downloaded-package label replaces whatever label the branches
            // above chose.
            if (ShowDownloadIcon)
            {
                UpdateLabelText = TranslationSource.Instance["LicensePanelUpdateLabelDownloadedPackage"];
            }

        }

        /// <summary>
        /// Chains to the claim constructor and then records the expiration; a null expiration
        /// leaves ExpirationDateDisplay empty.
        /// </summary>
        public ProductVariantDisplayInfo(string claimValue, DateTimeOffset? expiration, List<IxrarelClaim> productVariantClaims, IIxrarelProductConfig ixrarelProductConfig) : this(claimValue, productVariantClaims, ixrarelProductConfig)
        {
            ExpirationDate = expiration;
        }

        #region Resolving the view

        /// <summary>
        /// Lingdys never includes read-and-write support, and the English and Norwegian packs
        /// always do. German, Spanish and French include it when the list holds either that
        /// language's LESEOGSKRIVESTOTTE claim or the pack variant itself. The list and each
        /// claim's Value must be non-null here, because the Any calls run unguarded inside the
        /// constructor.
        /// </summary>
        private bool ResolveReadAndWriteIncluded(string claimValue, List<IxrarelClaim> productVariantClaims)
        {
            if (IsLingdys)
            {
                return false;
            }

            if (claimValue == _ixrarelProductConfig.EnglishPackVariant)
            {
                return true;
            }

            if (claimValue == _ixrarelProductConfig.NorwegianPackVariant)
            {
                return true;
            }

            if (claimValue == _ixrarelProductConfig.GermanPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTTYSKLESEOGSKRIVESTOTTE")) ||
                       productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.GermanPackVariant));
            }

            if (claimValue == _ixrarelProductConfig.SpanishPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTSPANSKLESEOGSKRIVESTOTTE")) ||
                       productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.SpanishPackVariant));
            }

            if (claimValue == _ixrarelProductConfig.FrenchPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTFRANSKLESEOGSKRIVESTOTTE")) ||
                       productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.FrenchPackVariant));
            }

            return false;
        }

        /// <summary>
        /// Follows the same pattern for dictionaries. For English and Norwegian, a Plus claim
        /// anywhere in the list also counts, so Plus gives both of those dictionaries. For German,
        /// Spanish and French, only their ORDBOK claim or their pack variant counts.
        /// </summary>
        private bool ResolveDictionaryIncluded(string claimValue, List<IxrarelClaim> productVariantClaims)
        {
            if (IsLingdys)
            {
                return false;
            }

            var plussExists = productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.PlusVariant));

            if (claimValue == _ixrarelProductConfig.EnglishPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTENGELSKORDBOKUK")) || plussExists;
            }
            if (claimValue == _ixrarelProductConfig.NorwegianPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTNORSKORDBOKBMNN")) || plussExists;
            }
            if (claimValue == _ixrarelProductConfig.GermanPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTTYSKORDBOK")) ||
                       productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.GermanPackVariant));
            }

            if (claimValue == _ixrarelProductConfig.SpanishPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTSPANSKORDBOK")) ||
                       productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.SpanishPackVariant));
            }

            if (claimValue == _ixrarelProductConfig.FrenchPackVariant)
            {
                return productVariantClaims.Any(b => b.Value.Equals("TEXTPILOTFRANSKORDBOK")) ||
                       productVariantClaims.Any(c => c.Value.Equals(_ixrarelProductConfig.FrenchPackVariant));
            }

            return false;
        }

        /// <summary>
        /// True when DownloadedUpdates.txt in the product's common data folder contains this item's
        /// package id. Every read of the property goes to disk, and any I/O or access error gives
        /// false instead of an exception.
        /// </summary>
        public bool ShowDownloadIcon
        {
            get
            {
                try
                {
                    string productDataPath =
                        $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\{CommonDataFolder}\\";
                    if (Directory.Exists(productDataPath))
                    {
                        string downloadedUpdatesFile = Path.Combine(productDataPath, DownloadedUpdatesFileName);
                        if (File.Exists(downloadedUpdatesFile))
                        {
                            // This is a substring match, so an item without a package key never
                            // shows as downloaded.
                            var packageId = GetClaimToPackageId();
                            return packageId.Length > 0 && File.ReadAllText(downloadedUpdatesFile)
                                .Contains(packageId);
                        }
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Runs the same check against InstalledUpdates.txt, with the same substring match and the
        /// same empty-id rule.
        /// </summary>
        public bool UpdateInstalledIcon
        {
            get
            {
                try
                {
                    string productDataPath =
                        $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\{CommonDataFolder}\\";
                    if (Directory.Exists(productDataPath))
                    {
                        string installedUpdates = Path.Combine(productDataPath, InstalledUpdatesFileName);
                        if (File.Exists(installedUpdates))
                        {
                            var packageId = GetClaimToPackageId();
                            return packageId.Length > 0 && File.ReadAllText(installedUpdates)
                                .Contains(packageId);
                        }
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Only prefixes are compared, so a language's dictionary claim and its read-and-write
        /// claim both map to one pack variant. Other values pass through unchanged, and a null
        /// claim throws.
        /// </summary>
        private string MapVariants(string claimValue)
        {
            if (claimValue.StartsWith("TEXTPILOTTYSK"))
            {
                return _ixrarelProductConfig.GermanPackVariant;
            }

            if (claimValue.StartsWith("TEXTPILOTSPANSK"))
            {
                return _ixrarelProductConfig.SpanishPackVariant;
            }

            if (claimValue.StartsWith("TEXTPILOTFRANSK"))
            {
                return _ixrarelProductConfig.FrenchPackVariant;
            }

            return claimValue;
        }

        /// <summary>
        /// True only when ShowDownloadIcon is false, so each read of this property also reads the
        /// downloads file.
        /// </summary>
        public bool ReleaseNotesLinkEnabled => !ShowDownloadIcon;

        #endregion

        #region Model properties

        public string DisplayName { get; set; }
        public string Version { get; set; }
        public string UpdateLabelText { get; set; }
        public DateTimeOffset? ExpirationDate { get; set; }
        /// <summary>
        /// Shows day.month.year without zero padding; day 5 of month 3, for example, shows as
        /// "5.3." followed by the year.
        /// </summary>
        public string ExpirationDateDisplay => ExpirationDate == null
            ? string.Empty
            : $"{ExpirationDate.Value.Day}.{ExpirationDate.Value.Month}.{ExpirationDate.Value.Year}";
        public string ReleaseNotesFileName { get; set; }
        public int SortingKey { get; set; }
        public string ImageSource { get; set; }
        public bool ReadAndWriteIncluded { get; set; }
        public bool DictionaryIncluded { get; set; }
        public bool ItemVisible { get; set; }

        #endregion

        #region Read only properties

        public string ClaimValue { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the claim name from the variant: GermanPackVariant, for example, gives
        /// ProductName + ".LanguagePack.De". A variant that is not a value in the table gets an
        /// empty string, which the two icon properties treat as not downloaded and not installed.
        /// </summary>
        public string GetClaimToPackageId()
        {
            if (_claimToPackageIdMap.ContainsValue(ClaimValue))
            {
                return _claimToPackageIdMap.FirstOrDefault(e => e.Value == ClaimValue).Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses an exact, case-sensitive match against the two listed names.
        /// </summary>
        public static bool IsMainProduct(string product)
        {
            var mainProducts = new List<string>()
            {
                "Lingdys4",
                "Textpilot3"
            };

            return mainProducts.Contains(product);
        }

        public List<CultureInfo> MapProductPackagesToLanguages(List<string> localPackages)
        {
            return new List<CultureInfo>()
            {
                new CultureInfo("nb-NO"),
                new CultureInfo("en-GB")
            }.Distinct().ToList();
        }

        /// <summary>
        /// Turns selected demo languages into variants. In Textpilot, nb-NO or en-GB selects
        /// PlusVariant instead of a pack; other cultures go through the culture table to a claim
        /// name and then to a pack variant. Cultures found in neither table are skipped. For
        /// example, Textpilot with Norwegian, English and German selected collects PlusVariant
        /// twice plus GermanPackVariant, and Distinct reduces this to two entries.
        /// </summary>
        public List<string> MapDemoLanguagesToProductVariants(List<DemoLanguage> demoLanguages)
        {
            var productVariants = new List<string>();
            foreach (var demoLanguage in demoLanguages)
            {
                if (demoLanguage.IsSelected)
                {
                    if (IsTextpilot)
                    {
                        if (demoLanguage.MainCulture.Equals(new CultureInfo("nb-NO")) ||
                            demoLanguage.MainCulture.Equals(new CultureInfo("en-GB")))
                        {
                            productVariants.Add(_ixrarelProductConfig.PlusVariant);
                            continue;
                        }
                    }

                    // CultureInfo equality compares culture names, so a MainCulture of de-DE
                    // matches the .LanguagePack.De entry while a neutral de would not.
                    var currentNorwegianVariant = _claimMapToLanguageCode
                        .FirstOrDefault(a => a.Value.Equals(demoLanguage.MainCulture)).Key;

                    if (currentNorwegianVariant != null)
                    {
                        productVariants.Add(_claimToPackageIdMap[currentNorwegianVariant]);
                    }
                }
            }

            return productVariants.Distinct().ToList();
        }

        /// <summary>
        /// The registry subkey is Software\Ixrarel AS\ plus the package id; an empty id points at
        /// the Ixrarel AS key itself.
        /// </summary>
        private string ProductVariantRegistryKey => IxrarelClaimsKey + GetClaimToPackageId();
        #endregion      

        #region Lazy loading of internal model

        private string GetProductVersionFromRegistry()
        {
            // Registry.GetValue returns null when the key is missing, which gives "N/A". When the
            // key exists without a Version value, it returns the " " default instead. A non-string
            // value fails the cast and throws out of the constructor.
            return (string)Registry.GetValue(HKeyLocalMachine + ProductVariantRegistryKey, "Version", " ") ?? "N/A";
        }

        /// <summary>
        /// Matches the configured product name case-insensitively; this property and IsLingdys both
        /// call Equals on ProductName, so it must not be null.
        /// </summary>
        private bool IsTextpilot
        {
            get
            {
                return _ixrarelProductConfig.ProductName.Equals("textpilot", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        private bool IsLingdys
        {
            get
            {
                return _ixrarelProductConfig.ProductName.Equals("lingdys", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        #endregion

    }
}
