/*
 * Shows the About dialog, with the product name, version, UI language, licence key, an analytics
 * opt-in checkbox and a button that starts the unlicenser. The constructor translates the labels,
 * applies the skin, loads the licence key and then hides the sections that don't apply, shrinking
 * the window to match. Window_Loaded records the analytics state, the checkbox handlers persist
 * each change to the INI file and to GA4, and Window_Closing compares the two states to decide
 * whether to show a restart notice.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using Jalnetro.Components.GoogleAnalytics4;
using Talsatec;
using static Talsatec.GA4Helper.GoogleAnalytics4;
using RalveVex.Resources;

namespace RalveVex.Views.Windows
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// True only while the constructor runs, so that setting CheckAnalytics.IsChecked does not
        /// trigger the Checked/Unchecked handlers and write the INI file.
        /// </summary>
        private bool _IsLoading;

        /// <summary>
        /// The analytics state captured at load time, which Window_Closing compares against the
        /// current state.
        /// </summary>
        private bool _GA4WasEnabled;

        public AboutWindow()
        {
            InitializeComponent();
            // This must be set before IsChecked is assigned below, or the initial value would be
            // persisted as if the user had chosen it.
            _IsLoading = true;
            DoI18n();
            UpdateSkin();
            InitLicence();
            // Tracks whether the analytics rows stay shown, which decides the height used when the
            // licence grid is also hidden.
            bool grid_licence_visible = true;
            if (GA4.IsAnalyticsAvailable)
            {
                grid_licence_visible = true;
                CheckAnalytics.IsChecked = GA4.IsEnabled;
            }
            else
            {
                LabelAnalytics.Visibility = Visibility.Collapsed;
                CheckAnalytics.Visibility = Visibility.Collapsed;
                TextCheckAnalytics.Visibility = Visibility.Collapsed;
                // The licence grid is still shown here, so this height applies only if the build
                // is licensed: analytics unavailable and licensed gives 224.
                this.Height = 224;
                grid_licence_visible = false;
            }
            // Not licensed gives 236 with analytics shown and 186 without. Available and licensed
            // keeps the height set in XAML.
            if (!FeaturesUtils.IsLicensedVersion)
            {
                GridLicence.Visibility = Visibility.Collapsed;
                if (grid_licence_visible)
                {
                    this.Height = 236;
                }
                else
                {
                    this.Height = 186;
                }
            }
            _IsLoading = false;
        }

        #region I18 and Dependecy properties

        /// <summary>
        /// Holds the engine's licence key, set by InitLicence so the XAML can bind to it.
        /// </summary>
        public string LicenceKey
        {
            get { return (string)GetValue(LicenceKeyProperty); }
            set { SetValue(LicenceKeyProperty, value); }
        }
        // Using a DependencyProperty as the backing store for LicenceKey.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LicenceKeyProperty =
            DependencyProperty.Register("LicenceKey", typeof(string), typeof(AboutWindow));

        public void DoI18n()
        {
            // If any lookup throws, the error is logged and the remaining labels keep their XAML
            // text.
            try
            {
                string productName = FeaturesUtils.BuildName;
                string versionNum = App.RalveVexVersionString;

                // Update title
                Title = I18N.About.Title;

                // Set the program name and version number label
                lblAppTitle.Content = productName + " " + versionNum;

                // Set the language (from current UI Culture)
                lblLanguage.Content = I18N.LanguageFromCode(Thread.CurrentThread.CurrentUICulture.Name.ToLowerInvariant());

                // Set the label for the licence key entry box
                LabelLicenceKey.Content = I18N.About.LabelLicenceKey_Text;

                // Caption for OK button
                BtnOK_Caption.Text = I18N.Settings.BtnOK_Text;

                // Caption for ga4 preference
                LabelAnalytics.Content = I18N.About.LabelAnalytics_Text;
                TextCheckAnalytics.Text = I18N.About.TextCheckAnalytics_Text;

                // Delete licence button caption
                btnDeleteLicence.Content = I18N.About.BtnDeleteLicence_Text;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
        #endregion

        #region Control events
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void BtnDeleteLicence_Click(object sender, RoutedEventArgs e)
        {
            // The button is visible only if the executable existed when the window loaded. The app
            // closes straight after launching it.
            Process.Start(new ProcessStartInfo { FileName = UnlicenserPath() });
            App.Close();
        }


        /// <summary>
        /// This sets the skin with all the images.
        /// </summary>
        public void UpdateSkin()
        {
            try
            {
                // The OK icon comes from the settings skin that matches the toolbar's current
                // skin.
                ResourceDictionary skin = RalveVex.Resources.ResourceHelper.GetSettingsSkin(App.Toolbar.ToolbarSkin);
                btnOK_Image.Source = (System.Windows.Media.ImageSource)skin["Icon_OK"];

            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
        #endregion

        #region Init Settings/KeySettings

        /// <summary>
        /// Loads the licence key from the engine
        /// </summary>
        public void InitLicence()
        {
            try
            {
                LicenceKey = App.Engine.LicenceKey;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
        #endregion

        private string UnlicenserPath()
        {
            // The unlicenser is expected next to the application's own binaries.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Talsatec Unlicenser.exe");
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Hidden rather than Collapsed, so the button keeps its layout space when the
            // unlicenser is missing.
            if (File.Exists(UnlicenserPath()))
                btnDeleteLicence.Visibility = Visibility.Visible;
            else
                btnDeleteLicence.Visibility = Visibility.Hidden;
            _GA4WasEnabled = GA4.IsEnabled;
        }


        private void CheckAnalytics_Checked(object sender, RoutedEventArgs e)
        {
            if (_IsLoading)
            {
                return;
            }
            // The INI setting is written first, then the runtime flag is changed.
            State.SetStateInIniFile("RalveVex", State.AnalyticsState.Enabled);
            GA4.IsEnabled = true;
        }

        private void CheckAnalytics_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_IsLoading)
            {
                return;
            }
            State.SetStateInIniFile("RalveVex", State.AnalyticsState.Disabled);
            GA4.IsEnabled = false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The notice appears only if the final state differs from the loaded state, so
            // toggling the checkbox off and back on shows nothing. Closing is never cancelled.
            if (_GA4WasEnabled != GA4.IsEnabled)
            {
                string message;
                if (_GA4WasEnabled)
                {
                    message = I18N.GetText("RestartBecauseTurnedOffMessageText");
                }
                else
                {
                    message = I18N.GetText("RestartBecauseTurnedOnMessageText");
                }
                MessageBox.Show(message, FeaturesUtils.BuildName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
}
