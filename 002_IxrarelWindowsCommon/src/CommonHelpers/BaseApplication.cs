/*
 * Base WPF application that starts a licensed proofing tool and holds its shared services in
 * static fields: two Autofac containers, the startup wizard, the analytics helpers and a hook
 * event processor. The host calls PreInitialization first, because it picks the UI culture and
 * builds the startup wizard that InitialInitialization reads. IsAnotherInstanceRunning guards
 * against a second instance with a named mutex. InitialInitialization then either runs the wizard
 * or loads saved settings, depending on the licence token and the account-server connection, and
 * hands the result to the subclass's InitializeNonStatic. StartWcfervices and StopWcfServices open
 * and close local HTTPS JSON and static-content services, and encrypted wordlists left in a tmp
 * folder are imported into language profiles.
 */
using Autofac;
using Autofac.Integration.Wcf;
using Ixrarel.Authorization.Client;
using Ixrarel.Authorization.Common;
using Ixrarel.Authorization.Common.DTO;
using Ixrarel.Windows.Common.BrowserSupport;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.GoogleAnalytics;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.SchoolServer;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Startup;
using Ixrarel.Windows.Common.Wordlists;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.HookListeners.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using MahApps.Metro.Controls;
using Application = System.Windows.Application;

namespace Ixrarel.Windows.Common.CommonHelpers
{
	public abstract partial class BaseApplication : Application, Ixrarel.Windows.Common.Reading.IApplicationRoutine, Ixrarel.Windows.Common.LanguageProfiles.IAppLanguageProfileService
	{
		/// <summary>
		/// Named mutex created by IsAnotherInstanceRunning. Keeping it in a static field keeps the
		/// handle open, and so the named object exists, for the life of the process; only its
		/// existence is tested, since it is created unowned.
		/// </summary>
		protected static System.Threading.Mutex mu;

		/// <summary>
		/// Backing field for Overlay; nothing here assigns it, so Overlay returns null until it is
		/// set.
		/// </summary>
		protected Ixrarel.Windows.Common.Reading.OverlayReadingWindow overlay;

		protected IIxrarelProductConfig config;

		/// <summary>
		/// Created only on the LoadSettings path, so it stays null when the startup wizard supplies
		/// the settings instead.
		/// </summary>
		private CloudSettingsHelper _cloudSettingsHelper;

		/// <summary>
		/// Static and started in the constructor, so it runs before any licensing or settings work.
		/// </summary>
		private static Ixrarel.Windows.Interop.HookListeners.Events.EventProcessor _eventProcessor;

		/// <summary>
		/// Built by PreInitialization. InitialInitialization reads it without a null check, and
		/// later reads the wizard's view model when creating profiles.
		/// </summary>
		private static StartupWizard _startupWizard;

		/// <summary>
		/// Opened by StartWcfervices and closed by StopWcfServices; it stays null if startup failed
		/// before its creation.
		/// </summary>
		private System.ServiceModel.ServiceHost _serviceHost;

		/// <summary>
		/// Second host for static content, sharing the binding of _serviceHost and closed right
		/// after it.
		/// </summary>
		private System.ServiceModel.ServiceHost _staticServiceHost;

		private static Ixrarel.Windows.Common.SpellerServer.SpellerCommunicationWindow spellerCommunicationWindowInstance;

		private bool bEnablePredictionByCommand = false;

		private bool gramarCheckProcess;

		/// <summary>
		/// Source for DocumentManager; each access resolves again instead of caching the result.
		/// </summary>
		public static Autofac.IContainer InteropComponentContainer
		{
			get;
			set;
		}

		/// <summary>
		/// Holds settings, licensing helpers, claims managers and view models resolved across this
		/// class. ActivateIxrarelBoxLicense resolves from it right after InitializeNonStatic, so it
		/// must be filled by then.
		/// </summary>
		public static Autofac.IContainer AppComponentContainer
		{
			get;
			set;
		}

		/// <summary>
		/// Implemented by each product. Nothing here reads it.
		/// </summary>
		public abstract System.Collections.Generic.Dictionary<string, int> HotKeyOrders
		{
			get;
		}

		public Ixrarel.Windows.Common.Reading.OverlayReadingWindow Overlay
		{
			get
			{
				return this.overlay;
			}
		}

		public virtual Ixrarel.Windows.Common.Settings.IUserSettings UserSettings
		{
			get;
		}

		/// <summary>
		/// Name of the system-wide mutex. Processes that use the same name count as one
		/// application.
		/// </summary>
		public abstract string RunOnceMutexName
		{
			get;
		}

		public abstract int ToolbarHeight
		{
			get;
		}

		/// <summary>
		/// Set to true only when the user clicks the link in the verification reminder shown by
		/// ActivateIxrarelBoxLicense.
		/// </summary>
		public bool ShouldOpenSettingsAfterStartup
		{
			get;
			set;
		}

		public static int OwnProcessId
		{
			get;
			set;
		}

		public static int LastActiveProcessId
		{
			get;
			set;
		}

		public static DocumentsManager DocumentManager
		{
			get
			{
				return Autofac.ResolutionExtensions.Resolve<Ixrarel.Windows.Interop.Documents.DocumentsManager>(BaseApplication.InteropComponentContainer);
			}
		}

		/// <summary>
		/// Resolved from the app container on each access; this can differ from the virtual
		/// instance property UserSettings, which ActivateIxrarelBoxLicense uses.
		/// </summary>
		public static Ixrarel.Windows.Common.Settings.IUserSettings Settings
		{
			get
			{
				return Autofac.ResolutionExtensions.Resolve<Ixrarel.Windows.Common.Settings.IUserSettings>(BaseApplication.AppComponentContainer);
			}
		}

