/*
 * Declares the default values for correction and prediction: the font, highlight and text colours,
 * suggestion count, speller modes and how predictions are triggered. Each default sits in a
 * DefaultValue attribute, which only stores the value as metadata. The properties themselves start
 * at their type's default until some reader applies those attribute values.
 */
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using MahApps.Metro;

namespace Ixrarel.Textpilot.Settings
{
    using Ixrarel.Windows.Common.Settings;
    using Ixrarel.Windows.Settings;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using Ixrarel.Windows.Common;
    using Ixrarel.Windows.Common.PredictionCorrection;
    using Ixrarel.Windows.Common.UI.Toolbar;
    using System.ComponentModel;
    using Ixrarel.Windows.Interop.HookListeners.HotKeys;
    using System.Windows.Interop;

    /// <summary>
    /// Implements ICorrectionAndPredictionSettings with plain auto-properties. Nothing in the class
    /// validates the values or ties them to each other, so any value of the property's type can be
    /// assigned.
    /// </summary>
    public class DefaultCorrectionAndPredictionSettings : ICorrectionAndPredictionSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// NonSerialized keeps the store reference out of a serialized copy of these settings, so a
        /// restored copy comes back without it.
        /// </summary>
        [NonSerialized]
        private ISettingsStore persistStore;

        public ISettingsStore SettingsStore { get { return persistStore; } }

        //Main Window

        public IWindowStateSettings MainWindowState { get; }

        //Korreksjon

        [DefaultValue("Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false")]
        public TypefaceEx Font { get; set; }

        /// <summary>
        /// Colour defaults are stored as strings in #RRGGBB or #AARRGGBB form, and whoever applies
        /// them must convert them to Color. The six-digit ones carry no alpha part, while
        /// "#FF000000" spells out full alpha.
        /// </summary>
        [DefaultValue("#8cda74")]
        public Color BackgroundColorCorrection { get; set; }

        [DefaultValue("#82c6f3")]
        public Color BackgroundcolorPrediction { get; set; }

        [DefaultValue("#FF000000")]
        public Color FontColorCorrection { get; set; }

        [DefaultValue("#FF000000")]
        public Color FontColorPrediction { get; set; }

        [DefaultValue(SpellCheckMode.ModeWriting)]
        public SpellCheckMode CurrentCheckMode { get; set; }
        /// <summary>
        /// The suggestion count defaults to 6, and the class sets no lower or upper bound on it.
        /// </summary>
        [DefaultValue(6)]
        public int NumberOfSuggestions { get; set; }

        [DefaultValue(true)]
        public bool PredictNextWord { get; set; }

        [DefaultValue(true)]
        public bool PredictionFollowCaret { get; set; }

        [DefaultValue(true)]
        public bool PredictionEnabled { get; set; }
        /// <summary>
        /// The two key-combo flags default differently: combos are shown for prediction but not for
        /// correction.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowKeyCombosCorrection { get; set; }
        [DefaultValue(true)]
        public bool ShowKeyCombosPrediction { get; set; }

        [DefaultValue(CorrectionMode.MouseCorrection)]
        public CorrectionMode CorrectionType { get; set; }

        [DefaultValue(PredictionMode.Both)]
        public PredictionMode PredictionType { get; set; }

        [DefaultValue(true)]
        public bool ShowMyWordFirst { get; set; }

        [DefaultValue(false)]
        public bool ShowDividingLines { get; set; }

        [DefaultValue(SpellerSchoolMode.Extended)]
        public SpellerSchoolMode SpellerSchoolMode { get; set; }

        [DefaultValue(SpellerSuggestionMode.Extended)]
        public SpellerSuggestionMode SpellerSuggestionMode { get; set; }

        [DefaultValue(SpellerVocabularySize.Extended)]
        public SpellerVocabularySize SpellerVocabularySize { get; set; }

        [DefaultValue(SpellerCompoundsMode.Extended)]
        public SpellerCompoundsMode SpellerCompoundsMode { get; set; }
    }
}
