/*
 * Reconciles saved language profiles with the cultures the installed dictionaries and spellers
 * support. It adds a profile with built-in defaults for each enabled culture that has none, fills
 * in blank suggestion voices on existing ones, drops profiles for cultures that are not enabled,
 * and activates the first remaining profile when none is active. The default voices, dictionaries
 * and active flag come from fixed per-culture tables.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Voices;
using Ixrarel.Windows.Common.Spellcheck;

namespace Ixrarel.Windows.Common.LanguageProfiles
{
    public class LanguageProfilesConfigurator
    {
        private readonly IAppDictionariesService _appDictionariesService;
        private readonly IAppVoiceService _appVoiceService;
        private readonly IAppSpellerService _appSpellerService;
        private static readonly ILogger Logger = Windows.Logger.Logger.Current.Get(typeof(LanguageProfilesConfigurator));

        /// <summary>
        /// The order sets where new profiles are appended, which matters because the first profile
        /// in the list becomes active when none is.
        /// </summary>
        public static readonly string[] AvailableCultures =
        {
            "nb-NO", "nn-NO", "en-GB", "es-ES", "fr-FR", "de-DE"
        };

        public LanguageProfilesConfigurator(IAppDictionariesService appDictionariesService, IAppVoiceService appVoiceService, IAppSpellerService appSpellerService)
        {
            _appDictionariesService = appDictionariesService;
            _appVoiceService = appVoiceService;
            _appSpellerService = appSpellerService;
        }

        public List<LanguageProfile> InitializeLanguageProfiles(List<LanguageProfile> languageProfiles)
        {
            // Copying keeps the caller's list membership unchanged, but the profile objects are
            // shared, so suggestion-voice and Active changes below also show in the caller's
            // profiles.
            var profiles = new List<LanguageProfile>(languageProfiles);
            // Only cultures in AvailableCultures can be enabled; a saved profile for any other
            // culture is always removed below.
            var enabledCultures = AvailableCultures.Where(IsCultureEnabled).ToList();

            // add missing profiles that are enabled
            foreach (var culture in enabledCultures)
            {
                // CultureInfo equality compares culture names, so a saved "nb-NO" profile matches
                // here.
                if (!profiles.Any(lp => lp.MainCulture.Equals(new CultureInfo(culture))))
                {
                    // initialize a new profile based on other supported locales
                    profiles.Add(new LanguageProfile(culture, GetVoiceName(culture), GetDictionaries(culture), GetPhoneVoiceName(culture), GetSuggestionVoiceName(culture), IsActive(culture)));
                }
                else
                {
                    var existingProfile = profiles.FirstOrDefault(lp => lp.MainCulture.Equals(new CultureInfo(culture)));
                    Logger.Debug($"Existing profile ({culture}) suggestion voice name =\"{existingProfile.SuggestionVoiceName}\"");
                    // Only an empty or null suggestion voice is backfilled; all other saved
                    // settings are kept, and for cultures without a default this leaves it empty.
                    if (string.IsNullOrEmpty(existingProfile.SuggestionVoiceName))
                    {
                        existingProfile.SuggestionVoiceName = GetSuggestionVoiceName(culture);
                    }
                }
            }

            // remove profiles that are disabled
            profiles = profiles.Where(lp => enabledCultures.Any(c => lp.MainCulture.Equals(new CultureInfo(c)))).ToList();

            // if there's no active profile, most likely the one that was previously active is not enabled, so we
            // can simply activate the default profile
            if (!profiles.Any(lp => lp.Active))
            {
                var defaultProfile = profiles.FirstOrDefault();
                if (defaultProfile != null)
                {
                    defaultProfile.Active = true;
                }
            }

            return profiles;
        }

        /// <summary>
        /// A culture is enabled when at least one dictionary exists for it or a speller
        /// configuration has exactly this CultureId string. Any exception from either service is
        /// logged and treated as disabled.
        /// </summary>
        private bool IsCultureEnabled(string culture)
        {
            var cultureInfo = new CultureInfo(culture);
            try
            {
                var hasDictionaryForLocale = _appDictionariesService.GetDictionariesAvailableForCulture(cultureInfo).Any();
                var hasSpeller = _appSpellerService.SupportedConfigurations.Any(c => c.CultureId.Equals(culture));
                var result = hasSpeller || hasDictionaryForLocale;
                Logger.DebugFormat("IsCultureEnabled({0}) [S: {1}; D: {2}] => {3}", culture, hasSpeller, hasDictionaryForLocale, result);
                return result;
            }
            catch (System.Exception ex)
            {
                Logger.Debug("Exception in IsCultureEnabled: " + culture + ". Returning false.", ex);
            }
            return false;
        }

        /// <summary>
        /// Only Bokmål starts active when its profile is newly created.
        /// </summary>
        private bool IsActive(string locale)
        {
            return locale == "nb-NO";
        }

        /// <summary>
        /// Each call builds a fresh list, so new profiles never share dictionary lists; an unlisted
        /// locale gets an empty list.
        /// </summary>
        private List<string> GetDictionaries(string locale)
        {
            if (locale == "nb-NO")
            {
                return new List<string>() { "DictIdCappNb", "DictIdGrordboka" };
            }
            if (locale == "nn-NO")
            {
                return new List<string>() { "DictIdNn" };
            }
            if (locale == "en-GB")
            {
                return new List<string>() { "DictIdCappEngNo", "DictIdCappNoEng" };
            }
            if (locale == "de-DE")
            {
                return new List<string>() { "DictIdVegaTyNo", "DictIdVegaNoTy", "DictIdCappTyNo", "DictIdCappNoTy" };
            }
            if (locale == "es-ES")
            {
                return new List<string>() { "DictIdVegaEsNo", "DictIdVegaNoEs", "DictIdCappEsNo", "DictIdCappNoEs" };
            }
            if (locale == "fr-FR")
            {
                return new List<string>() { "DictIdVegaFrNo", "DictIdVegaNoFr", "DictIdCappFrNo", "DictIdCappNoFr" };
            }
            return new List<string>();
        }

        /// <summary>
        /// Only the two Norwegian cultures get a phone voice; every other culture gets an empty
        /// name.
        /// </summary>
        private string GetPhoneVoiceName(string locale)
        {
            if (locale == "nb-NO")
            {
                return "Inger";
            }
            if (locale == "nn-NO")
            {
                return "Inger";
            }
            return "";
        }

        /// <summary>
        /// Same coverage as the phone voice, and used both for new profiles and to backfill
        /// existing ones.
        /// </summary>
        private string GetSuggestionVoiceName(string locale)
        {
            if (locale == "nb-NO")
            {
                return "Inger Enkeltord";
            }
            if (locale == "nn-NO")
            {
                return "Inger Enkeltord";
            }
            return "";
        }

        /// <summary>
        /// Each of the six available cultures has its own default voice; an unlisted locale gets an
        /// empty name.
        /// </summary>
        private string GetVoiceName(string locale)
        {
            if (locale == "nb-NO")
            {
                return "Inger";
            }
            if (locale == "nn-NO")
            {
                return "Inger";
            }
            if (locale == "en-GB")
            {
                return "Nuance Serena";
            }
            if (locale == "de-DE")
            {
                return "Nuance Anna";
            }
            if (locale == "es-ES")
            {
                return "Nuance Monica";
            }
            if (locale == "fr-FR")
            {
                return "Nuance Thomas";
            }
            return "";
        }
    }
}
