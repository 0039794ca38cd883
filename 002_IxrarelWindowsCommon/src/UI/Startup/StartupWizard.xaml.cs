/*
 * Runs a modal startup window that sends the user through a server-hosted sign-in page, activates
 * the license from the login result, loads settings, and then either shows a dialect tab or closes
 * and lets the application start. ShowStartupWizard stores the application routine and blocks in
 * ShowDialog, while StartupWizard_OnLoaded calls InitializeLogin, which builds the browser and
 * OIDC client and starts LoadWizardPageFromServer. That method runs the wizard page and the login
 * on a pool thread, then hands the result back to the UI thread for ProcessLoginResult.
 * ProcessLoginResult queues settings loading and the tab choice on the dispatcher, and a failed
 * attempt starts the sign-in over. FinishWizardAndStartApp sets the flags that ShowStartupWizard
 * returns to its caller along with the loaded settings.
 */
using Autofac;
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Login;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.SchoolServer;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Common.UI.Controls;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Logger;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;

namespace Ixrarel.Windows.Common.UI.Startup
{
    public partial class StartupWizard : MetroWindow
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(StartupWizard));
        /// <summary>
        /// Token of the latest tokenSource, passed to both the wizard page and LoginAsync so that
        /// one source governs a whole attempt.
        /// </summary>
        private CancellationToken _cancellation;
        /// <summary>
        /// Replaced on every LoadWizardPageFromServer call, so the instance made in the constructor
        /// is superseded by the first load.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// This and _settings are written by the work that ProcessLoginResult queues, and handed
        /// out by ShowStartupWizard; they stay false and null if the window closes before a login
        /// succeeds.
        /// </summary>
        private bool _areSettingsInitialized;
        private IUserSettings _settings;
        private ClaimsManager _claimsManager;

        /// <summary>
        /// Starts true and only FinishWizardAndStartApp clears it, so it stays true when the window
        /// is closed any other way.
        /// </summary>
        public bool ExitedAtLastStep { get; set; }
        /// <summary>
        /// Set only by FinishWizardAndStartApp; it is ShowStartupWizard's return value and also
        /// suppresses the exit prompt in MetroWindow_Closing.
        /// </summary>
        public bool ApplicationShouldStartAfterwards { get; set; }
        private bool _shouldExitWizardAfterActivation;
        private IIxrarelProductConfig _ixrarelProductConfig;
        /// <summary>
        /// Built in InitializeLogin on top of _systemBrowser, which both shows the wizard page and
        /// acts as the OIDC client's browser.
        /// </summary>
        private IdentityModel.OidcClient.OidcClient _oidcClient;
        private SystemBrowser _systemBrowser;
        private IApplicationRoutine _application;

        public StartupWizard(IIxrarelProductConfig ixrarelProductConfig)
        {
            ExitedAtLastStep = true;

            _shouldExitWizardAfterActivation = false;
            _ixrarelProductConfig = ixrarelProductConfig;
            _claimsManager = new ClaimsManager();

            InitializeComponent();

            tokenSource = new CancellationTokenSource();
            // DialectSelection and the view model behind DataContext are reached only after
            // InitializeComponent has run.
            DialectSelection.IxrarelProductConfig = ixrarelProductConfig;
            ViewModel.IxrarelProductConfig = _ixrarelProductConfig;
        }

        /// <summary>
        /// Casts DataContext on each access: a null data context yields null, and any other type
        /// throws.
        /// </summary>
        public StartupWizardViewModel ViewModel => (StartupWizardViewModel)DataContext;

        /// <summary>
        /// Blocks in ShowDialog until the window closes; the out values are whatever
        /// ProcessLoginResult stored in the meantime, and the result is true only if
        /// FinishWizardAndStartApp ran.
        /// </summary>
        public bool ShowStartupWizard(IApplicationRoutine application, out bool areSettingsInitialized, out IUserSettings settings)
        {
            _application = application;

            Utilities.SetWindowAccentFromProductConfig(_ixrarelProductConfig, this);

            ShowDialog();

            areSettingsInitialized = _areSettingsInitialized;
            settings = _settings;
            return ApplicationShouldStartAfterwards;
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            FinishWizardAndStartApp();
        }

        /// <summary>
        /// Controls are shown only when some product-variant claim equals PlusVariant; for example
        /// claims {"Basic"} with PlusVariant "Plus" hide them, and no claims at all also hide them,
        /// because All is true on an empty sequence.
        /// </summary>
        private void UpdateDialectControlVisibility()
        {
            ViewModel.DialectControlsVisible = Visibility.Visible;

            var ixrarelClaims = _claimsManager.GetIxrarelClaims("ixrarel.productvariant");
            Logger.Warn("UpdateDialectControlVisibility claims: " + string.Join(" | ", ixrarelClaims.Select(p => p.Value)));
            if (ixrarelClaims.All(c => c.Value != _ixrarelProductConfig.PlusVariant))
            {
                Logger.Warn("UpdateDialectControlVisibility hiding dialect controls. Plus variant: " +
                          _ixrarelProductConfig.PlusVariant);
                ViewModel.DialectControlsVisible = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Already-initialized settings collapse the dialect tab, which makes ProcessLoginResult
        /// finish the wizard instead of moving to that tab.
        /// </summary>
        private void UpdateDialectTabVisibility(bool areSettingsInitialized)
        {
            ViewModel.DialectTabVisible = areSettingsInitialized ? Visibility.Collapsed : Visibility.Visible;
            ViewModel.UpdateViewModel();
        }

        /// <summary>
        /// The flags must be set before Close, because Close raises MetroWindow_Closing, which
        /// reads ApplicationShouldStartAfterwards to skip the exit prompt.
        /// </summary>
        private void FinishWizardAndStartApp()
        {
            ApplicationShouldStartAfterwards = true;
            ExitedAtLastStep = false;
            Close();
        }

        /// <summary>
        /// SelectedTabIndex raises no change event itself, so UpdateViewModel is what moves the
        /// bound tab control.
        /// </summary>
        private void SwitchToNextTab()
        {
            ViewModel.SelectedTabIndex += 1;
            ViewModel.UpdateViewModel();
        }

        private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A window that is not visible closes without any prompt.
            if (Visibility == Visibility.Visible)
            {
                // First Page StartWizard -> No warning!
                if (ViewModel.SelectedTabIndex == 0 && ViewModel.DialectTabVisible == Visibility.Collapsed)
                {
                    return;
                }
                // User clicked x to exit startup wizard. Exiting wizard results in application exit so ask if they really mean it.
                if (!ApplicationShouldStartAfterwards)
                {
                    // Only an explicit No cancels the close; any other answer lets the window
                    // close.
                    if (System.Windows.MessageBoxResult.No ==
                        MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBoxSureToExitTextpilot"],
                                                       _ixrarelProductConfig,
                                                       MessageBoxButton.YesNo,
                                                       MessageBoxImage.Asterisk))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }



        /// <summary>
        /// Read from the application's appSettings on each access, and null when the key is absent.
        /// </summary>
        private string AccountWizardClientID
        {
            get
            {
                return System.Configuration.ConfigurationManager.AppSettings["AccountWizardClientID"];
            }
        }
        /// <summary>
        /// Creates a fresh browser and OIDC client on every call, starts the page load without
        /// waiting for it, and is called again from the welcome tab and after any failed attempt.
        /// </summary>
        public void InitializeLogin()
        {
            Logger.Debug("InitializeLogin");
            _systemBrowser = new SystemBrowser(OidcClientFactory.AccountAuthUrl, OidcClientFactory.AccountClientId);
            _oidcClient = OidcClientFactory.Create(_systemBrowser);

            LoadWizardPageFromServer();
            // The window stays minimized during sign-in; the work queued by ProcessLoginResult
            // sets it back to Normal.
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// The blocking .Result calls run on a pool thread, not the UI thread; the continuation
        /// runs whether that task succeeded or faulted, and it hands control back through
        /// Dispatcher.Invoke.
        /// </summary>
        async private void LoadWizardPageFromServer()
        {
            Logger.Debug("LoadWizardPageFromServer started");
            tokenSource = new CancellationTokenSource();
            _cancellation = tokenSource.Token;
            // Reuses the browser made by InitializeLogin and creates one only when none exists
            // yet.
            if (_systemBrowser == null)
            {
                _systemBrowser = new SystemBrowser(OidcClientFactory.AccountAuthUrl, OidcClientFactory.AccountClientId);
            }

            string queryString = BuildWizardQueryString();

            Task.Run(() =>
            {
                try
                {

                    // Blocks until the wizard page finishes and yields the parameters it
                    // collected; any failure arrives as an AggregateException, whose
                    // InnerException the catch below inspects.
                    Dictionary<string, string> extraParameters = _systemBrowser.StartupWiz(queryString, _cancellation).Result;
                    
                    Logger.Debug("WA-1009-DBG: wizard page loaded");
                    // A prompt value already returned by the page is kept as it is.
                    if (!extraParameters.ContainsKey("prompt"))
                    {
                        // Force a new login for security reasons
                        extraParameters.Add("prompt", "login");
                    }
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    Logger.Debug("WA-1009-DBG: LoginAsync started");
                    var result = _oidcClient.LoginAsync(new IdentityModel.OidcClient.LoginRequest() { FrontChannelExtraParameters = extraParameters }, _cancellation).Result;
                    // Hidden once the login returns; the continuation shows the splash again while
                    // the result is processed.
                    SplashScreenHelper.Instance.ShowWindow(false);
                    Logger.Debug($"WA-1009-DBG: LoginAsync finished in: {stopwatch.ElapsedMilliseconds}");
                    return result;
                }
                catch (Exception e)
                {
                    Logger.Error("Error in LoadWizardPageFromServer: ", e);
                    // Cancellation is recognised only by the inner exception's message text.
                    if (e.InnerException?.Message == "A task was canceled.")
                    {
                        tokenSource.Dispose();
                    }
                    // Rethrowing faults the task, so t.Result throws in the continuation, and its
                    // catch then starts a new sign-in.
                    throw;
                }

            }).ContinueWith(t =>
            {
                // Invoke runs synchronously on the UI thread, which ProcessLoginResult needs for
                // its dialogs and controls.
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        Logger.Debug($"WA-1009-DBG: ProcessLoginResult started");
                        SplashScreenHelper.Instance.ShowWindow(true);
                        var activationResult = ProcessLoginResult(t.Result);
                        SplashScreenHelper.Instance.ShowWindow(false);
                        // A refused activation says why; a failed login has shown its own message.
                        if (activationResult != LicenseActivationResult.Success && !t.Result.IsError)
                            MessageDialogWithCheckbox.Show(LicenseManager.MapActivationResultToMessage(activationResult, _ixrarelProductConfig), _ixrarelProductConfig, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Error in LoadWizardPageFromServer/ProcessLoginResult: ", e);
                        // Any failure, from the background stage or from processing, restarts the
                        // whole sign-in.
                        InitializeLogin();
                    }
                });
            });
        }



        /// <summary>
        /// Produces "&lt;AccountAuthUrl&gt;/startupwiz/welcome?client_id=…&amp;LicenseType=…"; the
        /// collection made by ParseQueryString URL-encodes each pair when it is turned into a
        /// string.
        /// </summary>
        private string BuildWizardQueryString()
        {
            NameValueCollection qscoll = HttpUtility.ParseQueryString(string.Empty);


            qscoll["client_id"] = AccountWizardClientID;

            LicenseManager licVerifrikator = new LicenseManager(_ixrarelProductConfig);
            qscoll["LicenseType"] = licVerifrikator.GetLicenseType();
            qscoll["LicenseKey"] = licVerifrikator.GetActivationCode();
            qscoll["Guid"] = licVerifrikator.GetIxrarelGuid();

            qscoll["IsSharedLicense"] = licVerifrikator.IsSharedLicense.ToString();
            if (licVerifrikator.IsSharedLicense)
            {
                // For a shared license, the activation code set above is replaced by the shared
                // license file's content.
                qscoll["LicenseKey"] = licVerifrikator.GetSharedLicenseFileContent();
            }

            qscoll["NetworkIniFileExists"] = SchoolServerManager.NetworkIniFileExists.ToString();
            qscoll["UiLanguage"] = TranslationSource.Instance.CurrentCulture.TwoLetterISOLanguageName;

            // Null when there is no entry assembly.
            qscoll["Version"] = Assembly.GetEntryAssembly()?.GetName().Version.ToString();

            qscoll["callbackUri"] = LoginUris.CallbackUriBase;

            // Convert object to URI
            UriBuilder builder = new UriBuilder($"{OidcClientFactory.AccountAuthUrl}/startupwiz/welcome")
            { Query = qscoll.ToString() };

            return builder.ToString();
        }

        /// <summary>
        /// Makes a blocking GET on each read; only a 200 response gives true, and any other status
        /// or any exception gives false.
        /// </summary>
        public bool IsConnectedToAccountServer
        {
            get
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        using (var response = client.GetAsync(OidcClientFactory.AccountAuthUrl).Result)
                        {
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Gör inget
                }

                return false;
            }
        }


        /// <summary>
        /// On a login error it shows a message, restarts from the welcome tab and returns
        /// ExceptionDuringActivation, which the caller does not report again. On success it
        /// activates, refreshes claims, queues the settings and tab work on the dispatcher, and
        /// returns the activation result before that work runs; the queued work runs whatever the
        /// result.
        /// </summary>
        private LicenseActivationResult ProcessLoginResult(IdentityModel.OidcClient.LoginResult result)
        {
            var stopwatch = Stopwatch.StartNew();
            if (result.IsError)
            {
                Logger.Error("Error when logging in: " + result.Error);

                string errorMsg = TranslationSource.Instance["StartupWizardActivationLoginGeneralErrorMsg"];
                // Manipulerad lokal tid?
                if (result.Error.Contains("IDX10222"))
                {
                    // The message is formatted with the product name.
                    errorMsg = string.Format(TranslationSource.Instance["StartupWizardActivationWrongDateOnComputer"], _ixrarelProductConfig.ProductName);
                }
                // Utgången token?
                else if (result.Error.Contains("IDX10223"))
                {
                    errorMsg = TranslationSource.Instance["StartupWizardActivationExpiredTokenMsg"];
                }

                MessageDialogWithCheckbox.Show(errorMsg, _ixrarelProductConfig, MessageBoxButton.OK, MessageBoxImage.Error);

                // Reload first tab
                WelcomeTab_OnPreviewMouseLeftButtonUp(null, null);

                return LicenseActivationResult.ExceptionDuringActivation;
            }

            // A missing claim is logged as an empty value.
            var claimProductVariant = result.User.Claims.FirstOrDefault(o => o.Type == "ixrarel.productvariant")?.Value;
            var claimProduct = result.User.Claims.FirstOrDefault(o => o.Type == "Ixrarel.Product")?.Value;
            Logger.Debug($"Successfully logged in. Product: {claimProduct} | Product variant: {claimProductVariant}");

            var licManager = new LicenseManager(_ixrarelProductConfig);
            var licActivationResult = licManager.ActivateWithLoginResult(result);

            // Waits at most 10 seconds; on timeout the method carries on while the task keeps
            // running, so the claims read later may not yet be refreshed.
            Task.Run(() =>
            {
                licManager.ActivateSharedLicense();
                _claimsManager.RefreshClaims();
            }).Wait(10000);
            
            try
            {
                // Makes the current principal the default for new threads in the domain; the call
                // throws once a default principal is already set, as on a later attempt, and that
                // is ignored.
                AppDomain.CurrentDomain.SetThreadPrincipal(Thread.CurrentPrincipal);
            }
            catch (Exception)
            {
                // ignored
            }

            // Queued rather than run inline, so it runs only after the current dispatcher work has
            // yielded.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                _areSettingsInitialized = _application.LoadSettings(_ixrarelProductConfig, licManager, out _settings);
                UpdateDialectTabVisibility(_areSettingsInitialized);

                WindowState = System.Windows.WindowState.Normal;

                // Sätt DialectControlsVisible
                if (ViewModel.DialectTabVisible == Visibility.Visible)
                {
                    UpdateDialectControlVisibility();
                }

                // Settings already loaded, or no Plus variant, both lead straight to finishing;
                // only a visible tab with visible controls moves the user on to the dialect tab.
                if (ViewModel.DialectTabVisible == Visibility.Visible &&
                    ViewModel.DialectControlsVisible == Visibility.Visible)
                {
                    // Visa nästkommande flik
                    NextButton.IsEnabled = true;
                    NextButton.Visibility = Visibility.Visible;
                    SwitchToNextTab();
                }
                else
                {
                    // Avsluta wizarden
                    FinishWizardAndStartApp();
                }
            });

            Logger.Debug($"WA-1009-DBG: ProcessLoginResult: {stopwatch.ElapsedMilliseconds}");
            return licActivationResult;
        }

        /// <summary>
        /// Sign-in starts as soon as the window is loaded.
        /// </summary>
        private void StartupWizard_OnLoaded(object sender, RoutedEventArgs e)
        {
            InitializeLogin();
        }

        /// <summary>
        /// Also called by ProcessLoginResult with null arguments to restart the sign-in after a
        /// login error.
        /// </summary>
        private void WelcomeTab_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NextButton.Visibility = Visibility.Collapsed;

            InitializeLogin();

        }

        /// <summary>
        /// Restarts the whole application instead of continuing the wizard.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            BaseApplication.RestartAppImmediately();
        }
    }
}
