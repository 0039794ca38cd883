/*
 * Default values for correction and prediction settings, declared as DefaultValue attributes on
 * each property. The attributes are metadata only: a plain new instance has CLR defaults (false,
 * 0, null, the first enum value) until something reads the attributes and applies them.
 */
using System.ComponentModel;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Settings;

namespace Ixrarel.LingX.Settings
{
    public class DefaultCorrectionAndPredictionSettings : ICorrectionAndPredictionSettings
    {        
        /// <summary>
        /// No shown code raises PropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// SettingsStore and MainWindowState have no setter and are never assigned here, so they
        /// stay null.
        /// </summary>
        public ISettingsStore SettingsStore { get; }
        public IWindowStateSettings MainWindowState { get; }

        /// <summary>
        /// The font default is a semicolon-separated list of Key=Value pairs, kept as one string to
        /// be parsed into a TypefaceEx.
        /// </summary>
        [DefaultValue("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false")]
        public TypefaceEx Font { get; set; }
        
        /// <summary>
        /// Colour defaults are WPF colour strings: six hex digits here, and eight with a leading
        /// alpha pair for the font colours.
        /// </summary>
        [DefaultValue("#8cda74")]
        public System.Windows.Media.Color BackgroundColorCorrection { get; set; }
        [DefaultValue("#82c6f3")]
        public System.Windows.Media.Color BackgroundcolorPrediction { get; set; }
        [DefaultValue("#FF000000")]
        public System.Windows.Media.Color FontColorCorrection { get; set; }
        [DefaultValue("#FF000000")]
        public System.Windows.Media.Color FontColorPrediction { get; set; }
        /// <summary>
        /// By default six suggestions are shown.
        /// </summary>
        [DefaultValue(6)]
        public int NumberOfSuggestions { get; set; }
        
        [DefaultValue(true)] 
        public bool PredictNextWord { get; set; }
        [DefaultValue(false)]
        public bool PredictionFollowCaret { get; set; }
        [DefaultValue(true)]
        public bool PredictionEnabled { get; set; }
        [DefaultValue(false)]
        public bool ShowKeyCombosCorrection { get; set; }
        [DefaultValue(true)]
        public bool ShowKeyCombosPrediction { get; set; }
        [DefaultValue(CorrectionMode.Standard)]
        public CorrectionMode CorrectionType { get; set; }
        [DefaultValue(PredictionMode.Standard)]
        public PredictionMode PredictionType { get; set; }
        [DefaultValue(true)]        
        public bool ShowDividingLines { get; set; }

        [DefaultValue(SpellerSchoolMode.None)]
        public SpellerSchoolMode SpellerSchoolMode { get; set; }
        [DefaultValue(SpellerSuggestionMode.Normal)]
        public SpellerSuggestionMode SpellerSuggestionMode { get; set; }
        [DefaultValue(SpellerVocabularySize.Large)]
        public SpellerVocabularySize SpellerVocabularySize { get; set; }
        [DefaultValue(SpellerCompoundsMode.Extended)]
        public SpellerCompoundsMode SpellerCompoundsMode { get; set; }
        [DefaultValue(true)]
        public bool ShowMyWordFirst { get; set; }
        [DefaultValue(SpellCheckMode.AdvancedSpellCheck)]
        public SpellCheckMode CurrentCheckMode { get; set; }
    }
}
