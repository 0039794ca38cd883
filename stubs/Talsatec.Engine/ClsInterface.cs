// Stand-in: the enums of the speech/scan engine's COM interface (a VB6 server, not available here).
using System;

namespace Talsatec.ClsInterface
{
	public enum VOICE_TYPE
	{
		VOICE_TYPE_SAPI4 = 0,
		VOICE_TYPE_SAPI5 = 1,
		VOICE_TYPE_ONLINE = 2,
		VT_BRITISH = 3,
		VT_AMERICAN = 4,
		SAPI5 = VOICE_TYPE_SAPI5,
		ONLINE = VOICE_TYPE_ONLINE
	}

	public enum ToolbarSizes
	{
		Small = 0,
		Medium = 1,
		Large = 2
	}

	/// <summary>
	/// wParam of the message the engine posts to the toolbar window.
	/// </summary>
	public enum ToolbarMessages
	{
		SetExplicitFocus = 1,
		TogglePrediction,
		Options,
		Help,
		UpdateTTSState,
		RestoreWindowIfMinimized,
		VoiceSpeedFasterNotification,
		VoiceSpeedSlowerNotification
	}

	public enum TTSState
	{
		TTSInactive = 0,
		TTSStarted = 1,
		TTSPlaying = 2
	}

	[Flags]
	public enum KEYECHOSTATES
	{
		KB_NONE = 0,
		KB_CHARECHO = 1,
		KB_WORDECHO = 2,
		KB_SENTECHO = 4,
		OnScreen = 8
	}

	[Flags]
	public enum MouseSpeakStateEnum
	{
		MOUSESPEAK_NONE = 0,
		MOUSESPEAK_MOUSE = 1,
		MOUSESPEAK_ALL = 2,
		Off = MOUSESPEAK_NONE
	}

	public enum WORDHIGHLIGHT
	{
		WHL_NONE = 0,
		WHL_WORD,
		WHL_SENTENCE,
		WHL_PARAGRAPH,
		WHL_WORDTRAIL
	}

	public enum WavSoundsSelectedEnum
	{
		WAV_NONE = 0,
		WAV_EN_MALE,
		WAV_EN_FEMALE,
		WAV_EN_MALE_QUEUED,
		WAV_EN_FEMALE_QUEUED
	}

	public enum ScanningFormatLevel
	{
		ScanFormatKeepFormat = 0,
		ScanFormatSimplifyFormat = 1
	}

	/// <summary>
	/// wParam of the progress messages the engine posts to the save-to-audio window.
	/// </summary>
	public enum SaveToAudioProgressMessages
	{
		PROGRESS = 1,
		VISIBILITY = 2
	}
}
