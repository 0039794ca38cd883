/*
 * Contract for handing out spell-check and homophone-detector providers, either the active pair or
 * one per CultureInfo. It also pushes changed dialect, speller-option and compounds settings into
 * those providers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.Spellcheck
{
    public interface IAppSpellerService
    {
        IEnumerable<WordListConfigurationKey> SupportedConfigurations { get; }

        ISpellCheckProvider ActiveSpellCheckProvider { get; }
        IHomophoneDetector ActiveHomophoneDetectorProvider { get; }

        ISpellCheckProvider GetSpellCheckProvider(CultureInfo cultureInfo);

        IHomophoneDetector GetHomophoneDetectorProvider(CultureInfo cultureInfo);

        void UpdateActiveSpellCheckProviderDialects();
        void UpdateAllProvidersSpellerOptions();
        /// <summary>
        /// The culture and the left and right context around the word are optional and default to
        /// null.
        /// </summary>
        IEnumerable<Suggestion> GetSuggestionsWithReplacements(string word, CultureInfo cultureInfo = null, string leftContext = null, string rightContext = null);
        void UpdateActiveSpellerCompoundsMode();
    }
}
