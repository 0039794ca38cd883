/*
 * Shows a dialog whose checkbox turns analytics on or off for RalveVex. The stored state is read
 * from an INI file through the GoogleAnalytics4 State component when the window loads and is
 * written back when OK is pressed. Window_Loaded records the initial checkbox value in
 * _WasEnabled, and ButtonOK_Click compares the new value with it to decide whether to show a
 * restart notice. When the state is NotLicensee, or Undefined with no harriet.ini found, the
 * controls are disabled and a forbidden label is shown, so OK then only closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AnalyticsOnOrOff
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the checkbox value as it stood after loading, where a null IsChecked counts as
        /// true.
        /// </summary>
        bool _WasEnabled;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var state = Jalnetro.Components.GoogleAnalytics4.State.GetStateFromIniFile("RalveVex");
            switch (state)
            {
                case Jalnetro.Components.GoogleAnalytics4.State.AnalyticsState.Disabled:
                    CheckEnabled.IsChecked = false;
                    break;
                case Jalnetro.Components.GoogleAnalytics4.State.AnalyticsState.Enabled:
                    CheckEnabled.IsChecked = true;
                    break;
                case Jalnetro.Components.GoogleAnalytics4.State.AnalyticsState.NotLicensee:
                    CheckEnabled.IsChecked = false;
                    CheckEnabled.IsEnabled = false;
                    LabelAnalytics.IsEnabled = false;
                    ButtonOK.IsEnabled = false;
                    LabelForbidden.Visibility = Visibility.Visible;
                    break;
                case Jalnetro.Components.GoogleAnalytics4.State.AnalyticsState.Undefined:
                    // An Undefined state is resolved by looking for harriet.ini beside the
                    // executable or under either of two product folders in the 32-bit Program
                    // Files. Any one hit leaves the checkbox enabled and checked.
                    var retrictedBuild = false;
                    if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\harriet.ini"))
                    {
                        retrictedBuild = true;
                    };
                    if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\SelroBex\RalveVex\harriet.ini"))
                    {
                        retrictedBuild = true;
                    };
                    if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\SelroBex\RalveVex SE\harriet.ini"))
                    {
                        retrictedBuild = true;
                    };
                    if (retrictedBuild)
                    {
                        CheckEnabled.IsChecked = true;
                    }
                    else
                    {
                        CheckEnabled.IsEnabled = false;
                        LabelAnalytics.IsEnabled = false;
                        ButtonOK.IsEnabled = false;
                        LabelForbidden.Visibility = Visibility.Visible;
                    }
                    break;
            }
            _WasEnabled = CheckEnabled.IsChecked ?? true;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // This is skipped when loading disabled the checkbox, so nothing is written for
            // non-licensees or builds without harriet.ini.
            if (CheckEnabled.IsEnabled)
            {
                bool isEnabled = CheckEnabled.IsChecked ?? true;
                Jalnetro.Components.GoogleAnalytics4.State.SetStateInIniFile("RalveVex", isEnabled ? Jalnetro.Components.GoogleAnalytics4.State.AnalyticsState.Enabled : Jalnetro.Components.GoogleAnalytics4.State.AnalyticsState.Disabled);
 
                if (_WasEnabled != isEnabled)
                {
                    // The message follows the direction of the change, so going from on to off
                    // picks the turned-off text and going from off to on picks the turned-on text.
                    var message = _WasEnabled ? Application.Current.FindResource("RestartBecauseTurnedOffMessageText").ToString() : Application.Current.FindResource("RestartBecauseTurnedOnMessageText").ToString();
                    MessageBox.Show(message, Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            Close();
        }
    }
}
