/*
 * Per-language settings record with change notification, holding the culture and lists of word
 * lists, user words, rules, activated words and bigrams.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.Wordlists
{
    public interface ILanguageData : ISettings, INotifyPropertyChanged
    {
        CultureInfo Culture { get; set; }

        /// <summary>
        /// DefaultValue holds the literal string "Enumerable.Empty", not a list; it matters only to
        /// code that reads these attributes.
        /// </summary>
        [DefaultValue("Enumerable.Empty")]
        List<WordList> Wordlists { get; set; }

        [DefaultValue("Enumerable.Empty")]
        List<BoostedWordEx> UserWords { get; set; }

        [DefaultValue("Enumerable.Empty")]
        List<UserRuleExt> UserRules { get; set; }


        [DefaultValue("Enumerable.Empty")]
        List<BoostedWord> ActivatedWords { get; set; }

        [DefaultValue("Enumerable.Empty")]
        List<BoostedWordWithContextEx> ActivatedBigrams { get; set; }
    }
}
