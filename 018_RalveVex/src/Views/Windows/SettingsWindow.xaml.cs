/*
 * Hosts the settings window. Seven settings pages are built once when the native window source is
 * ready and shown one at a time through CurrentPage, while SwitchTab keeps the row of menu-item
 * tabs in step with the page. Which standard tabs appear depends on FeaturesUtils.RalveVexBuild.
 * The advanced-speech and homophones pages are reached only through ShowAdvSpeechTab and
 * ShowHomophonesTab, which remember LastPage for the back button. Closing saves the engine
 * settings and, unless the application is shutting down, cancels the close and hides the window so
 * that the same instance and pages are reused.
 */
using Jalnetro.Components.GoogleAnalytics4;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Talsatec;
using Talsatec.Engine;
using Talsatec.GA4Helper;
using RalveVex.Resources;
using RalveVex.Utility;
using RalveVex.Views.Pages.Settings;
using static Talsatec.GA4Helper.GoogleAnalytics4;

namespace RalveVex.Views.Windows
{
    // =========================================================================================

    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        // -------------------------------------------------------------

        internal SpeechPage SpeechPage;
        /// <summary>
        /// Each page is built in InitPages and receives this window, so the pages stay alive for
        /// the life of the window; their UpdateSkin, InitSettings and layout tweaks all assume
        /// InitPages has already run.
        /// </summary>
        private ViewPage ViewPage;
        private PredictionPage PredictionPage;
        private CheckPage CheckPage;
        private ScanPage ScanPage;
        internal AdvSpeechPage AdvSpeechPage;
        private HomophonesPage HomophonesPage;

        /// <summary>
        /// The page that the back button returns to. It is set only by ShowAdvSpeechTab
        /// (SpeechPage) and ShowHomophonesTab (CheckPage), and it is cleared once used or when the
        /// window is reset.
        /// </summary>
        private Page LastPage;

        #region dependency properties

        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register("CurrentPage", typeof(Page), typeof(SettingsWindow));

