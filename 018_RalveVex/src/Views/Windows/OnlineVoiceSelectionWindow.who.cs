using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using RalveVex.Resources;
using Talsatec;
using System.Windows.Media;

namespace RalveVex.Views.Windows
{
    public partial class OnlineVoiceSelectionWindow : System.Windows.Window
    {
        /// <summary>
        /// An instance of the owning settings window.
        /// </summary>
        private SettingsWindow OwnerSettingsWindow;

        /// <summary>
        /// The voice type to leave the Engine with when the settings window is closed.
        /// </summary>
        private Talsatec.ClsInterface.VOICE_TYPE mVoiceTypeToSetWhenWeCloseTheWindow;

        /// <summary>
        /// The voice string to leave the Engine with when the settings window is closed.
        /// </summary>
        private string mVoiceStringToSetWhenWeCloseTheWindow = string.Empty;

        /// <summary>
        /// Whether to update the Online Voice when the settings window is closed.
        /// </summary>
        private bool mUpdateOnlineVoice;

        /// <summary>
        /// The currently selected voice.
        /// </summary>
        private string mCurrentlySelectedVoice = string.Empty;

        /// <summary>
        /// Default Constructor for OnlineVoiceSelectionWindow.
        /// </summary>
        public OnlineVoiceSelectionWindow()
        {
            InitializeComponent();
            ResourceDictionary SettingsSkinRD = ResourceHelper.GetSettingsSkin(App.Toolbar.ToolbarSkin);
            btnOK_Image.Source = ((ImageSource)SettingsSkinRD["Icon_OK"]);
            btnTest_Image.Source = ((ImageSource)SettingsSkinRD["Icon_SpeechTest"]);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing without OK leaves the engine with the voice it had when the window opened.
                mVoiceTypeToSetWhenWeCloseTheWindow = App.Engine.UsingVoiceType;
                mVoiceStringToSetWhenWeCloseTheWindow = App.Engine.SpeechVoiceOnline;

                foreach (string voice in App.Engine.GetOnlineVoices().ToIEnumerableString())
                {
                    ListOnlineVoices.Items.Add(new ListBoxItem() { Content = voice });
                }

                App.NLM.NetworkConnectivityChanged += NLM_NetworkConnectivityChanged;
                UpdateWindowEnabledState();
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                App.NLM.NetworkConnectivityChanged -= NLM_NetworkConnectivityChanged;
                App.Engine.SpeechVoiceOnline = mVoiceStringToSetWhenWeCloseTheWindow;
                App.Engine.UsingVoiceType = mVoiceTypeToSetWhenWeCloseTheWindow;
                DialogResult = mUpdateOnlineVoice;
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }

        /// <summary>
        /// Event triggered when the Network state changes.
        /// </summary>
        /// <param name="networkId"></param>
        /// <param name="newConnectivity"></param>
        private void NLM_NetworkConnectivityChanged(Guid networkId, NETWORKLIST.NLM_CONNECTIVITY newConnectivity)
        {
            // The network list manager can raise this event on a thread other than the UI thread,
            // so the enabled state is changed through the window's dispatcher.
            this.Dispatcher.Invoke(() => 
            {
                UpdateWindowEnabledState();
            });
        }

        /// <summary>
        /// Sets the ONLINE panel to "offline" if needed.
        /// </summary>
        private void UpdateWindowEnabledState()
        {
            // The owner is only known once the window has been shown with an owner set, so it is
            // read lazily here rather than in the constructor.
            if (OwnerSettingsWindow == null)
            {
                OwnerSettingsWindow = (SettingsWindow)Owner;
            }
            // Disabling the whole window blocks selection, testing and OK together while there is
            // no internet connection.
            this.IsEnabled = App.NLM.IsConnectedToInternet;
            OfflineWarningGrid.Visibility = this.IsEnabled ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Sets the highlighted voice option.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListOnlineVoices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The current selected item is the Option value.
            var selectedItem = sender as ListBox;
            // SelectionChanged also fires when the selection is cleared, leaving SelectedItem
            // null.
            if (selectedItem.SelectedItem != null)
            {
                ListBoxItem result = (ListBoxItem)selectedItem.SelectedItem;
                if (result.HasContent)
                {
                    btnTest.IsEnabled = true;
                    OKButton.IsEnabled = true;

                    mCurrentlySelectedVoice = result.Content.ToString();
                    // An entry such as "VoiceName en-GB" keeps only "VoiceName"; an entry without
                    // a space is used whole.
                    if (mCurrentlySelectedVoice.Contains(" "))
                    {
                        //We only want the first bit, regardless of the language alias.
                        mCurrentlySelectedVoice = mCurrentlySelectedVoice.Substring(0, mCurrentlySelectedVoice.IndexOf(' '));
                    }
                    // The engine voice changes as soon as a voice is highlighted, so Test speaks
                    // with it even before OK is pressed.
                    App.Engine.SpeechVoiceOnline = mCurrentlySelectedVoice;
                }
            }
        }

        /// <summary>
        /// OK Click event triggered when the OK button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // These values are stored for the closing step and take effect only when OK is used,
            // not when the window is closed another way.
            mVoiceTypeToSetWhenWeCloseTheWindow = Talsatec.ClsInterface.VOICE_TYPE.ONLINE;
            mVoiceStringToSetWhenWeCloseTheWindow = mCurrentlySelectedVoice;
            mUpdateOnlineVoice = true;
            Close();
        }

        /// <summary>
        /// Event triggered on the btnTest's button being clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTest_Click(object sender, RoutedEventArgs e)
        {
            // The fixed count gives a short sample of the highlighted voice.
            App.Engine.Speak("1, 2, 3, 4, 5, 6, 7, 8, 9, 10", false, false);
        }
    }
}
