/*
 * A WPF settings page for speech options that loads values from App.Engine into dependency
 * properties and writes the user's changes back. The constructor raises IsInitializing, builds the
 * controls, applies localized text and calls InitSettings. While that flag is set, the change
 * handlers skip every write to the engine and every analytics post, so loading values does not
 * echo them back. The handlers turn checkbox state into engine values, such as single AutoSpeak
 * bits, a three-way SpeakUnderMouse state and a LetterSounds value that combines voice and on/off.
 * UpdateLetterSoundsEnabled and UpdateHighlightCheckboxesEnabled then work out again which
 * dependent controls can be used.
 */
using static RalveVex.Resources.I18N.Settings;
using RalveVex.Utility;
using RalveVex.Views.Components;
using RalveVex.Views.Windows;
using Talsatec;
using Talsatec.ClsInterface;
using Jalnetro.Components.GoogleAnalytics4;
using GA4 = Talsatec.GA4Helper.GoogleAnalytics4;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalveVex.Views.Pages.Settings;

public partial class AdvSpeechPage : Page
{
	/// <summary>
	/// Each option is held in a dependency property registered without metadata, so it keeps the
	/// type's default until InitSettings assigns it. The handlers read these properties, not the
	/// controls, when deciding what to write to the engine.
	/// </summary>
	public static readonly DependencyProperty SpeakOnMouseSelectProperty =
		DependencyProperty.Register(nameof(SpeakOnMouseSelect), typeof(bool), typeof(AdvSpeechPage));
	public bool SpeakOnMouseSelect
	{
		get => (bool)GetValue(SpeakOnMouseSelectProperty);
		set => SetValue(SpeakOnMouseSelectProperty, value);
	}

	public static readonly DependencyProperty SpeakAllUnderMouseProperty =
		DependencyProperty.Register(nameof(SpeakAllUnderMouse), typeof(bool), typeof(AdvSpeechPage));
	public bool SpeakAllUnderMouse
	{
		get => (bool)GetValue(SpeakAllUnderMouseProperty);
		set => SetValue(SpeakAllUnderMouseProperty, value);
	}

	public static readonly DependencyProperty SpeakSomeUnderMouseProperty =
		DependencyProperty.Register(nameof(SpeakSomeUnderMouse), typeof(bool), typeof(AdvSpeechPage));
	public bool SpeakSomeUnderMouse
	{
		get => (bool)GetValue(SpeakSomeUnderMouseProperty);
		set => SetValue(SpeakSomeUnderMouseProperty, value);
	}

	public static readonly DependencyProperty EchoCharactersProperty =
		DependencyProperty.Register(nameof(EchoCharacters), typeof(bool), typeof(AdvSpeechPage));
	public bool EchoCharacters
	{
		get => (bool)GetValue(EchoCharactersProperty);
		set => SetValue(EchoCharactersProperty, value);
	}

	public static readonly DependencyProperty EchoWordsProperty =
		DependencyProperty.Register(nameof(EchoWords), typeof(bool), typeof(AdvSpeechPage));
	public bool EchoWords
	{
		get => (bool)GetValue(EchoWordsProperty);
		set => SetValue(EchoWordsProperty, value);
	}

	public static readonly DependencyProperty EchoSentencesProperty =
		DependencyProperty.Register(nameof(EchoSentences), typeof(bool), typeof(AdvSpeechPage));
	public bool EchoSentences
	{
		get => (bool)GetValue(EchoSentencesProperty);
		set => SetValue(EchoSentencesProperty, value);
	}

	public static readonly DependencyProperty EchoCursorMovesProperty =
		DependencyProperty.Register(nameof(EchoCursorMoves), typeof(bool), typeof(AdvSpeechPage));
	public bool EchoCursorMoves
	{
		get => (bool)GetValue(EchoCursorMovesProperty);
		set => SetValue(EchoCursorMovesProperty, value);
	}

	public static readonly DependencyProperty EchoDragonProperty =
		DependencyProperty.Register(nameof(EchoDragon), typeof(bool), typeof(AdvSpeechPage));
	public bool EchoDragon
	{
		get => (bool)GetValue(EchoDragonProperty);
		set => SetValue(EchoDragonProperty, value);
	}

