using System;
using System.Linq;
using System.Windows.Forms;
using Autofac;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Helpers.SpellCheckMonitor;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Ocr;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings;
using Ixrarel.Windows.Common.Voices;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.HookListeners.API;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.HotKeys;
using Application = System.Windows.Application;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    /// <summary>
    /// The start steps the two apps (LingX, Textpilot) share: the base container, the settings
    /// step, the licence check after the container is built, and the document manager with the
    /// hooks that feed the app's handlers.
    /// </summary>
    public abstract partial class BaseApplication
    {
        private DateTime _lastLeftMouseUpTime;
        private System.Drawing.Point _lastLeftMouseUpPoint;

        /// <summary>
        /// The reading hot key (left Ctrl): while reading from the screen is on, it reads the text
        /// under the mouse.
        /// </summary>
        public static HotKeySet MouseHook => hotKeySet;

        /// <summary>
        /// Registers what every app resolves: the product config and claims manager, the app itself
        /// as routine and language profile service, the services and the settings view models. The
        /// settings parts are read from the IUserSettings the app registers later. An app's own
        /// registration of the same service (added after this) wins.
        /// </summary>
        protected void CreateIxrarelContainter(bool startupWizardUseDebugLicensingLogic, IIxrarelProductConfig config, ContainerBuilder builder, object claimsManager = null)
        {
            RegisterAddonServices(Environment.Is64BitProcess, config, builder, claimsManager ?? InitializeLicensing(startupWizardUseDebugLicensingLogic, config));

            builder.RegisterInstance(this).As<IApplicationRoutine>().As<IAppLanguageProfileService>().SingleInstance();
            builder.RegisterInstance(gAnalyticsHelper).As<GoogleAnalyticsHelper>().SingleInstance();
            builder.RegisterInstance(ixrarelAnalyticsHelper).As<IxrarelAnalyticsHelper>().SingleInstance();
            builder.Register(c => c.Resolve<IUserSettings>().HotKeysSettings).As<IHotKeysSettings>().SingleInstance();
            builder.Register(c => c.Resolve<IUserSettings>().SpeechSettings).As<ISpeechsettings>().SingleInstance();
            builder.Register(c => c.Resolve<IUserSettings>().CorrectionAndPredictionSettings).As<ICorrectionAndPredictionSettings>().SingleInstance();

            builder.RegisterType<AppSpellerService>().As<IAppSpellerService>().SingleInstance();
            builder.RegisterType<WordListService>().As<IAppWordlistService>().SingleInstance();
            builder.RegisterType<CommonReplacementsHelper>().As<ICommonReplacementsHelper>().SingleInstance();
            builder.RegisterType<VoiceService>().As<IAppVoiceService>().As<VoiceService>().SingleInstance();
            builder.RegisterType<OfficeDictionaryMonitor>().As<IOfficeDictionaryMonitor>().SingleInstance();
            builder.RegisterType<LanguageProfilesConfigurator>().SingleInstance();
            builder.RegisterType<AppJsonService>().As<IAppJsonService>().SingleInstance();

            // The bridge reaches the interop container, which InitializeDocManager builds when the
            // main window has loaded; everything that needs it is resolved after that.
            builder.Register(c => new AutofacContainersBridge(InteropComponentContainer)).As<IAutofacContainersBridge>().SingleInstance();
            builder.RegisterType<DocumentSpellCheckerService>().As<ISpellCheckService>().SingleInstance();
            builder.RegisterType<PredictionCorrectionService>().As<IPredictionAndSuggestionService>().SingleInstance();
            builder.RegisterType<ReadingService>().As<IReadingService>().SingleInstance();
            builder.RegisterType<ScreenReader>().SingleInstance();
            builder.RegisterType<SuggestionsViewModel>().SingleInstance();
            builder.RegisterType<AppHotkeysMethodsHolder>().SingleInstance();
            builder.RegisterType<EditWindowHandle>().SingleInstance();
            builder.RegisterType<ScanningHelper>().As<IScanningHelper>().As<IModelsManager>().SingleInstance();

            builder.RegisterType<LanguageProfileViewModel>().SingleInstance();
            builder.RegisterType<WordlistEditorPartialRulesViewModel>().SingleInstance();
            builder.RegisterType<ToolsViewModel>().SingleInstance();
            builder.RegisterType<AppearanceViewModel>().SingleInstance();
            builder.RegisterType<HotkeyViewModel>().SingleInstance();
            builder.RegisterType<LicenseViewModel>().SingleInstance();
            builder.RegisterType<WritingViewModel>().SingleInstance();
            builder.RegisterType<ReadingViewModel>().SingleInstance();
            builder.RegisterType<AdministrationSystemViewModel>().SingleInstance();
        }

        /// <summary>
        /// The settings step of the start: reports the loaded settings to analytics and sets the
        /// logging level they ask for.
        /// </summary>
        protected void InitSettings(IUserSettings settings)
        {
            SaveSettings(settings);
            SetLoggingLevelFromSettings(settings.LoggingOn);
        }

        /// <summary>
        /// Runs once the container is built: without a main product in the licence the app exits.
        /// </summary>
        protected void ActiveLanguageProfileChanged(IIxrarelProductConfig config)
        {
            CheckLicense(config);
        }

        /// <summary>
        /// With the app's own services registered: the word lists' folder, the language profiles
        /// (an app without any cannot work and exits) and the hot keys.
        /// </summary>
        protected void UpdateClickPunctationsProperty(IIxrarelProductConfig config)
        {
            AppComponentContainer.Resolve<IAppWordlistService>().SettingsPath = config.SettingsPath;
            UserSettings.LanguageProfiles = AppComponentContainer.Resolve<LanguageProfilesConfigurator>().InitializeLanguageProfiles(UserSettings.LanguageProfiles);
            if (UserSettings.LanguageProfiles.Count == 0)
            {
                SplashScreenHelper.Instance.CloseSplashScreenWindow();
                Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox.Show(Ixrarel.Windows.Common.Localization.TranslationSource.Instance["MsgBoxNoLanguageProfilesFound"], config);
                Environment.Exit(1);
            }
            InitHotkeys(UserSettings);
        }

        /// <summary>
        /// Whether the user's settings hold language profiles, i.e. the first start is done.
        /// </summary>
        protected virtual bool AreSettingsInitialized(IIxrarelProductConfig config)
        {
            return UserSettings?.LanguageProfiles?.Count > 0;
        }

        protected void CreateDefaultSettings(IIxrarelProductConfig config, IUserSettings defaultSettings)
        {
            InitialiseApplicationSettingsCommon(config, defaultSettings);
        }

        /// <summary>
        /// Builds the interop container (document manager and hooks) and joins its events to the
        /// app's handlers; the main window calls it once it has loaded.
        /// </summary>
        public virtual void InitializeDocManager()
        {
            OwnProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
            InteropComponentContainer = InteropContainerBuilder.BuildIneropContainer(Dispatcher, config);

            InteropComponentContainer.Resolve<DocumentsManager>().DocumentChanged += OnDocumentChanged;
            var accessibilityHookListener = InteropComponentContainer.Resolve<IAccessibilityHookListener>();
            accessibilityHookListener.FocusChanged += AccessibleFocusEvent;
            accessibilityHookListener.CaretMoved += AccessibleCaretEvent;
            InteropComponentContainer.Resolve<IMouseHookListener>().MouseUp += OnHookMouseUp;
            var hotKeySetsListener = InteropComponentContainer.Resolve<IHotKeySetsListener>();
            hotKeySetsListener.KeyDown += OnKeyDown;
            hotKeySetsListener.HotKeyCollection[hotKeySet.Name] = hotKeySet;
            // The app's own hot keys (the global group of the settings) with their handlers; the
            // settings' sets themselves are watched, so a change in the settings applies at once.
            var hotkeyMethodsHolder = AppComponentContainer.Resolve<AppHotkeysMethodsHolder>();
            foreach (var hotKey in UserSettings.HotKeysSettings.OperationHKeys.First(g => g.Name == HotKeyGroupType.HkgGlobal).HotkeyItems)
            {
                var handler = hotkeyMethodsHolder.GetHendlerByOperationName(hotKey.Name);
                if (handler != null)
                {
                    hotKey.OnHotKeysActivate += handler;
                    hotKeySetsListener.HotKeyCollection[hotKey.Name] = hotKey;
                }
            }

            var readingService = AppComponentContainer.Resolve<IReadingService>();
            readingService.SpeakChanged += ActiveVoice_SpeakCompleted;
            readingService.ShowOverlay += OnShowOverlay;
            overlay = new OverlayReadingWindow(AppComponentContainer.Resolve<ToolsViewModel>());
            AppComponentContainer.Resolve<IPredictionAndSuggestionService>().OnCorrectionNeeded += CorrectionService_CorrectionsChanged;
            AppComponentContainer.Resolve<ISpellCheckService>().UpdateSuggestionNeeded += UpdateCorrection;
        }

        /// <summary>
        /// A key that no hot key took: handed to the typing logic.
        /// </summary>
        protected virtual void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            ProcessKeydown(e as KeyEventArgsExt);
        }

        /// <summary>
        /// The reading hot key reads what is under the mouse, as a double click does.
        /// </summary>
        protected void OnHotKeysActivate(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            OnMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// The mouse hook reports single clicks: a second left click within the system's double
        /// click time and area counts as a double click.
        /// </summary>
        private void OnHookMouseUp(object sender, MouseEventExtArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var now = DateTime.Now;
                var area = SystemInformation.DoubleClickSize;
                if ((now - _lastLeftMouseUpTime).TotalMilliseconds <= SystemInformation.DoubleClickTime &&
                    Math.Abs(e.X - _lastLeftMouseUpPoint.X) <= area.Width / 2 && Math.Abs(e.Y - _lastLeftMouseUpPoint.Y) <= area.Height / 2)
                {
                    _lastLeftMouseUpTime = DateTime.MinValue;
                    OnMouseDoubleClick(sender, e);
                    return;
                }
                _lastLeftMouseUpTime = now;
                _lastLeftMouseUpPoint = e.Location;
            }
            OnMouseUp(sender, e);
        }
    }
}
