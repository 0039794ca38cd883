/*
 * Backs a settings screen for correction, prediction, speller and font options. Most properties
 * read and write straight through the injected settings objects, while a few turn enum values into
 * booleans or colors into brushes for the view. Choosing a school mode applies a preset of
 * vocabulary size, suggestion mode and compounds mode, then asks the speller service to refresh
 * every provider's options. The constructor hooks the shared TranslationSource so a change of
 * interface language re-raises the option lists. It also hooks the user settings so a view mode
 * change raises IsModernMode and IsClassicMode. Most plain setters raise no PropertyChanged of
 * their own.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class WritingViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Supplies the product name and the suggestion reading flag, which are read afresh on
        /// every get.
        /// </summary>
        private ILicensingHelper _licensingHelper;
        private IUserSettings _userSettings;
        public ICorrectionAndPredictionSettings CorrectionAndPredictionSettings { get; set; }
        public ISpeechsettings SpeechSettings { get; set; }

        #region Constructors

        /// <summary>
        /// Parameters are used without null checks; a null basesettings throws a
        /// NullReferenceException when its PropertyChanged is hooked below.
        /// </summary>
        public WritingViewModel(ICorrectionAndPredictionSettings correctionAndPredictionSettings , ISpeechsettings speechSettings, IUserSettings basesettings, ILicensingHelper licensingHelper, IAppSpellerService appSpellerService)
        {
            // The shared TranslationSource.Instance keeps a reference to this view model through
            // this handler.
            TranslationSource.Instance.PropertyChanged += UserInterfaceLanguageChanged;
            _licensingHelper = licensingHelper;

            CorrectionAndPredictionSettings = correctionAndPredictionSettings;
            SpeechSettings = speechSettings;
            _userSettings = basesettings;
            _appSpellerService = appSpellerService;

            _userSettings.PropertyChanged += (sender, args) =>
            {
                // Only the view mode name is relayed; other user setting changes are ignored here.
                if (args.PropertyName == "CurrentViewMode")
                {
                    OnPropertyChanged("IsModernMode");
                    OnPropertyChanged("IsClassicMode");
                }
            };
        }

        /// <summary>
        /// Clears the cached school mode list so its next read builds entries under the new
        /// language; the other lists are rebuilt on every read anyway. Each Active name is raised
        /// after its list, so a bound selector can match the current value among the new entries.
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
        #endregion
        #region Predictions / Suggestions
        public bool ReadSuggestionsEnabled { get { return _licensingHelper.SuggestionsReadingEnabled; } }

        private readonly IAppSpellerService _appSpellerService;
        /// <summary>
        /// Maps CorrectionType to a bool that is true only for SuggestCorrection. Any other mode
        /// reads false, and writing false stores VisualIndication.
        /// </summary>
        public bool SelectedCorrectionItemId
        {
            get { return this.CorrectionAndPredictionSettings.CorrectionType == CorrectionMode.SuggestCorrection; }
            set
            {
                if (value) { this.CorrectionAndPredictionSettings.CorrectionType = CorrectionMode.SuggestCorrection; }
                else { this.CorrectionAndPredictionSettings.CorrectionType = CorrectionMode.VisualIndication; }
            }
        }

        /// <summary>
        /// Same pattern for prediction: true means PredictNextWord, and writing false stores
        /// PredictThisWordOnly.
        /// </summary>
        public bool SelectedPredictionItemId
        {
            get { return this.CorrectionAndPredictionSettings.PredictionType == PredictionMode.PredictNextWord; }
            set
            {
                if (value) { this.CorrectionAndPredictionSettings.PredictionType = PredictionMode.PredictNextWord; }
                else { this.CorrectionAndPredictionSettings.PredictionType = PredictionMode.PredictThisWordOnly; }
            }
        }

        /// <summary>
        /// A case-insensitive substring test on the licensed product name. IsLingX below is its
        /// exact negation, so exactly one of the two is true.
        /// </summary>
        public bool IsTextpilot
        {
            get { return this._licensingHelper.ProductName.ToLower().Contains("textpilot"); }
        }

        /// <summary>
        /// Reads false whenever the prediction mode is not PredictThisWordOnly, whatever the stored
        /// flag; for example, a stored true with PredictNextWord reads false. It reads and writes
        /// through _userSettings.CorrectionAndPredictionSettings, not the injected
        /// CorrectionAndPredictionSettings. The setter pushes options to all providers but raises
        /// no PropertyChanged.
        /// </summary>
        public bool ShowMyWordFirst
        {
            get { return this._userSettings.CorrectionAndPredictionSettings.ShowMyWordFirst && this.ActivePredictionMode == PredictionMode.PredictThisWordOnly; }

            set
            {
                this._userSettings.CorrectionAndPredictionSettings.ShowMyWordFirst = value;
                this.UpdateAllProvidersSpellerOptions();
            }
        }

        public bool IsLingX
        {
            get { return !this._licensingHelper.ProductName.ToLower().Contains("textpilot"); }
        }

        /// <summary>
        /// Setting the mode raises IsShowMyWordFirstEnabled, which derives from this value;
        /// ActivePredictionMode itself and ShowMyWordFirst are not raised.
        /// </summary>
        public PredictionMode ActivePredictionMode
        {
            get { return this.CorrectionAndPredictionSettings.PredictionType; }
            set
            {
                this.CorrectionAndPredictionSettings.PredictionType = value;
                OnPropertyChanged("IsShowMyWordFirstEnabled");
            }
        }

        /// <summary>
        /// Returns a new collection on each read, so raising PredictionModes makes bindings pick up
        /// freshly built entries.
        /// </summary>
        public virtual ObservableCollection<EnumWrapper> PredictionModes
        {
            get { return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(PredictionMode))); }
        }

        /// <summary>
        /// Stores the mode, then applies its preset and refreshes the providers. No PropertyChanged
        /// is raised for ActiveSpellerSchoolMode itself.
        /// </summary>
        public SpellerSchoolMode ActiveSpellerSchoolMode
        {
            get { return this.CorrectionAndPredictionSettings.SpellerSchoolMode; }
            set
            {
                this.CorrectionAndPredictionSettings.SpellerSchoolMode = value;

                this.UpdateSpellerOptionsFromSchoolMode(value);
            }
        }

        /// <summary>
        /// Example: Secondary sets Medium, Advanced and SuggestNew. A mode matching no case leaves
        /// the three options as they were, yet the notifications and the provider refresh below
        /// still run.
        /// </summary>
        private void UpdateSpellerOptionsFromSchoolMode(SpellerSchoolMode mode)
        {
            switch (mode)
            {
                case SpellerSchoolMode.Primary:
                    // The preset setters raise no change notification, so the three names are
                    // raised after the switch for bound views to refresh.
                    this.ActiveSpellerVocabularySize = SpellerVocabularySize.Small;
                    this.ActiveSpellerSuggestionMode = SpellerSuggestionMode.Normal;
                    this.ActiveSpellerCompoundsMode = SpellerCompoundsMode.Ignore;
                    break;
                case SpellerSchoolMode.Secondary:
                    this.ActiveSpellerVocabularySize = SpellerVocabularySize.Medium;
                    this.ActiveSpellerSuggestionMode = SpellerSuggestionMode.Advanced;
                    this.ActiveSpellerCompoundsMode = SpellerCompoundsMode.SuggestNew;
                    break;
                case SpellerSchoolMode.High:
                    this.ActiveSpellerVocabularySize = SpellerVocabularySize.Large;
                    this.ActiveSpellerSuggestionMode = SpellerSuggestionMode.Advanced;
                    this.ActiveSpellerCompoundsMode = SpellerCompoundsMode.SuggestNew;
                    break;
            }

            OnPropertyChanged("ActiveSpellerVocabularySize");
            OnPropertyChanged("ActiveSpellerSuggestionMode");
            OnPropertyChanged("ActiveSpellerCompoundsMode");

            // Called last, so the service is asked to refresh only after all three presets are
            // stored.
            this.UpdateAllProvidersSpellerOptions();
        }

        /// <summary>
        /// Only delegates to the speller service; ShowMyWordFirst and the school mode preset call
        /// it after changing settings.
        /// </summary>
        public void UpdateAllProvidersSpellerOptions()
        {
            this._appSpellerService.UpdateAllProvidersSpellerOptions();
        }

        /// <summary>
        /// Built on first read and kept until a language change sets it back to null.
        /// </summary>
        private ObservableCollection<EnumWrapper> _spellerSchoolModes;
        public ObservableCollection<EnumWrapper> SpellerSchoolModes
        {
            get { return this._spellerSchoolModes ?? (this._spellerSchoolModes = new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof (SpellerSchoolMode)))); }
        }


        /// <summary>
        /// This and the next two option properties write straight through to the settings without
        /// notifying or refreshing providers. Only a school mode change does both for them.
        /// </summary>
        public SpellerVocabularySize ActiveSpellerVocabularySize
        {
            get { return this.CorrectionAndPredictionSettings.SpellerVocabularySize; }
            set { this.CorrectionAndPredictionSettings.SpellerVocabularySize = value; }
        }

        public ObservableCollection<EnumWrapper> SpellerVocabularySizes
        {
            get { return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerVocabularySize))); }
        }

        public SpellerSuggestionMode ActiveSpellerSuggestionMode
        {
            get { return this.CorrectionAndPredictionSettings.SpellerSuggestionMode; }
            set { this.CorrectionAndPredictionSettings.SpellerSuggestionMode = value; }
        }

        public ObservableCollection<EnumWrapper> SpellerSuggestionModes
        {
            get { return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerSuggestionMode))); }
        }

        public SpellerCompoundsMode ActiveSpellerCompoundsMode
        {
            get { return this.CorrectionAndPredictionSettings.SpellerCompoundsMode; }
            set { this.CorrectionAndPredictionSettings.SpellerCompoundsMode = value; }
        }

        public ObservableCollection<EnumWrapper> SpellerCompoundsModes
        {
            get { return new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerCompoundsMode))); }
        }
        #endregion
        #region FOnts and Colors
        /// <summary>
        /// Wraps the current Font in a new TypefaceEx, stores that back into the settings and
        /// returns what the settings then hold, so the font setters below edit the stored object.
        /// Each read repeats this, while the public getters read Font directly.
        /// </summary>
        private TypefaceEx CommonPredictionCorrectionFont
        {
            get
            {
                var font = new TypefaceEx(CorrectionAndPredictionSettings.Font);

                CorrectionAndPredictionSettings.Font = font;
                return CorrectionAndPredictionSettings.Font;
            }
        }

        public System.Windows.Media.FontFamily FontFamily
        {
            get { return this.CorrectionAndPredictionSettings.Font.FontFamily; }
            set { this.CommonPredictionCorrectionFont.FontFamily = value; }
        }

        public System.Windows.FontStyle Style
        {
            get { return this.CorrectionAndPredictionSettings.Font.Style; }
            set { this.CommonPredictionCorrectionFont.Style = value; }
        }

        public System.Windows.FontWeight Weight
        {
            get { return this.CorrectionAndPredictionSettings.Font.Weight; }
            set { this.CommonPredictionCorrectionFont.Weight = value; }
        }

        public double FontSize
        {
            get { return this.CorrectionAndPredictionSettings.Font.FontSize; }
            set { this.CommonPredictionCorrectionFont.FontSize = value; }
        }

        public System.Windows.TextDecorationCollection TextDecorations
        {
            get { return this.CorrectionAndPredictionSettings.Font.TextDecorations; }
            set { this.CommonPredictionCorrectionFont.TextDecorations = value; }
        }

        /// <summary>
        /// Each read builds a new SolidColorBrush from the stored color. The setter requires a
        /// SolidColorBrush, since any other brush type throws InvalidCastException on the cast.
        /// </summary>
        public System.Windows.Media.Brush Foreground
        {
            get { return new SolidColorBrush(CorrectionAndPredictionSettings.Font.Color); }
            set { this.CommonPredictionCorrectionFont.Color = ((SolidColorBrush)value).Color; }
        }

        /// <summary>
        /// Same brush round trip for the correction background color, and below for the prediction
        /// background.
        /// </summary>
        public System.Windows.Media.Brush CorrectionBackground
        {
            get { return new SolidColorBrush(CorrectionAndPredictionSettings.BackgroundColorCorrection); }
            set { this.CorrectionAndPredictionSettings.BackgroundColorCorrection = ((SolidColorBrush)value).Color; }
        }

        public System.Windows.Media.Brush PredictionBackground
        {

            get { return new SolidColorBrush(CorrectionAndPredictionSettings.BackgroundcolorPrediction); }
            set { this.CorrectionAndPredictionSettings.BackgroundcolorPrediction = ((SolidColorBrush)value).Color; }
        }

        /// <summary>
        /// True only in PredictThisWordOnly, the same test ShowMyWordFirst applies; it is raised
        /// when ActivePredictionMode is set.
        /// </summary>
        public bool IsShowMyWordFirstEnabled
        {
            get { return this.ActivePredictionMode == PredictionMode.PredictThisWordOnly; }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        } 
        #endregion
    }
}
