/*
 * Runs the WPF application on top of the shared base application. Startup builds an Autofac
 * container with this app's licensing helper, message broadcaster and dictionaries service, loads
 * user settings from file and upgrades them when the version changes, then matches the stored
 * hotkeys to the licensing variant. At runtime it takes keyboard, mouse and accessibility caret
 * events from the hooks, filters them by the document manager's support mode and check-document
 * state, and routes them to a suggestions window. That window is held in a static field and
 * rebuilt when view-related settings change. Calls must come in order: InitializeNonStatic builds
 * the container before Initialize(config) resolves from it, and InitializeDocManager must create
 * the suggestions window before the input handlers run.
 */
using Autofac;
using Ixrarel.Authorization.Client;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Helpers.SpellCheckMonitor;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Settings;
using Ixrarel.Textpilot.Controls;
using Ixrarel.Textpilot.Licensing;
using Ixrarel.Textpilot.Properties;
using Ixrarel.Textpilot.Settings;
using Ixrarel.Textpilot.ViewModels;
using Ixrarel.Textpilot.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Rectangle = System.Drawing.Rectangle;
using Application = System.Windows.Application;
using Suggestions = Ixrarel.Windows.Common.Wordlists.Suggestions;
using System.Threading.Tasks;

namespace Ixrarel.Textpilot
{
    public partial class App : BaseApplication, IApplicationRoutine
    {
        private static readonly ILogger Log = Logger.Current.Get(typeof(App));
        /// <summary>
        /// AccessibleCaretEvent sets this and OnKeyDown resets it, so a thread waiting on it learns
        /// that the caret moved after the last handled key press. Because it auto-resets, each Set
        /// releases only one waiting thread.
        /// </summary>
        public static AutoResetEvent OnChangedCaretPositionEvent = new AutoResetEvent(false);
        /// <summary>
        /// Created in InitializeDocManager and replaced in UpdateViewMode. UpdateViewMode,
        /// IsMouseInSuggestionWindow, UpdateSuggestionsWindowPosition and OpenDictionary use it
        /// without a null check, so they depend on InitializeDocManager having run.
        /// </summary>
        static Suggestions _suggestionsForm;
        private static readonly string PunctuationDelimiters = ",;:";
        /// <summary>
        /// Non-null only while the modal settings dialog is open, so OnSettingsShow can bring the
        /// open window to the front instead of opening a second one.
        /// </summary>
        private Ixrarel.Textpilot.Settings.Views.Settings _settingsWindow;

        /// <summary>
        /// Forwards subscriptions made through IApplicationRoutine to the class's own events, so
        /// interface callers and direct callers attach to the same handler list.
        /// </summary>
        event EventHandler<ReadingEventArgs> IApplicationRoutine.SpeakChanged
        {
            add { SpeakChanged += value; }
            remove { SpeakChanged -= value; }
        }

        event EventHandler<DocumentChangedEventArgs> IApplicationRoutine.DocumentChanged
        {
            add { DocumentChanged += value; }
            remove { DocumentChanged -= value; }
        }

        /// <summary>
        /// Gives the hotkey names and their display order for the current licensing variant.
        /// UpdateLayout compares stored hotkey names against these keys.
        /// </summary>
        public override Dictionary<string, int> HotKeyOrders
        {
            get
            {
                // The cast relies on BuildContainer registering ProductVariantsHelper as
                // ILicensingHelper. If another type were registered, the as-cast would yield null
                // and reading IsPluss would throw.
                if (!(AppComponentContainer.Resolve<ILicensingHelper>() as ProductVariantsHelper).IsPluss)
                {
                    // The assignment also overwrites the field, so later reads of _hotKeyOrders
                    // return this map. It differs from the field's initial map only at order 7,
                    // which is HotKeyUC_SaveToMp3 here and HotKeyUC_OpenEditor there.
                    return _hotKeyOrders = new Dictionary<string, int>()                    {
                    {"HotKeyUC_PlayStop", 1},
                    {"HotKeyUC_SpeedDown", 2},
                    {"HotKeyUC_SpeedUp", 3},
                    {"HotKeyUC_PredictionOnOff", 4},
                    {"HotKeyUC_SpellCheckDoc", 5},
                    {"HotKeyUC_Dictionary", 6},
                    {"HotKeyUC_SaveToMp3", 7},
                    {"HotKeyUC_ChangeProfile", 8},
                    {"HotKeyUC_Settings", 9},
                    {"HotKeyUC_Help", 10},
                    {"HotKeyUC_Exit", 11}
                };
                }
                else
                {
                    return _hotKeyOrders;
                }
            }
        }

