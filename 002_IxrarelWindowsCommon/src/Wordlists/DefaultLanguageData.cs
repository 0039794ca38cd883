/*
 * Per-language data held in plain settable properties: the culture, word lists, user words, user
 * rules, activated words and activated bigrams. It implements ILanguageData, so the BoostedWordEx
 * helpers can read and reassign its lists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Settings;
using System.Xml.Serialization;

namespace Ixrarel.Windows.Common.Wordlists
{
	public class DefaultLanguageData : ILanguageData, ISettings, INotifyPropertyChanged
	{
        public ISettingsStore SettingsStore { get; }

        public event PropertyChangedEventHandler PropertyChanged;

		public CultureInfo Culture { get; set; }

		/// <summary>
		/// DefaultValue is only metadata and does not fill the property, so each list stays null
		/// until it is assigned.
		/// </summary>
		[DefaultValue("Enumerable.Empty")]
		public List<WordList> Wordlists { get; set; }

		[DefaultValue("Enumerable.Empty")]
		public List<BoostedWordEx> UserWords { get; set; }

		[DefaultValue("Enumerable.Empty")]
		public List<UserRuleExt> UserRules { get; set; }

		[DefaultValue("Enumerable.Empty")]
		public List<BoostedWord> ActivatedWords { get; set; }


		[DefaultValue("Enumerable.Empty")]
		public List<BoostedWordWithContextEx> ActivatedBigrams { get; set; }
	}
}
