/*
 * Builds analytics event parameters that describe the current speech setup and the focused screen.
 * SpeechSettings builds a fresh dictionary each time it is read, from the engine's current voice
 * speed, voice type and voice name, and AddSpeechSettings copies every entry into the given event.
 * AddScreen adds the last focused window's process name, and ColorToRGBHex turns a color into hex
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talsatec;
using ClsInterface = Talsatec.ClsInterface;
using Jalnetro.Components.WindowsAPI;

namespace RalveVex.Utility
{
	internal class Analytics
	{
		// Used by different events
		public static void AddSpeechSettings(ref Jalnetro.Components.GoogleAnalytics4.Event Event)
		{
			foreach (KeyValuePair<string, string> KVP in SpeechSettings)
			{
				Event.AddProperty(KVP.Key, KVP.Value);
			}
		}

		// Used by different events
		private static Dictionary<string,string> SpeechSettings
		{
			get
			{
				Dictionary<string,string> Result = new Dictionary<string,string>();

				Result.Add("speech_rate", App.Engine.VoiceSpeed.ToString());

				// Both SAPI voice types report the SAPI5 voice name; every other voice type is
				// reported as the online voice with type SpeechStream.
				if (App.Engine.UsingVoiceType == ClsInterface.VOICE_TYPE.VOICE_TYPE_SAPI4 || App.Engine.UsingVoiceType == ClsInterface.VOICE_TYPE.VOICE_TYPE_SAPI5)
				{
					string txtSpeechVoiceName = App.Engine.SpeechVoiceSAPI5;
					Result.Add("speech_voice", txtSpeechVoiceName);

					// Upper-casing makes the vendor match case-insensitive; the checks run in
					// order, the first substring found wins, and a name that matches none becomes
					// Unknown.
					string VoiceNameUpper = txtSpeechVoiceName.ToUpperInvariant();
					string SpeechVoiceType;
					if (VoiceNameUpper.Contains("ACAPELA"))
					{
						SpeechVoiceType = "Acapela";
					}
					else if (VoiceNameUpper.Contains("VOCALIZER"))
					{
						SpeechVoiceType = "Vocalizer";
					}
					else if (VoiceNameUpper.Contains("MICROSOFT"))
					{
						SpeechVoiceType = "Microsoft";
					}
					else if (VoiceNameUpper.Contains("CEREPROC"))
					{
						SpeechVoiceType = "CereProc";
					}
					else
					{
						SpeechVoiceType = "Unknown";
					}
					Result.Add("speech_voice_type", SpeechVoiceType);
				}
				else
				{
					string txtSpeechVoiceName = App.Engine.SpeechVoiceOnline;
					Result.Add("speech_voice", txtSpeechVoiceName);
					Result.Add("speech_voice_type", "SpeechStream");
				}

				return Result;
			}
		}
		
		// Used by different events
		public static Dictionary<string,string> NameValueToDictionary(string Name, string Value)
		{
			return new Dictionary<string,string> { { Name, Value } };
		}

		// Used by different events
		public static void AddScreen(ref Jalnetro.Components.GoogleAnalytics4.Event Event)
		{
			Event.Params.Add("screen", WindowMonitor.LastFocusWindowProcessName);
		}
		
		public static string ColorToRGBHex(System.Windows.Media.Color Color)
		{
			// Each channel becomes two lowercase hex digits and alpha is dropped, e.g. R=10,
			// G=255, B=0 gives "0aff00".
			return Convert.ToString(Color.R, 16).PadLeft(2, '0') + Convert.ToString(Color.G, 16).PadLeft(2, '0') + Convert.ToString(Color.B, 16).PadLeft(2, '0');
		}
	}
}