        /// <summary>
        /// Fixed name handed to the base class; it is the same for every variant and user.
        /// </summary>
        public override string RunOnceMutexName
        {
            get
            {
                return @"LetraMastershouldonlyrunonce";
            }
        }

        /// <summary>
        /// Initial map, used as is when IsPluss is true. Keys are hotkey item names; values are
        /// display positions 1 to 11.
        /// </summary>
        private Dictionary<string, int> _hotKeyOrders = new Dictionary<string, int>()        {
            {"HotKeyUC_PlayStop", 1},
            {"HotKeyUC_SpeedDown", 2},
            {"HotKeyUC_SpeedUp", 3},
            {"HotKeyUC_PredictionOnOff", 4},
            {"HotKeyUC_SpellCheckDoc", 5},
            {"HotKeyUC_Dictionary", 6},
            {"HotKeyUC_OpenEditor", 7},
            {"HotKeyUC_ChangeProfile", 8},
            {"HotKeyUC_Settings", 9},
            {"HotKeyUC_Help", 10},
            {"HotKeyUC_Exit", 11}
            };

        public App()
        {
        }

        ~App()
        {
        }

        /// <summary>
        /// The base class registers the shared components into the same builder first. Autofac
        /// resolves a service to its last registration, so the three registrations below take
        /// precedence over any base registration of the same interfaces. The built container is
        /// stored before ActiveLanguageProfileChanged runs, because that call may resolve from it.
        /// </summary>
        private void BuildContainer(bool flag, IIxrarelProductConfig config)
        {
            var c = new Autofac.ContainerBuilder();
            base.CreateIxrarelContainter(flag, config, c);
            c.RegisterType<ProductVariantsHelper>().As<ILicensingHelper>().SingleInstance();
            c.RegisterType<Ixrarel.LingX.BrowsersSupport.MessageBroadcaster>().As<Ixrarel.Windows.Common.BrowserSupport.IMessageBroadcaster>().SingleInstance();
            c.RegisterType<Ixrarel.LingX.Dictionaries.DictionariesService>().As<IAppDictionariesService>().SingleInstance();
            AppComponentContainer = c.Build();
            base.ActiveLanguageProfileChanged(config);
        }

        /// <summary>
        /// The order matters. The container must exist before Initialize(config) registers settings
        /// into it. The PropertyChanged handler is attached only once settings are loaded.
        /// queueProcessor is created last, and OnSettingsShow toggles it.
        /// </summary>
        protected override void InitializeNonStatic(bool startupWizardUseDebugLicensingLogic, IIxrarelProductConfig config, IUserSettings settings, object claimsManager)
        {
            BuildContainer(startupWizardUseDebugLicensingLogic, config);
            Initialize(config);
            BaseApplication.Settings.CorrectionAndPredictionSettings.PropertyChanged += OnPropertyChanged;
            StartWcfServices();
            queueProcessor = new ConcurrentQueueProcessor();
        }

        /// <summary>
        /// The suggestions window needs the document manager's behaviour rules, so it is made once
        /// the document manager is up.
        /// </summary>
        public override void InitializeDocManager()
        {
            base.InitializeDocManager();
            // Resolves the view model from the app container and the behaviour rules from the
            // interop container, so both containers must be built by now.
            _suggestionsForm = new Suggestions(AppComponentContainer.Resolve<SuggestionsViewModel>(), InteropComponentContainer.Resolve<IBehaviourRulesManager>());
        }

        protected override void CheckVersion(IUserSettings settings, Version version)
        {
            bool isFirstRun = false;
            try
            {
                var lastStartedAppVersion = new Version(settings.LastStartedAppVersion);
                isFirstRun = version > lastStartedAppVersion;
            }
            catch (Exception)
            {
                isFirstRun = true;
                Log.Warn($" cant get version for {settings.LastStartedAppVersion}");
            }


            if (version > new Version(3, 2, 111) && isFirstRun)
            {
                UpdateSettingsOnVersionChanged(settings);
            }

            // Written on every start, even when no migration ran, so the next start with the same
            // version is not a first run.
            settings.LastStartedAppVersion = version.ToString();
        }

        protected override IUserSettings GetDefaultUserSettings()
        {
            return new DefaultUserSettings();
        }

        protected override void CreateDefaultSettings(IIxrarelProductConfig config)
        {
            base.CreateDefaultSettings(config, new DefaultUserSettings());
        }

