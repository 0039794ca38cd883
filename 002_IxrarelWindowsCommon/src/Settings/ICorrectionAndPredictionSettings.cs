/*
 * Settings for the correction and prediction windows: colours, font, number of suggestions,
 * whether the window follows the caret, modes and speller options. It extends ISettings and
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Media;
using Ixrarel.Windows.Settings;
using Ixrarel.Windows.Common.PredictionCorrection;

namespace Ixrarel.Windows.Common.Settings
{
    public interface ICorrectionAndPredictionSettings: Ixrarel.Windows.Settings.ISettings, INotifyPropertyChanged
    {
        IWindowStateSettings MainWindowState { get; }

        TypefaceEx Font { get; set; }

        Color BackgroundColorCorrection { get; set; }

        Color BackgroundcolorPrediction { get; set; }

        Color FontColorCorrection { get; set; }

        Color FontColorPrediction { get; set; }

        int NumberOfSuggestions { get; set; }

        bool PredictionFollowCaret { get; set; }

        bool PredictionEnabled { get; set; }

        bool ShowKeyCombosCorrection { get; set; }

        bool ShowKeyCombosPrediction { get; set; }

        /// <summary>
        /// Typed with CorrectionMode, whose alias names all map onto its two values, 0 and 1.
        /// </summary>
        CorrectionMode CorrectionType { get; set; }
        PredictionMode PredictionType { get; set; }

        bool ShowMyWordFirst { get; set; }

        bool ShowDividingLines { get; set; }

        /// <summary>
        /// Typed with SpellCheckMode, where several alias names share Default's value.
        /// </summary>
        SpellCheckMode CurrentCheckMode { get; set; }

        SpellerSchoolMode SpellerSchoolMode { get; set; }

        SpellerSuggestionMode SpellerSuggestionMode { get; set; }

        SpellerVocabularySize SpellerVocabularySize { get; set; }

        SpellerCompoundsMode SpellerCompoundsMode { get; set; }
    }
}
