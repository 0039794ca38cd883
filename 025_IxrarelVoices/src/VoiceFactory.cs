/*
 * Public entry point that creates SAPI or phone voices by name, since their constructors are
 * internal.
 */
using Ixrarel.Voices.API;

namespace Ixrarel.Voices
{
	public class VoiceFactory
	{
		public static ISapiVoice CreateSapiVoice(string voiceName, bool useSpeechLib = true)
		{
			return new SapiVoice(voiceName, useSpeechLib);
		}

		public static IPhoneVoice CreatePhoneVoice(string voiceName)
		{
			return new PhoneVoice(voiceName);
		}
	}
}
