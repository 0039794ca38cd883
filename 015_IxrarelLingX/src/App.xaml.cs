/*
 * Runs the application: it builds the service container, routes global mouse, keyboard and caret
 * events to the suggestions and main windows, and keeps hotkeys, version data and the settings
 * dialog up to date. Setup runs in two stages: InitializeNonStatic calls LoadSettings, which
 * builds the container with base services, the licensing helper and the user settings, and then a
 * second builder adds speller, word list, voice and dictionary services and view models to that
 * same container. Initialize then resolves the main services and loads spell providers on a
 * background task. Hook callbacks can arrive off the UI thread, so they switch to the dispatcher
 * before they touch the main window found by MainWindowWorkaround. State shared across calls
 * includes AppComponentContainer, the static queue processor, and StartupMode, which
 * ProcessCommandLineArgs sets and ActiveLanguageProfileChanged reads.
 */
using Autofac;
using Ixrarel.Authorization.Client;
using Ixrarel.WindowsAPI;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.Dictionary.UI;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Helpers.SpellCheckMonitor;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Ixrarel.Windows.Common.UI.Settings;
using Ixrarel.Windows.Common.Voices;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Ixrarel.Windows.Logger;
using Ixrarel.LingX.BrowsersSupport;
using Ixrarel.LingX.Dictionaries;
using Ixrarel.LingX.Licensing;
using Ixrarel.LingX.Settings;
using Ixrarel.LingX.ViewModels;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Ixrarel.LingX
{
    public partial class App : BaseApplication, IApplicationRoutine
    {
        public const string UserSettingsFileName = "UserSettings.conf";
        /// <summary>
        /// Filled on the first read of HotKeyOrders and reused after that, so every caller sees the
        /// same dictionary instance.
        /// </summary>
        private Dictionary<string, int> _hotKeyOrder;

        /// <summary>
        /// Searches the open windows for the first one of type MainWindow instead of using
        /// Application.MainWindow. It returns null when there is no current application or no such
        /// window is open. Most members below dereference it directly, so they expect the window to
        /// exist.
        /// </summary>
        public static Ixrarel.LingX.MainWindow MainWindowWorkaround
        {
            get
            {
                var app = (Application)Application.Current;
                return app?.Windows.OfType<Ixrarel.LingX.MainWindow>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Read by the keyboard handler: while the main window is minimized, keys from windows that
        /// are neither full support nor read-only can still pass the first support-mode switch.
        /// </summary>
        public static WindowState StateOfMainWindow { get; set; }

        /// <summary>
        /// The queue of hook events; disabled while the settings dialog is open.
        /// </summary>
        private static ConcurrentQueueProcessor Process
        {
            // Wraps the base class's queueProcessor field, so this property and the base class
            // share one processor. InitializeNonStatic replaces it, and ShowSettings switches its
            // Enabled flag.
            get { return queueProcessor; }
            set { queueProcessor = value; }
        }

        public static string _settingsPath = "Lingdys\\Settings";
        private static readonly ILogger _logger = Logger.Current.Get(typeof(App));
        private static readonly string _separators = ",;:";
        private string _productName = "LingX";
        /// <summary>
        /// Raised by OnMouseUp for every click made outside check-document mode, before the
        /// support-mode filtering decides whether the base handler also runs.
        /// </summary>
        public virtual event EventHandler<System.Windows.Forms.MouseEventArgs> MouseUp;

        public override Ixrarel.Windows.Common.Settings.IUserSettings UserSettings
        {
            // Resolved from the container on each read. It stays null until LoadSettings has
            // assigned AppComponentContainer, which is why AccessibleCaretEvent tests it for null.
            get { return AppComponentContainer?.Resolve<Ixrarel.Windows.Common.Settings.IUserSettings>(); }
        }

        public override void SpellCheckDocumentFinished(bool isInterrupted, bool hideMessage = false)
        {
            // Cleared before the base call, so it is reset even when the base call or the view
            // refresh below throws.
            LastActiveProcessId = 0;
            try
            {
                base.SpellCheckDocumentFinished(isInterrupted, hideMessage);
                // Property-change notifications must be raised on the UI thread. Any exception
                // from the base call or from this refresh is caught and dropped, so callers such
                // as the keyboard handler carry on.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ((MainViewModel)MainWindowWorkaround.DataContext).Update("IsGramarCheckMode");
                    ((MainViewModel)MainWindowWorkaround.DataContext).Update("IsQuitSpellcheckDocumentAvailable");
                });
            }
            catch (Exception)
            {
            }
        }

        public override void UpdateSuggestionsWindowPosition(int left, int top, int bottom)
        {
            MainWindowWorkaround.UpdateSuggestionsWindowPosition(left, top, bottom);
        }
        /// <summary>
        /// Taken from the main view model, so the main window must be open when this is read.
        /// </summary>
        public override int ToolbarHeight { get { return ((MainViewModel)MainWindowWorkaround.DataContext).ToolbarBaseSize; } }

        event EventHandler<DocumentChangedEventArgs> IApplicationRoutine.DocumentChanged
        {
            // These explicit interface events pass through to the class's own events. A subscriber
            // that holds only IApplicationRoutine therefore attaches to the same invocation list
            // as direct subscribers.
            add { DocumentChanged += value; }
            remove { DocumentChanged -= value; }
        }

        event EventHandler<ReadingEventArgs> IApplicationRoutine.SpeakChanged
        {
            add { SpeakChanged += value; }
            remove { SpeakChanged -= value; }
        }

        /// <summary>
        /// LingX specific service init code block
        /// </summary>
        protected override void InitializeNonStatic(bool startupWizardUseDebugLicensingLogic, IIxrarelProductConfig config, IUserSettings settings, object claimsManager)
        {
            // Creates AppComponentContainer. Everything below updates that container, so this call
            // must come first.
            LoadSettings(startupWizardUseDebugLicensingLogic, config, settings, claimsManager);

            var builder = new ContainerBuilder();

            builder.RegisterInstance(gAnalyticsHelper)
                .As<GoogleAnalyticsHelper>().SingleInstance();
            builder.RegisterInstance(ixrarelAnalyticsHelper)
               .As<IxrarelAnalyticsHelper>().SingleInstance();
            // The app object itself is registered under two interfaces, so services that depend on
            // IApplicationRoutine or IAppLanguageProfileService get this instance.
            builder.RegisterInstance(this).As<IApplicationRoutine>().SingleInstance();
            builder.RegisterInstance(this).As<IAppLanguageProfileService>().SingleInstance();
            builder.RegisterType<Ixrarel.Windows.Common.Spellcheck.AppSpellerService>().As<IAppSpellerService>()
                .SingleInstance();
            builder.RegisterType<Ixrarel.Windows.Common.Wordlists.WordListService>().As<IAppWordlistService>()
               .SingleInstance();
            builder.RegisterType<CommonReplacementsHelper>().As<ICommonReplacementsHelper>().SingleInstance();
            // Registered under both the interface and the concrete type with SingleInstance, so
            // both requests return the same VoiceService object.
            builder.RegisterType<Ixrarel.Windows.Common.Voices.VoiceService>().As<IAppVoiceService>().As<Ixrarel.Windows.Common.Voices.VoiceService>().SingleInstance();
            builder.RegisterType<OfficeDictionaryMonitor>().As<IOfficeDictionaryMonitor>().SingleInstance();
            builder.RegisterType<LanguageProfilesConfigurator>().SingleInstance();
            builder.RegisterType<MessageBroadcaster>().As<IMessageBroadcaster>().SingleInstance();

            builder.RegisterType<LanguageProfileViewModel>()
                .SingleInstance();
            builder.RegisterType<WordlistEditorPartialRulesViewModel>()
               .SingleInstance();
            builder.RegisterType<ToolsViewModel>().As<ToolsViewModel>()
               .SingleInstance();
            builder.RegisterType<AppearanceViewModel>()
               .SingleInstance();
            builder.RegisterType<HotkeyViewModel>()
               .SingleInstance();
            builder.RegisterType<LicenseViewModel>()
               .SingleInstance();
            // A request for the base WritingViewModel returns the LingXWritingViewModel singleton.
            builder.RegisterType<LingXWritingViewModel>().As<WritingViewModel>()
               .SingleInstance();
            builder.RegisterType<DictionariesService>()
            .As<IAppDictionariesService>()
            .As<DictionariesService>()
            .SingleInstance();

            //register sub traces of startupsettings in autofac.
            builder.Register<IHotKeysSettings>(c => UserSettings.HotKeysSettings)
                .As<IHotKeysSettings>().SingleInstance();
            // Each delegate runs on the first resolve and reads the sub-settings from UserSettings
            // at that time. SingleInstance then caches that object, so if UserSettings later
            // replaces its sub-settings, these registrations do not see the new ones.
            builder.Register<ISpeechsettings>(c => UserSettings.SpeechSettings)
               .As<ISpeechsettings>().SingleInstance();
            builder.Register<ICorrectionAndPredictionSettings>(c => UserSettings.CorrectionAndPredictionSettings)
               .As<ICorrectionAndPredictionSettings>().SingleInstance();
           
            builder.RegisterType<AppJsonService>().As<IAppJsonService>()
                .SingleInstance();

            // Adds these registrations to the container built in LoadSettings instead of building
            // a second container, so services from both stages can depend on each other.
            builder.Update(AppComponentContainer);

            // This resolve must come after Update, because the prediction settings registration is
            // added by this builder.
            AppComponentContainer.Resolve<ICorrectionAndPredictionSettings>().PropertyChanged += UserSettingsPropertyChanged;
            UpdateClickPunctationsProperty(config);
            StartWcfervices();

            // Created last, after the services are registered.
            Process = new ConcurrentQueueProcessor();
        }

        void UserSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes raised from a background thread are ignored, because UpdateViewMode touches
            // the main window and needs the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                return;
            }

            // Only these three property names change the view. Every other prediction setting
            // change is ignored here.
            if (e.PropertyName == "PredictionFollowCaret" || e.PropertyName == "PredictionEnabled" || e.PropertyName == "Font")
            {
                UpdateViewMode();
            }
        }

        protected override bool IsUseActiveDocument(string[] text, IntPtr hwnd)
        {
            // Reads indexes 0 to 3, so the array must hold at least four entries. The text-control
            // document is used only when all four match these exact values. Any other input falls
            // through to the base decision.
            if (DocumentManager.ActiveDocumentHandler is TXTextControlDocument && text[0] == null && text[1] == "" && text[2] == "Textpilot*" && text[3] == "")
            {
                return true;
            }
            return base.IsUseActiveDocument(text, hwnd);
        }

        protected override bool IsMouseInSuggestionWindow(MouseEventArgs mouseEventArgs)
        {
            // Runs on the UI thread and blocks the hook thread until it finishes. With no main
            // window it returns true, so the click counts as inside the suggestion window.
            return Current.Dispatcher.Invoke(() => MainWindowWorkaround?.IsMouseInSuggestionWindow(mouseEventArgs) ?? true);
        }

        protected override void OnMouseUp(object sender, MouseEventArgs mouseEventArgs)
        {
            // During a document check, mouse-up events are swallowed completely, and even the
            // public MouseUp event is not raised.
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                return;
            }
            MouseUp?.Invoke(this, mouseEventArgs);

            // Only full-support and read-only windows can reach the base handler. In every other
            // support mode the method ends after raising MouseUp.
            var sm = DocumentManager.GetLastHwndSupportMode(true);
            switch (sm)
            {
                case DocumentSupportMode.FullSupport:
                case DocumentSupportMode.ReadOnly:
                    {
                        // Clicks on the main window itself, and clicks outside the active
                        // document window, are not passed to the base handler.
                        if (!IsInsideActiveWindow(mouseEventArgs.Location) || IsMainWindowContainAbsPoint(mouseEventArgs))
                            break;
                        // Right and middle clicks are ignored even inside a supported document.
                        if (mouseEventArgs.Button == MouseButtons.Left)
                        {
                            base.OnMouseUp(sender, mouseEventArgs);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Tests the click against the main window's logical bounds and also against a copy
        /// converted by TransformToDevice. The click counts as a hit if either rectangle contains
        /// it, so it works whether the cursor coordinates come in device pixels or not.
        /// </summary>
        private bool IsMainWindowContainAbsPoint(MouseEventArgs mouseEventArgs)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                // Uses Application.MainWindow here, not MainWindowWorkaround. With no main window
                // nothing can contain the point, so it returns false.
                if (MainWindow == null)
                {
                    return false;
                }
                // The window's double coordinates are truncated to whole pixels.
                var rect = new System.Drawing.Rectangle((int)MainWindow.Left, (int)MainWindow.Top,
                    (int)MainWindow.ActualWidth,
                    (int)MainWindow.ActualHeight);

                //Windows 8.1 high DPI fix for cursor coordinates.
                var rect2 = rect;
                PointToWpfCoordinateConverter.TransformToDevice(ref rect2);

                return rect.Contains(mouseEventArgs.Location) || rect2.Contains(mouseEventArgs.Location);
            });
        }

        public override Dictionary<string, int> HotKeyOrders
        {
            get
            {
                // These names decide the order of the default hotkeys. InitHotkeys also uses them
                // as the allowed set for saved speech hotkeys.
                return _hotKeyOrder ?? (_hotKeyOrder = new Dictionary<string, int>
                {
                    {"HotKeyUC_PlayStop", 1},
                    {"HotKeyUC_SpeedDown", 2},
                    {"HotKeyUC_SpeedUp", 3},
                    {"HotKeyUC_PredictionOnOff", 4},
                    {"HotKeyUC_SpellCheckDoc", 5},
                    {"HotKeyUC_Dictionary", 6},
                    {"HotKeyUC_ChangeProfile", 7},
                    {"HotKeyUC_OpenEditor", 8},
                    {"HotKeyUC_Settings", 9},
                    {"HotKeyUC_Help", 10},
                    {"HotKeyUC_Exit", 11}
                });
            }
        }

        protected override void CreateDefaultSettings(IIxrarelProductConfig config)
        {
            // Passes this app's DefaultUserSettings to the base overload instead of the base
            // defaults.
            base.CreateDefaultSettings(config, new DefaultUserSettings());
        }

        protected override void InitHotkeys(IUserSettings settings)
        {
            // Expects a speech group to exist in OperationHKeys. Without one, FirstOrDefault
            // returns null and reading HotkeyItems throws.
            ItemsChangeObservableCollection<HotKeySet> group;
            if (settings.HotKeysSettings.OperationHKeys == null)
            {
                // With no saved hotkeys, the defaults are built from HotKeyOrders, so no clean-up
                // is needed on this branch.
                settings.HotKeysSettings.OperationHKeys = AppHotkeysMethodsHolder.GetDefaultHotkeys(HotKeyOrders, false);

                group =
                    settings.HotKeysSettings.OperationHKeys.FirstOrDefault(a => a.Name == HotKeyGroupType.Speach).HotkeyItems;
            }
            else
            {
                group =
                    settings.HotKeysSettings.OperationHKeys.FirstOrDefault(a => a.Name == HotKeyGroupType.Speach).HotkeyItems;

                // ToArray takes a snapshot of the unknown entries first, because the collection
                // cannot be changed while it is being enumerated. Only names listed in
                // HotKeyOrders, and the MP3 name that shares the editor slot, survive.
                foreach (var item in group.Where(i => !HotKeyOrders.ContainsKey(i.Name) && i.Name != "HotKeyUC_SaveToMp3").ToArray())
                {
                    group.Remove(item);
                }
            }

            // One entry serves as both the editor key and the MP3 key, and it is found by either
            // name. For example, an entry saved as HotKeyUC_SaveToMp3 becomes HotKeyUC_OpenEditor
            // on a start where the licensing helper enables the editor. The entry must exist, or
            // the assignment below throws.
            var layoutButtonKey =
                group.FirstOrDefault(
                        a => a.Name == "HotKeyUC_OpenEditor" || a.Name == "HotKeyUC_SaveToMp3");

            layoutButtonKey.Name = AppComponentContainer.Resolve<ILicensingHelper>().IsEditorEnabled
                ? "HotKeyUC_OpenEditor"
                : "HotKeyUC_SaveToMp3";


            var dictionaryService = AppComponentContainer.Resolve<IAppDictionariesService>();
            // Reloads the dictionaries for the current profile before AvailableDictionaries is
            // checked below.
            dictionaryService.OnProfileDictionariesChanged();
            // The lookup runs only while the settings store is still open.
            if (!UserSettings.SettingsStore.IsDisposed)
            {
                dictionaryService.ActiveDictionariesFindArticlesNames("te", 6);
            }

            // If the dictionary list is null, the dictionary hotkey keeps whatever state it had.
            if (dictionaryService.AvailableDictionaries != null)
            {
                // First throws if the speech group has no dictionary entry. This code only
                // disables the key; it never enables it again.
                var dictionaryOpenKey = group.First(a => a.Name == "HotKeyUC_Dictionary");
                if (dictionaryOpenKey.Enabled && 
                    !dictionaryService.AvailableDictionaries.Any())
                {
                    dictionaryOpenKey.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Decides whether to run UpdateSettingsOnVersionChanged and records the running version.
        /// For example, stored "4.3.59" and running 4.3.61 gives showIntroduction true, and 4.3.61
        /// is above 4.3.60, so the settings are updated. If the stored value equals the running
        /// version, showIntroduction is false and nothing is updated.
        /// </summary>
        protected override void CheckVersion(IUserSettings settings, Version version)
        {
            var showIntroduction = false;
            try
            {
                // The Version constructor throws when the stored string is null or cannot be
                // parsed. Both cases go to the catch block and count as a first run.
                var prevVersion = new Version(settings.LastStartedAppVersion);
                showIntroduction = version > prevVersion;
            }
            catch (Exception)
            {
                // no previous version in settings                    
                showIntroduction = true;
                _logger.Warn(" cant get version for " + settings.LastStartedAppVersion);
            }

            // Both conditions must hold: the running version is above 4.3.60 and it is newer than
            // the stored one, or the stored one was unreadable.
            if (version > new Version(4, 3, 60) & showIntroduction)
            {
                UpdateSettingsOnVersionChanged(settings);
            }

            // Written every time, so the next start compares against this version whether or not
            // an update ran.
            settings.LastStartedAppVersion = version.ToString();
        }

        void LoadSettings(bool startupWizardUseDebugLicensingLogic, IIxrarelProductConfig config, IUserSettings settings, object claimsManager)
        {
            var builder = new ContainerBuilder();
            // The base registrations go into the same builder before the two registrations below
            // are added.
            CreateIxrarelContainter(startupWizardUseDebugLicensingLogic, config, builder, claimsManager);
            builder.RegisterType<ProductVariantsHelper>().As<ILicensingHelper>().As<ProductVariantsHelper>().SingleInstance();
            // The settings object passed in is registered through a delegate, so every resolve
            // returns that same instance.
            builder.Register<IUserSettings>(a => settings).As<IUserSettings>()
                .SingleInstance();
            // InitSettings runs before Build, while AppComponentContainer still holds its earlier
            // value.
            InitSettings(settings);
            AppComponentContainer = builder.Build();
            
            // Runs only once the container is assigned, because profile handling can resolve
            // services from it.
            base.ActiveLanguageProfileChanged(config);
        }

        protected override void SetupViewMode(AppViewMode mode)
        {
            // The requested mode is ignored, and the view mode is always set to ClassicMode.
            Settings.CurrentViewMode = AppViewMode.ClassicMode;  
        }


        protected override IUserSettings GetDefaultUserSettings()
        {
            return new DefaultUserSettings();
        }

        public override string RunOnceMutexName
        {
            get { return "LingXInstance"; }
        }

        public void Initialize()
        {
            // Cultures are set before the services are resolved, so anything they localize uses
            // the current thread culture.
            InitializeCultures();

            AppComponentContainer.Resolve<IClaimsManager>();

            _logger.Debug("Initialize. Resolving speller service.");
            // string.Format runs whatever the log level is, so reading ActiveSpellCheckProvider
            // here always loads the active profile's speller.
            _logger.Debug(string.Format("Lazy loading active profile speller: {0}", AppComponentContainer.Resolve<IAppSpellerService>().ActiveSpellCheckProvider.LanguageTag));

            _logger.Debug("Initialize. Resolving dictionaries service.");
            // Calling Count() on AvailableDictionaries forces the dictionaries to load, in the
            // same way.
            _logger.Debug(string.Format("Lazy loading active profile dictionaries. Count: {0}", AppComponentContainer.Resolve<IAppDictionariesService>().AvailableDictionaries.Count()));

            _logger.Debug("Initialize. Resolving word dictionary monitor.");
            // Both resolves return the same singleton monitor, so both handlers attach to one
            // object.
            AppComponentContainer.Resolve<IOfficeDictionaryMonitor>().AddWordEvent += AddUserWord;
            AppComponentContainer.Resolve<IOfficeDictionaryMonitor>().RemoveWordEvent += RemoveUserWord;

            // Loads a spell provider for each supported configuration in the background. The task
            // is not awaited, so Initialize goes on to the office integration straight away.
            Task.Run(() =>
            {
                foreach (var culture in AppComponentContainer.Resolve<IAppSpellerService>().SupportedConfigurations)
                {
                    AppComponentContainer.Resolve<IAppSpellerService>().GetSpellCheckProvider(new CultureInfo(culture.CultureId));
                }
            });

            _logger.Debug("Initialize. Integrating with MS and Open office.");
            new MsspIntegrationHelper().IntegrateCsapiWithOffice();
            new OpenOfficeIntegrationHelper().IntegrateWithOpenOffice();
        }

        protected override void InitializeCultures()
        {
            base.InitializeCultures();
            // Keeps this assembly's resource lookups in line with the culture the base class just
            // set on the thread.
            Ixrarel.LingX.Properties.Resources.Culture = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// method for LingX specific profiles configuration
        /// </summary>
        private void ActiveLanguageProfileChanged()
        {
            // Picks the profile whose main culture matches the startup mode. If no profile
            // matches, or the mode is some other value, the active profile stays as it was.
            LanguageProfile profile = null;
            switch (this.StartupMode)
            {
                case Ixrarel.Windows.Common.Settings.LingXStartupModes.LingDys:
                    profile = LanguageProfiles.FirstOrDefault(a => a.MainCulture.Equals(new CultureInfo("nb-NO")));
                    break;
                case Ixrarel.Windows.Common.Settings.LingXStartupModes.LingRight:
                    profile = LanguageProfiles.FirstOrDefault(a => a.MainCulture.Equals(new CultureInfo("en-GB")));
                    break;
            }

            if (profile != null)
            {
                ActiveLanguageProfile = profile;
            }
            
        }

        public override void UpdateViewMode()
        {
            // These two overrides forward to the main window without a null check.
            MainWindowWorkaround.UpdateView();
        }

        public override void UpdateToolbar()
        {
            MainWindowWorkaround.UpdateToolbar();
        }

        private Ixrarel.Windows.Common.Settings.LingXStartupModes StartupMode { get; set; }
        public void ProcessCommandLineArgs(string[] args)
        {
            // LingDys is the default when neither switch is present.
            StartupMode = Ixrarel.Windows.Common.Settings.LingXStartupModes.LingDys;

            if (args.Any(a => a.Equals("/lingdys", StringComparison.OrdinalIgnoreCase)))
            {
                StartupMode = Ixrarel.Windows.Common.Settings.LingXStartupModes.LingDys;
                return;
            }
            // /lingdys is checked first, so if both switches are given, LingDys wins. Matching is
            // exact but ignores case, so "/LINGRIGHT" selects LingRight, while "/lingright2" does
            // not.
            if (args.Any(a => a.Equals("/lingright", StringComparison.OrdinalIgnoreCase)))
            {
                StartupMode = Ixrarel.Windows.Common.Settings.LingXStartupModes.LingRight;
                return;
            }
        }
        

        public override void AccessibleCaretEvent(object sender, AccessibleEventArgs e)
        {
            if (Application.Current == null)
                return;

            // Caret events can arrive before LoadSettings has built the container. In that case
            // UserSettings is null and the event is dropped.
            if (UserSettings == null) //can be called while initializing process
                return;
            
            if (UserSettings.CorrectionAndPredictionSettings.PredictionEnabled)
            {
                var position = DocumentManager.CaretPosition;
                // A zero in either coordinate is treated as no usable caret position, so a caret
                // at x 0 and y 120 does not move the window.
                if (position.X == 0 || position.Y == 0)
                {
                    return;
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // PredictionFollowCaret is read on the UI thread inside the invoke, after
                    // PredictionEnabled was checked on the hook thread.
                    if (!UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret)
                    {
                        return;
                    }
                    if (AppComponentContainer.Resolve<SuggestionsViewModel>().CurrentVisibilityMode ==
                        VisibilityMode.FloatingWindow)
                    {
                        // The floating suggestion window moves only in floating mode. Other
                        // visibility modes ignore caret moves.
                        MainWindowWorkaround.UpdateSuggestionsWindowPosition(position.X, position.Top, position.Bottom);
                    }
                });
            }
        }

        public override void InitializeDocManager()
        {
            // The base set-up runs first, so the document manager is ready before the startup-mode
            // profile is applied.
            base.InitializeDocManager();
            ActiveLanguageProfileChanged();
        }

        protected override void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            SpellcheckKeyboardHandler(sender, e);
        }

        /// <summary>
        /// Print Screen and the Windows keys never reach any handling. In check-document mode, only
        /// Escape takes the first branch. Every other key falls to the support-mode filter and is
        /// then handled by the check-document block below. Outside check mode, surviving keys may
        /// hide the correction form and then reach base.ProcessKeydown.
        /// </summary>
        void SpellcheckKeyboardHandler(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Snapshot || e.KeyCode == System.Windows.Forms.Keys.LWin ||
                e.KeyCode == System.Windows.Forms.Keys.RWin)
            {                 
                return;
            }

            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode &&
                       e.KeyCode == System.Windows.Forms.Keys.Escape)
            {

                if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.MSWord &&
                    UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret &&
                    e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    //prevent handling used press escape to close prediction form
                    return;
                }
                // Escape is marked handled during a document check so the target window does not
                // also act on it. The Word follow-caret case returned above and leaves it
                // unhandled.
                e.Handled = true;
            }
            else
            {
                //Only deal with keys while active document is an editor, when Paused and the Suggestion window is in Check Doc mode
                DocumentSupportMode mode;
                // Full support and read-only windows continue. Other modes stop here unless the
                // main window is minimized, and even then ChangesNotTracking and NoSupport stop at
                // the next check. For example, a NoSupport window with the main window minimized
                // passes the switch and then returns.
                switch (mode = DocumentManager.GetLastHwndSupportMode(true))
                {
                    case DocumentSupportMode.FullSupport:
                    case DocumentSupportMode.ReadOnly:
                        break;
                    default:
                        if (StateOfMainWindow != WindowState.Minimized)
                        {
                            return;
                        }
                        break;
                }
                if (mode == DocumentSupportMode.ChangesNotTracking || mode == DocumentSupportMode.NoSupport)
                {
                    return;
                }
            }


            // During a document check, the key never reaches base.ProcessKeydown. It either leaves
            // the check running, fires the ignore action or moves to the next word, or ends the
            // check.
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                if (
                    (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.MSWord &&
                     UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret) ||
                    (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.Browser &&
                     e.KeyCode != System.Windows.Forms.Keys.Escape)
                    )
                {
                    //this is true only if user switches to prediction form while checking document
                    e.Handled = false;
                    return;
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                {
                    if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.MSWord)
                    {
                        // The check-document mode is read again before the ignore event fires.
                        if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
                        {
                            AppComponentContainer.Resolve<SuggestionsViewModel>().OnFireEvent(AppComponentContainer.Resolve<SuggestionsViewModel>().IgnoreEvent);
                        }
                    }
                    else
                    {
                        Invoker.InvokeWithCheckAccess(() =>
                        {
                            // Outside Word, Escape moves the spell check on to the next word
                            // instead of ignoring the current one.
                            AppComponentContainer.Resolve<ISpellCheckService>().SpellcheckNextWord();
                        });
                        return;
                    }
                }
                else
                {
                    _logger.Debug(string.Format("SpellCheckDocumentFinished due to key {0}  pressed ", e.KeyValue));
                    // Any key other than Escape that gets this far ends the document check and
                    // marks it as interrupted.
                    this.SpellCheckDocumentFinished(true, false);
                }
                return;
            }
            // Null when the event is a plain KeyEventArgs. The null is still passed to
            // base.ProcessKeydown, and the hide step below is skipped.
            var keyExt = e as KeyEventArgsExt;
            if (DocumentManager.ActiveDocumentHandler.DocumentType == DocumentHandlerType.MSWord &&
                !UserSettings.CorrectionAndPredictionSettings.PredictionEnabled &&
                !UserSettings.CorrectionAndPredictionSettings.PredictionFollowCaret //not implemented for follow caret mode
            )
            {
                _logger.Debug(string.Format("Char pressed {0}", keyExt?.UnicodeChar));
                // A typed character that is neither a separator nor a navigation key hides the
                // correction form. It does this by sending an empty word, which UpdateCorrection
                // turns into an empty suggestion list.
                if (keyExt != null && !DocumentManager.SeparatorSymbols.Contains(keyExt.UnicodeChar) && !Utilities.IsNavigateButtons(keyExt.KeyValue))
                {
                    //hide correction form in this case
                    Invoker.InvokeWithCheckAccess(() =>
                    {
                        _logger.Debug("UpdateCorrection with empty text");
                        UpdateCorrection(this,
                            new WordInfoEventArgs(new WordInfo() { Text = string.Empty }));
                    });
                }
            }            

            base.ProcessKeydown(keyExt);
        }

        public override void UpdateLayout()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The main window and the two toggle bindings are refreshed together on the UI
                // thread.
                MainWindowWorkaround.Refresh();
                ((MainViewModel)MainWindowWorkaround.DataContext).Update("PredictionToggleButtonChecked");
                ((MainViewModel)MainWindowWorkaround.DataContext).Update("PredictionToggleButtonEnabled");
            });
        }

        void DictionaryWindowOnOnInsertWord(object sender, InsertWordEventArgs e)
        {
            // Words are inserted only when the active document has full support. Other modes skip
            // the insert, but WasWordInserted is still set.
            if (DocumentManager.ActiveDocumentHandler != null && DocumentManager.GetActiveDocumentSupportMode() == DocumentSupportMode.FullSupport)
            {
                _logger.Debug(string.Format("DictionaryWindowOnOnInsertWord {0}, '{1}'", e.Mode, e.Text));
                if (e.Mode == InsertationMode.Replacement)
                {
                    DocumentManager.ReplaceWordAtCursor(e.Text);
                }
                else
                {
                    // A space is added after the word, and prediction is updated with a '\0'
                    // character in place of a typed separator.
                    DocumentManager.ActiveDocumentHandler.InsertText(string.Format("{0}{1}", e.Text, ' '));
                    ((App)Application.Current)
                        .UpdatePredictionAfterInsertWord(e.Text, '\0');
                }
            }
            // Set to false on every path, including after a successful insert.
            e.WasWordInserted = false;
        }

        void OnClosedHandler(object sender, EventArgs e)
        {
            if (_dictionaryWindow != null)
            {
                // The insert handler is removed before the reference is dropped, so the window no
                // longer calls back into the app once it has closed.
                _dictionaryWindow.OnInsertWord -= DictionaryWindowOnOnInsertWord;
                _dictionaryWindow = null;
            }
        }

        protected override Point GetDictionaryPosition()
        {
            try
            {
                var mainWindow = MainWindowWorkaround;
                if (mainWindow != null)
                {
                    // Places the dictionary at the main window's bottom-left corner, truncated to
                    // whole pixels. For example, Left 100, Top 50 and ActualHeight 40 give (100,
                    // 90).
                    var p = new POINT((int)mainWindow.Left, (int)(mainWindow.Top + (mainWindow).ActualHeight));
                    return new Point(p.x, p.y);
                }
                // With no main window, or when reading it throws, the position falls back to (0,
                // 0).
                return new Point();
            }
            catch (Exception ex)
            {
                _logger.Warn("Exception when positioning window", ex);
                return new Point();
            }
        }

        public override void UpdateCorrection(object sender, WordInfoEventArgs e)
        {
            // Suggestions come from one of three sources. Extended arguments supply their own
            // suggestions and compound word. Empty or missing text gives no suggestions, which is
            // how the keyboard handler hides the form. Any other text is looked up in the speller
            // service.
            var wordinfoExtended = e as WordinfoEventArgsEx;
            IEnumerable<Ixrarel.SpellCheckProvider.API.Suggestion> suggestions;
            string compoundWord = null;
            if (wordinfoExtended != null)
            {
                suggestions = wordinfoExtended.Suggestions;
                compoundWord = wordinfoExtended.CompoundWord;
            }
            else if (string.IsNullOrEmpty(e.WordInfo?.Text))
            {
                suggestions = Enumerable.Empty<Ixrarel.SpellCheckProvider.API.Suggestion>();
            }
            else
            {
                suggestions = AppComponentContainer.Resolve<IAppSpellerService>().GetSuggestionsWithReplacements(e.WordInfo.Text);
            }
            _logger.DebugFormat("--->Show correction form for: {0} with {1} suggestions", e.WordInfo, suggestions.Count());
            Application.Current.Dispatcher.Invoke(() =>
            {
                // PrepareSuggestions runs before UpdateCorrection on the same UI-thread call, so
                // the two steps stay in order.
                AppComponentContainer.Resolve<SuggestionsViewModel>().PrepareSuggestions();
                AppComponentContainer.Resolve<SuggestionsViewModel>()
                    .UpdateCorrection(compoundWord, suggestions, e.WordInfo, wordinfoExtended?.PreviousText);
            });
        }

        protected override void UpdateSpellCheckDocumentStatus()
        {
            // The check-mode bindings are refreshed and the suggestion form is hidden in one
            // UI-thread call.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ((MainViewModel)MainWindowWorkaround.DataContext).Update("IsGramarCheckMode");
                ((MainViewModel)MainWindowWorkaround.DataContext).Update("IsQuitSpellcheckDocumentAvailable");
                HideSuggestionForm("UpdateSpellCheckDocumentStatus");
            });
        }
        public void ShowSettings(bool openAccountTab = false)
        {
            // Only one settings dialog can be open at a time. A second request returns without
            // doing anything.
            var settingsIsOpen = Current.Windows.OfType<Ixrarel.LingX.Settings.Views.Settings>().Any();
            if (settingsIsOpen)
            {
                return;
            }
            if (AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                //in gramar check mode  hide grammar check message and prevent speaking text during long speaking dependant updates
                SpellCheckDocumentFinished(true);
            }
            AppComponentContainer.Resolve<ISpellCheckService>().ImmediateExit = true;
            var settingsWindow = new Ixrarel.LingX.Settings.Views.Settings(AppComponentContainer, UpdateSettings, TranslationSource.Instance["HotKeyUCHotkeyInUse"]);
            settingsWindow.Topmost = true;


            if (openAccountTab)
            {
                settingsWindow.AccountTabItem.IsSelected = true;
            }
            // The license view model is refreshed before the dialog is shown, so the account tab
            // shows current data.
            AppComponentContainer.Resolve<LicenseViewModel>().RefreshViewModel();
            Process.Enabled = false;
            // ShowDialog blocks until the dialog closes, so the queue stays disabled for exactly
            // as long as the dialog is open.
            settingsWindow.ShowDialog();
            Process.Enabled = true;            
            settingsWindow.Focus();
        }

        public override void HideSuggestionForm(string methodName = null)
        {
            _logger.Debug("HideSuggestionForm: " + methodName);
            // Null-safe: with no main window, nothing is hidden. The method name is logged only to
            // trace the caller.
            Current.Dispatcher.Invoke(() => MainWindowWorkaround?.HideSuggestionForm(Settings.CurrentViewMode));
        }

        /// <summary>
        /// The last step of closing: the app's services and its other windows.
        /// </summary>
        protected override void Close()
        {
            StopWcfServices();
            overlay?.Close();
            _dictionaryWindow?.Close();
        }

        public override void OnSettingsShow(bool invokeNeeded)
        {
            if (invokeNeeded)
            {
                // With invokeNeeded set, the dialog is queued on the dispatcher. The caller
                // returns at once instead of blocking until the modal dialog closes.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { ShowSettings(); }));
                return;
            }
            ShowSettings();
        }

        event EventHandler<FocusChangedEventArgs> IApplicationRoutine.FocusChanged
        {
            // Like the other explicit events, this forwards to the class's own FocusChanged event.
            add { FocusChanged += value; }
            remove { FocusChanged -= value; }
        }
    }
}