		public static Ixrarel.Windows.Common.GoogleAnalytics.GoogleAnalyticsHelper gAnalyticsHelper
		{
			get;
			set;
		}

		public static Ixrarel.Windows.Common.GoogleAnalytics.IxrarelAnalyticsHelper ixrarelAnalyticsHelper
		{
			get;
			set;
		}

		/// <summary>
		/// Reads and writes the profiles of the container's settings, not of the instance
		/// UserSettings.
		/// </summary>
		public System.Collections.Generic.List<Ixrarel.Windows.Common.LanguageProfiles.LanguageProfile> LanguageProfiles
		{
			get
			{
				return BaseApplication.Settings.LanguageProfiles;
			}
			set
			{
				BaseApplication.Settings.LanguageProfiles = value;
			}
		}

		/// <summary>
		/// Explicit interface member that forwards both get and set to the class's own
		/// ActiveLanguageProfile property.
		/// </summary>
		Ixrarel.Windows.Common.LanguageProfiles.LanguageProfile Ixrarel.Windows.Common.LanguageProfiles.IAppLanguageProfileService.ActiveLanguageProfile
		{
			get
			{
				return this.ActiveLanguageProfile;
			}
			set
			{
				this.ActiveLanguageProfile = value;
			}
		}

		/// <summary>
		/// Forwards subscriptions to the class's LanguageProfileChangedEvent, so interface users
		/// and class users share the same handlers.
		/// </summary>
		event System.EventHandler Ixrarel.Windows.Common.LanguageProfiles.IAppLanguageProfileService.LanguageProfileChangedEvent
		{
			add
			{
				this.LanguageProfileChangedEvent += value;
			}
			remove
			{
				this.LanguageProfileChangedEvent -= value;
			}
		}

		private System.Threading.ManualResetEvent doneEvent = new System.Threading.ManualResetEvent(true);

		protected abstract void InitializeNonStatic(bool startupWizardUseDebugLicensingLogic, IIxrarelProductConfig config, Ixrarel.Windows.Common.Settings.IUserSettings settings, object claimsManager);

		protected abstract Ixrarel.Windows.Common.Settings.IUserSettings GetDefaultUserSettings();

		protected abstract void CheckVersion(Ixrarel.Windows.Common.Settings.IUserSettings settings, System.Version version);

		protected abstract void SetupViewMode(Ixrarel.Windows.Common.Settings.AppViewMode mode);

		public abstract void HideSuggestionForm(string methodName = null);

		public abstract void UpdateCorrection(object sender, Ixrarel.Windows.Interop.Documents.WordInfoEventArgs e);

		protected abstract System.Windows.Point GetDictionaryPosition();

		public abstract void OnSettingsShow(bool invokeNeeded);

		protected abstract void CreateDefaultSettings(IIxrarelProductConfig config);

		protected abstract void InitHotkeys(Ixrarel.Windows.Common.Settings.IUserSettings settings);

		public abstract void UpdateSuggestionsWindowPosition(int left, int top, int bottom);

		public abstract void AccessibleCaretEvent(object sender, Ixrarel.Windows.Interop.HookListeners.Events.AccessibleEventArgs e);

		protected abstract bool IsMouseInSuggestionWindow(System.Windows.Forms.MouseEventArgs mouseEventArgs);

		protected abstract void Close();

		/// <summary>
		/// Explicit shutdown keeps the process alive when the splash screen, the wizard or a dialog
		/// closes while no main window exists yet.
		/// </summary>
		protected BaseApplication()
		{
			this.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
			BaseApplication._eventProcessor = new Ixrarel.Windows.Interop.HookListeners.Events.EventProcessor();
			BaseApplication._eventProcessor.Start();
		}

		public void SetLoggingLevelFromSettings(bool value)
		{
		}

		public virtual void UpdateViewMode()
		{
		}

		public virtual void UpdateToolbar()
		{
		}

		/// <summary>
		/// Finds the thread that owns hwnd, then asks Win32 for that GUI thread's focused window.
		/// cbSize must be set before the call, as GetGUIThreadInfo requires. It returns IntPtr.Zero
		/// when the call fails.
		/// </summary>
		public System.IntPtr GetAppActiveWindow(System.IntPtr hwnd)
		{
			int processId;
			uint threadId = Ixrarel.WindowsAPI.NativeMethods.GetWindowThreadProcessId(hwnd, out processId);
			System.IntPtr focusedWindow = System.IntPtr.Zero;
			Ixrarel.WindowsAPI.GuiThreadInfo guiThreadInfo = default(Ixrarel.WindowsAPI.GuiThreadInfo);
			guiThreadInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf<Ixrarel.WindowsAPI.GuiThreadInfo>(guiThreadInfo);
			if (Ixrarel.WindowsAPI.NativeMethods.GetGUIThreadInfo((int)threadId, ref guiThreadInfo))
			{
				focusedWindow = guiThreadInfo.hwndFocus;
			}
			return focusedWindow;
		}