	public static readonly DependencyProperty UseLetterSoundsProperty =
		DependencyProperty.Register(nameof(UseLetterSounds), typeof(bool), typeof(AdvSpeechPage));
	public bool UseLetterSounds
	{
		get => (bool)GetValue(UseLetterSoundsProperty);
		set => SetValue(UseLetterSoundsProperty, value);
	}

	public static readonly DependencyProperty PreviewForegroundProperty =
		DependencyProperty.Register(nameof(PreviewForeground), typeof(Color), typeof(AdvSpeechPage));
	public Color PreviewForeground
	{
		get => (Color)GetValue(PreviewForegroundProperty);
		set => SetValue(PreviewForegroundProperty, value);
	}

	public static readonly DependencyProperty PreviewBackgroundProperty =
		DependencyProperty.Register(nameof(PreviewBackground), typeof(Color), typeof(AdvSpeechPage));
	public Color PreviewBackground
	{
		get => (Color)GetValue(PreviewBackgroundProperty);
		set => SetValue(PreviewBackgroundProperty, value);
	}

	public static readonly DependencyProperty NoBackgroundProperty =
		DependencyProperty.Register(nameof(NoBackground), typeof(bool), typeof(AdvSpeechPage));
	public bool NoBackground
	{
		get => (bool)GetValue(NoBackgroundProperty);
		set => SetValue(NoBackgroundProperty, value);
	}

	public static readonly DependencyProperty FocusSentenceProperty =
		DependencyProperty.Register(nameof(FocusSentence), typeof(bool), typeof(AdvSpeechPage));
	public bool FocusSentence
	{
		get => (bool)GetValue(FocusSentenceProperty);
		set => SetValue(FocusSentenceProperty, value);
	}

	/// <summary>
	/// Set only by UpdateHighlightingUI from the engine's voice type: true for VT_BRITISH, false
	/// for VT_AMERICAN, and left unchanged for any other voice type.
	/// </summary>
	public static readonly DependencyProperty CanHighlightWordsWithThisVoiceTypeProperty =
		DependencyProperty.Register(nameof(CanHighlightWordsWithThisVoiceType), typeof(bool), typeof(AdvSpeechPage));
	public bool CanHighlightWordsWithThisVoiceType
	{
		get => (bool)GetValue(CanHighlightWordsWithThisVoiceTypeProperty);
		set => SetValue(CanHighlightWordsWithThisVoiceTypeProperty, value);
	}

	public static readonly DependencyProperty CanHighlightTrailWithThisVoiceTypeProperty =
		DependencyProperty.Register(nameof(CanHighlightTrailWithThisVoiceType), typeof(bool), typeof(AdvSpeechPage));
	public bool CanHighlightTrailWithThisVoiceType
	{
		get => (bool)GetValue(CanHighlightTrailWithThisVoiceTypeProperty);
		set => SetValue(CanHighlightTrailWithThisVoiceTypeProperty, value);
	}

	/// <summary>
	/// Used as the Owner of the colour dialogs opened by the Foreground and Background buttons, so
	/// they open modally over the settings window.
	/// </summary>
	private SettingsWindow Owner { get; }
	/// <summary>
	/// Guard that every change handler checks before touching App.Engine,
	/// LanguageIndependentSettings or analytics.
	/// </summary>
	private bool IsInitializing { get; set; }

