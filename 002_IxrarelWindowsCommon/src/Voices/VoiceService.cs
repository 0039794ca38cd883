/*
 * Turns voice names from the active language profile into voice objects and creates each voice at
 * most once, caching it in concurrent dictionaries keyed by VoiceOnSystem. Installed voices are
 * listed through the SAPI and phone enumerators built in the constructor. When a name is not
 * installed or its creation throws, a NullFakeVoice is cached under that name instead. The culture
 * filters treat Spanish specially and offer phone and suggestion voices only for Norwegian (nb or
 * nn) cultures.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ixrarel.Authorization.Client;
using Ixrarel.Voices;
using Ixrarel.Voices.API;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.Voices
{
    public class VoiceService : IAppVoiceService
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(VoiceService));

        private readonly IAppLanguageProfileService _appLanguageProfileService;
        private readonly ISapiVoicesEnumerator _sapiVoicesEnumerator;
        private readonly IPhoneVoicesEnumerator _phoneVoicesEnumerator;
        /// <summary>
        /// Used in GetVoice to match English voices by display name alone, ignoring the region.
        /// </summary>
        private const string EngThreeLetterCultureCode = "eng";

        private ConcurrentDictionary<VoiceOnSystem, ISapiVoice> SapiVoices { get; set; }
        private ConcurrentDictionary<VoiceOnSystem, IPhoneVoice> PhoneVoices { get; set; }

        /// <summary>
        /// Evaluated on every read, so a change of active language profile takes effect without
        /// resetting the cache.
        /// </summary>
        public ISapiVoice ActiveVoice =>
            GetVoice(_appLanguageProfileService.ActiveLanguageProfile.VoiceName,
                _appLanguageProfileService.ActiveLanguageProfile.MainCulture);

        /// <summary>
        /// An empty or null suggestion voice name falls back to ActiveVoice; both use the profile's
        /// main culture.
        /// </summary>
        public ISapiVoice ActiveSuggestionVoice
            =>
                !string.IsNullOrEmpty(_appLanguageProfileService.ActiveLanguageProfile.SuggestionVoiceName)
                    ? GetVoice(_appLanguageProfileService.ActiveLanguageProfile.SuggestionVoiceName,
                        _appLanguageProfileService.ActiveLanguageProfile.MainCulture)
                    : ActiveVoice;

        public IPhoneVoice ActivePhoneVoice
            => GetPhoneVoice(_appLanguageProfileService.ActiveLanguageProfile.PhoneVoiceName);

        public ISapiVoice GetVoice(string voiceName, CultureInfo voiceCulture)
        {
            // A cache hit needs the same display name and exactly the same culture; otherwise a
            // new entry is built.
            if (!SapiVoices.Any(f => f.Key.DisplayName.Equals(voiceName) && f.Key.CultureInfo.Equals(voiceCulture)))
            {
                ISapiVoice newSapiVoice = new NullFakeVoice(voiceName);
                // Installed voices whose language matches the requested culture (see
                // FilterVoicesByCulture) are searched for the display name.
                var voiceOnSystem = FilterVoicesByCulture(voiceCulture).FirstOrDefault(f => f.DisplayName.Equals(voiceName));
                if (voiceOnSystem != null)
                {
                    try
                    {
                        // No new engine is created when an entry with the same engine name and
                        // three-letter language already exists; for example, a voice cached for
                        // en-US is reused when requested again for en-GB.
                        if (!SapiVoices.Any(f => (f.Key.Name == voiceOnSystem.Name) && (f.Key.CultureInfo.ThreeLetterISOLanguageName == voiceOnSystem.CultureInfo.ThreeLetterISOLanguageName)))
                        {
                            newSapiVoice = VoiceFactory.CreateSapiVoice(voiceOnSystem.Name, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Creation errors are logged and swallowed, so the NullFakeVoice set above
                        // stays as the result.
                        Logger.Error("Do nothing - fake voice will be used.", ex);
                    }
                }
                else
                {
                    // An uninstalled name gets a key built from the requested name and culture, so
                    // later requests hit the cache and receive the NullFakeVoice.
                    voiceOnSystem = new VoiceOnSystem(voiceName, voiceName, voiceCulture);
                }
                // A voice found under the traditional-sort Spanish culture is re-keyed under the
                // requested culture, so the exact-culture lookup at the end of this method finds
                // it for a request such as es-ES.
                if (voiceOnSystem.CultureInfo.Equals(new CultureInfo("es-ES_tradnl")))
                {
                    voiceOnSystem = new VoiceOnSystem(voiceOnSystem.Name, voiceOnSystem.DisplayName, voiceCulture);
                }
                // When an entry with the same engine name and language exists, its voice is reused
                // under this key so the lookup below finds it.
                var cachedVoice = SapiVoices.FirstOrDefault(f => (f.Key.Name == voiceOnSystem.Name)
                                         &&
                                         (f.Key.CultureInfo.ThreeLetterISOLanguageName == voiceOnSystem.CultureInfo.ThreeLetterISOLanguageName));
                // TryAdd leaves an existing key untouched.
                SapiVoices.TryAdd(voiceOnSystem, cachedVoice.Key != null ? cachedVoice.Value : newSapiVoice);
            }

            // For English any cached entry with the display name is returned, whatever its region,
            // so an en-GB entry serves an en-US request.
            if (voiceCulture.ThreeLetterISOLanguageName == EngThreeLetterCultureCode)
            {
                return SapiVoices.FirstOrDefault(f => f.Key.DisplayName.Equals(voiceName)).Value;
            }
            // Other languages need both the display name and the exact culture to match the stored
            // key.
            return SapiVoices.FirstOrDefault(f => (f.Key.DisplayName.Equals(voiceName))
                                                  &&
                                                  (f.Key.CultureInfo.Equals(voiceCulture))).Value;
        }

        /// <summary>
        /// Phone voices are cached and looked up by display name only; the culture plays no part in
        /// matching.
        /// </summary>
        public IPhoneVoice GetPhoneVoice(string voiceName)
        {
            if (!PhoneVoices.Any(f => f.Key.DisplayName.Equals(voiceName)))
            {
                IPhoneVoice newPhoneVoice = new NullFakeVoice(voiceName);
                var phoneVoiceOnSystem = PhoneVoicesOnSystem.FirstOrDefault(f => f.DisplayName.Equals(voiceName));
                if (phoneVoiceOnSystem != null)
                {
                    try
                    {
                        // Any exception is ignored, so the NullFakeVoice created above is cached
                        // in place of the failed voice.
                        newPhoneVoice = VoiceFactory.CreatePhoneVoice(phoneVoiceOnSystem.Name);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // An uninstalled name is keyed under the current UI culture so the
                    // display-name lookup below still finds its entry.
                    phoneVoiceOnSystem = new VoiceOnSystem(voiceName, voiceName, CultureInfo.CurrentUICulture);
                }
                PhoneVoices.TryAdd(phoneVoiceOnSystem, newPhoneVoice);
            }
            return PhoneVoices.FirstOrDefault(f => f.Key.DisplayName.Equals(voiceName)).Value;
        }

        /// <summary>
        /// Spanish requests match the exact culture or the traditional-sort Spanish culture; all
        /// other requests match on the two-letter language, so an en-US request also returns en-GB
        /// voices.
        /// </summary>
        public IEnumerable<VoiceOnSystem> FilterVoicesByCulture(CultureInfo ci)
        {
            if (ci.TwoLetterISOLanguageName.ToLower().Equals("es"))
            {
                return VoicesOnSystem.Where(
                    f =>
                        f.CultureInfo.Equals(ci) ||
                        f.CultureInfo.Equals(new CultureInfo("es-ES_tradnl")));
            }
            else
            {
                return VoicesOnSystem.Where(
                    f =>
                        f.CultureInfo.TwoLetterISOLanguageName ==
                        ci.TwoLetterISOLanguageName);
            }
        }

        /// <summary>
        /// Only nb and nn cultures get phone voices, and then all installed phone voices are
        /// returned without filtering by culture.
        /// </summary>
        public IEnumerable<VoiceOnSystem> FilterPhoneVoicesByCulture(CultureInfo ci)
        {
            if (ci.TwoLetterISOLanguageName.ToLower().Equals("nb") ||
                ci.TwoLetterISOLanguageName.ToLower().Equals("nn"))
            {
                return PhoneVoicesOnSystem;
            }
            return Enumerable.Empty<VoiceOnSystem>();
        }

        /// <summary>
        /// Uses the same rule and the same source as the phone voice filter.
        /// </summary>
        public IEnumerable<VoiceOnSystem> FilterSuggestionVoicesByCulture(CultureInfo ci)
        {
            if (ci.TwoLetterISOLanguageName.ToLower().Equals("nb") ||
                ci.TwoLetterISOLanguageName.ToLower().Equals("nn"))
            {
                return SuggestionVoicesOnSystem;
            }
            return Enumerable.Empty<VoiceOnSystem>();
        }

        /// <summary>
        /// Each read asks the enumerator again, and a null enumerator gives an empty list instead
        /// of throwing.
        /// </summary>
        public IEnumerable<VoiceOnSystem> PhoneVoicesOnSystem
            => _phoneVoicesEnumerator?.GetAvailableVoices() ?? Enumerable.Empty<VoiceOnSystem>();

        /// <summary>
        /// Comes from the phone voice enumerator, so it lists the same voices as
        /// PhoneVoicesOnSystem.
        /// </summary>
        public IEnumerable<VoiceOnSystem> SuggestionVoicesOnSystem
            => _phoneVoicesEnumerator?.GetAvailableVoices() ?? Enumerable.Empty<VoiceOnSystem>();

        public IEnumerable<VoiceOnSystem> VoicesOnSystem
            => _sapiVoicesEnumerator?.GetAvailableVoices() ?? Enumerable.Empty<VoiceOnSystem>();

        /// <summary>
        /// The claims manager is used only to build the SAPI enumerator, and both caches start
        /// empty.
        /// </summary>
        public VoiceService(IClaimsManager claimsManager, IAppLanguageProfileService languageProfileService)
        {
            _appLanguageProfileService = languageProfileService;
            _phoneVoicesEnumerator = PhoneVoicesEnumeratorFactory.Create();
            PhoneVoices = new ConcurrentDictionary<VoiceOnSystem, IPhoneVoice>();
            _sapiVoicesEnumerator = SapiVoicesEnumeratorFactory.Create(claimsManager, true);
            SapiVoices = new ConcurrentDictionary<VoiceOnSystem, ISapiVoice>();
        }
    }
}
