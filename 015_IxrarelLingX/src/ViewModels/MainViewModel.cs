/*
 * Backs the toolbar and suggestion footer in WPF with bindable state: activation and prediction
 * toggles, language profiles, spell-check modes, tooltips and button images, plus a family of
 * pixel sizes, paddings and font sizes derived from the user's ToolbarSize setting. Most values
 * are computed on every get from the app's UserSettings, the Autofac container on BaseApplication
 * and, when one is registered, the SuggestionsViewModel's current mode, so bindings only refresh
 * when a matching PropertyChanged is raised. The constructor wires those notifications to app
 * events and to the correction and prediction settings, and hands the instance to
 * IApplicationRoutine. UpdateAllToolbarProperties and Update let other code push refreshes after
 * changing values this class does not observe itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autofac;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Common.Voices;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Brush = System.Windows.Media.Brush;
using FontFamily = System.Windows.Media.FontFamily;

namespace Ixrarel.LingX.ViewModels
{
    /// <summary>
    /// Most getters re-query the container and settings instead of caching, so a value can differ
    /// between two reads if the SuggestionsViewModel registration or its mode changes in between.
    /// </summary>
    internal class MainViewModel : ViewModelBase, IMainViewModel, IToolbarVoiceSpeedPopupViewModel
    {
        /// <summary>
        /// Initialised from the application resource dictionary when the instance is constructed,
        /// so Application.Current and its "GrayBrush2" resource must already exist at that point.
        /// </summary>
        private SolidColorBrush _circleBrush = (SolidColorBrush)Application.Current.Resources["GrayBrush2"];
        private bool _isCollapsed;
        private bool _isIgnoreButtonVisible;
        private bool _isCollapsedState;
        private ILicensingHelper _licensingHelper;
        /// <summary>
        /// Source of the family and base size for the quit button; QuitButtonFontSize scales down
        /// from this font's size per toolbar size.
        /// </summary>
        private TypefaceEx _defaultFont =
     new TypefaceEx(
         "Family=Segoe UI;Style=Normal;Weight=Normal;Stretch=Normal;Size=18;Color=#FF010101;UnderlineDecoration=false;StrikethroughDecoration=false");

        /// <summary>
        /// Resolved from the container on first access and cached in _licensingHelper, so later
        /// reads skip the container lookup.
        /// </summary>
        private ILicensingHelper LicensingHelper
        {
            get
            {
                return _licensingHelper ?? (_licensingHelper = BaseApplication.AppComponentContainer.Resolve<ILicensingHelper>());
            }
        }

        /// <summary>
        /// Builds a new BitmapImage from a pack URI on every read; string.Format with no arguments
        /// returns the text unchanged.
        /// </summary>
        public ImageSource IgnoreButtonImage
        {
            get
            {
                var uri = string.Format("pack://application:,,,/ResourcesNew/ignoreButton.png");

                return new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
            }
        }

        public ImageSource AddReplacementButtonImage
        {
            get
            {
                var uri = string.Format("pack://application:,,,/ResourcesNew/replacementButton.png");
                return new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
            }
        }

        public ImageSource AddWordButtonButtonImage
        {
            get
            {
                var uri = string.Format("pack://application:,,,/ResourcesNew/addWordButton.png");
                return new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
            }
        }

        private IAppDictionariesService _appDictionariesService;

        /// <summary>
        /// Lazily resolved and cached like LicensingHelper; used only by DictionaryButtonVisible.
        /// </summary>
        private IAppDictionariesService AppDictionariesService
        {
            get
            {
                return _appDictionariesService ?? (_appDictionariesService = BaseApplication.AppComponentContainer.Resolve<IAppDictionariesService>());
            }
        }

        /// <summary>
        /// False when the container is missing or no SuggestionsViewModel is registered; otherwise
        /// mirrors that view model's IsCheckDocumentMode.
        /// </summary>
        public bool IsGramarCheckMode
        {
            get
            {
                return BaseApplication.AppComponentContainer != null && BaseApplication.AppComponentContainer.IsRegistered<SuggestionsViewModel>() &&
                       BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode;
            }
        }

        /// <summary>
        /// Falls back to the fixed light hex colour when no SuggestionsViewModel is registered or
        /// it is in Prediction mode; in any other mode it uses the correction background colour
        /// from the settings.
        /// </summary>
        public Brush FootterButtonsBrush
        {
            get
            {
                if (!BaseApplication.AppComponentContainer.IsRegistered<SuggestionsViewModel>())
                {
                    return new SolidColorBrush(Utilities.MakeColorFromHex("#f7f7f7"));
                }

                if (BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>()
                    .CurrentVisibilityMode != VisibilityMode.Prediction)
                {
                    return new SolidColorBrush(BaseApplication.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>()
                        .BackgroundColorCorrection);
                }

                return new SolidColorBrush(Utilities.MakeColorFromHex("#f7f7f7"));
            }
        }


        /// <summary>
        /// Without a SuggestionsViewModel it builds an alpha brush from the prediction background
        /// colour via the correction/prediction colour map; once one is registered it defers
        /// entirely to that view model's AlphaBrush.
        /// </summary>
        public Brush FooterBrush
        {
            get
            {
                if (!BaseApplication.AppComponentContainer.IsRegistered<SuggestionsViewModel>())
                {
                    return Utilities.GetAlphaBrush(CommonSettingsConstants.ColorsCorrectionPredictionMap,
                        BaseApplication.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>()
                            .BackgroundcolorPrediction);
                }

                return BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().AlphaBrush;
            }
        }

        /// <summary>
        /// The setter raises a change only for BottomRoundedThickness, which reads _isCollapsed,
        /// and not for IsCollapesd itself.
        /// </summary>
        public bool IsCollapesd
        {
            get
            {
                return _isCollapsed;
            }
            set
            {
                _isCollapsed = value;

                OnPropertyChanged("BottomRoundedThickness");
            }
        }

        /// <summary>
        /// Chooses between no bottom thickness and an 11-unit bottom thickness. With no
        /// SuggestionsViewModel: follow-caret gives 0, otherwise 11. With one: collapsed and not
        /// following the caret gives 0; Prediction mode without follow-caret gives 11; everything
        /// else gives 0.
        /// </summary>
        public Thickness BottomRoundedThickness
        {
            get
            {
                var standart = new Thickness(0, 0, 0, 0);
                var notNeed = new Thickness(0, 0, 0, 11);
                var followCaret = Settings.CorrectionAndPredictionSettings.PredictionFollowCaret;

                if (!BaseApplication.AppComponentContainer.IsRegistered<SuggestionsViewModel>())
                {
                    return followCaret ? standart : notNeed;
                }

                if (_isCollapsed && !followCaret)
                {
                    return standart;
                }

                if (BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>()?.CurrentVisibilityMode ==
                    VisibilityMode.Prediction && !followCaret)
                {
                    return notNeed;
                }

                return standart;
            }
        }

        /// <summary>
        /// The stored flag is returned as-is only when no SuggestionsViewModel is registered. Once
        /// one exists, the button shows only if the flag or document-check mode is on, prediction
        /// does not follow the caret, and the mode is Correction; the result is then
        /// IsNotGramarCheckMode. For example, the flag set while in Prediction mode still yields
        /// false.
        /// </summary>
        public bool IsIgnoreButtonVisible
        {
            get
            {
                if (BaseApplication.AppComponentContainer != null && BaseApplication.AppComponentContainer.IsRegistered<SuggestionsViewModel>())
                {
                    var suggestions = BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>();

                    if ((_isIgnoreButtonVisible || suggestions.IsCheckDocumentMode)
                        && !BaseApplication.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>()
                        .PredictionFollowCaret
                        && suggestions.CurrentVisibilityMode == VisibilityMode.Correction)
                    {
                        return suggestions.IsNotGramarCheckMode;
                    }
                    return false;
                }
                return _isIgnoreButtonVisible;
            }
            // Stores the raw request; the getter may override it, so reading back can return false
            // right after setting true.
            set
            {
                _isIgnoreButtonVisible = value;
                OnPropertyChanged("IsIgnoreButtonVisible");
            }
        }

        /// <summary>
        /// True only while a registered SuggestionsViewModel is checking the whole document and
        /// prediction is not following the caret.
        /// </summary>
        public bool IsQuitSpellcheckDocumentAvailable
        {
            get
            {
                return BaseApplication.AppComponentContainer != null
                    && BaseApplication.AppComponentContainer.IsRegistered<SuggestionsViewModel>()
                    && (BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode
                        && !BaseApplication.AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>().PredictionFollowCaret);
            }
        }



        /// <summary>
        /// The collapse button is hidden whenever prediction follows the caret;
        /// CollapseButtonHeight returns 0 in the same case.
        /// </summary>
        public bool IsCollapseButtonVisible
        {
            get
            {
                return !Settings.CorrectionAndPredictionSettings.PredictionFollowCaret;
            }
        }


        public FontFamily QuitButtonFont
        {
            get
            {
                return _defaultFont.FontFamily;
            }
        }

        /// <summary>
        /// Steps the default font's size down by 3 for Medium and by 6 for Small; Big and any other
        /// value keep the full size.
        /// </summary>
        public double QuitButtonFontSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return _defaultFont.FontSize;
                    case ToolbarSizes.Medium:
                        return (_defaultFont.FontSize - 3);
                    case ToolbarSizes.Small:
                        return (_defaultFont.FontSize - 6);
                    default:
                        return _defaultFont.FontSize;
                }
            }
        }


        /// <summary>
        /// Defaults to 10, matching the value IsCollapsedState restores when expanding.
        /// </summary>
        private int _buttonsBlockMinHeight = 10;

        public int ButtonsBlockMinHeight
        {
            get { return _buttonsBlockMinHeight; }
            set { _buttonsBlockMinHeight = value; OnPropertyChanged("ButtonsBlockMinHeight"); }
        }

        /// <summary>
        /// Collapsing drops the buttons block minimum height to 0 and expanding sets it back to 10.
        /// The ButtonsBlockMinHeight setter already notifies, so the extra notification at the end
        /// only repeats it.
        /// </summary>
        public bool IsCollapsedState
        {
            get { return _isCollapsedState; }
            set
            {
                _isCollapsedState = value;
                if (value)
                {
                    ButtonsBlockMinHeight = 0;
                }
                else
                {
                    ButtonsBlockMinHeight = 10;
                }
                OnPropertyChanged("IsCollapsedState");
                OnPropertyChanged("ButtonsBlockMinHeight");
            }
        }

        /// <summary>
        /// Order matters: the tooltip is set before the event subscriptions, and the instance
        /// registers itself as IApplicationRoutine.MainViewModel so that service can reach it.
        /// Construction needs the container, Application.Current as App and its UserSettings to be
        /// available.
        /// </summary>
        public MainViewModel()
        {
            DisplayName = "LingDys";
            // The activation button starts checked, and the language profile list starts uncached
            // so the first read builds it.
            _activationButtonChecked = true;
            _languageProfiles = null;

            PlayStopToolTip = TranslationSource.Instance["StartReadingTextButtonTooltip"];

            ((App)Application.Current).LanguageProfileChangedEvent += AppOnLanguageProfileChangedEvent;
            TranslationSource.Instance.PropertyChanged += LanguageChanged;
            ((App) Application.Current).DocumentChanged += OnDocumentChanged;

            var ap = BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>();
            ap.MainViewModel = this;

            ((INotifyPropertyChanged)Settings.CorrectionAndPredictionSettings).PropertyChanged += CorrectionAndPredictionSettingsOnPropertyChanged;
        }

        /// <summary>
        /// Only PredictionFollowCaret changes are forwarded, because the collapse and ignore button
        /// visibilities depend on that flag.
        /// </summary>
        private void CorrectionAndPredictionSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "PredictionFollowCaret")
            {
                OnPropertyChanged("IsCollapseButtonVisible");
                OnPropertyChanged("IsIgnoreButtonVisible");
            }
        }

        /// <summary>
        /// Detaches from the app's LanguageProfileChangedEvent. Exceptions are swallowed because an
        /// exception escaping a finalizer terminates the process, and Application.Current may
        /// already be gone.
        /// </summary>
        ~MainViewModel()
        {
            try
            {
                ((App)Application.Current).LanguageProfileChangedEvent -= AppOnLanguageProfileChangedEvent;
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Re-announces every property that depends on the active profile. It leaves the cached
        /// _languageProfiles collection in place, so LanguageProfiles keeps returning the same
        /// collection instance.
        /// </summary>
        private void AppOnLanguageProfileChangedEvent(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged("LanguageProfiles");
            OnPropertyChanged("ActiveLanguageProfile");
            OnPropertyChanged("DictionaryButtonVisible");
            OnPropertyChanged("SpellCheckModes");
            OnPropertyChanged("MainCultureInfo");
        }

        /// <summary>
        /// Runs when the UI language changes. Clearing the cache makes the next LanguageProfiles
        /// read rebuild the collection from UserSettings, and the tooltip is re-read in the new
        /// language.
        /// </summary>
        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            _languageProfiles = null;
            OnPropertyChanged("LanguageProfiles");
            OnPropertyChanged("ActiveLanguageProfile");
            OnPropertyChanged("SpellCheckModes");
            OnPropertyChanged("MainCultureInfo");
            PlayStopToolTip = TranslationSource.Instance["StartReadingTextButtonTooltip"];
            // An empty property name tells WPF bindings on the active profile that all of its
            // properties may have changed.
            ActiveLanguageProfile.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Re-raises SpellCheckModes because the result depends on whether the active document is a
        /// Word document, and re-raises ActivationButtonChecked so bindings re-read it.
        /// </summary>
        internal void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            OnPropertyChanged("SpellCheckModes");
            OnPropertyChanged("ActivationButtonChecked");
        }

        private ObservableCollection<LanguageProfile> _languageProfiles;

        /// <summary>
        /// Built once as a copy of UserSettings.LanguageProfiles and kept until LanguageChanged
        /// clears it. Later changes to the settings list are not reflected until that happens.
        /// </summary>
        public ObservableCollection<LanguageProfile> LanguageProfiles
        {
            get
            {
                if (_languageProfiles == null)
                {
                    _languageProfiles = new ObservableCollection<LanguageProfile>(((App)Application.Current).UserSettings.LanguageProfiles);
                }
                return _languageProfiles;
            }
        }


        /// <summary>
        /// Reads and writes the app's active profile directly; this setter raises no notification
        /// itself, and refreshes come through the app's LanguageProfileChangedEvent.
        /// </summary>
        public LanguageProfile ActiveLanguageProfile
        {
            get { return ((App)Application.Current).ActiveLanguageProfile; }
            set
            {
                ((App)Application.Current).ActiveLanguageProfile = value;
            }
        }

        public CultureInfo MainCultureInfo
        {
            get { return ActiveLanguageProfile.MainCulture; }
        }


        private bool _dictionaryEnabled = true;

        /// <summary>
        /// Notifies through Update, which forwards to OnPropertyChanged.
        /// </summary>
        public bool DictionaryButtonEnabled
        {
            get
            {
                return _dictionaryEnabled;
            }
            set
            {
                _dictionaryEnabled = value;
                Update("DictionaryButtonEnabled");
            }
        }

        /// <summary>
        /// The button is visible when at least one dictionary is available for the active profile's
        /// main culture; otherwise it is collapsed.
        /// </summary>
        public Visibility DictionaryButtonVisible
        {
            get
            {
                return AppDictionariesService.GetDictionariesAvailableForCulture(((App)Application.Current).ActiveLanguageProfile.MainCulture).Any() ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private bool _activationButtonChecked;

        /// <summary>
        /// Same effect as the ActivationButtonChecked setter; both store the value and raise the
        /// same notification.
        /// </summary>
        public void SetActivateButtonState(bool value)
        {
            _activationButtonChecked = value;

            OnPropertyChanged("ActivationButtonChecked");
        }

        public SolidColorBrush CircleBrush
        {
            get
            {
                return _circleBrush;
            }
            set
            {
                _circleBrush = value;
                OnPropertyChanged("CircleBrush");
            }
        }

        private bool _predictionToggleButtonEnabled;

        /// <summary>
        /// The setter also notifies PredictionToggleButtonChecked, because that property reports
        /// false whenever the toggle is disabled.
        /// </summary>
        public bool PredictionToggleButtonEnabled
        {
            get
            {
                return _predictionToggleButtonEnabled;
            }
            set
            {
                _predictionToggleButtonEnabled = value;
                OnPropertyChanged("PredictionToggleButtonEnabled");
                OnPropertyChanged("PredictionToggleButtonChecked");
            }
        }

        /// <summary>
        /// The getter hides the stored setting while the toggle is disabled. The setter writes
        /// PredictionEnabled regardless of the enabled state.
        /// </summary>
        public bool PredictionToggleButtonChecked
        {
            get
            {
                if (!PredictionToggleButtonEnabled)
                    return false;
                return Settings.CorrectionAndPredictionSettings.PredictionEnabled;
            }
            set
            {
                Settings.CorrectionAndPredictionSettings.PredictionEnabled = value;
                OnPropertyChanged("PredictionToggleButtonChecked");
            }
        }


        /// <summary>
        /// Plain auto-property with no change notification; bindings will not see updates to it.
        /// </summary>
        public Rectangle MainWindowArea { get; set; }

        public bool ActivationButtonChecked
        {
            get
            {
                return _activationButtonChecked;
            }
            set
            {
                _activationButtonChecked = value;
                OnPropertyChanged("ActivationButtonChecked");
            }
        }

        #region PlayToolTip

        private string _playStopToolTip;
        /// <summary>
        /// Set from the "StartReadingTextButtonTooltip" translation in the constructor and again on
        /// each UI language change.
        /// </summary>
        public string PlayStopToolTip
        {
            get { return _playStopToolTip; }
            set
            {
                _playStopToolTip = value;
                OnPropertyChanged("PlayStopToolTip");
            }
        }
        #endregion
        #region Custom Properties
        public bool IsEditorEnabled
        {
            get { return LicensingHelper.IsEditorEnabled; }
        }

        public IUserSettings Settings
        {
            get
            {
                return ((App)Application.Current).UserSettings;
            }
        }

        /// <summary>
        /// No commands are created here.
        /// </summary>
        protected override void InitializeCommands()
        {
        }

        /// <summary>
        /// Falls back to Medium when UserSettings is null. Every size property below switches on
        /// this value, so changing the setting requires UpdateAllToolbarProperties to refresh
        /// bindings.
        /// </summary>
        public ToolbarSizes ToolbarSize
        {
            get
            {
                if (Settings == null)
                    return ToolbarSizes.Medium;
                return Settings.ToolbarSize;
            }
        }

        /// <summary>
        /// Auto-property without notification, like MainWindowArea.
        /// </summary>
        public bool IsReadingOptionsVisible { get; set; }

        /// <summary>
        /// Base pixel size that most derived sizes scale from: Big 45, Medium 37, Small 30, and 37
        /// for any other value.
        /// </summary>
        public int ToolbarBaseSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 45;
                    case ToolbarSizes.Medium:
                        return 37;
                    case ToolbarSizes.Small:
                        return 30;
                    default:
                        return 37;
                }
            }
        }

        /// <summary>
        /// The fallback for an unknown size is 18, which differs from every listed case.
        /// </summary>
        public int ToolbarThumbRadius
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 16;
                    case ToolbarSizes.Medium:
                        return 10;
                    case ToolbarSizes.Small:
                        return 8;
                    default:
                        return 18;
                }
            }
        }

        public int ToolbarSeparatorSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 20;
                    case ToolbarSizes.Medium:
                        return 5;
                    case ToolbarSizes.Small:
                        return 2;
                    default:
                        return 5;
                }
            }
        }

        /// <summary>
        /// The cast truncates toward zero: Medium gives (int)(37 × 1.2) = 44, Big 54, Small 36.
        /// </summary>
        public int ToolbarSpellcheckSize
        {
            get
            {
                return (int)(ToolbarBaseSize * 1.2);
            }
        }

        public int ToolbarMarginSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 3;
                    case ToolbarSizes.Medium:
                        return 2;
                    case ToolbarSizes.Small:
                        return 1;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Each size uses its own multiplier on ToolbarBaseSize, truncated: Big 45 × 1.75 = 78.75 →
        /// 78, Medium 37 × 1.7 = 62.9 → 62, Small 30 × 1.8 = 54. Any other value gives 37.
        /// </summary>
        public int ToolbarLanguageProfileSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return (int)(ToolbarBaseSize * 1.75);
                    case ToolbarSizes.Medium:
                        return (int)(ToolbarBaseSize * 1.7);
                    case ToolbarSizes.Small:
                        return (int)(ToolbarBaseSize * 1.8);
                    default:
                        return 37;
                }
            }
        }

        /// <summary>
        /// The fallback is 0 for a value outside the three known sizes.
        /// </summary>
        public double CultureFontSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 22;
                    case ToolbarSizes.Medium:
                        return 15;
                    case ToolbarSizes.Small:
                        return 14;
                    default:
                        return 0;
                }
            }
        }

        public Thickness ToolbarIconPadding
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return new Thickness(12, 2, 12, 2);
                    case ToolbarSizes.Medium:
                        return new Thickness(11, 1, 11, 1);
                    case ToolbarSizes.Small:
                        return new Thickness(8, 0, 8, 0);
                    default:
                        return new Thickness(11, 1, 11, 1);
                }
            }
        }

        public Thickness LanguageProfileIconPadding
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return new Thickness(16, 3, 16, 3);
                    case ToolbarSizes.Medium:
                        return new Thickness(12, 2, 12, 2);
                    case ToolbarSizes.Small:
                        return new Thickness(12, 1, 12, 1);
                    default:
                        return new Thickness(12, 2, 12, 2);
                }
            }
        }

        /// <summary>
        /// Uniform margin on all four sides, taken from ToolbarMarginSize: 3, 2 or 1.
        /// </summary>
        public Thickness ToolbarInButtonMargin
        {
            get
            {
                return new Thickness(ToolbarMarginSize, ToolbarMarginSize, ToolbarMarginSize, ToolbarMarginSize);
            }
        }

        /// <summary>
        /// Medium gives (int)(37 × 0.8) = 29, which ToolbarSpellcheckInternalWidth widens by 4 to
        /// 33.
        /// </summary>
        public int ToolbarInternalSize
        {
            get
            {
                return (int)(ToolbarBaseSize * 0.8);
            }
        }

        /// <summary>
        /// Medium gives (int)(37 × 0.4) = 14.
        /// </summary>
        public int ToolbarPopupBaseSize
        {
            get
            {
                return (int)(ToolbarBaseSize * 0.4);
            }
        }

        /// <summary>
        /// Six base sizes plus the language profile width: Medium is 37 × 6 + 62 = 284, Big 45 × 6
        /// + 78 = 348, Small 30 × 6 + 54 = 234.
        /// </summary>
        public int ToolbarPopupWidth
        {
            get
            {
                return (int)(ToolbarBaseSize * 6 + ToolbarLanguageProfileSize);
            }
        }

        /// <summary>
        /// Big uses the full base size (45). Medium gives (int)(37 × 0.7) = 25 and Small (int)(30 ×
        /// 0.8) = 24. An unknown size yields 1.
        /// </summary>
        public int ToolbarPopupHeight
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return ToolbarBaseSize;
                    case ToolbarSizes.Medium:
                        return (int)(ToolbarBaseSize * 0.7);
                    case ToolbarSizes.Small:
                        return (int)(ToolbarBaseSize * 0.8);
                    default:
                        return 1;
                }
            }
        }

        public int ToolbarFontSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 16;
                    case ToolbarSizes.Medium:
                        return 16;
                    case ToolbarSizes.Small:
                        return 13;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Margins are left, top, right, bottom; the bottom value stays between 10 and 13 across
        /// sizes.
        /// </summary>
        public Thickness ToolbarPopupSliderMarginTH
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return new Thickness(1, 1, 1, 10);
                    case ToolbarSizes.Medium:
                        return new Thickness(3, 2, 3, 11);
                    case ToolbarSizes.Small:
                        return new Thickness(6, 0, 6, 13);
                    default:
                        return new Thickness(5, 2, 5, 11);
                }
            }
        }

        public int IconHeight
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 25;
                    case ToolbarSizes.Medium:
                        return 23;
                    case ToolbarSizes.Small:
                        return 20;
                    default:
                        return 23;
                }
            }
        }

        public int ToolbarPopupSliderMargin
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 8;
                    case ToolbarSizes.Medium:
                        return 6;
                    case ToolbarSizes.Small:
                        return 4;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Truncated as well: Medium (int)(37 × 0.65) = 24, Big (int)(45 × 0.65) = 29.
        /// </summary>
        public int ToolbarPlayInternalSize
        {
            get
            {
                return (int)(ToolbarBaseSize * 0.65);
            }
        }

        /// <summary>
        /// Medium (int)(37 × 0.15) = 5, Big (int)(45 × 0.15) = 6, Small (int)(30 × 0.15) = 4.
        /// </summary>
        public int ToolbarInternalMarging
        {
            get
            {
                return (int)(ToolbarBaseSize * 0.15);
            }
        }

        public int ToolbarSpellcheckInternalWidth
        {
            get
            {
                return ToolbarInternalSize + 4;
            }
        }

        /// <summary>
        /// Big draws arrows at full scale; Medium and Small shrink them to half and four tenths.
        /// </summary>
        public float ArrowScale
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 1;
                    case ToolbarSizes.Medium:
                        return (float)0.5;
                    case ToolbarSizes.Small:
                        return (float)0.4;
                    default:
                        return 1;
                }
            }
        }

        public int FooterButtonHeight
        {
            get
            {
                return ToolbarBaseSize;
            }
        }

        /// <summary>
        /// Returns 0 while prediction follows the caret, so the collapse button takes no height, in
        /// step with IsCollapseButtonVisible.
        /// </summary>
        public int CollapseButtonHeight
        {
            get
            {
                if (Settings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                {
                    return 0;
                }
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 15;
                    case ToolbarSizes.Medium:
                        return 12;
                    case ToolbarSizes.Small:
                        return 10;
                    default:
                        return 16;
                }
            }
        }

        public int CollapseButtonWidth
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 32;
                    case ToolbarSizes.Medium:
                        return 28;
                    case ToolbarSizes.Small:
                        return 26;
                    default:
                        return 32;
                }
            }
        }

        public int FooterButtonWidth
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 36;
                    case ToolbarSizes.Medium:
                        return 28;
                    case ToolbarSizes.Small:
                        return 22;
                    default:
                        return 20;
                }
            }
        }

        public int ToolbarLanguageSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Big:
                        return 35;
                    case ToolbarSizes.Medium:
                        return 27;
                    case ToolbarSizes.Small:
                        return 20;
                    default:
                        return 20;
                }
            }
        }

        /// <summary>
        /// Returns a new list on every read holding at most one item, so bindings get a fresh
        /// instance after each SpellCheckModes notification. Both candidate items start disabled,
        /// and the list is empty when there is no active profile.
        /// </summary>
        public List<SpellCheckModeItem> SpellCheckModes
        {
            get
            {
                // True only when the interop container exists, a document is active, and its
                // handler type is Word; grammar-style checking is never enabled inside Word.
                bool isInWord = BaseApplication.InteropComponentContainer != null && BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler != null && BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>().ActiveDocumentHandler.DocumentType == DocumentHandlerType.Word;
                var checkGrammar = new SpellCheckModeItem(SpellCheckMode.CheckGrammar, (TranslationSource.Instance["SpellCheckMode_CheckGrammar"]), (TranslationSource.Instance["SpellCheckDocButtonTooltip"]), false);
                var advancedSpellcheck = new SpellCheckModeItem(SpellCheckMode.AdvancedSpellCheck, (TranslationSource.Instance["SpellCheckMode_AdvancedSpellCheck"]), (TranslationSource.Instance["SpellCheckDocButtonTooltip"]), false);

                var items = new List<SpellCheckModeItem>();

                if (ActiveLanguageProfile == null)
                    return items;

                // With grammar check licensed, the grammar item is always listed, but it is
                // enabled only outside Word when confusables are licensed both in general and for
                // the profile's main culture.
                if (LicensingHelper.IsGrammarCheckEnabled)
                {
                    if (!isInWord && LicensingHelper.IsConfusablesEnabled
                        && LicensingHelper.IsConfusablesEnabledForCulture(
                            ActiveLanguageProfile.MainCulture))
                    {
                        checkGrammar.IsEnabled = true;
                    }
                    items.Add(checkGrammar);
                }
                else if (!isInWord && LicensingHelper.IsConfusablesEnabledForCulture(ActiveLanguageProfile.MainCulture))
                {
                    checkGrammar.IsEnabled = true;
                    items.Add(checkGrammar);
                }
                else
                {
                    // Otherwise the advanced spell check item is listed, enabled only when
                    // Utilities.IsNorwegianCulture accepts the main culture and shown disabled for
                    // other cultures.
                    if (Utilities.IsNorwegianCulture(ActiveLanguageProfile.MainCulture))
                        advancedSpellcheck.IsEnabled = true;

                    items.Add(advancedSpellcheck);
                }
                return items;
            }
        }

        #endregion

        /// <summary>
        /// Raises a change for the size-derived properties so bindings recompute them after
        /// Settings.ToolbarSize changes; none of these values are cached, so each re-read picks up
        /// the new size.
        /// </summary>
        public void UpdateAllToolbarProperties()
        {
            Update("ToolbarBaseSize");
            Update("ToolbarBaseSize");
            Update("ToolbarSeparatorSize");
            Update("ToolbarSpellcheckSize");
            Update("ToolbarInternalSize");
            Update("ToolbarPlayInternalSize");
            Update("ToolbarSpellcheckInternalWidth");
            Update("ToolbarInternalMarging");
            Update("ToolbarLanguageSize");
            Update("ToolbarPopupBaseSize");
            Update("ToolbarPopupWidth");
            Update("ToolbarPopupSliderMargin");
            Update("ArrowScale");
            Update("FooterButtonHeight");
            Update("FooterButtonWidth");
            Update("CollapseButtonHeight");
            Update("CollapseButtonWidth");
            Update("CultureFontSize");
            Update("ToolbarLanguageProfileSize");
            Update("ToolbarPopupHeight");
            Update("ToolbarThumbRadius");
            Update("ToolbarFontSize");
            Update("ToolbarPopupSliderMarginTH");
            Update("ToolbarIconPadding");
            Update("LanguageProfileIconPadding");
            Update("QuitButtonFontSize");
            Update("IconHeight");
        }

        /// <summary>
        /// Display item for one spell-check mode choice: a localized name and tooltip plus whether
        /// it can be selected.
        /// </summary>
        public class SpellCheckModeItem
        {
            public bool IsEnabled { get; set; }

            public string Name { get; set; }

            public SpellCheckMode Mode { get; set; }

            public string ToolTip { get; set; }

            public SpellCheckModeItem()
            {
            }

            public SpellCheckModeItem(SpellCheckMode mode, string name, string toolTip, bool isEnabled)
            {
                Mode = mode;
                Name = name;
                ToolTip = toolTip;
                IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Public entry point for other code to raise PropertyChanged for any property name on this
        /// view model.
        /// </summary>
        public void Update(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