        /// <summary>
        /// Hotkey setup is the same reconciliation UpdateLayout performs against HotKeyOrders.
        /// </summary>
        protected override void InitHotkeys(IUserSettings settings)
        {
            UpdateLayout(settings);
        }

        /// <summary>
        /// With invokeNeeded set, the call is posted to the UI dispatcher asynchronously and
        /// returns at once; the posted call takes the false path. An open window is only activated.
        /// An active document check is ended as interrupted before the dialog opens. ShowDialog
        /// blocks until the window closes, so queueProcessor stays disabled exactly while the
        /// dialog is up, and the field is cleared afterwards. UpdateSettings is passed to the
        /// window as its callback.
        /// </summary>
        public override void OnSettingsShow(bool invokeNeeded)
        {
            if (invokeNeeded)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => OnSettingsShow(false)));
                return;
            }
            if (_settingsWindow != null && _settingsWindow.IsVisible)
            {
                _settingsWindow.Activate();
                return;
            }
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                SpellCheckDocumentFinished(true);
            }
            _settingsWindow = new Ixrarel.Textpilot.Settings.Views.Settings(AppComponentContainer, UpdateSettings, Ixrarel.Windows.Common.Localization.TranslationSource.Instance["HotKeyUCHotkeyInUse"]) { Topmost = true };
            queueProcessor.Enabled = false;
            _settingsWindow.ShowDialog();
            queueProcessor.Enabled = true;
            _settingsWindow = null;
        }

        /// <summary>
        /// The last step of closing: the app's services and its other windows.
        /// </summary>
        protected override void Close()
        {
            // Each window may never have been created, hence the null-conditional calls.
            StopWcfServices();
            _suggestionsForm?.Close();
            overlay?.Close();
            _dictionaryWindow?.Close();
        }

        void HandleAppDomainException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Sets the log4net root level to All when advanced logging is on and to Warn otherwise.
        /// RaiseConfigurationChanged then notifies the repository's listeners of the change.
        /// </summary>
        public void SetLoggingLevelFromSettings(bool advancedLoggingOn)
        {
            var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            hierarchy.Root.Level = advancedLoggingOn ? log4net.Core.Level.All : log4net.Core.Level.Warn;
            hierarchy.RaiseConfigurationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Closes the current suggestions window and builds a new one, so settings read at
        /// construction (Font, PredictionFollowCaret) take effect. This requires the window to
        /// exist already.
        /// </summary>
        public void UpdateViewMode()
        {
            _suggestionsForm.Close();
            _suggestionsForm = new Suggestions(AppComponentContainer.Resolve<SuggestionsViewModel>(), InteropComponentContainer.Resolve<IBehaviourRulesManager>());
        }

        public override void UpdateToolbar()
        {
            MainWindowWorkaround.UpdateToolbar();
        }

        /// <summary>
        /// Loads settings from the per-user file path, backed by a DefaultUserSettings instance,
        /// and checks the version. It then adds the settings object to the already built container,
        /// applies logging, prepares language profiles and hotkeys, and finally attaches the hotkey
        /// hook.
        /// </summary>
        private void Initialize(IIxrarelProductConfig config)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            var settings = SettingsAdapterFactory.New<IUserSettings>(
                new FileSettingsStore(SettingsHelper.GetAppDataPath(config.SettingsPath, config.UserSettingsFileName), version),
                new DefaultUserSettings());

            // Runs before the settings are registered and before InitSettings, so any migration it
            // applies is already present for every component that resolves the settings later.
            CheckVersion(settings, version);

            var containerBuilder = new Autofac.ContainerBuilder();
            containerBuilder.Register(c => settings).As<IUserSettings>().SingleInstance();
            // Update adds the registration to the existing container instead of building a new
            // one. Because it is SingleInstance over this lambda, every resolve of IUserSettings
            // returns this same object.
            containerBuilder.Update(AppComponentContainer);

            InitSettings(settings);

            SetLoggingLevelFromSettings(settings.LoggingOn);

            Log.Debug("Initialize. Resolving wordlist service.");
            AppComponentContainer.Resolve<IAppWordlistService>().SettingsPath = config.SettingsPath;

            // initialize the language profiles ...
            Log.Debug("Initialize. Resolving language profiles configurator.");
            // The configurator receives the stored profiles and its result replaces them in
            // settings.
            settings.LanguageProfiles = AppComponentContainer.Resolve<LanguageProfilesConfigurator>().InitializeLanguageProfiles(settings.LanguageProfiles);

            if (settings.LanguageProfiles.Count == 0)
            {
                SplashScreenHelper.Instance.CloseSplashScreenWindow();
                MessageDialogWithCheckbox.Show(Ixrarel.Textpilot.Properties.Resources.MsgBoxNoLanguageProfilesFound, AppComponentContainer.Resolve<IIxrarelProductConfig>());
                // Exit ends the process here with code 1, so nothing after this point runs when no
                // profile exists.
                Environment.Exit(1);
            }

            UpdateLayout(BaseApplication.Settings);

            BaseApplication.MouseHook.OnHotKeysActivate += OnHotKeysActivate;
        }

 
        /// <summary>
        /// Makes the stored operation hotkeys agree with HotKeyOrders. When none are stored,
        /// defaults are generated; the flag passed is true only when the map contains
        /// HotKeyUC_SaveToMp3, which happens when IsPluss is false. The group is then read back
        /// through UserSettings, so this requires an Operation group to exist there.
        /// </summary>
        void UpdateLayout(IUserSettings settings)
        {
            ItemsChangeObservableCollection<HotKeySet> hotkeys;
            if (settings.HotKeysSettings.OperationHKeys == null)
            {
                settings.HotKeysSettings.OperationHKeys = AppHotkeysMethodsHolder.GetDefaultHotkeys(HotKeyOrders, HotKeyOrders.ContainsKey("HotKeyUC_SaveToMp3"));
                hotkeys = UserSettings.HotKeysSettings.OperationHKeys.FirstOrDefault(i => i.Name == HotKeyGroupType.Operation).HotkeyItems;
            }
            else
            {
                hotkeys = UserSettings.HotKeysSettings.OperationHKeys.FirstOrDefault(i => i.Name == HotKeyGroupType.Operation).HotkeyItems;
                // ToArray takes a snapshot, so items can be removed from hotkeys inside the loop
                // without changing the sequence being enumerated.
                var listHotkeys = hotkeys.Where(i => !HotKeyOrders.ContainsKey(i.Name)).ToArray();
                var isPluse = (AppComponentContainer.Resolve<ILicensingHelper>() as ProductVariantsHelper).IsPluss;

                // Only names missing from the map are handled here. Example: with IsPluss true, a
                // stored HotKeyUC_SaveToMp3 is renamed HotKeyUC_OpenEditor. With it false,
                // HotKeyUC_OpenEditor becomes HotKeyUC_SaveToMp3. Any other unknown name is
                // removed, and names already in the map are kept as they are.
                foreach (var item in listHotkeys)
                {
                    if (item.Name == "HotKeyUC_SaveToMp3" && isPluse)
                    {
                        item.Name = "HotKeyUC_OpenEditor";
                    }
                    else if (item.Name == "HotKeyUC_OpenEditor" && !isPluse)
                    {
                        item.Name = "HotKeyUC_SaveToMp3";
                    }
                    else
                    {
                        hotkeys.Remove(item);
                    }
                }
            }

            // Refreshes the profile's dictionaries first, so the check below sees the current
            // list. First throws unless an item named HotKeyUC_Dictionary is present.
            AppComponentContainer.Resolve<IAppDictionariesService>().OnProfileDictionariesChanged();

            if (!AppComponentContainer.Resolve<IAppDictionariesService>().AvailableDictionaries.Any())
            {
                hotkeys.First(i => i.Name == "HotKeyUC_Dictionary").Enabled = false;
            }
        }

        /// <summary>
        /// Only these two correction-and-prediction properties rebuild the suggestions window;
        /// other property names are ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "PredictionFollowCaret" || e.PropertyName == "Font")
            {
                UpdateViewMode();
            }
        }

        /// <summary>
        /// Reads the settings file anew, independent of any settings already loaded. It returns
        /// true only when at least one language profile is stored; a null list gives false.
        /// </summary>
        protected override bool AreSettingsInitialized(IIxrarelProductConfig config)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            var settingsStore = new FileSettingsStore(SettingsHelper.GetAppDataPath(config.SettingsPath, config.UserSettingsFileName), version);
            var settings = SettingsAdapterFactory.New<IUserSettings>(
                settingsStore,
                new DefaultUserSettings());

            return settings.LanguageProfiles != null && settings.LanguageProfiles.Any();
        }

        /// <summary>
        /// Sets cultures first. The speller and dictionaries services are resolved inside the
        /// interpolated log strings, and those strings are built before Log.Debug is called, so
        /// both services are loaded even when debug logging is off. Word-list changes from the
        /// monitor are then forwarded to AddUserWord and RemoveUserWord.
        /// </summary>
        public void Initialize()
        {
            InitializeCultures();

            // Workaround to break the circular dependency in the registered resolvers for IClaimsManager and ILicenseManager
            AppComponentContainer.Resolve<IClaimsManager>();

            Log.Debug("Initialize. Resolving speller service.");
            Log.Debug($"Lazy loading active profile speller: { AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider.LanguageTag}");

            Log.Debug("Initialize. Resolving dictionaries service.");
            Log.Debug($"Lazy loading active profile dictionaries. Count: {AppComponentContainer.Resolve<IAppDictionariesService>().AvailableDictionaries.Count()}");

            Log.Debug("Initialize. Integrating csapi.");
            new MsspIntegrationHelper().IntegrateCsapiWithOffice();
            new OpenOfficeIntegrationHelper().IntegrateWithOpenOffice();

            Log.Debug("Initialize. Resolving word dictionary monitor.");
            AppComponentContainer.Resolve<IOfficeDictionaryMonitor>().AddWordEvent += AddUserWord;
            AppComponentContainer.Resolve<IOfficeDictionaryMonitor>().RemoveWordEvent += RemoveUserWord;

            Log.Debug("Initialize. Starting event processor.");
        }

        /// <summary>
        /// Returns false whatever the arguments.
        /// </summary>
        protected override bool OnPredictThisWordOnly(CorrectionsEventArgs e, char lastChar)
        {
            return false;
        }

        /// <summary>
        /// An exception whose Source equals the component name tested here is shown with its
        /// message only, without logging. Every other exception is logged as an error and shown:
        /// out-of-memory gets a fixed text, anything else its full text. In every path Handled is
        /// set, so the dispatcher keeps running.
        /// </summary>
        private void HandleAppDispatcherException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception.Source == "TXTextControl")
            {
                MessageDialogWithCheckbox.Show(e.Exception.Message, AppComponentContainer.Resolve<IIxrarelProductConfig>(), MessageBoxButton.OK, MessageBoxImage.Hand);

                e.Handled = true;

                return;

            }

            Log.Error("Unhandled dispatcher exception: " + e.Exception);

            if (e.Exception is OutOfMemoryException)
            {
                MessageDialogWithCheckbox.Show(
                    "Dispatcher exception: Out of memory. Please close some applications and restart Textpilot.",
                    AppComponentContainer.Resolve<IIxrarelProductConfig>(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                MessageDialogWithCheckbox.Show(
                    "Textpilot dispatcher exception: " + e.Exception,
                    AppComponentContainer.Resolve<IIxrarelProductConfig>(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns a point below the button box, in toolbar coordinates. The box's width, truncated
        /// to int, is used as the vertical offset; a width of 40.6 gives (0, 40) before
        /// translation. A missing main window, or content that is not a RoundToolbarControl, throws
        /// inside the try, and the method then returns (0, 0).
        /// </summary>
        protected override System.Windows.Point GetDictionaryPosition()
        {
            try
            {
                var borderPanel = (RoundToolbarControl)MainWindowWorkaround?.Content;
                return borderPanel.ButBox.TranslatePoint(new System.Windows.Point(0, (int)borderPanel.ButBox.ActualWidth), borderPanel);
            }
            catch (Exception ex) 
            {
                Log.Warn("Exception when positioning window", ex);
            }

            return new System.Windows.Point(); 
        }

        /// <summary>
        /// When the suggestions window is open, it is hidden and its selected item's text replaces
        /// the given word; a null selection keeps the argument.
        /// </summary>
        public override void OpenDictionary(string word)
        {
            if (_suggestionsForm.IsVisible)
            {
                _suggestionsForm.Hide();
                var selectedText = _suggestionsForm.SelectedItemText;
                if (selectedText != null) word = selectedText;
            }

            base.OpenDictionary(word);
        }

        public override IUserSettings UserSettings
        {
            get { return BaseApplication.Settings; }
        }

        protected override void InitializeCultures()
        {
            base.InitializeCultures();

            // Makes this app's resource lookups follow the culture the base setup left on the
            // current thread.
            Ixrarel.Textpilot.Properties.Resources.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }


        /// <summary>
        /// Ignored while a document check is running and for documents that are not supported. A
        /// click inside the suggestions window is ignored, so choosing a suggestion does not also
        /// count as a document click. Only the left button reaches the base handler, and
        /// synchronously on the UI thread.
        /// </summary>
        protected override void OnMouseUp(object sender, MouseEventArgs mouseEventArgs)
        {
            if (_suggestionsForm != null && _suggestionsForm.IsCheckDocumentMode) 
                return;

            var supportMode = (DocumentSupportMode)DocumentManager.GetLastHwndSupportMode(true);
            switch (supportMode)
            {
                case DocumentSupportMode.SupportedWithFullFeatureSet:
                case DocumentSupportMode.SupportedWithWordPredictionOnly:
                    if (IsMouseInSuggestionWindow(mouseEventArgs)) return;

                    if (mouseEventArgs.Button == MouseButtons.Left)
                    {
                        if (_suggestionsForm == null) return;
                        Application.Current.Dispatcher.Invoke(() => base.OnMouseUp(sender, mouseEventArgs));
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on the UI thread. While the window is visible, the current and last device
        /// rectangles are tested; when it is hidden, both results are false. For the process name
        /// checked below, the window-coordinate rectangle replaces the last device rectangle.
        /// ActiveDocumentHandler must be non-null here.
        /// </summary>
        protected override bool IsMouseInSuggestionWindow(MouseEventArgs mouseEventArgs)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                bool contains = false;
                bool hiddenDeviceContains = false;
                if (_suggestionsForm.IsVisible)
                {
                    hiddenDeviceContains = _suggestionsForm.LastActualDeviceWindowRect.Contains(mouseEventArgs.Location);
                    contains = _suggestionsForm.ActualDeviceWindowRect.Contains(mouseEventArgs.Location);
                }

                Log.Debug($"hiddenDeviceContains = {hiddenDeviceContains} height {_suggestionsForm.LastActualDeviceWindowRect.Height}");

                if (!DocumentManager.ActiveDocumentHandler.ProcessName.Equals("soffice.bin"))
                {
                    return contains || hiddenDeviceContains;
                }
                else
                {
                    bool containsSugg = false;
                    if (_suggestionsForm.IsVisible)
                    {
                        containsSugg = _suggestionsForm.ActualWindowRect.Contains(mouseEventArgs.Location);
                    }

                    return contains || containsSugg;
                }
            });
        }

        /// <summary>
        /// Asks the main view model to refresh the two prediction toggle properties on the UI
        /// thread, so the toolbar button shows the current prediction state.
        /// </summary>
        public override void UpdateLayout()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                MainWindowWorkaround.MainViewModel.Update(nameof(MainViewModel.PredictionToggleButtonChecked));
                MainWindowWorkaround.MainViewModel.Update(nameof(MainViewModel.PredictionToggleButtonEnabled));
            });
        }

        /// <summary>
        /// For a TXTextControlDocument handler, an exact match of the four window strings (null,
        /// empty, the fixed third value, empty) selects the active document without asking the base
        /// class. Otherwise the base decides. text must hold at least four entries for that
        /// handler.
        /// </summary>
        protected override bool IsUseActiveDocument(string[] text, IntPtr hwnd)
        {
            if (DocumentManager.ActiveDocumentHandler != null && DocumentManager.ActiveDocumentHandler is TXTextControlDocument)
            {
                if (text[0] == null &&
                        text[1] == @"" &&
                        text[2] == @"Textpilot*" &&
                        text[3] == "")
                {
                    return true;
                }
            }
            return base.IsUseActiveDocument(text, hwnd);
        }

        public override void AccessibleCaretEvent(object sender, AccessibleEventArgs e)
        {
            if (BaseApplication.Settings == null) return;

            // The event is set before the prediction checks, so waiters are released even when
            // prediction is off or a check is running.
            OnChangedCaretPositionEvent.Set();

            if (BaseApplication.Settings.CorrectionAndPredictionSettings.PredictionEnabled)
            {
                if (_suggestionsForm?.IsCheckDocumentMode ?? false)
                    return;

                var position = DocumentManager.CaretPosition;

                // Sometimes when we change speaking line, we lose the caret and get zero coordinates back. If so, we ignore the update
                if (position.X == 0 || position.Y == 0)
                {
                    return;
                }


                // Moves the window only when it follows the caret and its mode is
                // VisibleUnderCaret. It passes the caret's X as left, plus its top and bottom.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                    {

                        return;
                    }

                    if (AppComponentContainer.Resolve<SuggestionsViewModel>().CurrentVisibilityMode == VisibilityMode.VisibleUnderCaret)
                    {
                        ((App)Application.Current).UpdateSuggestionsWindowPosition(position.X, position.Top, position.Bottom);
                    }
                });
            }
        }

        /// <summary>
        /// CallerMemberName fills methodName with the caller's name, which is logged and used to
        /// keep the window open when ActivationButtonChecked calls during a document check.
        /// PrepareSuggestions runs even when the window does not exist; hiding happens only if the
        /// window is visible, and on the UI thread.
        /// </summary>
        public override void HideSuggestionForm([CallerMemberName] string methodName = null)
        {
            Log.Debug("HideSuggestionForm: " + methodName);
            if (methodName=="ActivationButtonChecked" && AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                Log.Debug("Not Hide is spellcheck mode");
                return;
            }

            AppComponentContainer.Resolve<SuggestionsViewModel>().PrepareSuggestions();

            if (_suggestionsForm == null) return;

            if (_suggestionsForm.Visibility == Visibility.Visible)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Log.DebugFormat("--->{0}.HideSuggestionForm , _suggestionsForm.Visibility = {1}", methodName, _suggestionsForm.Visibility);
                    _suggestionsForm.Hide();
                });
            }
        }

        /// <summary>
        /// Print Screen and the Windows keys leave everything untouched, including the caret event.
        /// For unsupported modes the key is handled only if the last active process still exists
        /// and has the process name checked here. A zero id, or a lookup that throws because the
        /// process is gone, returns.
        /// </summary>
        protected override void OnKeyDown(object o, KeyEventArgs e)
        {
            // if just print screen is pressed we behave as usual
            if (e.KeyCode == Keys.Snapshot || e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin) 
                return;

            OnChangedCaretPositionEvent.Reset();
            Log.Debug(string.Format("OnKeyDown {0}", e.KeyCode));


            DocumentSupportMode supportMode = (DocumentSupportMode)DocumentManager.GetLastHwndSupportMode(true);
            switch (supportMode)
            {
                case DocumentSupportMode.SupportedWithFullFeatureSet:
                case DocumentSupportMode.SupportedWithWordPredictionOnly:
                    break;
                default:
                    Log.Debug(string.Format("supportMode :{0} DocumentManager {1} last {2}--> exit", supportMode, DocumentManager.DocumentType, LastActiveProcessId));

                    if (LastActiveProcessId == 0)
                        return;
                    try
                    {
                        var process = Process.GetProcessById(LastActiveProcessId);
                        if (process?.ProcessName == "soffice.bin")
                        {
                            break;
                        }
                        return;
                    }
                    catch
                    {
                        return;
                    }
            }

            // Escape during a visible document check skips to the next word, and the check
            // continues.
            if (_suggestionsForm != null && _suggestionsForm.IsCheckDocumentMode && _suggestionsForm.IsVisible && e.KeyCode == Keys.Escape)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    string iso = null, langNoSpellchecker = string.Empty;
                    char delimiter = default(char);

                    WordInfo nextWordInfo = DocumentManager.GetNextWord(ref iso, ref langNoSpellchecker, ref delimiter, false);
                    AppComponentContainer.Resolve<ISpellCheckService>().SpellCheckNextWord(nextWordInfo, langNoSpellchecker, null, iso, true);
                });
                return;
            }

            // During a check in a Word-type document that follows the caret, keys other than
            // Escape are passed on unhandled and the check goes on. In any other check, a key ends
            // the check as interrupted.
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Word && UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret && e.KeyCode != Keys.Escape)
                {
                    e.Handled = false;
                    return;
                }
                switch (supportMode)
                {
                    case DocumentSupportMode.SupportedWithWordPredictionOnly:
                    case DocumentSupportMode.SupportedWithFullFeatureSet:
                        Log.Debug(string.Format("SpellCheckDocumentFinished due to key {0}  pressed ", e.KeyValue));
                        SpellCheckDocumentFinished(true, false);
                        break;
                }
                return;
            }
            // The as-cast yields null when the hook delivers a plain KeyEventArgs, so
            // ProcessKeydown must accept that.
            ProcessKeydown(e as KeyEventArgsExt);
        }

        /// <summary>
        /// Suggestions come from one of three sources. Extended arguments carry their own
        /// suggestions and compound word. Empty text yields none without asking the speller.
        /// Otherwise the speller supplies suggestions with replacements. The view model is updated
        /// on the UI thread, with a null previous text for non-extended arguments.
        /// </summary>
        public override void UpdateCorrection(object sender, WordInfoEventArgs e)
        {
            var wordinfoExtended = e as WordinfoEventArgsEx;
            string compoundWord = null;
            IEnumerable<Suggestion> suggestions;
            if (wordinfoExtended != null)
            {
                suggestions = wordinfoExtended.Suggestions;
                compoundWord = wordinfoExtended.CompoundWord;
            }
            else
            if (String.IsNullOrEmpty(e.WordInfo.Text))
            {
                suggestions = Enumerable.Empty<Suggestion>();
            }
            else
            {
                suggestions = AppComponentContainer.Resolve<IAppSpellerService>().GetSuggestionsWithReplacements(e.WordInfo.Text);
            }

            Log.DebugFormat(
                "--->Show correction form for: {0} with {1} suggestions", e.WordInfo,
                suggestions.Count());

            Application.Current.Dispatcher.Invoke(() =>
            {
                AppComponentContainer.Resolve<SuggestionsViewModel>().UpdateCorrection(compoundWord, suggestions, e.WordInfo, wordinfoExtended?.PreviousText);
            });
        }

        /// <summary>
        /// Prefixes the message with the caller's name; a call from Foo with "x" logs "---&gt;Foo.
        /// x ".
        /// </summary>
        public static void DebugLogWrapper(string message, [CallerMemberName] string methodName = null)
        {
            Log.DebugFormat("--->{0}. {1} ", methodName, message);
        }

        private static void OnMouseClicked(object sender, MouseEventExtArgs eventExtArgs)
        {
        }

        /// <summary>
        /// Looked up on every access. It returns the first open MainWindow, or null when there is
        /// none.
        /// </summary>
        public static MainWindow MainWindowWorkaround =>
            Application.Current.Windows.OfType<MainWindow>().FirstOrDefault();

        public override void UpdateSuggestionsWindowPosition(int left, int top, int bottom)
        {
            _suggestionsForm.UpdateSuggestionsWindowPosition(left, top, bottom);
        }

        /// <summary>
        /// Throws if there is no main window or its DataContext is not a MainViewModel.
        /// </summary>
        public override int ToolbarHeight => ((MainViewModel)MainWindowWorkaround.DataContext).ToolbarBaseSize;

        /// <summary>
        /// Clearing LastActiveProcessId first makes OnKeyDown return early for unsupported
        /// documents until a process id is recorded again. The window is hidden and document spell
        /// checking re-enabled through Invoker, with the suggestions window as target. The focus
        /// flag is cleared last.
        /// </summary>
        public override void SpellCheckDocumentFinished(bool isInterrupted, bool hideMessage = false)
        {
            LastActiveProcessId = 0;
            base.SpellCheckDocumentFinished(isInterrupted, hideMessage);

            Invoker.InvokeWithCheckAccess(_suggestionsForm, () =>
           {
               _suggestionsForm.Hide();
               DocumentManager.EnableDocumentSpellcheck(true);
           });

            DocumentManager.IsOwnProcWindowInFocus = false;
        }

        /// <summary>
        /// Stops once the base update has finished if the settings store is already disposed. A
        /// window that does not follow the caret is bound to the saved window state. The suggestion
        /// refresh runs about 100 ms later, in a continuation on the UI thread, so this method
        /// returns before the list is cleared, the visibility mode re-read and the window hidden.
        /// </summary>
        public override void UpdateSettings()
        {
            base.UpdateSettings();
            if (UserSettings.SettingsStore.IsDisposed) return;

            if (!UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                WindowPositionBindingHelper.BindWindowState(_suggestionsForm, UserSettings.CorrectionAndPredictionSettings.MainWindowState);

            System.Threading.Tasks.Task.Factory.StartNew(() => System.Threading.Thread.Sleep(100)).ContinueWith(a =>
             {
                 Application.Current.Dispatcher.Invoke(() =>
                 {
                     AppComponentContainer.Resolve<SuggestionsViewModel>().UpdateSuggestions(new List<Suggestion>());
                     AppComponentContainer.Resolve<SuggestionsViewModel>().Update(nameof(SuggestionsViewModel.CurrentVisibilityMode));

                     _suggestionsForm.UpdateLayout();
                     _suggestionsForm.Hide();
                 });
             });
        }

        /// <summary>
        /// Ignores mode and always sets the Textpilot view mode.
        /// </summary>
        protected override void SetupViewMode(AppViewMode mode)
        {
            Settings.CurrentViewMode = AppViewMode.Textpilot;
        }

        /// <summary>
        /// Paired with StopWcfServices, which Close calls.
        /// </summary>
        private void StartWcfServices()
        {
            base.StartWcfervices();
        }
    }
}