        /// <summary>
        /// Every navigation path in this class sets CurrentPage and then calls SwitchTab with the
        /// matching tab, so that the checked tab always describes the page being shown.
        /// </summary>
        public Page CurrentPage
        {
            get { return (Page)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        // -------------------------------------------------------------

        public static readonly DependencyProperty LangListProperty =
            DependencyProperty.Register("LangList", typeof(ObservableCollection<LanguageItem>),
            typeof(SettingsWindow));

        /// <summary>
        /// Holds one LanguageItem per language that App.Engine reports, rebuilt in
        /// InitLanguageList.
        /// </summary>
        public ObservableCollection<LanguageItem> LangList
        {
            get { return (ObservableCollection<LanguageItem>)GetValue(LangListProperty); }
            set { SetValue(LangListProperty, value); }
        }

        // -------------------------------------------------------------

        public static readonly DependencyProperty SelectedLanguageIndexProperty =
            DependencyProperty.Register("SelectedLanguageIndex", typeof(int),
            typeof(SettingsWindow));

        /// <summary>
        /// Index of the engine's user language. CbxLangList_SelectionChanged narrows it to short
        /// and passes it to App.Engine.SetLanguage.
        /// </summary>
        public int SelectedLanguageIndex
        {
            get { return (int)GetValue(SelectedLanguageIndexProperty); }
            set { SetValue(SelectedLanguageIndexProperty, value); }
        }

        #endregion

        // -------------------------------------------------------------

        private IntPtr Handle { get; }

        /// <summary>
        /// True while Window_SourceInitialized runs. While it is set, CbxLangList_SelectionChanged
        /// returns at once, so setting up the combo box and SelectedLanguageIndex does not reset
        /// the language or re-initialise the pages.
        /// </summary>
        private bool IsInitializing { get; set; } = false;

        // -------------------------------------------------------------

        public SettingsWindow()
        {
            InitializeComponent();

            Handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }

        // -------------------------------------------------------------

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // The flag must be raised before InitLanguageList changes the combo box selection.
                // Otherwise the selection handler would call SetLanguage and reach pages during
                // startup.
                IsInitializing = true;

                // The order matters. The pages must exist before UpdateSkin passes skin
                // dictionaries to them, and ShowStandardTabs inside InitPages already touches
                // SpeechPage and ViewPage controls.
                DoI18n();
                InitPages();
                InitLanguageList();
                UpdateSkin();

                IsInitializing = false;
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void DoI18n()
        {
            try
            {
                // Copies localized strings into the window title, the seven tab headers and the
                // three button captions.
                Title = I18N.Settings.Title;
                tabSpeech.Header = I18N.Settings.Speech.TabTitle;
                tabView.Header = I18N.Settings.View.TabTitle;
                tabPrediction.Header = I18N.Settings.Prediction.TabTitle;
                tabCheck.Header = I18N.Settings.Check.TabTitle;
                tabScan.Header = I18N.Settings.Scan.TabTitle;
                tabAdvSpeech.Header = I18N.Settings.AdvSpeech.TabTitle;
                tabHomophones.Header = I18N.Settings.Homophones.TabTitle;
                btnAbout_Caption.Text = I18N.Settings.BtnAbout_Text;
                btnBack_Caption.Text = I18N.Settings.BtnBack_Text;
                btnOK_Caption.Text = I18N.Settings.BtnOK_Text;
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void InitPages()
        {
            try
            {
                // All seven pages are created before ShowStandardTabs, because some builds hide
                // controls on SpeechPage and ViewPage there.
                SpeechPage = new SpeechPage(this);
                ViewPage = new ViewPage(this);
                PredictionPage = new PredictionPage(this);
                CheckPage = new CheckPage(this);
                ScanPage = new ScanPage(this);
                AdvSpeechPage = new AdvSpeechPage(this);
                HomophonesPage = new HomophonesPage(this);

                ShowStandardTabs();

                // The window always opens on the speech page.
                CurrentPage = SpeechPage;
                SwitchTab(tabSpeech);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void InitLanguageList()
        {
            try
            {
                // A fresh collection replaces any earlier one, so the list holds exactly the
                // languages that App.Engine.GetLanguages returns at this moment.
                LangList = new ObservableCollection<LanguageItem>();

                foreach (ClsLanguage lang in App.Engine.GetLanguages())
                {
                    LangList.Add(new LanguageItem(lang.LanguageCode));
                }

                // With fewer than two languages there is nothing to choose, so the selector is
                // hidden. With 0 or 1 entries the next check skips the SelectedIndex assignment.
                if (LangList.Count < 2)
                {
                    cbxLangList.Visibility = Visibility.Hidden;
                }

                // Setting SelectedIndex raises SelectionChanged, which is ignored here only
                // because IsInitializing is still true.
                if (cbxLangList.Visibility == Visibility.Visible) { cbxLangList.SelectedIndex = 0; }

                // The engine's current user language then sets the shared index, which overrides
                // the 0 that was just selected.
                SelectedLanguageIndex = App.Engine.UserLanguageIndex;

                switch (FeaturesUtils.RalveVexBuild)
                {
                    // These three builds never show the language selector, whatever the number of
                    // languages.
                    case RalveVexBuildEnum.CLDS:
                    case RalveVexBuildEnum.CLSNO:
                    case RalveVexBuildEnum.CLSSE:
                        cbxLangList.Visibility = Visibility.Hidden;
                        break;
                }
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The window is hidden first, so it vanishes at once while settings are saved and
                // the pages are reset.
                Hide();

                App.Engine.SaveSettings();

                // When the application itself is closing, the close goes ahead. In every other
                // case the window survives, hidden, for the next time settings are opened.
                if (!App.IsClosing)
                {
                    // Cancelling keeps this instance, its pages and their state. Because it is
                    // only hidden, the next Show reuses everything that InitPages built.
                    e.Cancel = true;

                    // The prediction display is brought back as the settings window goes away.
                    App.Engine.ShowPrediction();

                    // Resets the layout so that the next opening starts on the standard tabs and
                    // the speech page. This also hides the back button and any advanced-speech or
                    // homophones tab left visible.
                    ShowStandardTabs();

                    CurrentPage = SpeechPage;
                    SwitchTab(tabSpeech);
                }
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        public void UpdateSkin()
        {
            try
            {
                // Both dictionaries are picked by the toolbar's current skin. The settings
                // dictionary supplies tab and button icons, and the toolbar dictionary goes only
                // to ViewPage.
                ResourceDictionary skin_dict = ResourceHelper.GetSettingsSkin(App.Toolbar.ToolbarSkin);
                ResourceDictionary toolbar_dict = ResourceHelper.GetToolbarSkin(App.Toolbar.ToolbarSkin);

                // An indexer lookup on a key the dictionary lacks throws; the catch logs the
                // error, and any icons or pages after that point are left unchanged.
                tabSpeech.Icon = skin_dict["Icon_SpeechTab"];
                tabView.Icon = skin_dict["Icon_ViewTab"];
                tabPrediction.Icon = skin_dict["Icon_PredictionTab"];
                tabCheck.Icon = skin_dict["Icon_CheckTab"];
                tabScan.Icon = skin_dict["Icon_ScanTab"];
                tabAdvSpeech.Icon = skin_dict["Icon_AdvSpeech"];
                tabHomophones.Icon = skin_dict["Icon_HomophonesTab"];

                btnAbout_Image.Source = (System.Windows.Media.ImageSource)skin_dict["Icon_About"];
                btnBack_Image.Source = (System.Windows.Media.ImageSource)skin_dict["Icon_Back"];
                btnOK_Image.Source = (System.Windows.Media.ImageSource)skin_dict["Icon_OK"];

                // This is public and can be called again when the skin changes, but it needs
                // InitPages to have run first. A null page throws, and the exception is only
                // logged.
                SpeechPage.UpdateSkin(skin_dict);
                ViewPage.UpdateSkin(toolbar_dict);
                PredictionPage.UpdateSkin(skin_dict);
                CheckPage.UpdateSkin(skin_dict);
                ScanPage.UpdateSkin(skin_dict);
                AdvSpeechPage.UpdateSkin(skin_dict);
                HomophonesPage.UpdateSkin(skin_dict);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void TabSpeech_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each standard tab handler follows the same pattern. It shows its page, checks
                // its tab and posts a SettingsTabSelected GA4 event whose value names the tab.
                CurrentPage = SpeechPage;
                SwitchTab(tabSpeech);

                string category = "Settings";
                string action = "NA";
                string label = "settings_tab_selection";
                string value = "Speech";

                Event SettingsTabSelected = new Event("SettingsTabSelected", category, action, label, value);
                GA4.PostEvent(SettingsTabSelected);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void TabView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same as TabSpeech_Click, but the event value is "View".
                CurrentPage = ViewPage;
                SwitchTab(tabView);

                string category = "Settings";
                string action = "NA";
                string label = "settings_tab_selection";
                string value = "View";

                Event SettingsTabSelected = new Event("SettingsTabSelected", category, action, label, value);
                GA4.PostEvent(SettingsTabSelected);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void TabPrediction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same as TabSpeech_Click, but the event value is "Prediction".
                CurrentPage = PredictionPage;
                SwitchTab(tabPrediction);

                string category = "Settings";
                string action = "NA";
                string label = "settings_tab_selection";
                string value = "Prediction";

                Event SettingsTabSelected = new Event("SettingsTabSelected", category, action, label, value);
                GA4.PostEvent(SettingsTabSelected);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void TabCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same as TabSpeech_Click, but the event value is "Check".
                CurrentPage = CheckPage;
                SwitchTab(tabCheck);

                string category = "Settings";
                string action = "NA";
                string label = "settings_tab_selection";
                string value = "Check";

                Event SettingsTabSelected = new Event("SettingsTabSelected", category, action, label, value);
                GA4.PostEvent(SettingsTabSelected);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void TabScan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The same as TabSpeech_Click, but the event value is "Scan".
                CurrentPage = ScanPage;
                SwitchTab(tabScan);

                string category = "Settings";
                string action = "NA";
                string label = "settings_tab_selection";
                string value = "Scan";

                Event SettingsTabSelected = new Event("SettingsTabSelected", category, action, label, value);
                GA4.PostEvent(SettingsTabSelected);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // LastPage is null unless the advanced-speech or homophones page is open, so
                // pressing back on a standard page does nothing.
                if (LastPage != null)
                {
                    ShowStandardTabs();

                    CurrentPage = LastPage;

                    // Only two pages can be stored in LastPage, so only their tabs need
                    // re-checking.
                    if (LastPage == SpeechPage)
                        SwitchTab(tabSpeech);
                    else if (LastPage == CheckPage)
                        SwitchTab(tabCheck);

                    // Clearing LastPage makes a second press a no-op until another sub-page is
                    // opened.
                    LastPage = null;
                }
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void HideTabs()
        {
            // Collapses only the five standard tabs. The advanced-speech and homophones tabs are
            // handled by their own Show methods and by ShowStandardTabs.
            try
            {
                tabSpeech.Visibility = Visibility.Collapsed;
                tabView.Visibility = Visibility.Collapsed;
                tabPrediction.Visibility = Visibility.Collapsed;
                tabCheck.Visibility = Visibility.Collapsed;
                tabScan.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void ShowStandardTabs()
        {
            try
            {
                // The build decides the tab set. CLDS shows only Speech; CLSNO and CLSSE show
                // Speech, View and Check and also trim controls inside SpeechPage and ViewPage;
                // every other build shows all five standard tabs.
                switch (FeaturesUtils.RalveVexBuild)
                {
                    case RalveVexBuildEnum.CLDS:
                        tabSpeech.Visibility = Visibility.Visible;

                        tabView.Visibility = Visibility.Collapsed;
                        tabPrediction.Visibility = Visibility.Collapsed;
                        tabCheck.Visibility = Visibility.Collapsed;
                        tabScan.Visibility = Visibility.Collapsed;
                        break;

                    case RalveVexBuildEnum.CLSNO:
                    case RalveVexBuildEnum.CLSSE:
                        tabSpeech.Visibility = Visibility.Visible;
                        tabView.Visibility = Visibility.Visible;

                        tabPrediction.Visibility = Visibility.Collapsed;
                        tabCheck.Visibility = Visibility.Visible;
                        tabScan.Visibility = Visibility.Collapsed;

                        // These changes to SpeechPage and ViewPage are never undone in this class.
                        // That is safe only because the build stays fixed while the program runs.
                        SpeechPage.Height = 230;
                        SpeechPage.btnAdvSpeech.Visibility = Visibility.Collapsed;
                        SpeechPage.CheckBoxGrid.Visibility = Visibility.Collapsed;

                        ViewPage.groupButtons.Visibility = Visibility.Collapsed;
                        break;

                    default:
                        #region Other builds
                        tabSpeech.Visibility = Visibility.Visible;
                        tabView.Visibility = Visibility.Visible;
                        tabPrediction.Visibility = Visibility.Visible;
                        tabCheck.Visibility = Visibility.Visible;
                        tabScan.Visibility = Visibility.Visible;
                        #endregion
                        break;
                }

                // Whatever the build, the two sub-page tabs and the back button are hidden,
                // leaving the window in its standard state.
                tabAdvSpeech.Visibility = Visibility.Collapsed;
                tabHomophones.Visibility = Visibility.Collapsed;

                btnBack.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        public void ShowAdvSpeechTab()
        {
            try
            {
                // Replaces the standard tabs with the single advanced-speech tab and the back
                // button, and records SpeechPage so that BtnBack_Click can return to it.
                HideTabs();

                tabAdvSpeech.Visibility = Visibility.Visible;
                btnBack.Visibility = Visibility.Visible;

                LastPage = SpeechPage;
                CurrentPage = AdvSpeechPage;

                SwitchTab(tabAdvSpeech);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        public void ShowHomophonesTab()
        {
            try
            {
                // Works like ShowAdvSpeechTab, but for the homophones page, and records CheckPage
                // as the page to return to.
                HideTabs();

                tabHomophones.Visibility = Visibility.Visible;
                btnBack.Visibility = Visibility.Visible;

                LastPage = CheckPage;
                CurrentPage = HomophonesPage;

                SwitchTab(tabHomophones);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void SwitchTab(MenuItem tab)
        {
            try
            {
                // These are separated for clarity & debugging

                // Speech
                if (tab.Name != tabSpeech.Name)
                    if (tabSpeech.IsChecked == true) { tabSpeech.IsChecked = false; }

                // View
                if (tab.Name != tabView.Name)
                    if (tabView.IsChecked == true) { tabView.IsChecked = false; }

                // Prediction
                if (tab.Name != tabPrediction.Name)
                    if (tabPrediction.IsChecked == true) { tabPrediction.IsChecked = false; }

                // Check
                if (tab.Name != tabCheck.Name)
                    if (tabCheck.IsChecked == true) { tabCheck.IsChecked = false; }

                // Scan
                if (tab.Name != tabScan.Name)
                    if (tabScan.IsChecked == true) { tabScan.IsChecked = false; }

                // AdvSpeech
                if (tab.Name != tabAdvSpeech.Name)
                    if (tabAdvSpeech.IsChecked == true) { tabAdvSpeech.IsChecked = false; }

                // Homophones
                if (tab.Name != tabHomophones.Name)
                    if (tabHomophones.IsChecked == true) { tabHomophones.IsChecked = false; }

                // After every other tab is unchecked, the chosen tab is checked. For example,
                // SwitchTab(tabCheck) while tabSpeech is checked leaves only tabCheck checked.
                // Tabs are matched by Name, so each tab needs a distinct name.
                tab.IsChecked = true;
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void BtnAbout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The settings window is hidden while the modal about dialog is open, then shown
                // again after ShowDialog returns.
                Hide();

                AboutWindow win = new AboutWindow();
                win.ShowDialog();

                Show();
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close then goes through Window_Closing, which saves again and normally only
                // hides the window.
                App.Engine.SaveSettings();
                Close();
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        // -------------------------------------------------------------

        private async void CbxLangList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the selection changes caused by InitLanguageList at startup.
            if (IsInitializing) { return; }

            try
            {
                LanguageItem item = (LanguageItem)cbxLangList.SelectedItem;

                // The engine language is switched first, and then every page reloads its settings
                // so that they reflect the new language.
                App.Engine.SetLanguage((short)SelectedLanguageIndex);

                SpeechPage.LoadSettings();
                ViewPage.InitSettings();
                PredictionPage.InitSettings();
                CheckPage.InitSettings();
                ScanPage.InitSettings();
                AdvSpeechPage.InitSettings();
                HomophonesPage.InitSettings();

                string lang_code = item.LanguageCode;

                // A code of two characters or fewer is replaced by its entry in I18N.LCIDs before
                // a CultureInfo is built. Longer codes are used as they are. A short code missing
                // from that table throws, and the throw is logged after the pages have already
                // been reloaded.
                if (lang_code.Length <= 2)
                {
                    lang_code = I18N.LCIDs[item.LanguageCode];
                }

                // Passing false means the culture ignores the user's overrides in the system's
                // regional settings.
                CultureInfo culture = new CultureInfo(lang_code, false);

                // Later GA4 events carry the new language, starting with the LanguageChanged event
                // posted below.
                GA4.ActiveLanguageProfile = culture;

                string category = "Settings";
                string action = "NA";

                GA4.PostEvent("LanguageChanged", category, action);
            }
            catch (Exception ex) { ErrorHandlerCommon.LogError(ex); }
        }

        private void tabAdvSpeech_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
