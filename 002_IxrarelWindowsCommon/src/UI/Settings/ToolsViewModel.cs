/*
 * Binds the tools settings page to the correction/prediction and speech settings. Most properties
 * pass straight through to those two objects. Option lists come from EnumWrapper over each enum,
 * and feature flags and labels depend on the licensing helper and on whether the product name
 * contains "textpilot". Choosing a school mode writes a fixed preset of three speller options,
 * raises their change events and then pushes the options to all speller providers through the app
 * speller service. Font properties change one attribute on a TypefaceEx built from the speech font
 * and write it back. A language change re-raises the lists, their selected values and the labels
 * so translated text is reloaded.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Settings;
using Typeface = System.Windows.Media.Typeface;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class ToolsViewModel : INotifyPropertyChanged
    {
        private ILicensingHelper _licensingHelper;
        private IIxrarelProductConfig _ixrarelProductConfig;
        private CharacterSpechType selectedItemId;
        /// <summary>
        /// Cached list of school modes; LanguageChanged sets it to null so the next read rebuilds
        /// it.
        /// </summary>
        private ObservableCollection<EnumWrapper> _spellerSchoolModes;
        private readonly IAppSpellerService _appSpellerService;
        private ObservableCollection<double> _fontSizes;
        private SuggestionsViewModel _suggestionsViewModel;
        /// <summary>
        /// Read once in the constructor, so a later change to IsPluss is not reflected in
        /// IsTextPilotPlusOrLX.
        /// </summary>
        private bool _isTPPluss;
        /// <summary>
        /// Both settings objects are assigned in the constructor and dereferenced without null
        /// checks by nearly every property below.
        /// </summary>
        public ICorrectionAndPredictionSettings CorrectionAndPredictionSettings { get; set; }

        public ISpeechsettings SpeechSettings { get; set; }

        /// <summary>
        /// Only this list is cached; the other enum lists are rebuilt on every read.
        /// </summary>
        public ObservableCollection<EnumWrapper> SpellerSchoolModes => _spellerSchoolModes ?? (_spellerSchoolModes = new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerSchoolMode))));

        /// <summary>
        /// Raises no change event itself; UpdateSpellerOptionsFromSchoolMode and LanguageChanged
        /// raise it.
        /// </summary>
        public SpellerVocabularySize ActiveSpellerVocabularySize
        {
            get => CorrectionAndPredictionSettings.SpellerVocabularySize;
            set => CorrectionAndPredictionSettings.SpellerVocabularySize = value;
        }

        public ObservableCollection<EnumWrapper> SpellerVocabularySizes
        {
            get => new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerVocabularySize)));
        }

        public SpellerSuggestionMode ActiveSpellerSuggestionMode
        {
            get => CorrectionAndPredictionSettings.SpellerSuggestionMode;
            set => CorrectionAndPredictionSettings.SpellerSuggestionMode = value;
        }
        
        public ObservableCollection<EnumWrapper> SpellerSuggestionModes
        {
            get => new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerSuggestionMode)));
        }

        public SpellerCompoundsMode ActiveSpellerCompoundsMode
        {
            get => CorrectionAndPredictionSettings.SpellerCompoundsMode;
            set => CorrectionAndPredictionSettings.SpellerCompoundsMode = value;
        }

        public bool ReadInOverlayWindow
        {
            get => SpeechSettings.ReadInOverlayWindow;
            set
            {
                SpeechSettings.ReadInOverlayWindow = value;
                OnPropertyChanged(nameof(ReadInOverlayWindow));
            }
        }
        public ObservableCollection<EnumWrapper> SpellerCompoundsModes =>
            new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerCompoundsMode)));

        public Thickness ScrenReaderMargin
        {
            // Left margin is 0 for Plus or LingX and 115 otherwise; the bottom is 11 in both
            // cases.
            get => IsTextPilotPlusOrLX ? new Thickness(0, 0, 0, 11) : new Thickness(115, 0, 0, 11);
        }

        /// <summary>
        /// "Show my word first" only applies in the PredictThisWordOnly mode.
        /// </summary>
        public bool IsShowMyWordFirstEnabled => ActivePredictionMode == PredictionMode.PredictThisWordOnly;

        /// <summary>
        /// True maps to CheckGrammar and false to CheckSpelling, so any other stored mode, such as
        /// Default, reads as false. Unchecking writes CheckSpelling, not the earlier value.
        /// </summary>
        public bool CurrentSpellCheckMode
        {
            get => CorrectionAndPredictionSettings.CurrentCheckMode == SpellCheckMode.CheckGrammar;
            set
            {
                CorrectionAndPredictionSettings.CurrentCheckMode = value ? SpellCheckMode.CheckGrammar : SpellCheckMode.CheckSpelling;
                OnPropertyChanged(nameof(CurrentSpellCheckMode));
            }
        }

        public string SpellCheckToolTip
        {
            // Plus/LingX products get the basic tooltip key, and plain textpilot gets the advanced
            // one.
            get => IsTextPilotPlusOrLX
                ? TranslationSource.Instance["ToolsUC_CurrentSpellCheckMode_Tooltip"]
                : TranslationSource.Instance["ToolsUC_CurrentSpellCheckMode_TooltipAdvanced"];
        }
        public string SpellCheckModeLable
        {
            get => IsTextPilotPlusOrLX
                ? TranslationSource.Instance["ToolsUC_CurrentSpellCheckMode_Label"]
                : TranslationSource.Instance["ToolsUC_CurrentAdvancedSpellCheckMode_Label"];
        }
        public PredictionMode ActivePredictionMode
        {
            get => CorrectionAndPredictionSettings.PredictionType;
            // Only the two dependent properties are notified, because both getters depend on the
            // prediction mode.
            set
            {
                CorrectionAndPredictionSettings.PredictionType = value;
                OnPropertyChanged(nameof(IsShowMyWordFirstEnabled));
                OnPropertyChanged(nameof(ShowMyWordFirst));
            }
        }

        public bool PredictionFollowCaret
        {
            get => CorrectionAndPredictionSettings.PredictionFollowCaret;
            set
            {
                CorrectionAndPredictionSettings.PredictionFollowCaret = value;
                OnPropertyChanged(nameof(PredictionFollowCaret));
            }
        }


        public int NumberOfSuggestions
        {
            get => CorrectionAndPredictionSettings.NumberOfSuggestions;
            set
            {
                CorrectionAndPredictionSettings.NumberOfSuggestions = value;
                OnPropertyChanged(nameof(NumberOfSuggestions));
            }
        }
        public bool ReadSuggestionOnHover
        {
            get => SpeechSettings.ReadSuggestionOnHover;
            set
            {
                SpeechSettings.ReadSuggestionOnHover = value;
                OnPropertyChanged(nameof(ReadSuggestionOnHover));
            }
        }
        public bool ReadFromScreen
        {
            get => SpeechSettings.ReadFromScreen;
            set
            {
                SpeechSettings.ReadFromScreen = value;
                OnPropertyChanged(nameof(ReadFromScreen));
            }
        }
        public bool ReadCorrectWords
        {
            get => SpeechSettings.ReadCorrectWords;
            set
            {
                SpeechSettings.ReadCorrectWords = value;
                OnPropertyChanged(nameof(ReadCorrectWords));
            }
        }
        public bool ReadMisspelledWords
        {
            get => SpeechSettings.ReadMisspelledWords;
            set
            {
                SpeechSettings.ReadMisspelledWords = value;
                OnPropertyChanged(nameof(ReadMisspelledWords));
            }
        }

        public bool ReadSentences
        {
            get => SpeechSettings.ReadSentences;
            set
            {
                SpeechSettings.ReadSentences = value;
                OnPropertyChanged(nameof(ReadSentences));
            }
        }

        public ToolsViewModel(ILicensingHelper licensingHelper, 
                              ISpeechsettings speechSettings,
                              ICorrectionAndPredictionSettings correctionAndPredictionSettings,
                              IUserSettings userSettings, 
                              IAppSpellerService appSpellerService,
                              SuggestionsViewModel suggestionsViewModel,
                              IIxrarelProductConfig ixrarelProductConfig)
        {
            // Fields are set after subscribing to language changes but before any code here reads
            // them.
            _ixrarelProductConfig = ixrarelProductConfig;
            _licensingHelper = licensingHelper;
            

            TranslationSource.Instance.PropertyChanged += LanguageChanged;
            selectedItemId = speechSettings.ActiveCharacterSpechOption;
            CorrectionAndPredictionSettings = correctionAndPredictionSettings;
            SpeechSettings = speechSettings;
            _appSpellerService = appSpellerService;
            _suggestionsViewModel = suggestionsViewModel;
            // Only a CurrentViewMode change is forwarded, and it raises IsModernMode and
            // IsClassicMode by name.
            userSettings.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(IUserSettings.CurrentViewMode))
                {
                    OnPropertyChanged("IsModernMode");
                    OnPropertyChanged("IsClassicMode");
                }
            };
            _isTPPluss = _licensingHelper.IsPluss;
        }

        /// <summary>
        /// Transparent works as "not loaded yet" for the FontColor getter.
        /// </summary>
        private Color _selectedFontColor = Colors.Transparent;

        public IIxrarelProductConfig IxrarelProductConfig => _ixrarelProductConfig;

        /// <summary>
        /// Both checks lowercase the product name and look for "textpilot", so IsLingX is always
        /// the opposite of IsTextpilot; for example "TextPilot Pluss" gives IsTextpilot true and
        /// IsLingX false.
        /// </summary>
        public bool IsLingX => !_licensingHelper.ProductName.ToLower().Contains("textpilot"); 
        public bool IsTextpilot => _licensingHelper.ProductName.ToLower().Contains("textpilot");
        /// <summary>
        /// True for every non-textpilot product, and for textpilot only with a Pluss license. Plain
        /// textpilot gives false, which selects the 115 margin, the advanced speller labels and
        /// disables overlay reading.
        /// </summary>
        public bool IsTextPilotPlusOrLX => IsLingX || (IsTextpilot && _isTPPluss);

        /// <summary>
        /// The spell-check mode switch is enabled if grammar checking is licensed or the licensed
        /// advanced mode is anything but Default.
        /// </summary>
        public bool CurrentSpellCheckModeEnabled =>
            _licensingHelper.IsGrammarCheckEnabled || (_licensingHelper.AdvancedSpellCheckMode != SpellCheckMode.Default);

        public bool IsReadSuggestions =>
            IsLingX ||
            _licensingHelper.IsConfusablesEnabled;

        public virtual ObservableCollection<EnumWrapper> ReadCharModes =>
            new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(CharacterSpechType)));


        public CharacterSpechType ActiveReadCharMode
        {
            get => SpeechSettings.ActiveCharacterSpechOption;
            set => SpeechSettings.ActiveCharacterSpechOption = value;
        }

        /// <summary>
        /// Needs both the license flag and the Plus/LingX tier.
        /// </summary>
        public bool OverlayReadingEnabled => _licensingHelper.IsOverlayReadingWindowEnabled && IsTextPilotPlusOrLX;
        public bool SpeechTypingEnabled => _licensingHelper.SpeechWhileTypingEnabled;
        public bool ReadSuggestionsEnabled => _licensingHelper.SuggestionsReadingEnabled;

        /// <summary>
        /// True maps to SuggestCorrection and false to ShowBorder; any other stored CorrectionMode
        /// reads as false.
        /// </summary>
        public bool ShowSpellCheckerWhenMisspellings
        {
            get => CorrectionAndPredictionSettings.CorrectionType == CorrectionMode.SuggestCorrection;
            set => CorrectionAndPredictionSettings.CorrectionType = value ? CorrectionMode.SuggestCorrection : CorrectionMode.ShowBorder;
        }

        /// <summary>
        /// True stores PredictNextWord and false stores PredictThisWordOnly. Unlike
        /// ActivePredictionMode, this setter raises no change events for IsShowMyWordFirstEnabled
        /// or ShowMyWordFirst.
        /// </summary>
        public bool SelectedPredictionItemId
        {
            get => CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictNextWord;
            set
            {
                if (value) CorrectionAndPredictionSettings.PredictionType = PredictionMode.PredictNextWord;
                else CorrectionAndPredictionSettings.PredictionType = PredictionMode.PredictThisWordOnly;
            }
        }
        public bool ShowMyWordFirst {
            // Reads false whenever the mode is not PredictThisWordOnly, even if the stored flag is
            // true.
            get => CorrectionAndPredictionSettings.ShowMyWordFirst && ActivePredictionMode == PredictionMode.PredictThisWordOnly;
            set {
                CorrectionAndPredictionSettings.ShowMyWordFirst = value;
                // The stored flag is pushed to all speller providers at once; no change event is
                // raised.
                UpdateAllProvidersSpellerOptions();
            }
        }

        public virtual ObservableCollection<EnumWrapper> PredictionModes =>
            new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(PredictionMode)));

        public SpellerSchoolMode ActiveSpellerSchoolMode
        {
            get => CorrectionAndPredictionSettings.SpellerSchoolMode;
            set
            {
                // The mode is stored before the preset is applied, so the preset always matches
                // the new selection.
                CorrectionAndPredictionSettings.SpellerSchoolMode = value;
                UpdateSpellerOptionsFromSchoolMode(value);
            }
        }

        /// <summary>
        /// A new list is built on each read, one Color per hex key of
        /// ColorsCorrectionPredictionMap.
        /// </summary>
        public ObservableCollection<Color> BackgroundColors
        {
            get
            {
                var backgroundColors = new ObservableCollection<Color>(); 
                foreach (var color in CommonSettingsConstants.ColorsCorrectionPredictionMap.Keys)
                {
                    backgroundColors.Add(Utilities.MakeColorFromHex(color));
                }

                return backgroundColors;
            }
        }

        public ObservableCollection<Color> FontColors
        {
            get
            {
                var fontColors = new ObservableCollection<Color>();
                foreach (var color in CommonSettingsConstants.FontColors)
                {
                    fontColors.Add(Utilities.MakeColorFromHex(color));
                }

                return fontColors;
            }
        }

        /// <summary>
        /// Shares the same stored value as Background further down.
        /// </summary>
        public Color BackgroundColor
        {
            get => SpeechSettings.BackgroundColor;
            set => SpeechSettings.BackgroundColor = value;
        }
        
        public CharacterSpechType ActiveCharacterSpeech
        {
            get => SpeechSettings.ActiveCharacterSpechOption;
            set => SpeechSettings.ActiveCharacterSpechOption = value;
        }
        #region Methods

        /// <summary>
        /// Preset table: Primary gives Small/Normal/Ignore, Secondary gives
        /// Medium/Advanced/SuggestNew, and High gives Large/Advanced/SuggestNew. Any other mode
        /// leaves the three options as they were, but the change events and provider update below
        /// still run.
        /// </summary>
        private void UpdateSpellerOptionsFromSchoolMode(SpellerSchoolMode mode)
        {
            switch (mode)
            {
                case SpellerSchoolMode.Primary:
                    // These setters raise no change notification themselves; the changes are
                    // raised after the preset is applied.
                    ActiveSpellerVocabularySize = SpellerVocabularySize.Small;
                    ActiveSpellerSuggestionMode = SpellerSuggestionMode.Normal;
                    ActiveSpellerCompoundsMode = SpellerCompoundsMode.Ignore;
                    break;
                case SpellerSchoolMode.Secondary:
                    ActiveSpellerVocabularySize = SpellerVocabularySize.Medium;
                    ActiveSpellerSuggestionMode = SpellerSuggestionMode.Advanced;
                    ActiveSpellerCompoundsMode = SpellerCompoundsMode.SuggestNew;
                    break;
                case SpellerSchoolMode.High:
                    ActiveSpellerVocabularySize = SpellerVocabularySize.Large;
                    ActiveSpellerSuggestionMode = SpellerSuggestionMode.Advanced;
                    ActiveSpellerCompoundsMode = SpellerCompoundsMode.SuggestNew;
                    break;
            }

            // Raised only after all three values are written, so the UI never shows a half-applied
            // preset.
            OnPropertyChanged(nameof(ActiveSpellerVocabularySize));
            OnPropertyChanged(nameof(ActiveSpellerSuggestionMode));
            OnPropertyChanged(nameof(ActiveSpellerCompoundsMode));
            // Sends the new options to the speller providers; without this the preset only lives
            // in settings.
            UpdateAllProvidersSpellerOptions();
        }

        /// <summary>
        /// Clears the cached school-mode list before raising, so the getter builds new items. Each
        /// list is raised before its selected value, so the selection is re-read after the new
        /// items.
        /// </summary>
        protected virtual void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            _spellerSchoolModes = null;
            OnPropertyChanged(nameof(ReadCharModes));
            OnPropertyChanged(nameof(ActiveReadCharMode));
            OnPropertyChanged(nameof(PredictionModes));
            OnPropertyChanged(nameof(ActivePredictionMode));
            OnPropertyChanged(nameof(SpellerSchoolModes));
            OnPropertyChanged(nameof(ActiveSpellerSchoolMode));
            OnPropertyChanged(nameof(SpellerVocabularySizes));
            OnPropertyChanged(nameof(ActiveSpellerVocabularySize));
            OnPropertyChanged(nameof(SpellerSuggestionModes));
            OnPropertyChanged(nameof(ActiveSpellerSuggestionMode));
            OnPropertyChanged(nameof(SpellerCompoundsModes));
            OnPropertyChanged(nameof(ActiveSpellerCompoundsMode));
            OnPropertyChanged(nameof(SpellCheckModeLable));
            OnPropertyChanged(nameof(SpellCheckToolTip));
        }
        #endregion

        #region FontProp

        /// <summary>
        /// Each read wraps the current SpeechSettings.Font in a new TypefaceEx. The font setters
        /// below change one attribute on it and assign it back, so every change reaches
        /// SpeechSettings.Font through its setter.
        /// </summary>
        private TypefaceEx CommonFont
        {
            get => new TypefaceEx(SpeechSettings.Font);
            set => SpeechSettings.Font = value;
        }
        
        public FontFamily FontFamily
        {
            get => SpeechSettings.Font.FontFamily;
            set
            {
                var tmpFont = CommonFont;
                tmpFont.FontFamily = value;
                CommonFont = tmpFont;
            }
        }


        public Color FontColor
        {
            get
            {

                // Loads from the stored font on the first read. If the stored color is itself
                // Transparent, every read goes back to the settings.
                if (_selectedFontColor == Colors.Transparent)
                {
                    _selectedFontColor = SpeechSettings.Font.Color;
                }
                return _selectedFontColor;
            }
            set
            {
                // The cache is updated before the font is written, so the getter returns the
                // chosen color at once.
                _selectedFontColor = value;
                var tmpFont = CommonFont;
                tmpFont.Color = value;
                CommonFont = tmpFont;
            }
        }



        public FontStyle Style
        {
            get => SpeechSettings.Font.Style;
            set
            {
                var tmpFont = CommonFont;
                tmpFont.Style = value;
                CommonFont = tmpFont;
            }
        }

        public FontWeight Weight
        {
            get => SpeechSettings.Font.Weight;
            set
            {
                var tmpFont = CommonFont;
                tmpFont.Weight = value;
                CommonFont = tmpFont;
            }
        }

        public double FontSize
        {
            get => SpeechSettings.Font.FontSize;
            set
            {
                var tmpFont = CommonFont;
                tmpFont.FontSize = value;
                CommonFont = tmpFont;
            }
        }

        public TextDecorationCollection TextDecorations
        {
            get => SpeechSettings.Font.TextDecorations;
            set
            {
                var tmpFont = CommonFont;
                tmpFont.TextDecorations = value;
                CommonFont = tmpFont;
            }
        }

        public Color Background
        {
            get => SpeechSettings.BackgroundColor;
            set => SpeechSettings.BackgroundColor = value;
        }
        #endregion

        #region ListsProp
        /// <summary>
        /// Fixed point sizes, built once and reused.
        /// </summary>
        public ObservableCollection<double> FontSizes
        {
            get
            {
                if (_fontSizes == null)
                {
                    _fontSizes = new ObservableCollection<double>() {8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36};
                }
                return _fontSizes;
            }
        }
        #endregion ListsProp

        #region UpdateLogic

        /// <summary>
        /// Called after a school-mode preset and after ShowMyWordFirst changes.
        /// </summary>
        public void UpdateAllProvidersSpellerOptions()
        {
            _appSpellerService.UpdateAllProvidersSpellerOptions();
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Before FontColor is announced, the cached color is reset from the stored font, so
            // bindings read the saved value and not an earlier selection.
            if (propertyName == "FontColor")
            {
                _selectedFontColor = SpeechSettings.Font.Color;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
