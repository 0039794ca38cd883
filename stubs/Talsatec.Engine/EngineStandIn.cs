// Stand-in for the speech/scan engine (a VB6 COM server, not available here): it holds the settings
// RalveVex reads and writes and answers its lists (its languages: those RalveVex lists, handed in at its start);
// speaking, scanning and the other engine jobs do nothing, except that a screen scan ends at once with the
// message the engine posts when its scan ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Jalnetro.Components.Common.WindowTypes;
using Talsatec.ClsInterface;

namespace Talsatec.Engine
{
	public class EngineStandIn : IEngine
	{
		private ObservableCollection<ClassPronunciation> mPronunciations = new ObservableCollection<ClassPronunciation>();
		private readonly Func<IEnumerable<string>> mLanguageCodes;

		/// <param name="languageCodes">The codes of the languages RalveVex lists, in its order (asked at each GetLanguages).</param>
		public EngineStandIn(Func<IEnumerable<string>> languageCodes) { mLanguageCodes = languageCodes; }

		public bool AdvancedSaveOptions { get; set; }
		public KEYECHOSTATES AutoSpeak { get; set; }
		public bool CheckShowMeanings { get; set; } = true;
		public bool CheckShowPartOfSpeech { get; set; }
		public bool CheckShowPhonetics { get; set; }
		public bool CheckShowPictures { get; set; }
		public bool CheckShowSpellChecker { get; set; } = true;
		public bool CheckShowSyllabification { get; set; }
		public string Font1 { get; set; } = "Arial";
		public string Font2 { get; set; } = "Verdana";
		public string Font3 { get; set; } = "Times New Roman";
		public Color HomophonesColour { get; set; } = Color.Yellow;
		public bool IAmOnline { get; set; }
		public bool IncludeBaseDictionary { get; set; } = true;
		public bool IsUsingHunspell { get; set; }
		public WavSoundsSelectedEnum LetterSounds { get; set; }
		public string LicenceKey { get; set; } = "";
		public bool PauseBetweenWords { get; set; }
		public int PredictAfterLetters { get; set; } = 1;
		public int PredictAfterLettersMax { get; set; } = 5;
		public int PredictAfterLettersMin { get; set; } = 0;
		public bool PredictNextWord { get; set; } = true;
		public short PredictionDictIndex { get; set; }
		public int PredictionEntriesMax { get; set; } = 10;
		public int PredictionEntriesMin { get; set; } = 1;
		public int PredictionEntriesShown { get; set; } = 6;
		public bool PredictionFollowsCursor { get; set; } = true;
		public Color PredictionFontBackground { get; set; } = Color.White;
		public bool PredictionFontBold { get; set; }
		public Color PredictionFontColor { get; set; } = Color.Black;
		public bool PredictionFontItalic { get; set; }
		public string PredictionFontName { get; set; } = "Arial";
		public float PredictionFontSize { get; set; } = 12f;
		public bool PredictionLearnFrequency { get; set; } = true;
		public bool PredictionLearnNewWords { get; set; } = true;
		public bool PredictionLearnWordOrder { get; set; } = true;
		public int PredictionMinWordLength { get; set; } = 3;
		public int PredictionMinWordLengthMax { get; set; } = 10;
		public int PredictionMinWordLengthMin { get; set; } = 1;
		public bool PredictionSaveDictionary { get; set; } = true;
		public bool PredictionShowPictures { get; set; }
		public modPrediction.PredictionType PredictionStyleIndex { get; set; }
		public string ProgressMessage { get; set; } = "";
		public int ProgressPercentage { get; set; } = 100;
		public IntPtr SaveToAudioWindowHandle { get; set; }
		public ScanningFormatLevel ScanFormat { get; set; }
		public short ScanLanguageIndex { get; set; }
		public bool ScanPreview { get; set; }
		public bool ScanProofread { get; set; }
		public bool ScanShowGraphics { get; set; } = true;
		public bool ScanViewResult { get; set; } = true;
		public bool ShowCaptions { get; set; } = true;
		public bool ShowCheckButton { get; set; } = true;
		public bool ShowCompoundWords { get; set; }
		public bool ShowExtrasButton { get; set; } = true;
		public bool ShowFontButton { get; set; } = true;
		public bool ShowHelpButton { get; set; } = true;
		public bool ShowHomophones { get; set; } = true;
		public bool ShowHomophonesButton { get; set; } = true;
		public bool ShowIgnoredWords { get; set; }
		public bool ShowPlayButton { get; set; } = true;
		public bool ShowPredictionButton { get; set; } = true;
		public bool ShowSaveButton { get; set; } = true;
		public bool ShowScanButton { get; set; } = true;
		public bool SkipBrackets { get; set; }
		public bool SpeakCursorMoves { get; set; }
		public bool SpeakOnCtrlHover { get; set; }
		public bool SpeakOnMouseSelect { get; set; }
		public MouseSpeakStateEnum SpeakUnderMouse { get; set; }
		public Color SpeechBackground { get; set; } = Color.Yellow;
		public int SpeechBackgroundIndex { get; set; }
		public bool SpeechFocusSentence { get; set; }
		public Color SpeechForeground { get; set; } = Color.Black;
		public WORDHIGHLIGHT SpeechHighlight { get; set; } = WORDHIGHLIGHT.WHL_SENTENCE;
		public bool SpeechNoBackground { get; set; }
		public string SpeechVoiceOnline { get; set; } = "";
		public string SpeechVoiceSAPI5 { get; set; } = "";
		public bool SpellcheckWantsToBeShown { get; set; }
		public bool StopAfterSentence { get; set; }
		public string TextUnderMouse { get; set; } = "";
		public IntPtr ToolbarHandle { get; set; }
		public ToolbarSizes ToolbarSize { get; set; } = ToolbarSizes.Medium;
		public short ToolbarSkin { get; set; }
		public bool TooltipFollowsCursor { get; set; }
		public bool UseDictionaryTooltip { get; set; }
		public bool UsePrediction { get; set; }
		public short UserLanguageIndex { get; set; }
		public VOICE_TYPE UsingVoiceType { get; set; } = VOICE_TYPE.VOICE_TYPE_SAPI5;
		public int VoiceSpeed { get; set; } = 0;
		public int VoiceVolume { get; set; } = 100;

