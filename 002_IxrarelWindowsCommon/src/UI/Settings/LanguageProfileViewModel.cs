/*
 * Backs the language profile settings page by exposing the profile service's active profile as
 * bindable voice, dictionary, dialect, wordlist and speller options, and by writing each user edit
 * straight back into that profile. Voice, dictionary and dialect lists are built lazily for the
 * profile's main culture and cached in fields. When the service raises its profile changed event,
 * the caches are dropped and every property is reported as changed, so the page rebuilds from the
 * new profile. Dialect and speller option edits are pushed to the speller service after each
 * change, and dialect edits are also applied to the other Norwegian written form's profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using IdentityModel.OidcClient;
using Ixrarel.SpellCheckProvider;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Login;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.Voices;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Voices;
using Ixrarel.Voices.API;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Raises PropertyChanged itself for values it caches or derives, because most getters read
    /// through to the active profile or a service and would otherwise never tell the view that
    /// something changed.
    /// </summary>
    public class LanguageProfileViewModel : INotifyPropertyChanged, IDialectSelectionViewModel
    {
        private readonly IAppLanguageProfileService _appLanguageProfileService;
        private readonly IAppDictionariesService _appDictionariesService;
        private readonly IAppVoiceService _appVoicesService;
        private readonly IAppWordlistService _appWordlistService;
        private readonly IAppSpellerService _appSpellerService;
        private readonly ILicensingHelper _licensingHelper;
        /// <summary>
        /// The getters and handlers dereference these services without null checks, so all of them
        /// must be supplied.
        /// </summary>
        public LanguageProfileViewModel(
            IAppLanguageProfileService appLanguageProfileService,
            IAppDictionariesService appDictionariesService,
            IAppVoiceService appVoicesService,
            IAppWordlistService appWordlistService,
            IAppSpellerService appSpellerService,
            ILicensingHelper licensingHelper)
        {
            _appLanguageProfileService = appLanguageProfileService;
            _appDictionariesService = appDictionariesService;
            _appVoicesService = appVoicesService;
            _appWordlistService = appWordlistService;
            _appSpellerService = appSpellerService;
            _licensingHelper = licensingHelper;

            DeleteDialectCommand = new DelegateCommand(DeleteDialectItem);

            _appLanguageProfileService.LanguageProfileChangedEvent += AppOnLanguageProfileChangedEvent;
            TranslationSource.Instance.PropertyChanged += LanguageChanged;
            _appWordlistService.WordlistsCollectionChanged += AppWordlistServiceOnWordlistsCollectionChanged;
        }

        /// <summary>
        /// When the UI language changes, these properties are re-raised so that bindings fetch them
        /// again; LanguageProfiles and SpellerCompoundsModes build a new collection on each read.
        /// </summary>
        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(LanguageProfiles));
            OnPropertyChanged(nameof(ActiveSpellerCompoundsMode));
            OnPropertyChanged(nameof(SpellerCompoundsModes));
        }

        private bool IsTextpilotApp => _licensingHelper.ProductName.ToLower().Contains("textpilot");

        private void AppWordlistServiceOnWordlistsCollectionChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged(nameof(AvailableWordlists));
        }

        ~LanguageProfileViewModel()
        {
            _appLanguageProfileService.LanguageProfileChangedEvent -= AppOnLanguageProfileChangedEvent;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A new collection is built on every read, so adding or removing items in it does not
        /// reach the service.
        /// </summary>
        public ObservableCollection<LanguageProfile> LanguageProfiles => new ObservableCollection<LanguageProfile>(_appLanguageProfileService.LanguageProfiles);

        public LanguageProfile ActiveLanguageProfile
        {
            get { return _appLanguageProfileService.ActiveLanguageProfile; }
            set
            {
                _appLanguageProfileService.ActiveLanguageProfile = value;
            }
        }

        /// <summary>
        /// Drops all five lazily built lists so the next read rebuilds each one for the new
        /// profile's culture. Raising PropertyChanged with an empty name tells WPF that all
        /// properties changed.
        /// </summary>
        private void AppOnLanguageProfileChangedEvent(object sender, EventArgs eventArgs)
        {
            _availableVoices = null;
            _availablePhoneVoices = null;
            _availableDictionaries = null;
            _availableSuggestionVoices = null;
            _selectedDialects = null;
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Every culture-based filter and visibility rule below keys on this value, which is read
        /// from ActiveLanguageProfile each time, so it assumes an active profile is set.
        /// </summary>
        public CultureInfo SelectedCulture => ActiveLanguageProfile.MainCulture;

        /// <summary>
        /// Set by the SelectedVoice setter when it receives null; the next get then returns null
        /// once and clears the flag, after which reads go back to matching the profile's voice
        /// name.
        /// </summary>
        private bool _selectedVoicePropertyNullSetHack = false;
        public VoiceOnSystem SelectedVoice
        {
            get
            {
                if (_selectedVoicePropertyNullSetHack)
                {
                    _selectedVoicePropertyNullSetHack = false;
                    return null;
                }
                // Matches by display name, not by object, so a voice name stored in the profile
                // that has no voice for this culture yields null.
                return AvailableVoices.FirstOrDefault(v => v.DisplayName.Equals(ActiveLanguageProfile.VoiceName));
            }
            set
            {
                // A null value leaves the profile's voice name unchanged and only arms the
                // one-time null read. For example, if the view sets null, the next get returns
                // null and the get after that returns the voice whose DisplayName equals VoiceName
                // again.
                _selectedVoicePropertyNullSetHack = value == null;
                if (value != null)
                    ActiveLanguageProfile.VoiceName = value.DisplayName;
            }
        }

        private ObservableCollection<VoiceOnSystem> _availableVoices;
        /// <summary>
        /// Filled once per profile from the voice service for the main culture, and kept until the
        /// profile changed event clears it.
        /// </summary>
        public ObservableCollection<VoiceOnSystem> AvailableVoices => _availableVoices ?? (_availableVoices = new ObservableCollection<VoiceOnSystem>(_appVoicesService.FilterVoicesByCulture(SelectedCulture)));

        public Visibility PhoneVoiceControlsVisible
        {
            get
            {
                // Phone voice controls need both the licence flag and a Norwegian main culture; if
                // either is missing they are collapsed.
                if(!_licensingHelper.PhoneVoicesEnabled) return Visibility.Collapsed;
                return Utilities.IsNorwegianCulture(SelectedCulture) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Works like the SelectedVoice flag: a null set makes the next read return null once and
        /// leaves PhoneVoiceName unchanged.
        /// </summary>
        private bool _phoneVoicesPropertyNullSetHack = false;
        public VoiceOnSystem SelectedPhoneVoice
        {
            get
            {
                if (_phoneVoicesPropertyNullSetHack)
                {
                    _phoneVoicesPropertyNullSetHack = false;
                    return null;
                }
                return AvailablePhoneVoices.FirstOrDefault(v => v.DisplayName.Equals(ActiveLanguageProfile.PhoneVoiceName));
            }
            set
            {
                _phoneVoicesPropertyNullSetHack = value == null;
                if (value != null)
                    ActiveLanguageProfile.PhoneVoiceName = value.DisplayName;
            }
        }

        private ObservableCollection<VoiceOnSystem> _availablePhoneVoices;
        public ObservableCollection<VoiceOnSystem> AvailablePhoneVoices => _availablePhoneVoices ?? (_availablePhoneVoices = new ObservableCollection<VoiceOnSystem>(_appVoicesService.FilterPhoneVoicesByCulture(SelectedCulture)));

        public Visibility SuggestionVoiceControlsVisible
        {
            get
            {
                // Needs both the suggestion reading licence flag and a Norwegian main culture.
                if(!_licensingHelper.SuggestionsReadingEnabled) return Visibility.Collapsed;
                return Utilities.IsNorwegianCulture(SelectedCulture) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private ObservableCollection<VoiceOnSystem> _availableSuggestionVoices;
        /// <summary>
        /// Uses the same culture filter as AvailableVoices, not the phone voice filter, but it is
        /// cached in its own field and cleared with the others.
        /// </summary>
        public ObservableCollection<VoiceOnSystem> AvailableSuggestionVoices => _availableSuggestionVoices ?? (_availableSuggestionVoices = new ObservableCollection<VoiceOnSystem>(_appVoicesService.FilterVoicesByCulture(SelectedCulture)));

        private bool _selectedSuggestionVoicePropertyNullSetHack = false;
        /// <summary>
        /// Same one-time null read as the other voice selections, keyed to SuggestionVoiceName.
        /// </summary>
        public VoiceOnSystem SelectedSuggestionVoice
        {
            get
            {
                if (_selectedSuggestionVoicePropertyNullSetHack)
                {
                    _selectedSuggestionVoicePropertyNullSetHack = false;
                    return null;
                }
                return AvailableSuggestionVoices.FirstOrDefault(v => v.DisplayName.Equals(ActiveLanguageProfile.SuggestionVoiceName));
            }
            set
            {
                _selectedSuggestionVoicePropertyNullSetHack = value == null;
                if (value != null)
                    ActiveLanguageProfile.SuggestionVoiceName = value.DisplayName;
            }
        }

        /// <summary>
        /// Reading this builds AvailableDictionaries if it is not cached yet.
        /// </summary>
        public Visibility DictionaryControlsVisible => AvailableDictionaries.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        private ObservableCollection<DictionaryDescriptionWrapper> _availableDictionaries;
        public ObservableCollection<DictionaryDescriptionWrapper> AvailableDictionaries
        {
            get
            {
                if (_availableDictionaries == null)
                {
                    // GetCombinedList receives the profile's active ids, the dictionaries
                    // available for the culture, and DictionaryList_Item_PropertyChanged as the
                    // item change handler.
                    _availableDictionaries = DictionaryDescriptionWrapper.GetCombinedList(ActiveLanguageProfile.ActiveDictionaries, _appDictionariesService.GetDictionariesAvailableForCulture(SelectedCulture), DictionaryList_Item_PropertyChanged);
                }

                return _availableDictionaries;
            }
        }
        /// <summary>
        /// Runs on any property change of a list item and reads the item's Active flag. An active
        /// item adds its id to a copy of the profile's list, and an inactive item removes the first
        /// occurrence of its id. The copy is then assigned back as a whole, the dictionary service
        /// is told, and the cache is dropped so the next read rebuilds the list from the updated
        /// profile.
        /// </summary>
        private void DictionaryList_Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DictionaryDescriptionWrapper wrapper = (DictionaryDescriptionWrapper)sender;
            var active = new List<string>(ActiveLanguageProfile.ActiveDictionaries);
            
            if (wrapper.Active)
            {
                active.Add(wrapper.Description.Id);
            }
            else
            {
                active.Remove(wrapper.Description.Id);
            }

            ActiveLanguageProfile.ActiveDictionaries = active;
            _appDictionariesService.OnProfileDictionariesChanged();
            _availableDictionaries = null;
            OnPropertyChanged(nameof(AvailableDictionaries));
        }
        /// <summary>
        /// A new collection is built on every read; the view is told to read it again whenever the
        /// wordlist service reports a collection change.
        /// </summary>
        public ObservableCollection<WordList> AvailableWordlists => new ObservableCollection<WordList>(_appWordlistService.Wordlists);
        public void UpdateWordlists()
        {
            // Pushes the wordlist service's current lists into the speller service's active
            // provider.
            _appWordlistService.UpdateSpellCheckProvider(_appSpellerService.ActiveSpellCheckProvider);
        }

        private ObservableCollection<CountyMunicipalityDialect> _selectedDialects;
        /// <summary>
        /// Built once from the profile's dialects, with a handler that mirrors later adds and
        /// removes made through this collection back into the profile.
        /// </summary>
        public ObservableCollection<CountyMunicipalityDialect> SelectedDialects
        {
            get
            {
                if (_selectedDialects == null)
                {
                    _selectedDialects = new ObservableCollection<CountyMunicipalityDialect>(ActiveLanguageProfile.SelectedDialects);
                    _selectedDialects.CollectionChanged += SelectedDialectsOnCollectionChanged;
                }

                return _selectedDialects;
            }
        }

        /// <summary>
        /// Copies the active profile's dialects and its CorrectDialectErrors flag onto the sibling
        /// Norwegian profile. For example, a main culture of nb-NO has the two-letter name nb, so
        /// the target is the nn-NO profile; any other main culture, nn-NO included, targets nb-NO.
        /// If no profile has exactly that main culture, nothing is copied.
        /// </summary>
        private void SyncDialectChangesAcrossNorwegianProfiles()
        {
            var profileToSyncCulture = ActiveLanguageProfile.MainCulture.TwoLetterISOLanguageName.ToLower().Equals("nb") ? new CultureInfo("nn-NO") : new CultureInfo("nb-NO");
            var profileToSync = LanguageProfiles.FirstOrDefault(p => p.MainCulture.Equals(profileToSyncCulture));
            if (profileToSync != null)
            {
                // Clearing first makes the target an exact copy of the active dialects rather than
                // a merge.
                profileToSync.SelectedDialects.Clear();
                profileToSync.SelectedDialects.AddRange(ActiveLanguageProfile.SelectedDialects);
                profileToSync.CorrectDialectErrors = ActiveLanguageProfile.CorrectDialectErrors;
            }
        }

        public ICommand DeleteDialectCommand { get; set; }

        /// <summary>
        /// Removes the dialect from the profile directly rather than through the bound collection,
        /// so SelectedDialectsOnCollectionChanged does not run for it; instead the cache is dropped
        /// and rebuilt from the profile on the next read.
        /// </summary>
        private void DeleteDialectItem(object item)
        {
            var dialect = ((CountyMunicipalityDialect)item);

            ActiveLanguageProfile.SelectedDialects.Remove(dialect);
            _selectedDialects = null;
            OnPropertyChanged(nameof(SelectedDialects));

            SyncDialectChangesAcrossNorwegianProfiles();
            _appSpellerService.UpdateActiveSpellCheckProviderDialects();

            // With no dialects left, dialect error correction is switched off through the property
            // setter, which runs the sync and the speller update a second time.
            if (!ActiveLanguageProfile.SelectedDialects.Any())
            {
                CorrectDialectErrors = false;
                OnPropertyChanged(nameof(CorrectDialectErrors));
            }
        }

        /// <summary>
        /// Only Add and Remove actions are mirrored into the profile. Other actions such as Replace
        /// or Reset change nothing there, yet the sync and the speller update still run.
        /// </summary>
        private void SelectedDialectsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in notifyCollectionChangedEventArgs.NewItems)
                {
                    ActiveLanguageProfile.SelectedDialects.Add((CountyMunicipalityDialect)item);
                }
            }
            else if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in notifyCollectionChangedEventArgs.OldItems)
                {
                    ActiveLanguageProfile.SelectedDialects.Remove((CountyMunicipalityDialect)item);
                }
            }
            SyncDialectChangesAcrossNorwegianProfiles();
            _appSpellerService.UpdateActiveSpellCheckProviderDialects();
        }

        /// <summary>
        /// Collapsed without the dialects licence; otherwise it follows the phone voice rule, so it
        /// also needs the phone voice licence and a Norwegian main culture.
        /// </summary>
        public Visibility DialectControlsVisible => !_licensingHelper.AreDialectsEnabled ? Visibility.Collapsed : PhoneVoiceControlsVisible;
        public bool CorrectDialectErrors
        {
            get { return ActiveLanguageProfile.CorrectDialectErrors; }
            set
            {
                ActiveLanguageProfile.CorrectDialectErrors = value;
                // The sibling Norwegian profile is updated before the speller service is asked to
                // refresh dialects.
                SyncDialectChangesAcrossNorwegianProfiles();
                _appSpellerService.UpdateActiveSpellCheckProviderDialects();
            }
        }
        public Visibility CorrectVisualFailCheckBoxVisible => !_licensingHelper.AreDialectsEnabled ? Visibility.Collapsed : Visibility.Visible;
        public bool CorrectVisualErrors
        {
            get { return ActiveLanguageProfile.CorrectVisualErrors; }
            set
            {
                // Unlike CorrectDialectErrors, this flag is not copied to the sibling Norwegian
                // profile.
                ActiveLanguageProfile.CorrectVisualErrors = value;
                _appSpellerService.UpdateActiveSpellCheckProviderDialects();
            }
        }
        public SpellerCompoundsMode ActiveSpellerCompoundsMode
        {
            get
            {
                return ActiveLanguageProfile.SpellerCompoundsMode;
            }
            set
            {
                // Skips the speller update when the mode is unchanged, so choosing the current
                // item again does no work.
                if (value != ActiveLanguageProfile.SpellerCompoundsMode)
                {
                    ActiveLanguageProfile.SpellerCompoundsMode = value;
                    _appSpellerService.UpdateActiveSpellerCompoundsMode();
                }
            }
        }

        public ObservableCollection<EnumWrapper> SpellerCompoundsModes => new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SpellerCompoundsMode)));
        /// <summary>
        /// Shown only for Norwegian or German main cultures.
        /// </summary>
        public Visibility CompoundsBoxVisible => Utilities.IsNorwegianCulture(SelectedCulture) || Utilities.IsGermanCulture(SelectedCulture) ? Visibility.Visible : Visibility.Collapsed;
    }
}
