/*
 * Implements ISpeller for the speller server by mapping legacy numeric wordlist ids onto the
 * application's spell check services. Both services are resolved from
 * BaseApplication.AppComponentContainer on first use and then cached. Verify picks a provider by
 * id. Suggest asks the speller service for suggestions with replacements in the mapped culture.
 * The user word, session word and replacement members do nothing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autofac;
using Ixrarel.SpellerServer.API;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.Wordlists;
using Logger = Ixrarel.Windows.Logger.Logger;
using LogLevel = Ixrarel.Windows.Logger.LogLevel;

namespace Ixrarel.Windows.Common.SpellerServer
{
    public class SpellerAdapter : ISpeller
    {
        private IAppSpellerService _appSpellerService;

        private IAppSpellerService AppSpellerService
        {
            get
            {
                // Resolved on first access and cached in the field, so later calls reuse the same
                // instance.
                return _appSpellerService ?? (_appSpellerService = BaseApplication.AppComponentContainer
                           .Resolve<IAppSpellerService>());
            }
        }

        private IAppLanguageProfileService _appLanguageProfileService;

        private IAppLanguageProfileService AppLanguageProfileService
        {
            get
            {
                // When the container is null the result is null; since the field stays null, the
                // next access tries to resolve again.
                return _appLanguageProfileService ?? (_appLanguageProfileService = BaseApplication.AppComponentContainer
                           ?.Resolve<IAppLanguageProfileService>());
            }
        }

        // Key = wordlistId, Value = Culture
        private static readonly Dictionary<int, CultureInfo> LegacyWordlistToCultureInfoMap = new Dictionary<int, CultureInfo>()
        {
            {10, new CultureInfo("nb-NO")},
            {11, new CultureInfo("nn-NO")},
            {12, new CultureInfo("en-GB")},
            {13, new CultureInfo("de-DE")},
            {14, new CultureInfo("es-ES")},
            {15, new CultureInfo("fr-FR")},
        };

        private Ixrarel.SpellCheckProvider.API.ISpellCheckProvider GetSpellCheckProvider(int legacyWordlistId)
        {
            CultureInfo extractedCulture;
            // A culture-specific provider is used only when the id is mapped and an installed
            // profile has that main culture. For example, id 11 gives nn-NO, but with no nn-NO
            // profile, or with an unmapped id such as 99, the active provider is used.
            if (LegacyWordlistToCultureInfoMap.TryGetValue(legacyWordlistId, out extractedCulture)
                && AppLanguageProfileService?.LanguageProfiles?.Any(p => p.MainCulture.Equals(extractedCulture)) == true)
            {
                return AppSpellerService.GetSpellCheckProvider(extractedCulture);
            }

            return AppSpellerService?.ActiveSpellCheckProvider;
        }

        #region ISpeller interface implementation
        public VerificationState Verify(int wordListId, string word)
        {
            // Check returns the errors found in the word; an empty result means Verified and any
            // entry means Misspelt.
            var result = GetSpellCheckProvider(wordListId).Check(word);
            bool hasAnyErrors = result.Any();

            return hasAnyErrors ?
                        VerificationState.Misspelt : VerificationState.Verified;
        }

        public IEnumerable<string> Suggest(int wordListId, string word)
        {
            // Unlike Verify, this skips the profile check; an unmapped id passes a null culture to
            // the service.
            CultureInfo culture = LegacyWordlistToCultureInfoMap.ContainsKey(wordListId) ? LegacyWordlistToCultureInfoMap[wordListId] : null;

            var suggestFromAllWordlistsResult = BaseApplication.AppComponentContainer.Resolve<IAppSpellerService>().GetSuggestionsWithReplacements(
                word, culture);

            // Only each suggestion's text is kept, and the projection is lazy, so it runs when the
            // caller enumerates the result.
            return suggestFromAllWordlistsResult.Select(s => s.Text);
        }

        public void AddUserWord(string word)
        {
        }

        public void AddSessionWord(string sessionWord)
        {
        }

        public void ResetSessionWords()
        {
        }

        public void AddSessionReplacement(string replace, string with)
        {
        }

        /// <summary>
        /// With no session replacements kept, every word maps to an empty string.
        /// </summary>
        public string GetSessionReplacement(string word)
        {
            return "";
        }

        public void ResetReplacements()
        {
        }
        #endregion
    }
}
