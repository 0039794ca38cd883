/*
 * A WPF view model for the appearance settings page. It exposes colors, font, prediction mode,
 * speller options, hotkey display and UI language for data binding, and it reads and writes each
 * value directly on the injected settings objects instead of keeping its own copies. It raises
 * PropertyChanged by name to refresh dependent bindings in three cases: when the user settings
 * report a view-mode change, when the translation source changes, and when the UI culture is set
 * here. Choosing a school mode sets three more speller options and then asks the speller service
 * to refresh all providers. Most option lists are rebuilt on every read, so a change notification
 * hands bindings a new collection.
 */
using Ixrarel.Windows.Common.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ixrarel.Windows.Common.Helpers;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Settings;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class AppearanceViewModel : INotifyPropertyChanged
    {
        private ILicensingHelper _licensingHelper;
        private IUserSettings _userSettings;
        readonly IAppSpellerService _appSpellerService;
        /// <summary>
        /// Filled lazily by Cultures and never cleared, so raising "Cultures" later hands bindings
        /// the same collection.
        /// </summary>
        public ObservableCollection<CultureInfo> _cultures;
        /// <summary>
        /// Set to true only while the culture setter raises the AppViewModes and
        /// SelectedUserInterfaceMode notifications, so handlers that run during those notifications
        /// can see it.
        /// </summary>
        public bool IsInitViewModes;
        /// <summary>
        /// Cached by SpellerSchoolModes and set back to null on every UI language change, so the
        /// next read builds it again.
        /// </summary>
        private ObservableCollection<EnumWrapper> _spellerSchoolModes;
        /// <summary>
        /// Created on first read of FontSizes and reused afterwards.
        /// </summary>
        private ObservableCollection<double> _fontSizes;


        public ICorrectionAndPredictionSettings CorrectionAndPredictionSettings { get; set; }
        public ISpeechsettings SpeechSettings { get; set; }

        /// <summary>
        /// The four color properties pass values straight through to the settings object and raise
        /// no notification of their own.
        /// </summary>
        public Color BackgroundcolorPrediction
        {
            get { return CorrectionAndPredictionSettings.BackgroundcolorPrediction; }
            set { CorrectionAndPredictionSettings.BackgroundcolorPrediction = value; }
        }
        public Color FontColorPrediction
        {
            get { return CorrectionAndPredictionSettings.FontColorPrediction; }
            set { CorrectionAndPredictionSettings.FontColorPrediction = value; }
        }
        public Color BackgroundColorCorrection
        {
            get { return CorrectionAndPredictionSettings.BackgroundColorCorrection; }
            set { CorrectionAndPredictionSettings.BackgroundColorCorrection = value; }
        }
        public Color FontColorCorrection
        {
            get { return CorrectionAndPredictionSettings.FontColorCorrection; }
            set { CorrectionAndPredictionSettings.FontColorCorrection = value; }
        }

        public bool ShowDividingLines
        {
            get { return CorrectionAndPredictionSettings.ShowDividingLines; }
            set { CorrectionAndPredictionSettings.ShowDividingLines = value; }
        }

        public AppearanceViewModel(ICorrectionAndPredictionSettings correctionAndPredictionSettings, ISpeechsettings speechSettings,
            IUserSettings basesettings, ILicensingHelper licensingHelper, IAppSpellerService appSpellerService)
        {
            TranslationSource.Instance.PropertyChanged += UserInterfaceLanguageChanged;
            _licensingHelper = licensingHelper;
            CorrectionAndPredictionSettings = correctionAndPredictionSettings;
            SpeechSettings = speechSettings;
            _userSettings = basesettings;
            _appSpellerService = appSpellerService;
            // Turns a "CurrentViewMode" change on the user settings into notifications for
            // IsModernMode and IsClassicMode, so bindings on those names read their values again.
            _userSettings.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "CurrentViewMode")
                {
                    OnPropertyChanged("IsModernMode");
                    OnPropertyChanged("IsClassicMode");
                }
            };
        }

        /// <summary>
        /// For each list it raises the list name before its Active value, so a bound selector gets
        /// its new items first and then has its selection applied again. Only the school-mode list
        /// is cached, so only that cache has to be cleared here.
        /// </summary>
        protected virtual void UserInterfaceLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            _spellerSchoolModes = null;

            OnPropertyChanged("PredictionModes");
            OnPropertyChanged("ActivePredictionMode");

            OnPropertyChanged("SpellerSchoolModes");
            OnPropertyChanged("ActiveSpellerSchoolMode");

            OnPropertyChanged("SpellerVocabularySizes");
            OnPropertyChanged("ActiveSpellerVocabularySize");

            OnPropertyChanged("SpellerSuggestionModes");
            OnPropertyChanged("ActiveSpellerSuggestionMode");

            OnPropertyChanged("SpellerCompoundsModes");
            OnPropertyChanged("ActiveSpellerCompoundsMode");
        }

        public bool ReadSuggestionsEnabled => _licensingHelper.SuggestionsReadingEnabled;

        /// <summary>
        /// True maps to PredictNextWord and false maps to PredictThisWordOnly. Any other
        /// PredictionMode reads as false, and writing false always stores PredictThisWordOnly. This
        /// property raises no notification.
        /// </summary>
        public bool SelectedPredictionItemId
        {
            get
            {
                return CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictNextWord;
            }
            set
            {
                if (value) CorrectionAndPredictionSettings.PredictionType = PredictionMode.PredictNextWord;
                else
                    CorrectionAndPredictionSettings.PredictionType = PredictionMode.PredictThisWordOnly;
            }
        }

        /// <summary>
        /// Matches case-insensitively by lowercasing ProductName, which therefore must not be null.
        /// IsLingX below is its exact negation.
        /// </summary>
        public bool IsTextpilot => _licensingHelper.ProductName.ToLower().Contains("textpilot");

        public bool ShowMyWordFirst
        {
            // Reads true only when the stored flag is set and the mode is PredictThisWordOnly.
            // Under PredictNextWord it reads false while the stored flag keeps its value.
            get { return _userSettings.CorrectionAndPredictionSettings.ShowMyWordFirst && ActivePredictionMode == PredictionMode.PredictThisWordOnly; }
            set
            {
                // Writes through _userSettings.CorrectionAndPredictionSettings, not the
                // CorrectionAndPredictionSettings property, then pushes the new options to every
                // speller provider.
                _userSettings.CorrectionAndPredictionSettings.ShowMyWordFirst = value;
                UpdateAllProvidersSpellerOptions();
            }
        }
        public bool IsLingX => !_licensingHelper.ProductName.ToLower().Contains("textpilot");

        /// <summary>
        /// The setter raises notifications for IsShowMyWordFirstEnabled and ShowMyWordFirst because
        /// both depend on the mode. It does not raise one for ActivePredictionMode itself.
        /// </summary>
        public PredictionMode ActivePredictionMode
        {
            get { return CorrectionAndPredictionSettings.PredictionType; }
            set
            {
                CorrectionAndPredictionSettings.PredictionType = value;

                OnPropertyChanged("IsShowMyWordFirstEnabled");
                OnPropertyChanged("ShowMyWordFirst");
            }
        }

        public ObservableCollection<System.Windows.Media.Color> BackgroundColors
        {
            get
            {
                var colors = new ObservableCollection<System.Windows.Media.Color>();
                // Converts each hex key of the map into a Color, in the map's key order, and
                // builds a new collection on every read.
                foreach (var color in CommonSettingsConstants.ColorsCorrectionPredictionMap.Keys)
                {
                    colors.Add(Utilities.MakeColorFromHex(color));
                }
                return colors;
            }
        }

        public ObservableCollection<System.Windows.Media.Color> FontColors
        {
            get
            {
                var colors = new ObservableCollection<System.Windows.Media.Color>();
                foreach (var color in CommonSettingsConstants.FontColors)
                {
                    colors.Add(Utilities.MakeColorFromHex(color));
                }
                return colors;
            }
        }

        public virtual ObservableCollection<EnumWrapper> PredictionModes
        {
            get
            {
                // Built anew on every read, unlike SpellerSchoolModes.
                return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(PredictionMode)));
            }
        }

        public SpellerSchoolMode ActiveSpellerSchoolMode
        {
            get { return CorrectionAndPredictionSettings.SpellerSchoolMode; }
            // Storing a school mode also overwrites vocabulary size, suggestion mode and compounds
            // mode through UpdateSpellerOptionsFromSchoolMode.
            set
            {
                CorrectionAndPredictionSettings.SpellerSchoolMode = value;
                UpdateSpellerOptionsFromSchoolMode(value);
            }
        }

        /// <summary>
        /// For example, Secondary sets Medium, Advanced and SuggestNew. A mode with no case here
        /// leaves the three options as they were, and the providers are still refreshed.
        /// </summary>
        private void UpdateSpellerOptionsFromSchoolMode(SpellerSchoolMode mode)
        {
            switch (mode)
            {
                case SpellerSchoolMode.Primary:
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
            // Runs a single provider refresh after all three options are stored, rather than one
            // refresh per option.
            UpdateAllProvidersSpellerOptions();
        }

        public void UpdateAllProvidersSpellerOptions()
        {
            _appSpellerService.UpdateAllProvidersSpellerOptions();
        }

        public ObservableCollection<EnumWrapper> SpellerSchoolModes
        {
            get
            {
                // The ??= pattern keeps one instance until UserInterfaceLanguageChanged resets the
                // field.
                return _spellerSchoolModes ??
                       (_spellerSchoolModes =
                           new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerSchoolMode))));
            }
        }

        public SpellerVocabularySize ActiveSpellerVocabularySize
        {
            get { return CorrectionAndPredictionSettings.SpellerVocabularySize; }
            set { CorrectionAndPredictionSettings.SpellerVocabularySize = value; }
        }

        public ObservableCollection<EnumWrapper> SpellerVocabularySizes
        {
            get
            {
                return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerVocabularySize)));
            }
        }

        public SpellerSuggestionMode ActiveSpellerSuggestionMode
        {
            get { return CorrectionAndPredictionSettings.SpellerSuggestionMode; }
            set { CorrectionAndPredictionSettings.SpellerSuggestionMode = value; }
        }

        public ObservableCollection<EnumWrapper> SpellerSuggestionModes
        {
            get
            {
                return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerSuggestionMode)));
            }
        }

        public SpellerCompoundsMode ActiveSpellerCompoundsMode
        {
            get { return CorrectionAndPredictionSettings.SpellerCompoundsMode; }
            set { CorrectionAndPredictionSettings.SpellerCompoundsMode = value; }
        }

        public ObservableCollection<EnumWrapper> SpellerCompoundsModes
        {
            get
            {
                return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerCompoundsMode)));
            }
        }

        // FONT DECORATION
        TypefaceEx CommonPredictionCorrectionFont
        {
            // Builds a TypefaceEx from the current Font, assigns it back to Font, and returns what
            // Font now holds. Each setter that uses this property therefore first reassigns Font
            // and then changes the instance it got back.
            get
            {
                var t = new TypefaceEx(CorrectionAndPredictionSettings.Font);
                CorrectionAndPredictionSettings.Font = t;
                return CorrectionAndPredictionSettings.Font;
            }
        }
        public FontFamily FontFamily
        {
            get { return CorrectionAndPredictionSettings.Font.FontFamily; }
            set { CommonPredictionCorrectionFont.FontFamily = value; }
        }

        public FontStyle Style
        {
            get { return CorrectionAndPredictionSettings.Font.Style; }
            set { CommonPredictionCorrectionFont.Style = value; }
        }

        public FontWeight Weight
        {
            get { return CorrectionAndPredictionSettings.Font.Weight; }
            set { CommonPredictionCorrectionFont.Weight = value; }
        }
        public ObservableCollection<double> FontSizes
        {
            get
            {
                // The fixed choices run from 8 to 28, with gaps above 12, and then jump to 36. A
                // stored size that is not in this list is still returned by FontSize.
                if (_fontSizes == null)
                    _fontSizes = new ObservableCollection<double> { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36 };
                return _fontSizes;
            }
        }

        public double FontSize
        {
            get { return CorrectionAndPredictionSettings.Font.FontSize; }
            set
            {
                // Builds a completely new TypefaceEx, copies the other five fields from the old
                // one, and assigns it once with only the size replaced. For example, a 12 pt bold
                // font set to 14 keeps its family, style, weight, color and decorations.
                TypefaceEx old = CorrectionAndPredictionSettings.Font;
                TypefaceEx newValue = new TypefaceEx();
                newValue.FontFamily = old.FontFamily;
                newValue.Style = old.Style;
                newValue.Weight = old.Weight;
                newValue.FontSize = value;
                newValue.Color = old.Color;
                newValue.TextDecorations = old.TextDecorations;
                CorrectionAndPredictionSettings.Font = newValue;
            }
        }

        public TextDecorationCollection TextDecorations
        {
            get { return CorrectionAndPredictionSettings.Font.TextDecorations; }
            set { CommonPredictionCorrectionFont.TextDecorations = value; }
        }

        public Brush Foreground
        {
            // Wraps the stored Color in a new brush on every read.
            get { return new SolidColorBrush(CorrectionAndPredictionSettings.Font.Color); }
            // The value must be a SolidColorBrush. Any other Brush throws InvalidCastException,
            // and null throws when .Color is read. CorrectionBackground and PredictionBackground
            // follow the same rule.
            set { CommonPredictionCorrectionFont.Color = ((SolidColorBrush)value).Color; }
        }

        public Brush CorrectionBackground
        {
            get { return new SolidColorBrush(CorrectionAndPredictionSettings.BackgroundColorCorrection); }
            set { CorrectionAndPredictionSettings.BackgroundColorCorrection = ((SolidColorBrush)value).Color; }
        }

        public Brush PredictionBackground
        {
            get { return new SolidColorBrush(CorrectionAndPredictionSettings.BackgroundcolorPrediction); }
            set { CorrectionAndPredictionSettings.BackgroundcolorPrediction = ((SolidColorBrush)value).Color; }
        }
        /// <summary>
        /// Tracks the same condition that ShowMyWordFirst requires, and is refreshed by the
        /// ActivePredictionMode setter.
        /// </summary>
        public bool IsShowMyWordFirstEnabled => ActivePredictionMode == PredictionMode.PredictThisWordOnly;

        public ObservableCollection<CultureInfo> Cultures
        {
            get
            {
                // Each name in the Cultures application setting goes through
                // CultureInfo.GetCultureInfo, which throws CultureNotFoundException for an unknown
                // name.
                return _cultures ??
                       (_cultures = Ixrarel.Windows.Settings.ListExtensions.ToObservableCollection(
                           from string culture in Properties.Settings.Default.Cultures
                           select CultureInfo.GetCultureInfo(culture)));
            }
        }

        public string SelectedUiCultureInfoString
        {
            get { return _userSettings.Culture; }
            set
            {
                // The name is stored before any CultureInfo is created. A null or invalid name is
                // therefore saved and then makes the setter throw before any notification is
                // raised.
                _userSettings.Culture = value;
                // Only the current thread's culture changes. Other threads keep theirs.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(value);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
                // The constructor subscribed to TranslationSource.Instance.PropertyChanged, so any
                // notification this assignment raises reaches UserInterfaceLanguageChanged as
                // well.
                TranslationSource.Instance.CurrentCulture = new CultureInfo(value);

                // These names are raised so that text and lists bound to them are read again in
                // the new language.
                OnPropertyChanged("Cultures");
                OnPropertyChanged("ServerStatus");
                OnPropertyChanged("UserName");
                OnPropertyChanged("ToolbarSizesItems");
                OnPropertyChanged("ToolbaPredictionCorrectionHotkeysItems");
                OnPropertyChanged("SelectedPredictionCorrectionHotkeys");

                // The flag stays true only for the duration of the next three notifications.
                IsInitViewModes = true;
                OnPropertyChanged("AppViewModes");
                OnPropertyChanged("SelectedUserInterfaceMode");
                OnPropertyChanged("SelectedUiCultureInfoString");
                IsInitViewModes = false;
            }
        }

        public System.Collections.Generic.IEnumerable<EnumWrapper> ToolbarSizesItems => EnumWrapper.GetItems(typeof(ToolbarSizes));
        public System.Collections.Generic.IEnumerable<EnumWrapper> ToolbaPredictionCorrectionHotkeysItems => EnumWrapper.GetItems(typeof(PredictionCorrectionHotkeys));

        public PredictionCorrectionHotkeys SelectedPredictionCorrectionHotkeys
        {
            get
            {
                // Combines two booleans into one enum. For example, correction true and prediction
                // false gives Correction, and both true gives PredictionAndCorrection.
                var showCombosPrediction = CorrectionAndPredictionSettings.ShowKeyCombosPrediction;
                var showCombosCorrect = CorrectionAndPredictionSettings.ShowKeyCombosCorrection;

                if (!showCombosCorrect && !showCombosPrediction)
                    return PredictionCorrectionHotkeys.None;
                else if (showCombosCorrect && !showCombosPrediction)
                    return PredictionCorrectionHotkeys.Correction;
                else if (!showCombosCorrect && showCombosPrediction)
                    return PredictionCorrectionHotkeys.Prediction;
                else
                    return PredictionCorrectionHotkeys.PredictionAndCorrection;
            }
            set
            {
                // This is the inverse of the getter. A value outside the four cases leaves both
                // flags unchanged, and no notification is raised.
                switch (value)
                {
                    case PredictionCorrectionHotkeys.None:
                        CorrectionAndPredictionSettings.ShowKeyCombosCorrection = false;
                        CorrectionAndPredictionSettings.ShowKeyCombosPrediction = false;
                        break;
                    case PredictionCorrectionHotkeys.Correction:
                        CorrectionAndPredictionSettings.ShowKeyCombosCorrection = true;
                        CorrectionAndPredictionSettings.ShowKeyCombosPrediction = false;
                        break;
                    case PredictionCorrectionHotkeys.Prediction:
                        CorrectionAndPredictionSettings.ShowKeyCombosCorrection = false;
                        CorrectionAndPredictionSettings.ShowKeyCombosPrediction = true;
                        break;
                    case PredictionCorrectionHotkeys.PredictionAndCorrection:
                        CorrectionAndPredictionSettings.ShowKeyCombosCorrection = true;
                        CorrectionAndPredictionSettings.ShowKeyCombosPrediction = true;
                        break;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name when no argument is passed. The
        /// method is virtual so subclasses can add their own handling.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // Copying the delegate to a local first means a subscriber that leaves between the
            // null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