	public AdvSpeechPage(SettingsWindow owner)
	{
		try
		{
			// Raised before InitializeComponent so that handlers fired while the controls are
			// created, or while InitSettings sets them, are ignored.
			IsInitializing = true;

			InitializeComponent();

			Owner = owner;

			DoI18n();
			InitSettings();

			// The dictation echo checkbox can be used only when Dragon.IsDragonInstalled is true;
			// the stored EchoDragon value is loaded either way.
			chkEchoDragon.IsEnabled = Dragon.IsDragonInstalled;

			// Cleared only when every step above has run without an exception; from here on the
			// handlers write to the engine.
			IsInitializing = false;
		}
		catch (Exception ex)
		{
			// The exception is logged and swallowed, so the page is still constructed even if
			// setup failed partway.
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Copies localized strings from the AdvSpeech resources, reached through the static using of
	/// the Settings resource class, onto headers, checkbox contents, captions and tooltips.
	/// </summary>
	private void DoI18n()
	{
		try
		{
			groupAutoSpeak.Header = AdvSpeech.GroupAutoSpeak_Text;
			chkSpeakMouseSelect.Content = AdvSpeech.ChkSpeakOnMouseSelect_Text;
			groupSpeakUnderMouse.Header = AdvSpeech.GroupSpeakUnderMouse_Text;
			chkAllUnderMouse.Content = AdvSpeech.ChkAllUnderMouse_Text;
			chkSomeUnderMouse.Content = AdvSpeech.ChkSomeUnderMouse_Text;
			chkEchoCharacters.Content = AdvSpeech.ChkEchoCharacters_Text;
			chkEchoWords.Content = AdvSpeech.ChkEchoWords_Text;
			chkEchoSentences.Content = AdvSpeech.ChkEchoSentences_Text;
			chkEchoCursorMove.Content = AdvSpeech.ChkEchoCursorMove_Text;
			chkEchoDragon.Content = AdvSpeech.ChkEchoDragon_Text;
			chkUseLetterSounds.Content = AdvSpeech.ChkUseLetterSounds_Text;
			radLetterSoundsMale.Content = AdvSpeech.RadLetterSoundsMale_Text;
			radLetterSoundsFemale.Content = AdvSpeech.RadLetterSoundsFemale_Text;
			groupHighlight.Header = AdvSpeech.GroupHighlight_Text;
			radHighlightNone.Content = AdvSpeech.RadHighlightNone_Text;
			radHighlightWord.Content = AdvSpeech.RadHighlightWord_Text;
			radHighlightTrail.Content = AdvSpeech.RadHighlightTrail_Text;
			radHighlightSentence.Content = AdvSpeech.RadHighlightSentence_Text;
			radHighlightParagraph.Content = AdvSpeech.RadHighlightParagraph_Text;
			btnForeground_Caption.Text = AdvSpeech.BtnForeground_Text;
			lblPreview.Text = AdvSpeech.LblPreview_Text;
			btnBackground_Caption.Text = AdvSpeech.BtnBackground_Text;
			chkNoBackground.Content = AdvSpeech.ChkNoBackground_Text;
			chkFocusSentence.Content = AdvSpeech.ChkFocusSentence_Text;
			btnForeground.ToolTip = AdvSpeech.BtnForeground_ToolTip;
			btnBackground.ToolTip = AdvSpeech.BtnBackground_ToolTip;
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	#region Settings Code

	public void InitSettings()
	{
		try
		{
			SpeakOnMouseSelect = App.Engine.SpeakOnMouseSelect;
			// SpeakSomeUnderMouse is also forced true when All is set, matching the rule in
			// ChkAllUnderMouse_CheckedChanged. For example, MOUSESPEAK_ALL checks both boxes,
			// while MOUSESPEAK_MOUSE checks only Some.
			SpeakAllUnderMouse = App.Engine.SpeakUnderMouse.HasFlag(MouseSpeakStateEnum.MOUSESPEAK_ALL);
			SpeakSomeUnderMouse = SpeakAllUnderMouse || App.Engine.SpeakUnderMouse.HasFlag(MouseSpeakStateEnum.MOUSESPEAK_MOUSE);
			// AutoSpeak is a flags value, so each echo checkbox tests its own bit:
			// CHARECHO|SENTECHO checks characters and sentences and leaves words unchecked.
			EchoCharacters = App.Engine.AutoSpeak.HasFlag(KEYECHOSTATES.KB_CHARECHO);
			EchoWords = App.Engine.AutoSpeak.HasFlag(KEYECHOSTATES.KB_WORDECHO);
			EchoSentences = App.Engine.AutoSpeak.HasFlag(KEYECHOSTATES.KB_SENTECHO);
			EchoCursorMoves = App.Engine.SpeakCursorMoves;
			EchoDragon = LanguageIndependentSettings.EchoDragonSetting;

			// LetterSounds stores the voice and the on/off choice in one value, where the QUEUED
			// variants mean on. For example, WAV_EN_FEMALE_QUEUED gives UseLetterSounds true with
			// the female radio checked. WAV_NONE and unknown values check neither radio.
			switch (App.Engine.LetterSounds)
			{
				case WavSoundsSelectedEnum.WAV_EN_MALE:
					UseLetterSounds = false;
					radLetterSoundsMale.IsChecked = true;
					break;

				case WavSoundsSelectedEnum.WAV_EN_FEMALE:
					UseLetterSounds = false;
					radLetterSoundsFemale.IsChecked = true;
					break;

				case WavSoundsSelectedEnum.WAV_EN_MALE_QUEUED:
					UseLetterSounds = true;
					radLetterSoundsMale.IsChecked = true;
					break;

				case WavSoundsSelectedEnum.WAV_EN_FEMALE_QUEUED:
					UseLetterSounds = true;
					radLetterSoundsFemale.IsChecked = true;
					break;

				case WavSoundsSelectedEnum.WAV_NONE:
				default:
					UseLetterSounds = false;
					break;
			}

			// Selects the highlight radio and may move it to sentence for voices that do not
			// support word or trail highlighting.
			UpdateHighlightingUI();

			// The engine colours are rebuilt from their R, G and B channels only, so the preview
			// colours are always fully opaque here.
			PreviewForeground = Color.FromRgb(App.Engine.SpeechForeground.R, App.Engine.SpeechForeground.G, App.Engine.SpeechForeground.B);
			PreviewBackground = Color.FromRgb(App.Engine.SpeechBackground.R, App.Engine.SpeechBackground.G, App.Engine.SpeechBackground.B);

			NoBackground = App.Engine.SpeechNoBackground;

			FocusSentence = App.Engine.SpeechFocusSentence;

			// App.Engine.SpeechNoBackground being true was not overwriting the App.Engine.SpeechBackground setting -
			// so we need to re-check and delare the background as transparent
			if (NoBackground)
			{
				PreviewBackground = Colors.Transparent;
			}

			// The enable-state helpers run last because they read the properties assigned above.
			UpdateLetterSoundsEnabled();
			UpdateHighlightCheckboxesEnabled();
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Checks the radio that matches SpeechHighlight, falling back to sentence for unknown values,
	/// then limits the choices by voice type. Outside initialization, checking a radio here raises
	/// its Checked handler, which writes the mode back to the engine and posts an event.
	/// </summary>
	public void UpdateHighlightingUI()
	{
		switch (App.Engine.SpeechHighlight)
		{
			case WORDHIGHLIGHT.WHL_WORD:
				radHighlightWord.IsChecked = true;
				break;

			case WORDHIGHLIGHT.WHL_WORDTRAIL:
				radHighlightTrail.IsChecked = true;
				break;

			case WORDHIGHLIGHT.WHL_PARAGRAPH:
				radHighlightParagraph.IsChecked = true;
				break;

			case WORDHIGHLIGHT.WHL_NONE:
				radHighlightNone.IsChecked = true;
				break;

			case WORDHIGHLIGHT.WHL_SENTENCE:
			default:
				radHighlightSentence.IsChecked = true;
				break;
		}

		switch (App.Engine.UsingVoiceType)
		{
			case VOICE_TYPE.VT_BRITISH:
				CanHighlightWordsWithThisVoiceType = true;
				CanHighlightTrailWithThisVoiceType = true;
				break;

			case VOICE_TYPE.VT_AMERICAN:
				// American voices do not offer word or trail highlighting, so a checked word or
				// trail radio is moved to sentence. For example, WHL_WORDTRAIL with VT_AMERICAN
				// ends with the sentence radio checked.
				if (radHighlightWord.IsChecked.Value)
				{
					radHighlightSentence.IsChecked = true;
				}

				CanHighlightWordsWithThisVoiceType = false;
				CanHighlightWordsWithThisVoiceType = false;

				if (radHighlightTrail.IsChecked.Value)
				{
					radHighlightSentence.IsChecked = true;
				}

				CanHighlightTrailWithThisVoiceType = false;

				break;
		}
	}

	/// <summary>
	/// Looks up each icon by key in the supplied dictionary and casts it to ImageSource. An entry
	/// of another type throws InvalidCastException, which is logged and leaves the images after it
	/// unchanged.
	/// </summary>
	public void UpdateSkin(ResourceDictionary settingsDict)
	{
		try
		{
			imgSpeakMouseSelect.Source = (ImageSource)settingsDict["Icon_AdvSpeechMouse"];
			imgSpeakOptions.Source = (ImageSource)settingsDict["Icon_AutoSpeak"];
			imgEchoDragon.Source = (ImageSource)settingsDict["Icon_AdvSpeechDragon"];
			imgLetterSounds.Source = (ImageSource)settingsDict["Icon_LetterSounds"];
			imgHighlight.Source = (ImageSource)settingsDict["Icon_AdvSpeechHighlight"];

			btnForeground_Image.Source = (ImageSource)settingsDict["Icon_Foreground"];
			btnBackground_Image.Source = (ImageSource)settingsDict["Icon_Background"];
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	# endregion

	#region Event Handlers

	private async void ChkSpeakMouseSelect_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				// A plain on/off copy; this option posts no analytics event.
				App.Engine.SpeakOnMouseSelect = SpeakOnMouseSelect;
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Checking All also checks Some, because speaking everything implies speaking under the mouse.
	/// Unchecking All leaves Some as it is.
	/// </summary>
	private void ChkAllUnderMouse_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				if (SpeakAllUnderMouse)
				{
					SpeakSomeUnderMouse = true;
				}

				// Works out the engine state from both boxes, not from the box that changed.
				UpdateSpeakUnderMouseState();
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void ChkSomeUnderMouse_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				UpdateSpeakUnderMouseState();
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void UpdateSpeakUnderMouseState()
	{
		try
		{
			// The toolbar's text-under-mouse component is created on first use before the engine
			// state is set. This happens even when the new state is MOUSESPEAK_NONE.
			if (App.Toolbar.mTextUnderMouse == null)
			{
				App.Toolbar.mTextUnderMouse = new Jalnetro.Components.TextUnderMouse.TextUnderMouse();
			}

			// All takes precedence over Some. For example, All false and Some true gives
			// MOUSESPEAK_MOUSE, and both false gives MOUSESPEAK_NONE.
			if (SpeakAllUnderMouse)
			{
				App.Engine.SpeakUnderMouse = MouseSpeakStateEnum.MOUSESPEAK_ALL;
			}
			else if (SpeakSomeUnderMouse)
			{
				App.Engine.SpeakUnderMouse = MouseSpeakStateEnum.MOUSESPEAK_MOUSE;
			}
			else
			{
				App.Engine.SpeakUnderMouse = MouseSpeakStateEnum.MOUSESPEAK_NONE;
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void ChkEchoCharacters_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				// Read-modify-write of the flags, so only the character bit changes. For example,
				// CHARECHO|WORDECHO with characters unchecked becomes WORDECHO alone.
				var autoSpeak = App.Engine.AutoSpeak;

				if (EchoCharacters)
				{
					autoSpeak |= KEYECHOSTATES.KB_CHARECHO;
				}
				else
				{
					autoSpeak &= ~KEYECHOSTATES.KB_CHARECHO;
				}

				App.Engine.AutoSpeak = autoSpeak;

				// The analytics event carries the new state as the string property "enabled",
				// "true" or "false".
				var event_1 = new Event("EchoLettersChanged", "Settings", "NA");

				if (EchoCharacters)
				{
					event_1.AddProperty("enabled", "true");
				}
				else
				{
					event_1.AddProperty("enabled", "false");
				}

				GA4.GA4.PostEvent(event_1);
			}

			// Runs outside the guard so the letter-sound controls follow the checkbox during
			// initialization as well.
			UpdateLetterSoundsEnabled();
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// The same bit update as for characters, using the word bit. Word echo does not affect whether
	/// letter sounds can be used, so the enable state is not refreshed here.
	/// </summary>
	private void ChkEchoWords_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				var autoSpeak = App.Engine.AutoSpeak;

				if (EchoWords)
				{
					autoSpeak |= KEYECHOSTATES.KB_WORDECHO;
				}
				else
				{
					autoSpeak &= ~KEYECHOSTATES.KB_WORDECHO;
				}

				App.Engine.AutoSpeak = autoSpeak;

				var event_1 = new Event("EchoWordsChanged", "Settings", "NA");

				if (EchoWords)
				{
					event_1.AddProperty("enabled", "true");
				}
				else
				{
					event_1.AddProperty("enabled", "false");
				}

				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// The same bit update, using the sentence bit; other AutoSpeak bits are kept.
	/// </summary>
	private void ChkEchoSentences_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				var autoSpeak = App.Engine.AutoSpeak;

				if (EchoSentences)
				{
					autoSpeak |= KEYECHOSTATES.KB_SENTECHO;
				}
				else
				{
					autoSpeak &= ~KEYECHOSTATES.KB_SENTECHO;
				}

				App.Engine.AutoSpeak = autoSpeak;

				var event_1 = new Event("EchoSentencesChanged", "Settings", "NA");

				if (EchoSentences)
				{
					event_1.AddProperty("enabled", "true");
				}
				else
				{
					event_1.AddProperty("enabled", "false");
				}

				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void ChkEchoCursorMoves_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				// Cursor-move echo is a plain boolean on the engine and posts no event. It is one
				// of the two options that enable letter sounds, so the enable state is refreshed
				// below.
				App.Engine.SpeakCursorMoves = EchoCursorMoves;
			}

			UpdateLetterSoundsEnabled();
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Unlike the other options, this one is stored in LanguageIndependentSettings, and echo is
	/// started or stopped at once. The analytics event is named EchoDictationChanged.
	/// </summary>
	private void ChkEchoDragon_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				LanguageIndependentSettings.EchoDragonSetting = EchoDragon;

				var event_1 = new Event("EchoDictationChanged", "Settings", "NA");

				if (EchoDragon)
				{
					event_1.AddProperty("enabled", "true");
					Dragon.StartOrStopDragonEcho(true);
				}
				else
				{
					event_1.AddProperty("enabled", "false");
					Dragon.StartOrStopDragonEcho(false);
				}

				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Chooses the QUEUED variant when letter sounds are on and the plain variant when off, with
	/// the voice taken from the male radio. An unchecked or null male radio means female: on with
	/// female selected gives WAV_EN_FEMALE_QUEUED. Turning letter sounds off stores a plain voice
	/// value, not WAV_NONE, so the voice choice is kept.
	/// </summary>
	private void ChkLetterSounds_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				if (UseLetterSounds)
				{
					App.Engine.LetterSounds = radLetterSoundsMale.IsChecked.GetValueOrDefault() ? WavSoundsSelectedEnum.WAV_EN_MALE_QUEUED : WavSoundsSelectedEnum.WAV_EN_FEMALE_QUEUED;
				}
				else
				{
					App.Engine.LetterSounds = radLetterSoundsMale.IsChecked.GetValueOrDefault() ? WavSoundsSelectedEnum.WAV_EN_MALE : WavSoundsSelectedEnum.WAV_EN_FEMALE;
				}
			}

			UpdateLetterSoundsEnabled();
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Only Checked is handled, because the partner radio's Checked handler writes the new value
	/// when the selection moves. The queued or plain form follows UseLetterSounds.
	/// </summary>
	private void RadLetterSoundsMale_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.LetterSounds = UseLetterSounds ? WavSoundsSelectedEnum.WAV_EN_MALE_QUEUED : WavSoundsSelectedEnum.WAV_EN_MALE;
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Mirror of the male handler for the female voice.
	/// </summary>
	private void RadLetterSoundsFemale_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.LetterSounds = UseLetterSounds ? WavSoundsSelectedEnum.WAV_EN_FEMALE_QUEUED : WavSoundsSelectedEnum.WAV_EN_FEMALE;
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// The letter-sound checkbox needs character or cursor-move echo, and the voice radios also
	/// need UseLetterSounds. For example, characters off, cursor moves on and letter sounds off
	/// enables the checkbox but disables both radios.
	/// </summary>
	private void UpdateLetterSoundsEnabled()
	{
		try
		{
			chkUseLetterSounds.IsEnabled = EchoCharacters || EchoCursorMoves;
			radLetterSoundsMale.IsEnabled = UseLetterSounds && (EchoCharacters || EchoCursorMoves);
			radLetterSoundsFemale.IsEnabled = UseLetterSounds && (EchoCharacters || EchoCursorMoves);
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Each highlight radio handler writes its mode, refreshes the dependent checkboxes and posts a
	/// SynchronisedHighlightChanged event with a readable highlight_type label.
	/// </summary>
	private void RadHighlightNone_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.SpeechHighlight = WORDHIGHLIGHT.WHL_NONE;

				UpdateHighlightCheckboxesEnabled();

				var event_1 = new Event("SynchronisedHighlightChanged", "Settings", "NA");
				event_1.AddProperty("highlight_type", "None");
				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Word mode; for American voices UpdateHighlightingUI moves the selection away from this
	/// radio.
	/// </summary>
	private void RadHighlightWord_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.SpeechHighlight = WORDHIGHLIGHT.WHL_WORD;

				UpdateHighlightCheckboxesEnabled();

				var event_1 = new Event("SynchronisedHighlightChanged", "Settings", "NA");
				event_1.AddProperty("highlight_type", "Word");
				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Word-trail mode, reported to analytics as "Word Trail".
	/// </summary>
	private void RadHighlightTrail_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.SpeechHighlight = WORDHIGHLIGHT.WHL_WORDTRAIL;

				UpdateHighlightCheckboxesEnabled();

				var event_1 = new Event("SynchronisedHighlightChanged", "Settings", "NA");
				event_1.AddProperty("highlight_type", "Word Trail");
				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Sentence mode, which is also the fallback UpdateHighlightingUI picks for unsupported or
	/// unknown modes.
	/// </summary>
	private void RadHighlightSentence_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.SpeechHighlight = WORDHIGHLIGHT.WHL_SENTENCE;

				UpdateHighlightCheckboxesEnabled();

				var event_1 = new Event("SynchronisedHighlightChanged", "Settings", "NA");
				event_1.AddProperty("highlight_type", "Sentence");
				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Paragraph mode.
	/// </summary>
	private void RadHighlightParagraph_Checked(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.SpeechHighlight = WORDHIGHLIGHT.WHL_PARAGRAPH;

				UpdateHighlightCheckboxesEnabled();

				var event_1 = new Event("SynchronisedHighlightChanged", "Settings", "NA");
				event_1.AddProperty("highlight_type", "Paragraph");
				GA4.GA4.PostEvent(event_1);
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// The chosen colour arrives through the ColorSelected event of a new dialog each click.
	/// ShowDialog blocks until the dialog closes.
	/// </summary>
	private void BtnForeground_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			var colorWindow = new ColorWindow
			{
				Owner = Owner
			};

			colorWindow.ColorSelected += ForegroundColorSelected;

			colorWindow.ShowDialog();
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// The background uses BasicColorWindow, which reports a palette index along with the colour.
	/// </summary>
	private void BtnBackground_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			var basicColorWindow = new BasicColorWindow
			{
				Owner = Owner
			};

			basicColorWindow.ColorSelected += BackgroundColorSelected;

			basicColorWindow.ShowDialog();
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void ForegroundColorSelected(object sender, ColorSelectedArgs e)
	{
		try
		{
			PreviewForeground = e.Color;

			// Converts the WPF colour to a System.Drawing colour, keeping alpha, which the engine
			// stores as SpeechForeground.
			App.Engine.SpeechForeground = System.Drawing.Color.FromArgb(e.Color.A, e.Color.R, e.Color.G, e.Color.B);
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void BackgroundColorSelected(object sender, BasicColorSelectedArgs e)
	{
		try
		{
			PreviewBackground = e.Color;

			// The engine stores only the index, while the preview uses the colour the dialog
			// reported.
			App.Engine.SpeechBackgroundIndex = e.Index;
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// Turning no-background off restores the preview from the engine's SpeechBackground, with only
	/// its RGB channels, so the preview is opaque.
	/// </summary>
	private void ChkNoBackground_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				App.Engine.SpeechNoBackground = NoBackground;

				if (NoBackground)
				{
					PreviewBackground = Colors.Transparent;
				}
				else
				{
					PreviewBackground = Color.FromRgb(App.Engine.SpeechBackground.R, App.Engine.SpeechBackground.G, App.Engine.SpeechBackground.B);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	private void ChkFocusSentence_CheckedChanged(object sender, RoutedEventArgs e)
	{
		try
		{
			if (!IsInitializing)
			{
				// Plain copy to the engine; the checkbox can be used only when a highlight mode
				// other than none is selected.
				App.Engine.SpeechFocusSentence = FocusSentence;
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	/// <summary>
	/// The no-background and focus-sentence options only apply while highlighting is on, so both
	/// are disabled for WHL_NONE. Called from InitSettings and from every highlight radio handler.
	/// </summary>
	private void UpdateHighlightCheckboxesEnabled()
	{
		try
		{
			if (App.Engine.SpeechHighlight == WORDHIGHLIGHT.WHL_NONE)
			{
				chkNoBackground.IsEnabled = false;
				chkFocusSentence.IsEnabled = false;
			}
			else
			{
				chkNoBackground.IsEnabled = true;
				chkFocusSentence.IsEnabled = true;
			}
		}
		catch (Exception ex)
		{
			ErrorHandlerCommon.LogError(ex);
		}
	}

	# endregion
}
