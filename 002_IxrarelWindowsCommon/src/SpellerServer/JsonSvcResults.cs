/*
 * Defines the data contracts the speller service serializes to JSON. Correction and prediction
 * results copy provider suggestions into SuggestionSurrogate arrays, nested under a lingitwords
 * wrapper whose member is named correction or prediction. Sentence results carry each detected
 * sentence tagged as Lexicon. Localization strings and hot key names travel as plain lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.SpellerServer
{
    #region WordApella Compatible Stuff
    /// <summary>
    /// With no Name set on DataMember, the property name becomes the JSON key, for example
    /// {"correction":[...]}, so renaming it changes the output.
    /// </summary>
    [DataContract]
    public class WebapellaCompatibleCorrectionsArrayWrapper
    {
        [DataMember]
        public SuggestionSurrogate[] correction { get; set; }
    }

    [DataContract]
    public class WebapellaCompatiblePredictionsArrayWrapper
    {
        [DataMember]
        public SuggestionSurrogate[] prediction { get; set; }
    }
    #endregion

    #region Json Service Results
    /// <summary>
    /// Description: This class wraps the JSON result used by the js javascript
    /// It is modelled so that the deserializer can unwrap it in js.
    /// </summary>
    [DataContract]
    public class CorrectionJsonSvcResult
    {
        #region Construction
        public CorrectionJsonSvcResult(
            IEnumerable<Ixrarel.SpellCheckProvider.API.Suggestion> correctionSuggestions)
        {
            // An IList is used as it is; any other sequence is listed once, so that Count() and
            // the loop walk the same items without enumerating the source twice.
            IList<Ixrarel.SpellCheckProvider.API.Suggestion> suggestions = correctionSuggestions as IList<Ixrarel.SpellCheckProvider.API.Suggestion> ?? correctionSuggestions.ToList();

            lingitwords = new WebapellaCompatibleCorrectionsArrayWrapper();
            // The array is sized exactly and i fills it in order; for example, three suggestions
            // fill correction[0] to correction[2].
            lingitwords.correction = new SuggestionSurrogate [suggestions.Count()];

            var i = 0;
            foreach (var suggestion in suggestions)
            {
                lingitwords.correction[i++] = new SuggestionSurrogate(
                    suggestion.DisplayText,
                    suggestion.LookUpType
                    );
            }
        }

        /// <summary>
        /// The wrapper's correction array stays null here and HasError stays false unless set
        /// afterwards.
        /// </summary>
        public CorrectionJsonSvcResult()
        {
            lingitwords = new WebapellaCompatibleCorrectionsArrayWrapper();
        }
        #endregion
        #region Properties
        [DataMember]
        public WebapellaCompatibleCorrectionsArrayWrapper lingitwords { get; set; }
        [DataMember]
        public bool HasError { get; set; }

        #endregion
    }

    /// <summary>
    /// Description: This class wraps the JSON result used by the js javascript
    /// It is modelled so that the deserializer can unwrap it in js.
    /// </summary>
    [DataContract]
    public class SentenceCorrectionJsonSvcResult
    {
        #region Construction
        public SentenceCorrectionJsonSvcResult(
            IEnumerable<HomophoneDetectorProvider.API.DetectionResult> correctionSuggestions)
        {
            IList<HomophoneDetectorProvider.API.DetectionResult> suggestions = correctionSuggestions as IList<HomophoneDetectorProvider.API.DetectionResult> ?? correctionSuggestions.ToList();

            lingitwords = new WebapellaCompatibleCorrectionsArrayWrapper();
            lingitwords.correction = new SuggestionSurrogate[suggestions.Count()];

            var i = 0;
            foreach (var suggestion in suggestions)
            {
                // Each detection result becomes one surrogate holding its whole sentence text,
                // with the type fixed to Lexicon.
                lingitwords.correction[i++] = new SuggestionSurrogate(
                    suggestion.Sentence.ToString(),
                    Ixrarel.SpellCheckProvider.API.LookupType.Lexicon
                    );
            }
        }

        public SentenceCorrectionJsonSvcResult()
        {
            lingitwords = new WebapellaCompatibleCorrectionsArrayWrapper();
        }
        #endregion
        #region Properties
        [DataMember]
        public WebapellaCompatibleCorrectionsArrayWrapper lingitwords { get; set; }
        #endregion
    }

    [DataContract]
    public class LocalizationJsonResult
    {
        /// <summary>
        /// Stores the caller's list reference; each pair is a localization key and its text.
        /// </summary>
        public LocalizationJsonResult(List<KeyValuePair<string, string>> lKeyValuePair)
        {
            Loc = lKeyValuePair;
        }

        [DataMember] 
        public List<KeyValuePair<string, string>> Loc;
    }

    [DataContract]
    public class PredictionJsonSvcResult
    {
        #region Construction
        public PredictionJsonSvcResult(
            IEnumerable<Ixrarel.SpellCheckProvider.API.Suggestion> predictionSuggestions)
        {
            // The sequence is listed at most once, as in the correction result, so the array size
            // and the fill loop agree.
            IList<Ixrarel.SpellCheckProvider.API.Suggestion> suggestions = predictionSuggestions as IList<Ixrarel.SpellCheckProvider.API.Suggestion> ?? predictionSuggestions.ToList();

            lingitwords = new WebapellaCompatiblePredictionsArrayWrapper();
            lingitwords.prediction = new SuggestionSurrogate [suggestions.Count()];

            var i = 0;
            foreach (var suggestion in suggestions)
            {
                lingitwords.prediction[i++] = new SuggestionSurrogate(
                    suggestion.DisplayText,
                    suggestion.LookUpType
                    );
            }
        }
        #endregion
        #region Properties
        [DataMember]
        public WebapellaCompatiblePredictionsArrayWrapper lingitwords { get; set; }
        /// <summary>
        /// No constructor sets this, so it serializes as false unless a caller assigns it.
        /// </summary>
        [DataMember]
        public bool isEnabled { get; set; }
        #endregion
    }

    [DataContract]
    public class HotKeyJsonResult
    {
        /// <summary>
        /// The loop runs i from 1 to 9 (i &lt; 10), giving nine names: Fkeys yields F1 to F9 and
        /// Didgits yields D1 to D9. DontUse leaves the list empty, and any other enum value throws
        /// on the first pass.
        /// </summary>
        public HotKeyJsonResult(SelectSuggestionOptions combokey, bool showCorrHotKeys, bool showPredHotKeys)
        {
            this.showCorrHotKeys = showCorrHotKeys;
            this.showPredHotKeys = showPredHotKeys;
            int count = 10;
            Keys = new List<string>();
            for (int i=1; i<count; i++)
            {
                switch ( combokey)
                {
                    case SelectSuggestionOptions.DontUse:
                        break;
                    case SelectSuggestionOptions.Fkeys:
                        Keys.Add(string.Format("F{0}", i));
                        break;
                    case SelectSuggestionOptions.Didgits:
                        Keys.Add(string.Format("D{0}", i));
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException("combokey", combokey, null);
                }
            }
        }
        /// <summary>
        /// DataMember makes DataContractSerializer include non-public members too, so Keys and both
        /// private flags are still written to JSON.
        /// </summary>
        [DataMember]
        List<string> Keys { get; set; }

        [DataMember]
        private bool showCorrHotKeys;

        [DataMember]
        private bool showPredHotKeys;
    }

    #endregion
}
