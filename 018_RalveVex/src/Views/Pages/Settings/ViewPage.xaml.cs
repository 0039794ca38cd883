/*
 * Presents the toolbar view settings as a WPF page: size and skin radio buttons, caption and
 * docking checkboxes, and one checkbox per toolbar button. The constructor sets IsInitializing,
 * builds the XAML, stores the owning window, applies localized captions and copies current values
 * from App.Engine, the dock setting and an ini file into the controls and the bool dependency
 * properties, then clears the flag. After that, each change handler pushes its value to
 * App.Toolbar, usually to App.Engine as well, and most post an analytics event. UpdateSkin is
 * driven from outside with a resource dictionary and only swaps the icon images.
 */
using Talsatec;
using RalveVex.Utility;
using GA4Helper = Talsatec.GA4Helper;
using Talsatec.ClsInterface;
using Settings_res = RalveVex.Resources.I18N.Settings;
using RalveVex.Views.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static RalveVex.Utility.LanguageIndependentSettings;

namespace RalveVex.Views.Pages.Settings
{
    public partial class ViewPage : Page
    {
        /// <summary>
        /// Registered with no metadata, so this flag and the other eleven default to false until
        /// InitSettings assigns them. The change handlers read these properties rather than the
        /// controls, so a property must already hold the new checkbox state when its handler runs.
        /// </summary>
        public static readonly DependencyProperty ShowCaptionsProperty = DependencyProperty.Register("ShowCaptions", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty DockToWindowProperty = DependencyProperty.Register("DockToWindow", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowPlayButtonProperty = DependencyProperty.Register("ShowPlayButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowCheckButtonProperty = DependencyProperty.Register("ShowCheckButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowHelpButtonProperty = DependencyProperty.Register("ShowHelpButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowFontButtonProperty = DependencyProperty.Register("ShowFontButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowSaveButtonProperty = DependencyProperty.Register("ShowSaveButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowExtrasButtonProperty = DependencyProperty.Register("ShowExtrasButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowHomophonesButtonProperty = DependencyProperty.Register("ShowHomophonesButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowDictateButtonProperty = DependencyProperty.Register("ShowDictateButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowPredictionButtonProperty = DependencyProperty.Register("ShowPredictionButton", typeof(bool), typeof(ViewPage));
        public static readonly DependencyProperty ShowScanButtonProperty = DependencyProperty.Register("ShowScanButton", typeof(bool), typeof(ViewPage));

        /// <summary>
        /// CLR wrapper over the dependency property. Reads and writes go through GetValue and
        /// SetValue, so a value set here is the same one any binding on ShowCaptionsProperty sees.
        /// </summary>
        public bool ShowCaptions
        {
            get { return (bool)GetValue(ShowCaptionsProperty); }
            set { SetValue(ShowCaptionsProperty, value); }
        }
        /// <summary>
        /// True only when ToolbarDockSetting is toolbar_locks_to_current_window.
        /// ChkDockToWindow_CheckedChanged maps it back to one of two ToolbarStatusEnum values.
        /// </summary>
        public bool DockToWindow
        {
            get { return (bool)GetValue(DockToWindowProperty); }
            set { SetValue(DockToWindowProperty, value); }
        }

        public bool ShowPlayButton
        {
            get { return (bool)GetValue(ShowPlayButtonProperty); }
            set { SetValue(ShowPlayButtonProperty, value); }
        }
        public bool ShowCheckButton
        {
            get { return (bool)GetValue(ShowCheckButtonProperty); }
            set { SetValue(ShowCheckButtonProperty, value); }
        }
        public bool ShowHelpButton
        {
            get { return (bool)GetValue(ShowHelpButtonProperty); }
            set { SetValue(ShowHelpButtonProperty, value); }
        }
        public bool ShowFontButton
        {
            get { return (bool)GetValue(ShowFontButtonProperty); }
            set { SetValue(ShowFontButtonProperty, value); }
        }
        public bool ShowSaveButton
        {
            get { return (bool)GetValue(ShowSaveButtonProperty); }
            set { SetValue(ShowSaveButtonProperty, value); }
        }
        public bool ShowExtrasButton
        {
            get { return (bool)GetValue(ShowExtrasButtonProperty); }
            set { SetValue(ShowExtrasButtonProperty, value); }
        }
        public bool ShowHomophonesButton
        {
            get { return (bool)GetValue(ShowHomophonesButtonProperty); }
            set { SetValue(ShowHomophonesButtonProperty, value); }
        }
        public bool ShowDictateButton
        {
            get { return (bool)GetValue(ShowDictateButtonProperty); }
            set { SetValue(ShowDictateButtonProperty, value); }
        }
        public bool ShowPredictionButton
        {
            get { return (bool)GetValue(ShowPredictionButtonProperty); }
            set { SetValue(ShowPredictionButtonProperty, value); }
        }
        public bool ShowScanButton
        {
            get { return (bool)GetValue(ShowScanButtonProperty); }
            set { SetValue(ShowScanButtonProperty, value); }
        }

        /// <summary>
        /// Set once in the constructor. The skin handlers call its UpdateSkin after changing the
        /// skin index.
        /// </summary>
        private SettingsWindow Owner { get; }
        /// <summary>
        /// Guard read by every handler. While it is true, control changes are treated as
        /// programmatic loading and are not pushed to App.Toolbar, App.Engine or analytics.
        /// </summary>
        private bool IsInitializing { get; set; }

        /// <summary>
        /// Takes the settings window hosting the page and keeps it in Owner for the skin handlers.
        /// The body runs in a fixed order: flag, controls, owner, captions, values, flag.
        /// </summary>
        public ViewPage(SettingsWindow owner)
        {
            try
            {
                // Raised before InitializeComponent so that events fired while the XAML builds its
                // controls, and while InitSettings checks radios and sets properties, are ignored
                // by the handlers.
                IsInitializing = true;
                // Creates the named controls used by DoI18n, InitSettings and UpdateSkin, so
                // nothing that touches them may run before this call.
                InitializeComponent();
                Owner = owner;
                DoI18n();
                // Loads current values after the captions are set. Any Checked or changed event
                // this triggers sees IsInitializing still true.
                InitSettings();
                // From here on, every control change counts as a user change.
                IsInitializing = false;
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failure leaves the page partly built instead of
                // propagating to the settings window.
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Copies localized strings from the Settings view resources into group headers and
        /// captions. A failure partway leaves the remaining labels with whatever text the XAML gave
        /// them.
        /// </summary>
        private void DoI18n()
        {
            try
            {
                // The size radios and the caption and dock checkboxes take their text through
                // Content.
                groupToolbar.Header = Settings_res.View.GroupToolbar_Text;
                radSmall.Content = Settings_res.View.RadSmall_Text;
                radMedium.Content = Settings_res.View.RadMedium_Text;
                radLarge.Content = Settings_res.View.RadLarge_Text;
                chkShowCaptions.Content = Settings_res.View.ChkShowCaptions_Text;
                chkDockToWindow.Content = Settings_res.View.ChkDockToWindow_Text;

                groupButtons.Header = Settings_res.View.GroupButtons_Text;
                // The per-button checkboxes are captioned through the Text of separate _Caption
                // elements, which sit alongside the _Image elements that UpdateSkin fills.
                chkShowPlay_Caption.Text = Settings_res.View.ChkShowPlay_Text;
                chkShowCheck_Caption.Text = Settings_res.View.ChkShowCheck_Text;
                chkShowHelp_Caption.Text = Settings_res.View.ChkShowHelp_Text;
                chkShowFont_Caption.Text = Settings_res.View.ChkShowFont_Text;
                chkShowSave_Caption.Text = Settings_res.View.ChkShowSave_Text;
                chkShowExtras_Caption.Text = Settings_res.View.ChkShowExtras_Text;
                chkShowHomophones_Caption.Text = Settings_res.View.ChkShowHomophones_Text;
                chkShowDictate_Caption.Text = Settings_res.View.ChkShowDictate_Text;
                chkShowPrediction_Caption.Text = Settings_res.View.ChkShowPrediction_Text;
                chkShowScan_Caption.Text = Settings_res.View.ChkShowScan_Text;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Public, so it can also be called after construction. In that case IsInitializing is
        /// false, and any change events raised by these assignments reach the handlers as if the
        /// user had made them.
        /// </summary>
        public void InitSettings()
        {
            try
            {
                // One radio is checked per known size. A ToolbarSize outside Small, Medium and
                // Large leaves the size radios as the XAML built them.
                switch (App.Engine.ToolbarSize)
                {
                    case ToolbarSizes.Small:
                        radSmall.IsChecked = true;
                        break;
                    case ToolbarSizes.Medium:
                        radMedium.IsChecked = true;
                        break;
                    case ToolbarSizes.Large:
                        radLarge.IsChecked = true;
                        break;
                }
                ShowCaptions = App.Engine.ShowCaptions;
                // DockToWindow comes from the dock setting, not from App.Engine. Any status other
                // than toolbar_locks_to_current_window, for example
                // toolbar_normal_window_with_title_bar, yields false.
                DockToWindow = ToolbarDockSetting == ToolbarStatusEnum.toolbar_locks_to_current_window;

                // Skin indexes 0, 1 and 2 map to radSkin0, radSkin1 and radSkin2. Any other index
                // leaves all three as they were.
                switch (App.Engine.ToolbarSkin)
                {
                    case 0:
                        radSkin0.IsChecked = true;
                        break;
                    case 1:
                        radSkin1.IsChecked = true;
                        break;
                    case 2:
                        radSkin2.IsChecked = true;
                        break;
                }

                // These visibility flags are copied straight from App.Engine. The dictate flag
                // below is the exception.
                ShowPlayButton = App.Engine.ShowPlayButton;
                ShowCheckButton = App.Engine.ShowCheckButton;
                ShowHelpButton = App.Engine.ShowHelpButton;
                ShowFontButton = App.Engine.ShowFontButton;
                ShowSaveButton = App.Engine.ShowSaveButton;
                ShowExtrasButton = App.Engine.ShowExtrasButton;
                ShowHomophonesButton = App.Engine.ShowHomophonesButton;
                // The inner try keeps an ini read failure from skipping the prediction and scan
                // flags after it.
                try
                {
                    // Read from the Toolbar section with "false" as the default, then lowercased
                    // with the invariant culture so letter case does not matter.
                    string showASR = IniFiles.GetRalveVexSetting("Toolbar", "ShowASR", "false").ToLowerInvariant();
                    // Only "1" or "true" enable the button. "TRUE" becomes "true" and passes,
                    // while "yes", "0" or an empty value turn it off.
                    if (showASR == "1" || showASR == "true")
                    {
                        ShowDictateButton = true;
                    }
                    else
                    {
                        ShowDictateButton = false;
                    }
                }
                catch { }
                // Reached even when the ini read failed. In that case ShowDictateButton keeps
                // whatever value it had, which is false on the first call.
                ShowPredictionButton = App.Engine.ShowPredictionButton;
                ShowScanButton = App.Engine.ShowScanButton;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Refreshes the ten button icons from a skin resource dictionary supplied by the caller.
        /// It changes no settings and does not check IsInitializing.
        /// </summary>
        public void UpdateSkin(ResourceDictionary toolbarDict)
        {
            try
            {
                // Each entry is looked up by its Icon_ key and cast to ImageSource. A value of
                // another type throws InvalidCastException, which stops the sequence: earlier
                // icons are already updated and later ones keep their old images.
                chkShowPlay_Image.Source = (ImageSource)toolbarDict["Icon_Play"];
                chkShowCheck_Image.Source = (ImageSource)toolbarDict["Icon_Check"];
                chkShowHelp_Image.Source = (ImageSource)toolbarDict["Icon_Help"];
                chkShowFont_Image.Source = (ImageSource)toolbarDict["Icon_Font"];
                chkShowSave_Image.Source = (ImageSource)toolbarDict["Icon_Save"];
                chkShowExtras_Image.Source = (ImageSource)toolbarDict["Icon_Extras"];
                chkShowHomophones_Image.Source = (ImageSource)toolbarDict["Icon_Homophones"];
                chkShowDictate_Image.Source = (ImageSource)toolbarDict["Icon_Dictate"];
                chkShowPrediction_Image.Source = (ImageSource)toolbarDict["Icon_Prediction"];
                chkShowScan_Image.Source = (ImageSource)toolbarDict["Icon_Scan"];
            }
            catch (Exception ex)
            {
                // A null dictionary also ends up here, after the first lookup, leaving every icon
                // unchanged.
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Checked fires only on the radio becoming checked, so each size has its own handler and
        /// unchecking needs none.
        /// </summary>
        private void RadSmall_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    // Only App.Toolbar receives the size here. The caption, skin and most button
                    // handlers also write App.Engine.
                    App.Toolbar.ToolbarSize = ToolbarSizes.Small;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void RadMedium_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ToolbarSize = ToolbarSizes.Medium;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void RadLarge_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ToolbarSize = ToolbarSizes.Large;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Serves both checking and unchecking by reading ShowCaptions, which must already reflect
        /// the checkbox when this runs.
        /// </summary>
        private void ChkShowCaptions_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    // The toolbar is updated first and App.Engine second. If the toolbar
                    // assignment throws, App.Engine keeps the old value and the error is only
                    // logged.
                    App.Toolbar.ShowCaptions = ShowCaptions;
                    App.Engine.ShowCaptions = ShowCaptions;
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Switches the toolbar between docked mode with no title bar and a normal window with one.
        /// It saves the choice in ToolbarDockSetting and posts a ToolbarDocked analytics event with
        /// docked set to "true" or "false".
        /// </summary>
        private async void ChkDockToWindow_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    if (DockToWindow)
                    {
                        // Called before the dock setting and chrome change, so the toolbar's own
                        // docking step runs while ToolbarDockSetting still holds its previous
                        // value.
                        App.Toolbar.DockToWindowSelected();
                        ToolbarDockSetting = ToolbarStatusEnum.toolbar_locks_to_current_window;
                        // A zero caption height removes the caption strip from the window chrome,
                        // and collapsing TitleBarArea hides its content.
                        App.Toolbar.MainWindowChrome.CaptionHeight = 0;
                        App.Toolbar.TitleBarArea.Visibility = Visibility.Collapsed;
                        // Requests a new measure pass so the toolbar lays out again without the
                        // title bar area.
                        App.Toolbar.InvalidateMeasure();
                        GA4Helper.GoogleAnalytics4.GA4.PostEvent("ToolbarDocked", "Controls", "View",
                                RalveVex.Utility.Analytics.NameValueToDictionary("docked", "true"));
                    }
                    else
                    {
                        // Undocking stores the normal-window status, the only other value this
                        // handler writes.
                        ToolbarDockSetting = ToolbarStatusEnum.toolbar_normal_window_with_title_bar;
                        // Restores a 28-unit caption strip in the chrome to match the visible
                        // title bar.
                        App.Toolbar.MainWindowChrome.CaptionHeight = 28;
                        App.Toolbar.TitleBarArea.Visibility = Visibility.Visible;
                        App.Toolbar.InvalidateMeasure();
                        // Moves the window down by 10 device-independent units once the title bar
                        // is shown again.
                        App.Toolbar.Top += 10;
                        GA4Helper.GoogleAnalytics4.GA4.PostEvent("ToolbarDocked", "Controls", "View",
                                RalveVex.Utility.Analytics.NameValueToDictionary("docked", "false"));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Skin handlers share one pattern: set the index on App.Toolbar and App.Engine, then ask
        /// the owning window to refresh.
        /// </summary>
        private async void RadSkin0_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ToolbarSkin = 0;
                    App.Engine.ToolbarSkin = 0;
                    // Runs only after both stores hold index 0. An exception in either assignment
                    // skips the refresh and is logged.
                    Owner.UpdateSkin();
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same as RadSkin0_Checked with index 1.
        /// </summary>
        private async void RadSkin1_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ToolbarSkin = 1;
                    App.Engine.ToolbarSkin = 1;
                    Owner.UpdateSkin();
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same as RadSkin0_Checked with index 2.
        /// </summary>
        private async void RadSkin2_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ToolbarSkin = 2;
                    App.Engine.ToolbarSkin = 2;
                    Owner.UpdateSkin();
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Shared pattern for the per-button checkboxes: apply the flag to App.Toolbar and
        /// App.Engine, then post an OptionVisibilityChanged event naming the button and its new
        /// visibility.
        /// </summary>
        private void ChkShowPlay_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowPlayButton = ShowPlayButton;
                    App.Engine.ShowPlayButton = ShowPlayButton;

                    // The event is created with the strings "Settings" and "NA" next to its name.
                    // The properties button_selected and visibility are then added.
                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Play");
                    // "On" when the button is now shown, "Off" when it is hidden.
                    if (ShowPlayButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    // Posted only after both assignments succeed. An exception in either one skips
                    // the event.
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern as ChkShowPlay_CheckedChanged, reported as "Check".
        /// </summary>
        private void ChkShowCheck_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowCheckButton = ShowCheckButton;
                    App.Engine.ShowCheckButton = ShowCheckButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Check");
                    if (ShowCheckButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Help".
        /// </summary>
        private void ChkShowHelp_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowHelpButton = ShowHelpButton;
                    App.Engine.ShowHelpButton = ShowHelpButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Help");
                    if (ShowHelpButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Font".
        /// </summary>
        private void ChkShowFont_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowFontButton = ShowFontButton;
                    App.Engine.ShowFontButton = ShowFontButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Font");
                    if (ShowFontButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Save".
        /// </summary>
        private void ChkShowSave_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowSaveButton = ShowSaveButton;
                    App.Engine.ShowSaveButton = ShowSaveButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Save");
                    if (ShowSaveButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Extras".
        /// </summary>
        private void ChkShowExtras_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowExtrasButton = ShowExtrasButton;
                    App.Engine.ShowExtrasButton = ShowExtrasButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Extras");
                    if (ShowExtrasButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Homophones".
        /// </summary>
        private void ChkShowHomophones_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowHomophonesButton = ShowHomophonesButton;
                    App.Engine.ShowHomophonesButton = ShowHomophonesButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Homophones");
                    if (ShowHomophonesButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Unlike the other button handlers, this one stores the dictate flag in
        /// ShowDictateButtonSetting rather than App.Engine. InitSettings likewise reads it from the
        /// ini file rather than App.Engine.
        /// </summary>
        private void ChkShowDictate_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    // The setting is written before the toolbar is updated, so a toolbar failure
                    // still leaves the stored choice changed.
                    ShowDictateButtonSetting = ShowDictateButton;
                    App.Toolbar.ShowDictateButton = ShowDictateButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Dictate");
                    if (ShowDictateButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Prediction".
        /// </summary>
        private void ChkShowPrediction_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowPredictionButton = ShowPredictionButton;
                    App.Engine.ShowPredictionButton = ShowPredictionButton;

                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Prediction");
                    if (ShowPredictionButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Same pattern, reported as "Scan".
        /// </summary>
        private void ChkShowScan_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Toolbar.ShowScanButton = ShowScanButton;
                    App.Engine.ShowScanButton = ShowScanButton;
                    // Built only after both assignments succeed, like the other button events.
                    var GA4Event = new Jalnetro.Components.GoogleAnalytics4.Event("OptionVisibilityChanged", "Settings", "NA");
                    GA4Event.AddProperty("button_selected", "Scan");
                    if (ShowScanButton)
                    {
                        GA4Event.AddProperty("visibility", "On");
                    } else
                    {
                        GA4Event.AddProperty("visibility", "Off");
                    }
                    GA4Helper.GoogleAnalytics4.GA4.PostEvent(GA4Event);
                }
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
    }
}
