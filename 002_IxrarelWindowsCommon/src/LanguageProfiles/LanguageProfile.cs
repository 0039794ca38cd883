/*
 * A serializable per-culture language profile holding the main culture, speech voices, active
 * dictionary ids, selected dialects, correction switches and compound-word mode. The shorter
 * constructor delegates to the full one with no dialects and both corrections off. Properties are
 * auto-properties, so PropertyChanged fires only when OnPropertyChanged is called explicitly.
 */
using System.Collections.Generic;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Ixrarel.Windows.Common.Settings;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Ixrarel.Windows.Common.LanguageProfiles
{
    [DataContract]
    public class LanguageProfile : INotifyPropertyChanged
    {
        [DataMember]
        public CultureInfo MainCulture { get; set; }
        [DataMember]
        public bool Active { get; set; }
        [DataMember]
        public string VoiceName { get; set; }
        [DataMember]
        public string PhoneVoiceName { get; set; }
        [DataMember]
        public string SuggestionVoiceName { get; set; }
        [DataMember]
        public List<string> ActiveDictionaries { get; set; }
        [DataMember]
        public List<CountyMunicipalityDialect> SelectedDialects { get; set; }
        [DataMember]
        public bool CorrectDialectErrors { get; set; }
        [DataMember]
        public bool CorrectVisualErrors { get; set; }
        [DataMember]
        public SpellerCompoundsMode SpellerCompoundsMode { get; set; }

        /// <summary>
        /// Used by serialization; lists stay null and SpellerCompoundsMode keeps its enum default
        /// instead of SuggestNew.
        /// </summary>
        public LanguageProfile()
        {
        }

        /// <summary>
        /// Defaults: empty phone and suggestion voices, inactive, an empty dialect list and both
        /// correction flags false.
        /// </summary>
        public LanguageProfile(string culture, string voice, List<string> dictionaries, string phoneVoice = "", string suggestionVoice = "", bool active = false)
            : this(culture, voice, dictionaries, phoneVoice, suggestionVoice,
                  active, new List<CountyMunicipalityDialect>(Enumerable.Empty<CountyMunicipalityDialect>()), false, false)
        {
        }

        /// <summary>
        /// The dictionaries and dialects lists are stored as passed, not copied, so later changes
        /// by the caller show up in the profile.
        /// </summary>
        public LanguageProfile(string culture, string voice, List<string> dictionaries, string phoneVoice, string suggestionVoice,
            bool active, List<CountyMunicipalityDialect> dialects, bool correctDialectErrors, bool correctVisualErrors)
        {
            MainCulture = new CultureInfo(culture);
            VoiceName = voice;
            PhoneVoiceName = phoneVoice;
            SuggestionVoiceName = suggestionVoice;
            ActiveDictionaries = dictionaries;
            Active = active;
            SelectedDialects = dialects;
            CorrectDialectErrors = correctDialectErrors;
            CorrectVisualErrors = correctVisualErrors;
            // Every profile built through this constructor starts with SuggestNew, whatever the
            // caller wanted.
            SpellerCompoundsMode = SpellerCompoundsMode.SuggestNew;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
