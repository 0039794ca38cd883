/*
 * Backs the round toolbar with language profiles, toggle states and a large set of layout values
 * derived from the toolbar size setting. The active language profile and the suggestion form live
 * on App, and this class forwards to them. Events from App and TranslationSource turn into
 * property change notifications. UpdateToolbarProperties re-raises the size-dependent properties
 * after the size setting changes, and each of those getters recomputes its value from ToolbarSize.
 * The constructor registers this instance with IApplicationRoutine so other code can reach it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Autofac;
using Ixrarel.Dictionaries.API;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Textpilot.ViewModels
{
    sealed class MainViewModel : ViewModelBase, IMainViewModel, IToolbarVoiceSpeedPopupViewModel
    {
        #region member variables

        private readonly ILicensingHelper _licensingHelper;
        private readonly IAppDictionariesService _appDictionariesService;

        /// <summary>
        /// Lazily built from settings by LanguageProfiles. Null means "rebuild on next read".
        /// </summary>
        private ObservableCollection<LanguageProfile> _languageProfiles;
        /// <summary>
        /// The field initializer reads the application resources, so this view model must be
        /// created after App resources are loaded. A missing "GrayBrush2" key gives null, and a
        /// resource of another type throws InvalidCastException.
        /// </summary>
        private SolidColorBrush _circleBrush = (SolidColorBrush)Application.Current.Resources["GrayBrush2"];
        private bool _dictionaryEnabled = true;
        private bool _predictionToggleButtonEnabled;
        private string _playStopToolTip;
        /// <summary>
        /// Shared by the ActivationButtonChecked setter and SetActivateButtonState, which differ
        /// only in whether unchecking hides the suggestion form.
        /// </summary>
        private bool _activationButtonChecked;

        #endregion

        #region constructor

        public MainViewModel()
        {
            DisplayName = "Textpilot";
            _languageProfiles = null;
            PlayStopToolTip = TranslationSource.Instance["StartReadingTextButtonTooltip"];
            ((App)Application.Current).LanguageProfileChangedEvent += AppOnLanguageProfileChangedEvent;

            // Both services come from the application container, so it must already be built when
            // the view model is created.
            _licensingHelper = BaseApplication.AppComponentContainer.Resolve<ILicensingHelper>();
            _appDictionariesService = BaseApplication.AppComponentContainer.Resolve<IAppDictionariesService>();

            (BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>()).MainViewModel = this;
            TranslationSource.Instance.PropertyChanged += LanguageChanged;

            var app = (App)Application.Current;
            app.DocumentChanged += OnDocumentChanged;
        }

        /// <summary>
        /// A profile switch only raises notifications and does not clear _languageProfiles, so the
        /// same collection instance is kept.
        /// </summary>
        private void AppOnLanguageProfileChangedEvent(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged("LanguageProfiles");
            OnPropertyChanged("ActiveLanguageProfile");
            OnPropertyChanged("DictionaryButtonVisible");
        }

        /// <summary>
        /// Any property change on TranslationSource counts as a UI language change. The cached
        /// profile list is dropped so its items are rebuilt from settings.
        /// </summary>
        void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            _languageProfiles = null;
            OnPropertyChanged("LanguageProfiles");
            OnPropertyChanged("ActiveLanguageProfile");
            PlayStopToolTip = TranslationSource.Instance["StartReadingTextButtonTooltip"];
            // An empty property name tells WPF bindings that every property of the active profile
            // changed, so its localized texts refresh.
            ActiveLanguageProfile.OnPropertyChanged(string.Empty);
        }

        private void OnDocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // No state changes here. Bindings are told to re-read ActivationButtonChecked after a
            // document switch.
            OnPropertyChanged("ActivationButtonChecked");
        }

        /// <summary>
        /// A derived size property that the view binds to must be listed here, or its bindings keep
        /// the old value after a size change.
        /// </summary>
        public void UpdateToolbarProperties()
        {
            OnPropertyChanged("ToolbarBaseSize");
            OnPropertyChanged("ToolbarBaseSizeDictionary");
            OnPropertyChanged("CultureFontSize");
            OnPropertyChanged("ToolbarSeparatorSize");
            OnPropertyChanged("ToolbarSpellcheckSize");
            OnPropertyChanged("ToolbarInternalSize");
            OnPropertyChanged("ToolbarPlayInternalSize");
            OnPropertyChanged("ToolbarSpellcheckInternalWidth");
            OnPropertyChanged("ToolbarPopupBaseSize");
            OnPropertyChanged("SpaceSeparatorLength");
            OnPropertyChanged("SpeechSliderLength");
            OnPropertyChanged("ProfileAndSpeedLength");
            OnPropertyChanged("ToggleSwitchHeight");
            OnPropertyChanged("ToggleSwitchButtonHeight");
            OnPropertyChanged("ToggleSwitchButtonWidth");
            OnPropertyChanged("ThumbIndicatorWidth");
            OnPropertyChanged("ToolbarPopupHeight");
            OnPropertyChanged("ToolbarThumbRadius");
            OnPropertyChanged("ToolbarPlayControllMargin");
            OnPropertyChanged("LanguageProfileIconPadding");

            Update("ToolbarFontSize");
            Update("IconMargin");
        }

        /// <summary>
        /// Lets outside code raise a change notification for any named property of this view model.
        /// </summary>
        public void Update(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
        #endregion



        #region properties

        /// <summary>
        /// The first read copies BaseApplication.Settings.LanguageProfiles into a new collection.
        /// Later edits to the settings are not seen until LanguageChanged resets the field.
        /// </summary>
        public ObservableCollection<LanguageProfile> LanguageProfiles => _languageProfiles ?? (_languageProfiles = new ObservableCollection<LanguageProfile>(BaseApplication.Settings.LanguageProfiles));

        public LanguageProfile ActiveLanguageProfile
        {
            get { return ((App)Application.Current).ActiveLanguageProfile;  }
            set
            {
                ((App)Application.Current).ActiveLanguageProfile = value;
            }
        }

        public bool DictionaryButtonEnabled
        {
            get { return _dictionaryEnabled; }
            set
            {
                _dictionaryEnabled = value;
                Update("DictionaryButtonEnabled");
            }
        }
        public Visibility DictionaryButtonVisible
        {
            get
            {
                // Re-queries the dictionary service on every read. The button is shown only if at
                // least one dictionary exists for the active profile's main culture.
                return _appDictionariesService.GetDictionariesAvailableForCulture(((App)Application.Current).ActiveLanguageProfile.MainCulture).Any()
                    ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Unlike the ActivationButtonChecked setter, this sets the state without hiding the
        /// suggestion form when the value is false.
        /// </summary>
        public void SetActivateButtonState(bool value)
        {
            _activationButtonChecked = value;
            OnPropertyChanged("ActivationButtonChecked");
        }

        public SolidColorBrush CircleBrush
        {
            get { return _circleBrush; }
            set
            {
                _circleBrush = value;
                OnPropertyChanged("CircleBrush");
            }
        }

        public bool PredictionToggleButtonEnabled
        {
            get { return _predictionToggleButtonEnabled; }
            set
            {
                _predictionToggleButtonEnabled = value;
                OnPropertyChanged("PredictionToggleButtonEnabled");
                // PredictionToggleButtonChecked depends on this flag, so it is notified as well.
                OnPropertyChanged("PredictionToggleButtonChecked");
            }
        }

        public Rectangle MainWindowArea { get; set; }

        public bool ActivationButtonChecked
        {
            get { return _activationButtonChecked; }
            set
            {
                _activationButtonChecked = value;
                // Unchecking closes any open suggestion form through App. Checking has no side
                // effect beyond the notification.
                if (!_activationButtonChecked)
                    ((App)Application.Current).HideSuggestionForm("ActivationButtonChecked");
                OnPropertyChanged("ActivationButtonChecked");
            }
        }

        public bool PredictionToggleButtonChecked
        {
            get
            {
                // A disabled toggle always reads as unchecked, whatever the stored prediction
                // setting is.
                if (!PredictionToggleButtonEnabled)
                    return false;

                return Settings.CorrectionAndPredictionSettings.PredictionEnabled;
            }
            set
            {
                // The setter writes the setting even while the toggle is disabled, and the getter
                // then still returns false.
                Settings.CorrectionAndPredictionSettings.PredictionEnabled = value;
                OnPropertyChanged("PredictionToggleButtonChecked");
            }
        }

        public string PlayStopToolTip
        {
            get { return _playStopToolTip; }
            set
            {
                _playStopToolTip = value;
                OnPropertyChanged("PlayStopToolTip");
            }
        }

        public bool IsEditorEnabled => _licensingHelper.IsEditorEnabled;

        public IUserSettings Settings => BaseApplication.Settings;

        /// <summary>
        /// Falls back to Medium when settings are not loaded yet, so every size getter below can be
        /// read safely during startup.
        /// </summary>
        public ToolbarSizes ToolbarSize => BaseApplication.Settings?.ToolbarSize ?? ToolbarSizes.Medium;

        public double CultureFontSize
        {
            get
            {
                // Values of ToolbarSizes other than Large, Medium and Small return 0.
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 32;
                    case ToolbarSizes.Medium:
                        return 22;
                    case ToolbarSizes.Small:
                        return 16;
                    default:
                        return 0.0;
                }
            }
        }

        public int ToolbarFontSize
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 16; 
                    case ToolbarSizes.Medium:
                        return 15;
                    case ToolbarSizes.Small:
                        return 13;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Base edge length that most derived sizes scale from: 68 for Large, 50 for Medium and 37
        /// for Small.
        /// </summary>
        public int ToolbarBaseSize
        {
            get 
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 68; ;
                    case ToolbarSizes.Medium:
                        return 50;
                    case ToolbarSizes.Small:
                        return 37;
                    default:
                        return 50;
                }
            }
        }

        public int ToolbarThumbRadius
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 18;
                    case ToolbarSizes.Medium:
                        return 14;
                    case ToolbarSizes.Small:
                        return 12;
                    default:
                        return 18;
                }
            }
        }

        public int ToolbarBaseSizeDictionary
        {
            get
            {
                // Shrinks the dictionary button slot to 1 when it is hidden, instead of 0, while
                // keeping the layout column in place.
                return DictionaryButtonVisible == Visibility.Collapsed ? 1 : ToolbarBaseSize;
            }
        }

        public Thickness ToolbarPlayControllMargin
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return new Thickness(3, 1, 3, 1);
                    case ToolbarSizes.Medium:
                        return new Thickness(3, 2, 3, 2);
                    case ToolbarSizes.Small:
                        // Small uses a uniform margin of 3 on all sides.
                        return new Thickness(3);
                }
                return new Thickness(3, 1, 3, 1);
            }
        }

        public Thickness LanguageProfileIconPadding
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return new Thickness(28,4,28,4);
                    case ToolbarSizes.Medium:
                        return new Thickness(20,3,20,3);
                    case ToolbarSizes.Small:
                        return new Thickness(16,2,16,2);
                    default:
                        return new Thickness(28, 4, 28, 4);
                }
            }
        }

        public Thickness IconMargin
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return new Thickness(5, 5, 5, 5);
                    case ToolbarSizes.Medium:
                        return new Thickness(3, 3, 3, 3);
                    case ToolbarSizes.Small:
                        return new Thickness(2, 2, 2, 2);
                    default:
                        return new Thickness(7, 7, 7, 7);
                }
            }
        }

        /// <summary>
        /// Integer casts truncate. For Medium, 50 × 0.4 gives 20.
        /// </summary>
        public int ToolbarPopupBaseSize => (int)(ToolbarBaseSize * 0.4f);
        public int ToolbarPopupWidth => (int)(ToolbarBaseSize * 10f);

        public int ToolbarPopupHeight
        {
            get
            {
                // The factor is not monotonic in size. Large gives 68 × 0.9 = 61.2, which
                // truncates to 61. Medium gives 50 × 0.7 = 35. Small gives 37 × 0.8 = 29.6, which
                // truncates to 29.
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return (int)(ToolbarBaseSize * 0.9f);
                    case ToolbarSizes.Medium:
                        return (int)(ToolbarBaseSize * 0.7f);
                    case ToolbarSizes.Small:
                        return (int)(ToolbarBaseSize * 0.8f);
                    default:
                        return 1;
                }
            }
        }

        public int ToolbarPopupSliderMargin
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 4;
                    case ToolbarSizes.Medium:
                        return 3; ;
                    case ToolbarSizes.Small:
                        return 2;
                    default:
                        return 1;
                }
            }
        }

        public float ArrowScale => 1;
        /// <summary>
        /// For Medium, 50 × 0.65 = 32.5 truncates to 32.
        /// </summary>
        public int ToolbarPlayInternalSize => (int)(ToolbarBaseSize * 0.65f);
        /// <summary>
        /// Built on ToolbarInternalSize. For Large, 68 × 0.8 = 54.4 truncates to 54, then 54 × 0.7
        /// = 37.8 truncates to 37.
        /// </summary>
        public int ToolbarSpellcheckInternalWidth => (int) (ToolbarInternalSize * 0.7);
        public int ToolbarInternalSize => (int)(ToolbarBaseSize * 0.8f);
        public int ToolbarSeparatorSize => (int)(ToolbarBaseSize * 0.4f);
        /// <summary>
        /// Always 15 more than the base size, for example 65 for Medium.
        /// </summary>
        public int ToolbarSpellcheckSize => ToolbarBaseSize + 15;

        /// <summary>
        /// Works together with SpaceSeparatorLength as star weights in the same grid. Large gives
        /// the profile and speed area 5 parts against 2 for the separator, and Small reverses this
        /// to 2 against 5.
        /// </summary>
        public GridLength ProfileAndSpeedLength
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return new GridLength(5, GridUnitType.Star);
                    case ToolbarSizes.Medium:
                        return new GridLength(3, GridUnitType.Star);
                    case ToolbarSizes.Small:
                        return new GridLength(2, GridUnitType.Star);
                    default:
                        return new GridLength(3, GridUnitType.Star);
                }
            }
        }

        public GridLength SpaceSeparatorLength
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return new GridLength(2, GridUnitType.Star);
                    case ToolbarSizes.Medium:
                        return new GridLength(3, GridUnitType.Star);
                    case ToolbarSizes.Small:
                        return new GridLength(5, GridUnitType.Star);
                    default:
                        return new GridLength(3, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Fixed pixel widths that do not scale from ToolbarBaseSize.
        /// </summary>
        public int SpeechSliderLength
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 350;
                    case ToolbarSizes.Medium:
                        return 250;
                    case ToolbarSizes.Small:
                        return 150;
                    default:
                        return 250;
                }
            }
        }

        protected override void InitializeCommands()
        {

        }

        public double ToggleSwitchHeight
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 20;
                    case ToolbarSizes.Medium:
                        return 18;
                    case ToolbarSizes.Small:
                        return 14;
                    default:
                        return 0;
                }
            }
        }

        public double ThumbIndicatorWidth
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 14;
                    case ToolbarSizes.Medium:
                        return 12;
                    case ToolbarSizes.Small:
                        return 10;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// One unit smaller than the switch height, for example 19 for Large. Any size without a
        /// table entry gives -1, because ToggleSwitchHeight returns 0 in that case.
        /// </summary>
        public double ToggleSwitchButtonHeight => ToggleSwitchHeight - 1;

        public double ToggleSwitchButtonWidth
        {
            get
            {
                switch (ToolbarSize)
                {
                    case ToolbarSizes.Large:
                        return 45;
                    case ToolbarSizes.Medium:
                        return 35;
                    case ToolbarSizes.Small:
                        return 27;
                    default:
                        return 0;
                }
            }
        }

        #endregion
    }
}