		public void CancelSaveToAudio() { }
		public void DoTooltipSettings() { }
		public void DragonEchoTimer(bool enabled) { }
		public void FontDecrease() { }
		public void FontForeColour(int oleColour) { }
		public void FontIncrease() { }
		public void FontSet(string font) { }
		public int GetHomophoneListCount() { return 0; }
		public string GetHomophoneListItem(int index) { return ""; }
		public bool GetHomophoneListItemChecked(int index) { return false; }

		/// <summary>
		/// The engine's translations are not here: the key stands for its text.
		/// </summary>
		public string GetI18N(string key, bool isToolTip, bool isMessage, string number, bool keepAmpersand) { return key; }

		public string GetLanguageName(string languageCode)
		{
			try { return CultureInfo.GetCultureInfo(languageCode).NativeName; }
			catch (CultureNotFoundException) { return languageCode; }
		}

		/// <summary>
		/// The language profiles: the languages RalveVex lists, in its order, so a profile's index is RalveVex's.
		/// </summary>
		public IEnumerable GetLanguages()
		{
			return mLanguageCodes().Select(code => new ClsLanguage { LanguageCode = code }).ToList();
		}

		public IEnumerable GetPredictionDictionaries() { return new List<ClsPredictionDictionaryFile>(); }
		public string GetPredictionPreview() { return PredictionFontName + " " + PredictionFontSize; }
		public IEnumerable GetScanLanguages() { return new List<string> { CultureInfo.CurrentUICulture.EnglishName }; }

		/// <summary>
		/// The only voice known is the one set.
		/// </summary>
		public IEnumerable GetVoices()
		{
			var voices = new List<string>();
			if (SpeechVoiceSAPI5 != "") voices.Add(SpeechVoiceSAPI5);
			return voices;
		}

		/// <summary>
		/// The online voice service is not here: no online voices.
		/// </summary>
		public IEnumerable GetOnlineVoices() { return new List<string>(); }

		public void Homophones() { }
		public void HomophonesClear() { }
		public void HomophonesShow() { }
		public bool IsDefinitionTooltipAvailable() { return false; }
		public void NewWindow(string processName, int processId, IntPtr windowHandle, FocusWindowType focusWindowType) { }
		public void PlayTTS() { }
		public void PrepareEngineBecauseWeAreOpeningSettings() { }
		public ObservableCollection<ClassPronunciation> Pronunciations() { return new ObservableCollection<ClassPronunciation>(mPronunciations); }
		public void ResetScanner() { }
		public void RunScannerWizard() { }
		public void SaveAudio() { }
		public void SaveSettings() { }
		public void ScanFile() { }
		public void ScanPaper() { }
		/// <summary>
		/// As the engine does when its screen scan ends: the toolbar, hidden for the scan, shows again.
		/// </summary>
		public void ScanScreen() { PostMessage(ToolbarHandle, WM_USER, (IntPtr)ToolbarMessages.RestoreWindowIfMinimized, IntPtr.Zero); }

		private const int WM_USER = 0x0400;

		[DllImport("user32")]
		private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		public void SetHomophoneListItemChecked(int index, bool isChecked) { }
		public void SetLanguage(short languageIndex) { UserLanguageIndex = languageIndex; }
		public void ShowPrediction() { }
		public void SpacingCharacter() { }
		public void SpacingColumns() { }
		public void SpacingLine() { }
		public void SpacingParagraph() { }
		public void Speak(string text, bool queue, bool highlight) { }
		public void SpeechTestVoice() { }
		public void SpellCheck() { }
		public void StopTTS() { }
		public void UpdatePronuncations(ObservableCollection<ClassPronunciation> pronunciations) { mPronunciations = new ObservableCollection<ClassPronunciation>(pronunciations); }
		public void WeHaveFinishedWithSettings() { }
	}
}
