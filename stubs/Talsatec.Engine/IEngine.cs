// Stand-in: the surface of the speech/scan engine (a VB6 COM server, not available here) that RalveVex calls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using Jalnetro.Components.Common.WindowTypes;
using Talsatec.ClsInterface;

namespace Talsatec.Engine
{
	public interface IEngine
	{
		bool AdvancedSaveOptions { get; set; }
		KEYECHOSTATES AutoSpeak { get; set; }
		bool CheckShowMeanings { get; set; }
		bool CheckShowPartOfSpeech { get; set; }
		bool CheckShowPhonetics { get; set; }
		bool CheckShowPictures { get; set; }
		bool CheckShowSpellChecker { get; set; }
		bool CheckShowSyllabification { get; set; }
		string Font1 { get; set; }
		string Font2 { get; set; }
		string Font3 { get; set; }
		Color HomophonesColour { get; set; }
		bool IAmOnline { get; set; }
		bool IncludeBaseDictionary { get; set; }
		bool IsUsingHunspell { get; set; }
		WavSoundsSelectedEnum LetterSounds { get; set; }
		string LicenceKey { get; set; }
		bool PauseBetweenWords { get; set; }
		int PredictAfterLetters { get; set; }
		int PredictAfterLettersMax { get; set; }
		int PredictAfterLettersMin { get; set; }
		bool PredictNextWord { get; set; }
		short PredictionDictIndex { get; set; }
		int PredictionEntriesMax { get; set; }
		int PredictionEntriesMin { get; set; }
		int PredictionEntriesShown { get; set; }
		bool PredictionFollowsCursor { get; set; }
		Color PredictionFontBackground { get; set; }
		bool PredictionFontBold { get; set; }
		Color PredictionFontColor { get; set; }
		bool PredictionFontItalic { get; set; }
		string PredictionFontName { get; set; }
		float PredictionFontSize { get; set; }
		bool PredictionLearnFrequency { get; set; }
		bool PredictionLearnNewWords { get; set; }
		bool PredictionLearnWordOrder { get; set; }
		int PredictionMinWordLength { get; set; }
		int PredictionMinWordLengthMax { get; set; }
		int PredictionMinWordLengthMin { get; set; }
		bool PredictionSaveDictionary { get; set; }
		bool PredictionShowPictures { get; set; }
		modPrediction.PredictionType PredictionStyleIndex { get; set; }
		string ProgressMessage { get; set; }
		int ProgressPercentage { get; set; }
		IntPtr SaveToAudioWindowHandle { get; set; }
		ScanningFormatLevel ScanFormat { get; set; }
		short ScanLanguageIndex { get; set; }
		bool ScanPreview { get; set; }
		bool ScanProofread { get; set; }
		bool ScanShowGraphics { get; set; }
		bool ScanViewResult { get; set; }
		bool ShowCaptions { get; set; }
		bool ShowCheckButton { get; set; }
		bool ShowCompoundWords { get; set; }
		bool ShowExtrasButton { get; set; }
		bool ShowFontButton { get; set; }
		bool ShowHelpButton { get; set; }
		bool ShowHomophones { get; set; }
		bool ShowHomophonesButton { get; set; }
		bool ShowIgnoredWords { get; set; }
		bool ShowPlayButton { get; set; }
		bool ShowPredictionButton { get; set; }
		bool ShowSaveButton { get; set; }
		bool ShowScanButton { get; set; }
		bool SkipBrackets { get; set; }
		bool SpeakCursorMoves { get; set; }
		bool SpeakOnCtrlHover { get; set; }
		bool SpeakOnMouseSelect { get; set; }
		MouseSpeakStateEnum SpeakUnderMouse { get; set; }
		Color SpeechBackground { get; set; }
		int SpeechBackgroundIndex { get; set; }
		bool SpeechFocusSentence { get; set; }
		Color SpeechForeground { get; set; }
		WORDHIGHLIGHT SpeechHighlight { get; set; }
		bool SpeechNoBackground { get; set; }
		string SpeechVoiceOnline { get; set; }
		string SpeechVoiceSAPI5 { get; set; }
		bool SpellcheckWantsToBeShown { get; set; }
		bool StopAfterSentence { get; set; }
		string TextUnderMouse { get; set; }
		IntPtr ToolbarHandle { get; set; }
		ToolbarSizes ToolbarSize { get; set; }
		short ToolbarSkin { get; set; }
		bool TooltipFollowsCursor { get; set; }
		bool UseDictionaryTooltip { get; set; }
		bool UsePrediction { get; set; }
		short UserLanguageIndex { get; set; }
		VOICE_TYPE UsingVoiceType { get; set; }
		int VoiceSpeed { get; set; }
		int VoiceVolume { get; set; }

		void CancelSaveToAudio();
		void DoTooltipSettings();
		void DragonEchoTimer(bool enabled);
		void FontDecrease();
		void FontForeColour(int oleColour);
		void FontIncrease();
		void FontSet(string font);
		int GetHomophoneListCount();
		string GetHomophoneListItem(int index);
		bool GetHomophoneListItemChecked(int index);
		string GetI18N(string key, bool isToolTip, bool isMessage, string number, bool keepAmpersand);
		string GetLanguageName(string languageCode);
		IEnumerable GetLanguages();
		IEnumerable GetPredictionDictionaries();
		string GetPredictionPreview();
		IEnumerable GetScanLanguages();
		IEnumerable GetVoices();
		IEnumerable GetOnlineVoices();
		void Homophones();
		void HomophonesClear();
		void HomophonesShow();
		bool IsDefinitionTooltipAvailable();
		void NewWindow(string processName, int processId, IntPtr windowHandle, FocusWindowType focusWindowType);
		void PlayTTS();
		void PrepareEngineBecauseWeAreOpeningSettings();
		ObservableCollection<ClassPronunciation> Pronunciations();
		void ResetScanner();
		void RunScannerWizard();
		void SaveAudio();
		void SaveSettings();
		void ScanFile();
		void ScanPaper();
		void ScanScreen();
		void SetHomophoneListItemChecked(int index, bool isChecked);
		void SetLanguage(short languageIndex);
		void ShowPrediction();
		void SpacingCharacter();
		void SpacingColumns();
		void SpacingLine();
		void SpacingParagraph();
		void Speak(string text, bool queue, bool highlight);
		void SpeechTestVoice();
		void SpellCheck();
		void StopTTS();
		void UpdatePronuncations(ObservableCollection<ClassPronunciation> pronunciations);
		void WeHaveFinishedWithSettings();
	}
}
