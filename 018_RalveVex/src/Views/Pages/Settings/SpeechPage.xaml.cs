/*
 * Runs the speech settings page: it fills a voice dropdown and the speed, volume and option
 * controls from App.Engine, then writes each later change back to the engine and often posts a GA4
 * event. The dropdown holds the engine's voices, then an optional entry to get more voices, an
 * optional "Online voice - " entry and a "Select online voice" entry; choosing either action entry
 * starts a flow instead of choosing a voice. IsLoading is true while the constructor fills the
 * controls, and every change handler checks it first. The Test button follows network connectivity
 * while the page is loaded.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NETWORKLIST;
using RalveVex.Resources;
using Talsatec;
using ClsInterface = Talsatec.ClsInterface;
using RalveVex.Views.Windows;
using Jalnetro.Components.GoogleAnalytics4;
using Talsatec.GA4Helper;

namespace RalveVex.Views.Pages.Settings
{
	/// <summary>
	/// Interaction logic for SpeechPage.xaml
	/// </summary>
	public partial class SpeechPage : Page
	{
		#region Public Properties

		/// <summary>
		/// Dropdown entries, built in LoadSettings and later changed in place when an online voice
		/// is chosen, so their relative order matters to CbxVoice_SelectionChanged.
		/// </summary>
		public static readonly DependencyProperty VoiceDropdownContentsProperty = DependencyProperty.Register("VoiceList", typeof(ObservableCollection<string>), typeof(SpeechPage));
		internal ObservableCollection<string> VoiceDropdownContents
		{
			get { return (ObservableCollection<string>)this.GetValue(VoiceDropdownContentsProperty); }
			set { this.SetValue(VoiceDropdownContentsProperty, value); }
		}

		/// <summary>
		/// Either a plain voice name, "Online voice - " plus an online voice name, or one of the
		/// two action entries; null until LoadSettings matches a voice type.
		/// </summary>
		public static readonly DependencyProperty CurrentVoiceInTheDropdownProperty = DependencyProperty.Register("CurrentVoice", typeof(string), typeof(SpeechPage));
		internal string CurrentVoiceInTheDropdown
		{
			get { return (string)this.GetValue(CurrentVoiceInTheDropdownProperty); }
			set { this.SetValue(CurrentVoiceInTheDropdownProperty, value); }
		}

		/// <summary>
		/// Kept within -10 to 10 by the slider limits set in LoadSettings; the engine receives it
		/// truncated to an integer.
		/// </summary>
		public static readonly DependencyProperty VoiceSpeedProperty = DependencyProperty.Register("VoiceSpeed", typeof(double), typeof(SpeechPage));
		public double VoiceSpeed
		{
			get { return (double)this.GetValue(VoiceSpeedProperty); }
			set { this.SetValue(VoiceSpeedProperty, value); }
		}

		/// <summary>
		/// Kept within 0 to 100 by the slider limits set in LoadSettings.
		/// </summary>
		public static readonly DependencyProperty VoiceVolumeProperty = DependencyProperty.Register("VoiceVolume", typeof(double), typeof(SpeechPage));
		public double VoiceVolume
		{
			get { return (double)this.GetValue(VoiceVolumeProperty); }
			set { this.SetValue(VoiceVolumeProperty, value); }
		}

		public static readonly DependencyProperty PauseBetweenWordsProperty = DependencyProperty.Register("PauseBetweenWords", typeof(bool), typeof(SpeechPage));
		public bool PauseBetweenWords
		{
			get { return (bool)this.GetValue(PauseBetweenWordsProperty); }
			set { this.SetValue(PauseBetweenWordsProperty, value); }
		}

		public static readonly DependencyProperty StopAfterSentenceProperty = DependencyProperty.Register("StopAfterSentence", typeof(bool), typeof(SpeechPage));
		public bool StopAfterSentence
		{
			get { return (bool)this.GetValue(StopAfterSentenceProperty); }
			set { this.SetValue(StopAfterSentenceProperty, value); }
		}

		public static readonly DependencyProperty SpeakOnCtrlHoverProperty = DependencyProperty.Register("SpeakOnCtrlHover", typeof(bool), typeof(SpeechPage));
		public bool SpeakOnCtrlHover
		{
			get { return (bool)this.GetValue(SpeakOnCtrlHoverProperty); }
			set { this.SetValue(SpeakOnCtrlHoverProperty, value); }
		}

		public static readonly DependencyProperty SkipReferencesProperty = DependencyProperty.Register("SkipReferences", typeof(bool), typeof(SpeechPage));
		public bool SkipReferences
		{
			get { return (bool)this.GetValue(SkipReferencesProperty); }
			set { this.SetValue(SkipReferencesProperty, value); }
		}

		public static readonly DependencyProperty ShowGetMoreVoicesButtonProperty = DependencyProperty.Register("ShowGetMoreVoicesButton", typeof(Visibility), typeof(SpeechPage));
		public Visibility ShowGetMoreVoicesButton
		{
			get { return (Visibility)this.GetValue(ShowGetMoreVoicesButtonProperty); }
			set { this.SetValue(ShowGetMoreVoicesButtonProperty, value); }
		}

		/// <summary>
		/// Set once by the constructor; used as the parent of the online voice dialog and to reach
		/// the advanced speech page and tab.
		/// </summary>
		private SettingsWindow Owner
		{
			get;
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// The order matters: the named controls exist only after InitializeComponent, and
		/// IsLoading is cleared only after LoadSettings. If any step throws, the error is logged
		/// and IsLoading stays true, so the change handlers keep ignoring input.
		/// </summary>
		public SpeechPage(SettingsWindow owner)
		{
			try
			{
				// Raised while the controls are built and filled, so their change handlers write nothing back to the engine.
				IsLoading = true;
				InitializeComponent();
				Owner = owner;
				DoI18n();
				LoadSettings();
				Loaded += Page_Loaded;
				IsLoading = false;
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			// Subscribing on Loaded, with the matching removal on Unloaded, keeps the shared
			// App.NLM object from calling back into a page that is not shown.
			App.NLM.NetworkConnectivityChanged += NLM_NetworkConnectivityChanged;
			SetTestButtonEnabledState();
		}

		private void Page_Unloaded(object sender, RoutedEventArgs e)
		{
			App.NLM.NetworkConnectivityChanged -= NLM_NetworkConnectivityChanged;
		}


		/// <summary>
		/// The Dispatcher.Invoke runs the update on the page's UI thread, which btnTest requires,
		/// whatever thread raises the event.
		/// </summary>
		private void NLM_NetworkConnectivityChanged(Guid networkId, NLM_CONNECTIVITY newConnectivity)
		{
			this.Dispatcher.Invoke(() =>
			{
				SetTestButtonEnabledState();
			});
		}

		/// <summary>
		/// Online voices need an internet connection, so their Test button follows
		/// App.NLM.IsConnectedToInternet; any other voice name enables it. A null selection or
		/// either action entry leaves the button's current state unchanged.
		/// </summary>
		internal void SetTestButtonEnabledState()
		{
			if (CurrentVoiceInTheDropdown != null && !CurrentVoiceInTheDropdown.Equals("Select online voice")
				 && !CurrentVoiceInTheDropdown.Equals(I18N.Settings.Speech.GetMoreVoices))
			{
				if (CurrentVoiceInTheDropdown.StartsWith("Online voice - "))
				{
					btnTest.IsEnabled = App.NLM.IsConnectedToInternet;
				}
				else
				{
					btnTest.IsEnabled = true;
				}
			}
		}

		private bool IsLoading
		{
			get; set;
		}

		/// <summary>
		/// Because one try block covers every caption, a failure partway through leaves the
		/// remaining controls with their XAML defaults.
		/// </summary>
		private void DoI18n()
		{
			try
			{
				groupVoice.Header = I18N.Settings.Speech.GroupVoice_Text;

				lblSpeed.Content = I18N.Settings.Speech.LblSpeed_Text;
				lblVolume.Content = I18N.Settings.Speech.LblVolume_Text;

				btnTest_Caption.Text = I18N.Settings.Speech.BtnTest_Text;
				btnPronounce_Caption.Text = I18N.Settings.Speech.BtnPronounce_Text;
				btnAdvSpeech_Caption.Text = I18N.Settings.Speech.BtnAdvSpeech_Text;
				btnGetMoreVoices_Caption.Text = I18N.Settings.Speech.GetMoreVoices;

				btnTest.ToolTip = I18N.Settings.Speech.BtnTest_ToolTip;
				btnPronounce.ToolTip = I18N.Settings.Speech.BtnPronounce_ToolTip;

				chkPauseBetweenWords.Content = I18N.Settings.Speech.ChkPauseBetweenWords_Text;
				chkStopAfterSentence.Content = I18N.Settings.Speech.ChkStopAfterSentence_Text;
				chkSpeakOnCtrlHover.Content = I18N.Settings.Speech.ChkSpeakOnCtrlHover_Text;
				chkSkipReferences.Content = I18N.Settings.Speech.ChkSkipReferences_Text;
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		public void LoadSettings()
		{
			// A new collection replaces any earlier one, so a repeat call rebuilds the list from
			// the engine instead of adding duplicates.
			VoiceDropdownContents = new ObservableCollection<string>();
			foreach (string voice in App.Engine.GetVoices().ToIEnumerableString())
			{
				VoiceDropdownContents.Add(voice);
			}

            try
            {
                // The extra entry and button appear only when the licence allows it and the voice
                // setup program exists on disk.
                if (FeaturesUtils.IsLicensedVersion && File.Exists(RalveVex.Utility.Paths.TalsatecVoiceSetupExe))
                {
                    ShowGetMoreVoicesButton = Visibility.Visible;
                    VoiceDropdownContents.Add(I18N.Settings.Speech.GetMoreVoices);
                }
                else
                {
                    ShowGetMoreVoicesButton = Visibility.Hidden;
                }
            }
            catch (IOException)
            {
                ShowGetMoreVoicesButton = Visibility.Hidden;
            }

			// Only EnabledForUser adds entries. The saved online voice, if any, goes before
			// "Select online voice", which stays last.
			switch (FeaturesUtils.OnlineVoicesAreLicensedAndShouldBeMadeAvailableToTheUser())
			{
				case FeaturesUtils.OnlineVoiceAvailabilityEnum.EnabledForUser:
					ErrorHandlerCommon.LogInfo("LICENSING: Online voices should be available.");
					if (App.Engine.SpeechVoiceOnline != "")
					{
						VoiceDropdownContents.Add("Online voice - " + App.Engine.SpeechVoiceOnline);
						ErrorHandlerCommon.LogInfo("VOICE: Added selected online voice to settings dropdown: " + App.Engine.SpeechVoiceOnline);
					}
					VoiceDropdownContents.Add("Select online voice");
					break;
				case FeaturesUtils.OnlineVoiceAvailabilityEnum.FeatureNotLicensed:
					ErrorHandlerCommon.LogInfo("LICENSING: Online voices are not available.");
					break;
				case FeaturesUtils.OnlineVoiceAvailabilityEnum.WindowsMediaPlayerNotAvailable:
					ErrorHandlerCommon.LogWarning("Online voices are licensed but no WindowsMediaPlayer so won't work.");
					break;
			}

			// A SAPI5 voice missing from the list is still selected, with only a warning logged.
			// Any other voice type leaves the selection null.
			switch (App.Engine.UsingVoiceType)
			{
				case ClsInterface.VOICE_TYPE.SAPI5:
					if (!VoiceDropdownContents.Contains(App.Engine.SpeechVoiceSAPI5))
					{
						ErrorHandlerCommon.LogWarning("Trying to select a SAPI5 voice but it's not in the list of voices: " + App.Engine.SpeechVoiceSAPI5);
					}
					CurrentVoiceInTheDropdown = App.Engine.SpeechVoiceSAPI5;
					break;
				case ClsInterface.VOICE_TYPE.ONLINE:
					CurrentVoiceInTheDropdown = "Online voice - " + App.Engine.SpeechVoiceOnline;
					break;
			}

			VoiceSpeed = App.Engine.VoiceSpeed;
			// The tooltip shows the truncated value, e.g. 3.7 shows as 3. The slider's
			// ValueChanged handler does nothing here because IsLoading is still true.
			sliSpeed.ToolTip = (int)VoiceSpeed;
			sliSpeed.Minimum = -10;
			sliSpeed.Maximum = 10;
			sliSpeed.SmallChange = 1;
			sliSpeed.LargeChange = 2;
			sliSpeed.TickFrequency = 2; 

			sliVolume.Minimum = 0;
			sliVolume.Maximum = 100;
			sliVolume.SmallChange = 1;
			sliVolume.LargeChange = 10;
			sliVolume.TickFrequency = 10;
			// Volume is assigned after its slider limits are set, while speed is assigned before
			// them.
			VoiceVolume = App.Engine.VoiceVolume;
			sliVolume.ToolTip = (int)VoiceVolume;

			PauseBetweenWords = App.Engine.PauseBetweenWords;
			StopAfterSentence = App.Engine.StopAfterSentence;
			SpeakOnCtrlHover = App.Engine.SpeakOnCtrlHover;
			SkipReferences = App.Engine.SkipBrackets;
		}

		/// <summary>
		/// Each icon is looked up by key in the given skin dictionary. A failed lookup or cast is
		/// logged and stops the remaining images from updating.
		/// </summary>
		public void UpdateSkin(ResourceDictionary settingsDict)
		{
			try
			{
				imgSpeedSlow.Source = (ImageSource)settingsDict["Icon_SpeechSpeedSlow"];
				imgSpeedFast.Source = (ImageSource)settingsDict["Icon_SpeechSpeedFast"];
				imgVolumeLow.Source = (ImageSource)settingsDict["Icon_SpeechVolumeLow"];
				imgVolumeHigh.Source = (ImageSource)settingsDict["Icon_SpeechVolumeHigh"];
				btnTest_Image.Source = (ImageSource)settingsDict["Icon_SpeechTest"];
				btnPronounce_Image.Source = (ImageSource)settingsDict["Icon_SpeechPronounce"];
				btnAdvSpeech_Image.Source = (ImageSource)settingsDict["Icon_AdvSpeech"];
				btnGetMoreVoices_Image.Source = (ImageSource)settingsDict["Icon_GetMoreVoices"];
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		/// <summary>
		/// Three paths: the get-more-voices entry starts the installer, "Select online voice" opens
		/// a dialog, and any other entry becomes the engine's voice. None of this runs while
		/// IsLoading is true.
		/// </summary>
		private async void CbxVoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (!IsLoading)
				{
					SetTestButtonEnabledState();

					if (CurrentVoiceInTheDropdown == I18N.Settings.Speech.GetMoreVoices)
					{
						GetMoreVoices();
					}
					else if (CurrentVoiceInTheDropdown == "Select online voice")
					{
						// The dialog is modal and parented to the settings window. Its result is
						// read back from App.Engine.SpeechVoiceOnline afterwards.
						bool? r = new Windows.OnlineVoiceSelectionWindow()
						{
							ShowInTaskbar = false,
							Owner = this.Owner
						}.ShowDialog();
						
						if (App.Engine.SpeechVoiceOnline != "" && r.GetValueOrDefault())
						{
							ApplyVolumeAndSpeedToSelectedVoice();
							// Count - 2 is the entry just before "Select online voice". With
							// voices A, B, then the get-more entry and "Select online voice",
							// index 2 is the get-more entry, so it moves to 1 (B). B is not an
							// online entry, so the index moves back to 2 and the new online entry
							// is inserted there, ahead of the get-more entry. On the next pass the
							// same steps find that online entry and replace it.
							int indexToReplace = VoiceDropdownContents.Count - 2;
							if(VoiceDropdownContents[indexToReplace].ToString() == I18N.Settings.Speech.GetMoreVoices)
                            {
								--indexToReplace;
                            }
							if (VoiceDropdownContents[indexToReplace].ToString().StartsWith("Online voice - "))
							{
								VoiceDropdownContents[indexToReplace] = "Online voice - " + App.Engine.SpeechVoiceOnline;
							}
							else
							{
								++indexToReplace;
								VoiceDropdownContents.Insert(indexToReplace, "Online voice - " + App.Engine.SpeechVoiceOnline);
							}
							CurrentVoiceInTheDropdown = VoiceDropdownContents[indexToReplace];
						}
						else
						{
							// On cancel, or when no online voice is set, this restores the
							// engine's current voice so that the action entry does not stay
							// selected.
							switch (App.Engine.UsingVoiceType)
							{
								case ClsInterface.VOICE_TYPE.SAPI5:
									CurrentVoiceInTheDropdown = App.Engine.SpeechVoiceSAPI5;
									break;
								case ClsInterface.VOICE_TYPE.ONLINE:
									CurrentVoiceInTheDropdown = "Online voice - " + App.Engine.SpeechVoiceOnline;
									break;
							}
						}
						// Returning here skips the highlighting refresh and analytics event posted
						// for ordinary voice changes.
						return;
					}
					else
					{
						string voice;
						// The ?? "" lets a null selection fall through to the SAPI5 branch instead
						// of throwing.
						if ((CurrentVoiceInTheDropdown ?? "").StartsWith("Online voice - "))
						{
							// Strips the prefix to recover the name, e.g. "Online voice - Ava"
							// gives "Ava".
							voice = CurrentVoiceInTheDropdown.Replace("Online voice - ", "");
							App.Engine.SpeechVoiceOnline = voice;
							ApplyVolumeAndSpeedToSelectedVoice();
						}
						else
						{
							App.Engine.SpeechVoiceSAPI5 = CurrentVoiceInTheDropdown;
							ApplyVolumeAndSpeedToSelectedVoice();
						}
						// Lets the advanced speech page refresh its highlighting options for the
						// newly chosen voice.
						Owner.AdvSpeechPage.UpdateHighlightingUI();
						GoogleAnalytics4.GA4.PostEvent("SelectedVoiceChanged", "Settings", "NA");
					}
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void GetMoreVoices()
		{
			// The installer is started and the whole application is then closed, so no code on
			// this page runs after this call.
			Process.Start(RalveVex.Utility.Paths.TalsatecVoiceSetupExe);
			App.Close();
		}

		/// <summary>
		/// Re-sends the page's speed and volume after a voice change. The cast through short drops
		/// any fraction toward zero, e.g. 4.9 gives 4 and -2.5 gives -2.
		/// </summary>
		private void ApplyVolumeAndSpeedToSelectedVoice()
		{
			if (!IsLoading)
			{
				App.Engine.VoiceSpeed = (int)(short)VoiceSpeed;
				App.Engine.VoiceVolume = (int)(short)VoiceVolume;
			}
		}

		private void SliSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			try
			{
				// Ignored on initial setup
				if (!IsLoading)
				{
					App.Engine.VoiceSpeed = (int)(short)VoiceSpeed;
					// The speed is also stored on the current language, so each language keeps its
					// own value.
					I18N.CurrentLanguage.SAPI5VoiceSpeed = (short)VoiceSpeed;
					sliSpeed.ToolTip = (int)VoiceSpeed;
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}
		
		private void SliVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			try
			{
				// Ignored on initial setup
				if (!IsLoading)
				{
					App.Engine.VoiceVolume = (int)(short)VoiceVolume;
					// The volume is likewise stored on the current language alongside the engine
					// setting.
					I18N.CurrentLanguage.SAPI5VoiceVolume = (short)VoiceVolume;
					sliVolume.ToolTip = (int)VoiceVolume;
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}
		
		private void BtnTest_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				App.Engine.SpeechTestVoice();
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}
		
		private void BtnPronounce_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				(new PronounceWindow()).Show();
				var newEvent = new Event("SettingsTabSelected", "Settings", "NA", "settings_tab_selection", "Pronounce");
				GoogleAnalytics4.GA4.PostEvent(newEvent);
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void BtnAdvSpeech_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Switches the owning settings window to its advanced speech tab. The analytics
				// event records which tab was chosen.
				Owner.ShowAdvSpeechTab();
				var newEvent = new Event("SettingsTabSelected", "Settings", "NA", "settings_tab_selection", "AdvancedSpeech");
				GoogleAnalytics4.GA4.PostEvent(newEvent);
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void ChkPauseBetweenWords_CheckedChanged(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ignored on initial setup
				if (!IsLoading)
				{
					// The engine is updated first. The event then records the new state as the
					// string "true" or "false".
					App.Engine.PauseBetweenWords = PauseBetweenWords;
					var newEvent = new Event("PauseBetweenWordsChanged", "Settings", "NA");
					if (PauseBetweenWords)
					{
						newEvent.AddProperty("enabled", "true");
					}
					else
					{
						newEvent.AddProperty("enabled", "false");
					}
					GoogleAnalytics4.GA4.PostEvent(newEvent);
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void ChkStopAfterSentence_CheckedChanged(object sender, RoutedEventArgs e)
		{
			// Ignored on initial setup
			if (!IsLoading)
			{
				// Same pattern as the pause option: update the engine, then post the new state.
				App.Engine.StopAfterSentence = StopAfterSentence;
				var newEvent = new Event("StopAfterSentenceChanged", "Settings", "NA");
				if(StopAfterSentence)
                {
					newEvent.AddProperty("enabled", "true");
				}
                else
                {
					newEvent.AddProperty("enabled", "false");
				}
				GoogleAnalytics4.GA4.PostEvent(newEvent);
			}
		}

		private void ChkSpeakOnCtrlHover_CheckedChanged(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ignored on initial setup
				if (!IsLoading)
				{
					// Only the engine is updated. This option posts no analytics event.
					App.Engine.SpeakOnCtrlHover = SpeakOnCtrlHover;
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void ChkSkipReferences_CheckedChanged(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ignored on initial setup
				if (!IsLoading)
				{
					// The page's SkipReferences value is stored in the engine's SkipBrackets
					// setting.
					App.Engine.SkipBrackets = SkipReferences;
					var newEvent = new Event("SkipReferencesChanged", "Settings", "NA");
					if (SkipReferences)
					{
						newEvent.AddProperty("enabled", "true");
					}
					else
					{
						newEvent.AddProperty("enabled", "false");
					}
					GoogleAnalytics4.GA4.PostEvent(newEvent);
				}
			}
			catch (Exception ex)
			{
				ErrorHandlerCommon.LogError(ex);
			}
		}

		private void btnGetMoreVoices_Click(object sender, RoutedEventArgs e)
		{
			GetMoreVoices();
		}

		/// <summary>
		/// Posting on mouse release sends one event per drag rather than one per value step, e.g.
		/// "3" for a final value of 3. Keyboard changes post no event.
		/// </summary>
		private void SliSpeed_MouseUp(object sender, MouseButtonEventArgs e)
		{
			Event speedEvent;
			speedEvent = new Event("SpeechSpeedSet", "Settings", "Speech", "speed", sliSpeed.Value.ToString());
			GoogleAnalytics4.GA4.PostEvent(speedEvent);
		}
		#endregion
	}
}
