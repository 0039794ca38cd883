/*
 * Code-behind for the licence panel in settings: it takes its view model, product config and
 * application routine from the settings window's container and handles the panel's links and
 * buttons. Most navigation actions open an account page or start a process and then close the
 * hosting window. Logout also signs out of the identity provider, deletes local cookies and the
 * licence file, and then hands off to the exit hotkey handler. Export and import of user data go
 * through the application routine with a localized file filter.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Autofac;
using IdentityModel.OidcClient;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Login;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Logger;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Ixrarel.Windows.Common.UI.Settings
{
    /// <summary>
    /// Interaction logic for LicensePanelUC.xaml
    /// </summary>
    public partial class LicensePanelUC : UserControl
    {
        private IIxrarelProductConfig _ixrarelProductConfig;
        protected IApplicationRoutine _applicationRoutine;

        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(LicensePanelUC));

        public LicensePanelUC()
        {
            // The data context is set before InitializeComponent so that bindings in the markup
            // resolve against the view model as soon as they are created.
            // SettingsWindow.AppComponentContainer must already be built when this panel is
            // constructed.
            DataContext = SettingsWindow.AppComponentContainer.Resolve<LicenseViewModel>();
            _ixrarelProductConfig = SettingsWindow.AppComponentContainer.Resolve<IIxrarelProductConfig>();
            _applicationRoutine = SettingsWindow.AppComponentContainer.Resolve<IApplicationRoutine>();
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's target with Notepad instead of following it, then closes the
            // hosting window; marking the event handled stops the default navigation.
            Process.Start("notepad.exe", e.Uri.ToString());
            System.Windows.Window.GetWindow(this)?.Close();
            e.Handled = true;
        }

        private void AddProductButton_Click(object sender, RoutedEventArgs e)
        {
            OpenAccountPage("");
        }

        private async void LogoutButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The window is closed before any await, so the rest of the method runs after the
            // panel is gone.
            System.Windows.Window.GetWindow(this)?.Close();

            var licenseManager = new LicenseManager(_ixrarelProductConfig);
            
            // The identity provider logout is best effort: any failure is only logged, and the
            // local cleanup below still runs.
            try
            {
                var browser = new SystemBrowser(OidcClientFactory.AccountAuthUrl, OidcClientFactory.AccountClientId);
                var oidcClient = OidcClientFactory.Create(browser);
                // The stored identity token is passed as a hint and the browser runs hidden, so no
                // sign-out page is shown to the user.
                var startUrl = await oidcClient.PrepareLogoutAsync(
                    new LogoutRequest
                    {
                        IdTokenHint = licenseManager.GetIdentityToken(),
                        BrowserDisplayMode = IdentityModel.OidcClient.Browser.DisplayMode.Hidden
                    });

                await browser.Logout(startUrl, oidcClient.Options.PostLogoutRedirectUri);
            }
            catch (System.Exception ex)
            {
                Logger.Warn("Exception when logging out", ex);
            }

            // These steps run whether or not the remote logout succeeded.
            BrowserCookieHelper.DeleteGoogleCookies();
            licenseManager.DeleteLicenseFile();

            BaseApplication.AppComponentContainer.Resolve<AppHotkeysMethodsHolder>().OnExitHotKey(sender, e);
        }

        private void OpenAccountPage(string redirectUrl = "")
        {
            // redirectUrl is passed to the helper unchanged; callers in this class pass an empty
            // string or /Manage.
            LoginHelpers.OpenAccountPageWithAutoLogin(_ixrarelProductConfig, redirectUrl);
            System.Windows.Window.GetWindow(this)?.Close();
        }

        private void SeeAllProductsLink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OpenAccountPage();
            e.Handled = true;
        }

        private void OpenAccountOverlayLink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The user has authenticated to the account web server, and we now
            // can refresh the license data by restarting the app
            BaseApplication.RestartAppImmediately();
            e.Handled = true;
        }

        private void UserEmailLink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OpenAccountPage("/Manage");
            e.Handled = true;
        }

        private void ExportUserDataButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The file filter text comes from the localized string table.
            _applicationRoutine.ExportSettings(_ixrarelProductConfig, TranslationSource.Instance["TextpilotExportFilter"]);
        }

        private void ImportUserDataButton_OnClick(object sender, RoutedEventArgs e)
        {
            var result = MessageDialogWithCheckbox.Show(TranslationSource.Instance["MsgBoxSettingsImport"], _ixrarelProductConfig, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);
            // Only Yes starts the import; No and Cancel leave the settings unchanged.
            if (result == MessageBoxResult.Yes)
            {
                _applicationRoutine.ImportSettings(_ixrarelProductConfig, TranslationSource.Instance["TextpilotExportFilter"]);
            }
        }
    }
}
