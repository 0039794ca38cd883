/*
 * Shows the check-window and dictionary-tooltip options on a settings page, copying each option
 * between App.Engine and a set of bool dependency properties. The constructor fills the properties
 * from the engine while the IsInitializing flag is raised. The change handlers all test that flag,
 * so they do not write the same values straight back during that load. After construction each
 * checkbox handler pushes its one property into the engine, and the two tooltip handlers also
 * rerun DoTooltipSettings to refresh which controls are enabled. The constructor and every handler
 * and helper catch and log their own exceptions rather than letting them reach the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using static RalveVex.Resources.I18N.Settings;
using RalveVex.Views.Windows;

using GA4 = Talsatec.GA4Helper.GoogleAnalytics4;
using Event = Jalnetro.Components.GoogleAnalytics4.Event;



namespace RalveVex.Views.Pages.Settings
{
    /// <summary>
    /// Interaction logic for CheckPage.xaml
    /// </summary>
    public partial class CheckPage : Page
    {
        /// <summary>
        /// Registered with no metadata, so this and the other bool properties below start as false
        /// until InitSettings copies the engine values in; the change handlers read these
        /// properties, not the sender checkbox, to get the new state.
        /// </summary>
        public static readonly DependencyProperty ShowSpellCheckerProperty =
           DependencyProperty.Register("ShowSpellChecker", typeof(Boolean), typeof(CheckPage));
        public bool ShowSpellChecker
        {
            get { return (bool)GetValue(ShowSpellCheckerProperty); }
            set { SetValue(ShowSpellCheckerProperty, value); }
        }

        public static readonly DependencyProperty ShowMeaningsProperty =
           DependencyProperty.Register("ShowMeanings", typeof(Boolean), typeof(CheckPage));
        public bool ShowMeanings
        {
            get { return (bool)GetValue(ShowMeaningsProperty); }
            set { SetValue(ShowMeaningsProperty, value); }
        }

        public static readonly DependencyProperty ShowPartSpeechProperty =
           DependencyProperty.Register("ShowPartSpeech", typeof(Boolean), typeof(CheckPage));
        public bool ShowPartSpeech
        {
            get { return (bool)GetValue(ShowPartSpeechProperty); }
            set { SetValue(ShowPartSpeechProperty, value); }
        }

        public static readonly DependencyProperty ShowSyllabificationProperty =
           DependencyProperty.Register("ShowSyllabification", typeof(Boolean), typeof(CheckPage));
        public bool ShowSyllabification
        {
            get { return (bool)GetValue(ShowSyllabificationProperty); }
            set { SetValue(ShowSyllabificationProperty, value); }
        }

        public static readonly DependencyProperty ShowPicturesProperty =
           DependencyProperty.Register("ShowPictures", typeof(Boolean), typeof(CheckPage));
        public bool ShowPictures
        {
            get { return (bool)GetValue(ShowPicturesProperty); }
            set { SetValue(ShowPicturesProperty, value); }
        }

        public static readonly DependencyProperty ShowPhoneticsProperty =
           DependencyProperty.Register("ShowPhonetics", typeof(Boolean), typeof(CheckPage));
        public bool ShowPhonetics
        {
            get { return (bool)GetValue(ShowPhoneticsProperty); }
            set { SetValue(ShowPhoneticsProperty, value); }
        }

        public static readonly DependencyProperty UseDictionaryTooltipProperty =
          DependencyProperty.Register("UseDictionaryTooltip", typeof(Boolean), typeof(CheckPage));
        public bool UseDictionaryTooltip
        {
            get { return (bool)GetValue(UseDictionaryTooltipProperty); }
            set { SetValue(UseDictionaryTooltipProperty, value); }
        }

        public static readonly DependencyProperty TooltipFollowsCursorProperty =
           DependencyProperty.Register("TooltipFollowsCursor", typeof(Boolean), typeof(CheckPage));
        public bool TooltipFollowsCursor
        {
            get { return (bool)GetValue(TooltipFollowsCursorProperty); }
            set { SetValue(TooltipFollowsCursorProperty, value); }
        }

        /// <summary>
        /// The settings window passed to the constructor; only the homophones button uses it, and a
        /// null owner makes that click throw inside its try block, where the exception is only
        /// logged.
        /// </summary>
        private SettingsWindow Owner { get; set; }

        /// <summary>
        /// Raised for the whole constructor run and tested by every handler; if an exception
        /// escapes before the flag is lowered, it stays true and every handler on the page is
        /// ignored from then on.
        /// </summary>
        private bool IsInitializing { get; set; }

        public CheckPage(SettingsWindow owner)
        {
            try
            {
                IsInitializing = true;

                // Must run before DoI18n and InitSettings, since it creates the named controls
                // they write to.
                InitializeComponent();       
               
                Owner = owner;

                DoI18n();

                InitSettings();

                IsInitializing = false;
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Sets the header and checkbox captions from the localised Check resource strings; a
        /// failure at one assignment leaves the later captions unset by this method.
        /// </summary>
        private void DoI18n()
        {
            try
            {
                groupCheckWindow.Header = Check.GroupCheckWindow_Text;
                chkShowSpellChecker.Content = Check.ChkShowSpellChecker_Text;
                chkShowMeanings.Content = Check.ChkShowMeanings_Text;
                chkShowPartSpeech.Content = Check.ChkShowPartSpeech_Text;
                chkShowSyllabification.Content = Check.ChkShowSyllabification_Text;
                chkShowPictures.Content = Check.ChkShowPictures_Text;
                chkShowPhonetics.Content = Check.ChkShowPhonetics_Text;

                btnHomophones.Content = Check.BtnHomophones_Text;

                groupDictionaryTooltip.Header = Check.GroupDictionaryTooltip_Text;
                chkUseDictionaryTooltip.Content = Check.ChkUseDictionaryTooltip_Text;
                chkTooltipFollowsCursor.Content = Check.ChkTooltipFollowsCursor_Text;
            }
            catch(Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Public, so it can be rerun after construction; on such a later call IsInitializing is
        /// false, so any checked-change event raised by the refresh goes straight back into the
        /// engine with the value just read from it.
        /// </summary>
        public void InitSettings()
        {
            try
            {
                ShowSpellChecker = App.Engine.CheckShowSpellChecker;
                ShowMeanings = App.Engine.CheckShowMeanings;
                ShowPartSpeech = App.Engine.CheckShowPartOfSpeech;
                ShowSyllabification = App.Engine.CheckShowSyllabification;
                ShowPictures = App.Engine.CheckShowPictures;
                ShowPhonetics = App.Engine.CheckShowPhonetics;
                UseDictionaryTooltip = App.Engine.UseDictionaryTooltip;
                TooltipFollowsCursor = App.Engine.TooltipFollowsCursor;

                // Runs last so the enabled state of the tooltip checkboxes uses the
                // UseDictionaryTooltip value just loaded.
                DoTooltipSettings();
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// Each key is looked up and cast in order; a value that is not an ImageSource throws an
        /// InvalidCastException, which is logged and leaves that image and all later ones
        /// unchanged.
        /// </summary>
        public void UpdateSkin(ResourceDictionary settingsDict)
        {
            try
            {
                imgShowSpellChecker.Source = (ImageSource)settingsDict["Icon_CheckTab"];
                imgShowMeanings.Source = (ImageSource)settingsDict["Icon_CheckMeanings"];
                imgShowPartSpeech.Source = (ImageSource)settingsDict["Icon_CheckPartSpeech"];
                imgShowSyllabification.Source = (ImageSource)settingsDict["Icon_CheckSyllabification"];
                imgShowPictures.Source = (ImageSource)settingsDict["Icon_CheckPictures"];
                imgShowPhonetics.Source = (ImageSource)settingsDict["Icon_CheckPhonetics"];
            }
            catch (Exception e)
            {
                Talsatec.ErrorHandlerCommon.LogError(e);
            }
        }

        /// <summary>
        /// The same pattern repeats for each checkbox below: ignore the event during construction,
        /// otherwise copy the page property into the matching engine setting.
        /// </summary>
        private void ChkShowSpellChecker_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.CheckShowSpellChecker = ShowSpellChecker;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowMeanings_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.CheckShowMeanings = ShowMeanings;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowPartSpeech_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.CheckShowPartOfSpeech = ShowPartSpeech;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowSyllabification_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.CheckShowSyllabification = ShowSyllabification;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowPictures_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.CheckShowPictures = ShowPictures;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkShowPhonetics_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.CheckShowPhonetics = ShowPhonetics;
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Guarded like the checkboxes although it is a button; the owner first switches to the
        /// homophones tab, and the analytics event is posted through GA4 only if that switch does
        /// not throw.
        /// </summary>
        private void BtnHomophones_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    Owner.ShowHomophonesTab();

                    Event evnt = new Event("SettingsTabSelected",
                                            "Settings",
                                            "NA",
                                            "settings_tab_selection",
                                            "Homophones");
                    GA4.GA4.PostEvent(evnt);

                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Both tooltip handlers store their value first and then rerun DoTooltipSettings, so the
        /// follows-cursor checkbox is enabled or disabled against the new setting.
        /// </summary>
        private void ChkUseDictionaryTooltip_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.UseDictionaryTooltip = UseDictionaryTooltip;

                    DoTooltipSettings();
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        private void ChkTooltipFollowsCursor_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!IsInitializing)
                {
                    App.Engine.TooltipFollowsCursor = TooltipFollowsCursor;

                    DoTooltipSettings();
                }
            }
            catch (Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// The follows-cursor box is usable only when the engine reports the definition tooltip
        /// available and the tooltip is switched on; for example, available with
        /// UseDictionaryTooltip false disables it, and unavailable disables both boxes whatever the
        /// settings.
        /// </summary>
        public void DoTooltipSettings()
        {
            try
            {
                chkUseDictionaryTooltip.IsEnabled = App.Engine.IsDefinitionTooltipAvailable();
                chkTooltipFollowsCursor.IsEnabled = (chkUseDictionaryTooltip.IsEnabled) && UseDictionaryTooltip;

                // Called after the enable states are set, and also from InitSettings, so the
                // engine applies its tooltip settings on every load and every tooltip change.
                App.Engine.DoTooltipSettings();
            }
            catch(Exception ex)
            {
                Talsatec.ErrorHandlerCommon.LogError(ex);
            }
        }

    }
}