		/// <summary>
		/// Returns false only when the user cancels the startup wizard, and ends the process with
		/// exit code 1 when there is neither a token nor an account-server connection. Otherwise it
		/// returns true once licensing, analytics, packages and subclass initialization have run.
		/// </summary>
		public bool InitialInitialization(IIxrarelProductConfig config, System.Type splashScreenWindowType)
		{
			this.config = config;
			System.AppDomain.CurrentDomain.ProcessExit += new System.EventHandler(BaseApplication.AppProcessExit);
			System.AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(BaseApplication.MyFatalExceptionHandler);
			Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.ShowSplashScreen(splashScreenWindowType, default(System.Windows.Rect));
			Ixrarel.Windows.Common.SchoolServer.SchoolServerManager.Initialize(config);
			Ixrarel.Windows.Common.SchoolServer.SchoolServerManager.CleanUserDataOnPublicComputer(config);
			Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox.AppDispatcher = Application.Current.Dispatcher;
			Ixrarel.Windows.Common.Dialogs.SpellcheckMedeDialog.AppDispatcher = Application.Current.Dispatcher;
			// Becomes true only when the startup wizard was shown and completed. It later decides
			// whether to offer wordlist import, create profiles and set the view mode.
			bool flag = false;
			LicenseManager licenseManager = new Ixrarel.Windows.Common.Licensing.LicenseManager(config);
			// True when a licence token was found and loaded.
			bool flag2 = licenseManager.LoadToken();
			bool legacyToken = licenseManager.IsLegacyTokenLoaded(null);
			bool isShortDemoToken = licenseManager.IsShortDemoToken();
			bool isConnectedToAccountServer = BaseApplication._startupWizard.IsConnectedToAccountServer;
			// With no token and no server connection nothing can license the product, so the
			// splash screen is hidden, a message naming the product is shown, and the process
			// exits.
			if (!isConnectedToAccountServer && !flag2)
			{
				Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.ShowWindow(false);
				MessageDialogWithCheckbox.Show(string.Format(TranslationSource.Instance["MsgConnectToUseProduct"], config.ProductName), config, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				System.Environment.Exit(1);
			}
			bool flag3 = this.IsUseDebugLicensingLogic(config);
			BaseApplication.logger.Debug(string.Format("Deciding if wizard should be shown. tokenLoaded: {0}; isLegacyToken: {1}; isShortDemoToken: {2}; isConnectedToAccountServer: {3}", new object[]
			{
				flag2,
				legacyToken,
				isShortDemoToken,
				isConnectedToAccountServer
			}));
			// Will hold whether the settings already contain at least one language profile, as
			// reported by LoadSettings or by the wizard.
			bool flag4 = false;
			Ixrarel.Windows.Common.Settings.IUserSettings settings = null;
			// The wizard is used when there is no token, or a legacy token that is not a short
			// demo, and only while connected. For example, a connected legacy full token leads to
			// the wizard, while a legacy short-demo token goes straight to LoadSettings.
			if ((!flag2 || (legacyToken && !isShortDemoToken)) && isConnectedToAccountServer)
			{
				// Debug licensing skips the wizard even when the wizard conditions hold.
				if (!flag3)
				{
					Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.ShowWindow(false);
					// The wizard supplies the settings and the profile flag. A false result means
					// it was cancelled, so the splash screen closes and startup stops.
					if (!BaseApplication._startupWizard.ShowStartupWizard(this, out flag4, out settings))
					{
						Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.CloseSplashScreenWindow();
						return false;
					}
					Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.ShowWindow(true);
					// The token is loaded again after the wizard, so the licence calls below see
					// the state the wizard left.
					licenseManager.LoadToken();
					flag = true;
				}
				else
				{
					flag4 = this.LoadSettings(config, licenseManager, out settings);
				}
			}
			else
			{
				flag4 = this.LoadSettings(config, licenseManager, out settings);
			}
			// Runs on every path that gets this far.
			licenseManager.ActivateSharedLicense();
			Ixrarel.Windows.Common.SchoolServer.SchoolServerManager.TryLogIntoSchoolServer(config, splashScreenWindowType);
			// The analytics claim is read through a fresh ClaimsManager, not through the debug
			// claims manager.
			bool isAnalyticsClaimEnabled = new Ixrarel.Authorization.Client.ClaimsManager().HasClaim("ixrarel.analytics", "Enabled");
			string productVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
			// Both helpers get the same analytics GUID, product name and entry-assembly version.
			// The calls that follow use ?. and skip posting if a helper is null.
			BaseApplication.gAnalyticsHelper = new Ixrarel.Windows.Common.GoogleAnalytics.GoogleAnalyticsHelper(System.Configuration.ConfigurationManager.AppSettings["GoogleAnalyticsProperty"], licenseManager.GetGuidForAnalytics(true), config.ProductName, productVersion, isAnalyticsClaimEnabled);
			BaseApplication.ixrarelAnalyticsHelper = new Ixrarel.Windows.Common.GoogleAnalytics.IxrarelAnalyticsHelper(licenseManager.GetGuidForAnalytics(true), config.ProductName, productVersion, isAnalyticsClaimEnabled);
			BaseApplication.gAnalyticsHelper?.PostScreenViewRequest("Toolbar", "start");
			BaseApplication.ixrarelAnalyticsHelper?.PostEventRequest("SessionStart", "");
			BaseApplication.gAnalyticsHelper?.PostEventRequest("License", licenseManager.GetLicenseType(), "", -1, "");
			bool flag5 = false;
			// The wordlist-import question is asked only after a completed wizard that was not
			// left at its last step.
			if (flag && !BaseApplication._startupWizard.ExitedAtLastStep)
			{
				flag5 = Ixrarel.Windows.Common.CommonHelpers.RoutineHelper.IsImportWordlistsSelected(TranslationSource.Instance["Installer_Import_Wordlist_Message"], config);
			}
			// Waits at most 30 seconds; after that, startup goes on while the installation keeps
			// running.
			new Ixrarel.Windows.Common.UI.Helpers.PackageInstallerHelper(config).InstallMissingPackagesAndShowMessageWhenDone(false).Wait(30000);
			// The claims manager is chosen again here, apart from the one LoadSettings built, and
			// is passed to the subclass.
			object claimsManager = this.InitializeLicensing(flag3, config);
			this.InitializeNonStatic(flag3, config, settings, claimsManager);
			this.ActivateIxrarelBoxLicense(config, BaseApplication.AppComponentContainer.Resolve<Ixrarel.Windows.Common.Licensing.ILicensingHelper>());
			// Only after the wizard: profiles are adjusted when the settings reported none, and
			// the view mode is set to 1 for one product name, compared in lower case, or to 0 for
			// all others.
			if (flag)
			{
				if (!flag4)
				{
					this.CreateProfiles(config, BaseApplication._startupWizard.ViewModel.CorrectDialectErrors, BaseApplication._startupWizard.ViewModel.CorrectVisualErrors, BaseApplication._startupWizard.ViewModel.SelectedDialects, flag5);
				}
				Ixrarel.Windows.Common.Settings.AppViewMode mode = (Ixrarel.Windows.Common.Settings.AppViewMode)((config.ProductName.ToLower() == "textpilot") ? 1 : 0);
				this.SetupViewMode(mode);
			}
			return true;
		}

		/// <summary>
		/// Builds file-backed settings under the app-data path, with the subclass defaults, tagged
		/// with the executing assembly's version. The subclass then checks them with CheckVersion,
		/// and the cloud copy is merged before the method returns. It returns true only when the
		/// profile list is non-null and has at least one entry.
		/// </summary>
		public bool LoadSettings(IIxrarelProductConfig config, LicenseManager licenseManager, out Ixrarel.Windows.Common.Settings.IUserSettings settings)
		{
			this._cloudSettingsHelper = new Ixrarel.Windows.Common.Settings.CloudSettingsHelper(config, licenseManager);
			System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			settings = Ixrarel.Windows.Settings.SettingsAdapterFactory.New<Ixrarel.Windows.Common.Settings.IUserSettings>(new Ixrarel.Windows.Settings.FileSettingsStore(Ixrarel.Windows.Settings.SettingsHelper.GetAppDataPath(config.SettingsPath, config.UserSettingsFileName), version), this.GetDefaultUserSettings(), null);
			this.CheckVersion(settings, version);
			bool flag = this.IsUseDebugLicensingLogic(config);
			object claimsManager = this.InitializeLicensing(flag, config);
			this._cloudSettingsHelper.UserSettings = settings;
			this._cloudSettingsHelper.ClaimsManager = (Ixrarel.Authorization.Client.IClaimsManager)claimsManager;
			// Task.Run runs the async work on the thread pool, so Wait can block the calling
			// thread without the awaited code needing it. A failure surfaces from Wait as an
			// AggregateException.
			System.Threading.Tasks.Task.Run(async delegate
			{
				await this._cloudSettingsHelper.ProcessCloudSettingsAtStartup();
			}).Wait();
			// The merged result is written to disk at once when the cloud copy turned out newer
			// than the local file.
			if (!this._cloudSettingsHelper.IsLocalVersionLast)
			{
				settings.SettingsStore.SaveNow();
			}
			return settings.LanguageProfiles != null && System.Linq.Enumerable.Any<Ixrarel.Windows.Common.LanguageProfiles.LanguageProfile>(settings.LanguageProfiles);
		}

		/// <summary>
		/// Does nothing unless the licence enables dialects. Norwegian-culture profiles get the
		/// dialect flag, and the chosen dialects are appended to any already selected. Every
		/// profile gets the visual-error flag.
		/// </summary>
		protected void CreateProfiles(IIxrarelProductConfig config, bool correctDialectErrors, bool correctVisualErrors, System.Collections.ObjectModel.ObservableCollection<Ixrarel.Windows.Common.LanguageProfiles.Dialect.CountyMunicipalityDialect> selectedDialects, bool importWordlists)
		{
			if (BaseApplication.AppComponentContainer.Resolve<Ixrarel.Windows.Common.Licensing.ILicensingHelper>().AreDialectsEnabled)
			{
				if (importWordlists)
				{
					// Encrypted wordlists are imported first, through the other overload, before
					// the profile flags are set.
					this.CreateProfiles(config, BaseApplication.AppComponentContainer.Resolve<Ixrarel.Windows.Common.Wordlists.IAppWordlistService>());
				}
				foreach (Ixrarel.Windows.Common.LanguageProfiles.LanguageProfile languageProfile in this.LanguageProfiles)
				{
					if (Ixrarel.Windows.Common.Helpers.Utilities.IsNorwegianCulture(languageProfile.MainCulture))
					{
						languageProfile.CorrectDialectErrors = correctDialectErrors;
						foreach (Ixrarel.Windows.Common.LanguageProfiles.Dialect.CountyMunicipalityDialect dialect in selectedDialects)
						{
							languageProfile.SelectedDialects.Add(dialect);
						}
					}
					languageProfile.CorrectVisualErrors = correctVisualErrors;
				}
			}
		}

		/// <summary>
		/// Posts the main settings, the OS name and the box ID to analytics as screen views; it
		/// does nothing for null settings.
		/// </summary>
		protected void SaveSettings(Ixrarel.Windows.Common.Settings.IUserSettings settings)
		{
			if (settings != null)
			{
				BaseApplication.gAnalyticsHelper?.PostScreenViewRequest(string.Format("SettingsLoaded: Write: PredictionType: {0}; PredictionEnabled: {1}; FollowCaret: {2}; CorrectionType: {3}|Speech: CorrectWords:{4}, MisspelledWords: {5}, Sentences: {6}, Hover:{7}, ScreenReader: {8}|Toolbar: {9}", new object[]
				{
					settings.CorrectionAndPredictionSettings.PredictionType,
					settings.CorrectionAndPredictionSettings.PredictionEnabled,
					settings.CorrectionAndPredictionSettings.PredictionFollowCaret,
					settings.CorrectionAndPredictionSettings.CorrectionType,
					settings.SpeechSettings.ReadCorrectWords,
					settings.SpeechSettings.ReadMisspelledWords,
					settings.SpeechSettings.ReadSentences,
					settings.SpeechSettings.ReadSuggestionOnHover,
					settings.SpeechSettings.ReadFromScreen,
					settings.ToolbarSize
				}), "");
				BaseApplication.gAnalyticsHelper?.PostScreenViewRequest("OS: " + Ixrarel.Windows.Common.Helpers.SystemInfoHelper.GetOSVersionNameWithBits(), "");
				BaseApplication.gAnalyticsHelper?.PostScreenViewRequest("BoxID: " + Ixrarel.Windows.Common.Licensing.LicenseManager.GetBoxId(), "");
			}
		}

		/// <summary>
		/// True only in a debug configuration that has at least one .dbglic file in the application
		/// data folder. Errors such as a missing folder are logged and count as false.
		/// </summary>
		public bool IsUseDebugLicensingLogic(IIxrarelProductConfig config)
		{
			BaseApplication.logger.Debug("IsUseDebugLicensingLogic called");
			if (!config.IsDebug)
			{
				return false;
			}
			try
			{
				if (System.Linq.Enumerable.FirstOrDefault<string>(System.IO.Directory.GetFiles(config.ApplicationDataFolder, "*.dbglic")) != null)
				{
					return true;
				}
			}
			catch (System.Exception ex)
			{
				BaseApplication.logger.Error("IsUseDebugLicensingLogic", ex);
			}
			BaseApplication.logger.Debug("IsUseDebugLicensingLogic return false");
			return false;
		}

		/// <summary>
		/// The claims manager the app registers: the debug one (fake token file) only when the
		/// debug licensing logic is in use, else the one over the loaded licence token.
		/// </summary>
		protected object InitializeLicensing(bool useDebugLicensingLogic, IIxrarelProductConfig config)
		{
			if (useDebugLicensingLogic)
			{
				return new Ixrarel.Windows.Common.Licensing.Debug.ClaimsManagerFake(config);
			}
			return new Ixrarel.Authorization.Client.ClaimsManager();
		}

		/// <summary>
		/// Reports whether any network connection is up; it does not test whether a given server
		/// can be reached.
		/// </summary>
		public bool IsInternetConnectionAvailable()
		{
			return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
		}

		/// <summary>
		/// Sets the proofing language of the active Word or OpenOffice document to the profile's
		/// culture, as a document change does.
		/// </summary>
		private void UpdateAppLanguageBasedOnProfile(System.Globalization.CultureInfo culture)
		{
			// With no active handler both comparisons are false, so nothing changes. Only Word and
			// OpenOffice handlers get the culture's LCID.
			var handler = BaseApplication.DocumentManager.ActiveDocumentHandler;
			if (handler?.DocumentType == DocumentHandlerType.OpenOfficeBase || handler?.DocumentType == DocumentHandlerType.MicrosoftWord)
			{
				handler.ChangeDocumentLanguage(culture.LCID);
			}
		}

		/// <summary>
		/// Resolves the view model on each call and passes the progress values through unchanged.
		/// </summary>
		public void SpellCheckStatusUpdate(double current, double? total)
		{
			BaseApplication.AppComponentContainer.Resolve<Ixrarel.Windows.Common.Wordlists.SuggestionsViewModel>().SpellCheckStatuUpdate(current, total);
		}

		/// <summary>
		/// Takes the first activation-code claim (null when there is none) and looks up its
		/// registration. Nothing is shown when the config says startup should end after activation.
		/// A registration with no email gets a registration reminder, and one with an unverified
		/// email gets a verification reminder. Each reminder is shown only until the user ticks its
		/// do-not-show box.
		/// </summary>
		private void ActivateIxrarelBoxLicense(IIxrarelProductConfig config, Ixrarel.Windows.Common.Licensing.ILicensingHelper licensingHelper)
		{
			string value = System.Linq.Enumerable.FirstOrDefault<Ixrarel.Authorization.Common.IxrarelClaim>(BaseApplication.AppComponentContainer.Resolve<Ixrarel.Authorization.Client.IIxrarelClaimsManager>().GetIxrarelClaims("ixrarel.activationcode"))?.Value;
			RegistrationActivation registration = new Ixrarel.Windows.Common.Licensing.LicenseRegistraionHelper(config).GetRegistration(value);
			if (config.ShouldExitStartupWizardAfterActivation(BaseApplication.AppComponentContainer.Resolve<Ixrarel.Authorization.Client.IClaimsManager>()))
			{
				return;
			}
			// Both reminders need an activation code; without one, nothing is shown.
			if (registration.ActivationCode != null)
			{
				bool sharedLicActivatedFileExists = new Ixrarel.Windows.Common.Licensing.LicenseManager(config).SharedLicActivatedFileExists;
				// The registration reminder is also skipped when activation actions are off or a
				// shared licence has already been activated.
				if (string.IsNullOrEmpty(registration.Email) && licensingHelper.ActivationActionsEnabled && !this.UserSettings.DoNotShowRegistrationReminderAgain && !sharedLicActivatedFileExists)
				{
					// No owner and topmost, so the dialog appears above other applications while
					// the app has no main window.
					MessageDialogWithCheckbox messageDialogWithCheckbox = new Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox(config, Ixrarel.Windows.Common.Localization.TranslationSource.Instance["RegistrationReminderText"], System.Windows.MessageBoxButton.OK, false, false, System.Windows.MessageBoxImage.Asterisk)
					{
						Owner = null,
						Topmost = true
					};
					messageDialogWithCheckbox.ShowDialog();
					this.UserSettings.DoNotShowRegistrationReminderAgain = messageDialogWithCheckbox.DoNotShowThisAgainChecked;
					return;
				}
				else
				{
					// Reached only when the registration reminder was not shown. It needs an email
					// that is not yet verified.
					if (!registration.Verified && !string.IsNullOrEmpty(registration.Email) && !this.UserSettings.DoNotShowVerificationReminderAgain)
					{
						MessageDialogWithCheckbox messageDialogWithCheckbox2 = new Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox(config, Ixrarel.Windows.Common.Localization.TranslationSource.Instance["VerificationReminderText"], System.Windows.MessageBoxButton.OK, true, false, System.Windows.MessageBoxImage.Asterisk)
						{
							Owner = null,
							Topmost = true
						};
						messageDialogWithCheckbox2.ShowDialog();
						this.UserSettings.DoNotShowVerificationReminderAgain = messageDialogWithCheckbox2.DoNotShowThisAgainChecked;
						this.ShouldOpenSettingsAfterStartup = messageDialogWithCheckbox2.LinkClicked;
					}
				}
			}
		}

		/// <summary>
		/// Restart starts a new instance, then Kill ends this one at once instead of going through
		/// a normal shutdown.
		/// </summary>
		public static void RestartAppImmediately()
		{
			System.Windows.Forms.Application.Restart();
			System.Diagnostics.Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Picks the culture used before any settings exist. Installed nb or nn gives nb-NO, en
		/// gives en-GB, and any other language also falls back to nb-NO; for example, sv gives
		/// nb-NO. A non-empty OverrideUICulture app setting wins, but an invalid name is ignored
		/// and the earlier choice stands.
		/// </summary>
		public static void PreInitialization(IIxrarelProductConfig config)
		{
			string twoLetterISOLanguageName = System.Globalization.CultureInfo.InstalledUICulture.TwoLetterISOLanguageName.ToLower();
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("nb-NO");
			if (twoLetterISOLanguageName.Equals("nb") || twoLetterISOLanguageName.Equals("nn"))
			{
				culture = new System.Globalization.CultureInfo("nb-NO");
			}
			if (twoLetterISOLanguageName.Equals("en"))
			{
				culture = new System.Globalization.CultureInfo("en-GB");
			}
			try
			{
				string text = System.Configuration.ConfigurationManager.AppSettings["OverrideUICulture"];
				if (!string.IsNullOrEmpty(text))
				{
					culture = new System.Globalization.CultureInfo(text);
				}
			}
			catch (System.Exception)
			{
			}
			BaseApplication.logger.Debug(string.Format("Culture to use before settings are loaded: {0} (Installed UI culture: {1})", culture, twoLetterISOLanguageName));
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
			Ixrarel.Windows.Common.Localization.TranslationSource.Instance.CurrentCulture = culture;
			// The wizard is created here, after the culture is set, so its texts use that culture;
			// InitialInitialization depends on it existing.
			BaseApplication._startupWizard = new Ixrarel.Windows.Common.UI.Startup.StartupWizard(config)
			{
				Owner = null,
				Topmost = true
			};
		}

		/// <summary>
		/// Returns true when the mutex name already existed, after showing a message. If creating
		/// the mutex throws, the flag stays false and the method also returns true, so startup
		/// treats the failure as another instance.
		/// </summary>
		public static bool IsAnotherInstanceRunning(BaseApplication application, IIxrarelProductConfig config)
		{
			bool result = false;
			try
			{
				BaseApplication.mu = new System.Threading.Mutex(false, application.RunOnceMutexName, out result);
				if (!result)
				{
					Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox.Show(Ixrarel.Windows.Common.Localization.TranslationSource.Instance["MsgBoxAnotherInstanceRunning"], config, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
				}
			}
			catch (System.Exception value)
			{
				BaseApplication.logger.Warn(value);
			}
			return !result;
		}

		/// <summary>
		/// Hosts the JSON service, with Autofac creating IAppJsonService instances, and the
		/// static-content service over HTTPS transport security. The JSON endpoint gets web HTTP,
		/// CORS and exception-detail behaviours, and up to 500 concurrent calls. Any failure is
		/// logged and swallowed, which can leave either host null or unopened.
		/// </summary>
		public void StartWcfervices()
		{
			try
			{
				BaseApplication.logger.Debug("Starting WCF");
				string serviceAddress = "https://localhost:8036/ixrarel/";
				string staticContentAddress = "https://localhost:8036/lingitstatic/";
				System.ServiceModel.WebHttpBinding webHttpBinding = new System.ServiceModel.WebHttpBinding();
				webHttpBinding.Security.Mode = System.ServiceModel.WebHttpSecurityMode.Transport;
				this._serviceHost = new System.ServiceModel.ServiceHost(typeof(Ixrarel.Windows.Common.SpellerServer.AppJsonService), new System.Uri[0]);
				System.ServiceModel.Description.ServiceEndpoint serviceEndpoint = this._serviceHost.AddServiceEndpoint(typeof(Ixrarel.Windows.Common.SpellerServer.IAppJsonService), webHttpBinding, serviceAddress);
				this._serviceHost.AddDependencyInjectionBehavior<Ixrarel.Windows.Common.SpellerServer.IAppJsonService>(BaseApplication.AppComponentContainer);
				// Exception details are turned on whether or not the host already has a debug
				// behaviour: one is added if missing, and an existing one is switched on.
				System.ServiceModel.Description.ServiceDebugBehavior serviceDebugBehavior = this._serviceHost.Description.Behaviors.Find<System.ServiceModel.Description.ServiceDebugBehavior>();
				if (serviceDebugBehavior == null)
				{
					this._serviceHost.Description.Behaviors.Add(new System.ServiceModel.Description.ServiceDebugBehavior
					{
						IncludeExceptionDetailInFaults = true
					});
				}
				else if (!serviceDebugBehavior.IncludeExceptionDetailInFaults)
				{
					serviceDebugBehavior.IncludeExceptionDetailInFaults = true;
				}
				serviceEndpoint.Behaviors.Add(new System.ServiceModel.Description.WebHttpBehavior());
				serviceEndpoint.Behaviors.Add(new Ixrarel.Windows.Common.SpellerServer.CorsSupportBehavior());
				System.ServiceModel.Description.ServiceThrottlingBehavior serviceThrottlingBehavior = new System.ServiceModel.Description.ServiceThrottlingBehavior();
				serviceThrottlingBehavior.MaxConcurrentCalls = 500;
				this._serviceHost.Description.Behaviors.Add(serviceThrottlingBehavior);
				this._serviceHost.Open();
				this._staticServiceHost = new System.ServiceModel.ServiceHost(typeof(Ixrarel.Windows.Common.BrowserSupport.StaticContentService), new System.Uri[0]);
				this._staticServiceHost.AddServiceEndpoint(typeof(Ixrarel.Windows.Common.BrowserSupport.IStaticContentService), webHttpBinding, staticContentAddress).Behaviors.Add(new System.ServiceModel.Description.WebHttpBehavior());
				this._staticServiceHost.Open();
				BaseApplication.logger.Debug("Started WCF");
				// Subscribed only after both hosts opened. The event is static, so each successful
				// call adds one more handler.
				Ixrarel.Windows.Common.SpellerServer.AppJsonService.OnNotifyProductAdded += new Ixrarel.Windows.Common.SpellerServer.AppJsonService.NotifyProductAddedHandler(this.OnOnNotifyProductAdded);
			}
			catch (System.Exception ex)
			{
				BaseApplication.logger.Error("Error in StartWcfervices", ex);
			}
		}

		/// <summary>
		/// Runs on a background task. It records the product-variant claims, reloads the token,
		/// refreshes the claims and compares by claim value. For example, before {A} and after {A,
		/// B} gives B as new, which shows a message and starts package installation without
		/// waiting. Errors are logged at debug level only.
		/// </summary>
		private void OnOnNotifyProductAdded()
		{
			System.Threading.Tasks.Task.Factory.StartNew(delegate
			{
				try
				{
					BaseApplication.logger.Debug("OnOnNotifyProductAdded");
					Ixrarel.Authorization.Client.ClaimsManager claimsManager = BaseApplication.AppComponentContainer.Resolve<Ixrarel.Authorization.Client.ClaimsManager>();
					Ixrarel.Windows.Common.Licensing.LicenseManager licenseManager = new Ixrarel.Windows.Common.Licensing.LicenseManager(this.config);
					System.Collections.Generic.List<Ixrarel.Authorization.Common.IxrarelClaim> ixrarelClaims = claimsManager.GetIxrarelClaims("ixrarel.productvariant");
					BaseApplication.logger.Debug(string.Format("productClaimsBeforeActivation {0}", ixrarelClaims.Count));
					licenseManager.LoadToken();
					claimsManager.RefreshClaims();
					System.Collections.Generic.List<Ixrarel.Authorization.Common.IxrarelClaim> ixrarelClaims2 = claimsManager.GetIxrarelClaims("ixrarel.productvariant");
					BaseApplication.logger.Debug(string.Format("productClaimsAfterActivation {0}", ixrarelClaims2.Count));
					List<Ixrarel.Authorization.Common.IxrarelClaim> newProductClaims = new List<Ixrarel.Authorization.Common.IxrarelClaim>();
					foreach (Ixrarel.Authorization.Common.IxrarelClaim ixrarelClaim in ixrarelClaims2)
					{
						if (!System.Linq.Enumerable.Any<Ixrarel.Authorization.Common.IxrarelClaim>(ixrarelClaims, (Ixrarel.Authorization.Common.IxrarelClaim claims) => claims.Value == ixrarelClaim.Value))
						{
							newProductClaims.Add(ixrarelClaim);
						}
					}
					BaseApplication.logger.Debug(string.Format("newProductClaims count: {0}", newProductClaims.Count));
					if (System.Linq.Enumerable.Any<Ixrarel.Authorization.Common.IxrarelClaim>(newProductClaims))
					{
						Ixrarel.Windows.Common.Dialogs.MessageDialogWithCheckbox.Show(string.Format(Ixrarel.Windows.Common.Localization.TranslationSource.Instance["MsgBoxNewContentBeingDownloaded"], this.config.ProductName), this.config, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
						new Ixrarel.Windows.Common.UI.Helpers.PackageInstallerHelper(this.config).InstallMissingPackagesAndShowMessageWhenDone(true);
					}
				}
				catch (System.Exception ex)
				{
					BaseApplication.logger.Debug(ex);
				}
			});
		}

		/// <summary>
		/// If StartWcfervices never created a host, Close throws and the error is logged. If the
		/// first Close throws, the second host is not closed.
		/// </summary>
		public void StopWcfServices()
		{
			try
			{
				this._serviceHost.Close();
				this._staticServiceHost.Close();
			}
			catch (System.Exception ex)
			{
				BaseApplication.logger.Error("Error in StopWcfervices", ex);
			}
		}

		/// <summary>
		/// Logs the exception and sends at most its first 149 characters to analytics; for example,
		/// a 1000-character text is cut to 149, and an 80-character one is sent whole. It hides the
		/// splash screen, then shows either a specific message for a missing runtime package or the
		/// full exception text.
		/// </summary>
		private static void MyFatalExceptionHandler(object sender, System.UnhandledExceptionEventArgs args)
		{
			System.Exception ex = (System.Exception)args.ExceptionObject;
			BaseApplication.logger.Fatal("Unhandled exception: " + ex);
			string exceptionText = ex.ToString();
			BaseApplication.gAnalyticsHelper?.PostExceptionRequest(exceptionText.Substring(0, System.Math.Min(149, exceptionText.Length)), true, "");
			Ixrarel.Windows.Common.UI.Helpers.SplashScreenHelper.Instance.ShowWindow(false);
			if (ex.ToString().Contains("The Visual C++ Redistributable for Visual Studio 2015 is required to run this program, but was not found on the system."))
			{
				System.Windows.MessageBox.Show("Det ser ut til at du mangler en installasjonspakke på maskinen: Visual C++ Redistributable for Visual Studio 2015. Kontakt din systemadministrator eller Ixrarel Support.", "Fatal Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
				return;
			}
			System.Windows.MessageBox.Show("Program fatal exception: " + ex, "Fatal Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
		}

		/// <summary>
		/// Runs cleanup only when the settings are registered in the app container, which is the
		/// sign that initialization went that far. It disposes the settings store and posts the
		/// session end. Every exception is swallowed, including a null container.
		/// </summary>
		private static void AppProcessExit(object sender, System.EventArgs e)
		{
			try
			{
				if (BaseApplication.AppComponentContainer.IsRegistered<Ixrarel.Windows.Common.Settings.IUserSettings>())
				{
					if (((BaseApplication)System.Windows.Application.Current).UserSettings != null)
					{
						((System.IDisposable)((BaseApplication)System.Windows.Application.Current).UserSettings.SettingsStore).Dispose();
					}
					BaseApplication.gAnalyticsHelper?.PostScreenViewRequest("ProcessExit", "end");
					BaseApplication.ixrarelAnalyticsHelper?.PostEventRequest("SessionEnd", "");
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Looks for .enc files in the product's tmp folder under roaming AppData and imports each
		/// file whose name has at least 5 characters, so a file named only ".enc" is skipped. The
		/// folder is removed only when nothing is left in it after the imports.
		/// </summary>
		protected void CreateProfiles(IIxrarelProductConfig config, Ixrarel.Windows.Common.Wordlists.IAppWordlistService appWordlistService)
		{
			string path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), config.ProductName, "tmp");
			System.IO.FileInfo[] filesInFolder = FileOperationHelper.GetFilesInFolder(path, "*.enc");
			if (filesInFolder.Length != 0)
			{
				foreach (System.IO.FileInfo fileInfo in filesInFolder)
				{
					if (fileInfo.Name.Length >= 5)
					{
						this.ImportAWordlist(fileInfo, appWordlistService);
					}
				}
				if (System.IO.Directory.GetFiles(path).Length == 0)
				{
					try
					{
						System.IO.Directory.Delete(path);
					}
					catch (System.Exception ex)
					{
						BaseApplication.logger.Error("Failed to remove wordlists tmp directory", ex);
					}
				}
			}
		}

		/// <summary>
		/// Decrypts the file with DES and reads entry names line by line.
		/// ReadUserWordsAndReplacements reads each entry's content and returns true to end the
		/// import; the two flags carry state across entries. Opening the file happens outside any
		/// try, so an open failure reaches the caller and the file is kept.
		/// </summary>
		private void ImportAWordlist(System.IO.FileInfo encryptedFile, Ixrarel.Windows.Common.Wordlists.IAppWordlistService appWordlistService)
		{
			System.Security.Cryptography.DESCryptoServiceProvider dESCryptoServiceProvider =  new System.Security.Cryptography.DESCryptoServiceProvider();
			System.Security.Cryptography.DESCryptoServiceProvider desProvider  = new System.Security.Cryptography.DESCryptoServiceProvider();
			// Key and IV are the same ASCII bytes, and DES needs exactly 8 bytes for each, so the
			// string must be 8 characters long.
			desProvider.Key = System.Text.Encoding.ASCII.GetBytes(BaseApplication.clsName);
			desProvider.IV = System.Text.Encoding.ASCII.GetBytes(BaseApplication.clsName);
			using (System.IO.FileStream fileStream = new System.IO.FileStream(encryptedFile.FullName, System.IO.FileMode.Open))
			{
				using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(fileStream, dESCryptoServiceProvider.CreateDecryptor(desProvider.Key, desProvider.IV), System.Security.Cryptography.CryptoStreamMode.Read))
				{
					using (System.IO.StreamReader reader = new System.IO.StreamReader(cryptoStream))
					{
						try
						{
							bool exceptionAdded = false;
							bool successfulImport = false;
							string name = reader.ReadLine();
							while (name != null)
							{
								try
								{
									if (BaseApplication.ReadUserWordsAndReplacements(encryptedFile, appWordlistService, name, reader, ref exceptionAdded, ref successfulImport))
									{
										break;
									}
									// The next name is read only when the entry did not end the
									// import.
									name = reader.ReadLine();
								}
								catch (System.Exception ex)
								{
									BaseApplication.logger.Error("While exporting " + name, ex);
									// The next pass reads on after the failed entry; the end of the file, or a file that cannot be read on (EndOfStream throws again), ends the import.
									if (reader.EndOfStream)
									{
										break;
									}
								}
							}
						}
						catch (System.Exception ex2)
						{
							BaseApplication.logger.Error("", ex2);
						}
					}
				}
			}
			try
			{
				// The file is removed whether or not its entries were imported, so a failed file
				// is not tried again, and the tmp folder can then be emptied.
				encryptedFile.Delete();
			}
			catch (System.Exception ex3)
			{
				BaseApplication.logger.Error("Failed to delete old wordlist File", ex3);
			}
		}
	}
}
