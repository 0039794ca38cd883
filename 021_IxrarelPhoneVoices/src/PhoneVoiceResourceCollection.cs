/*
 * Maps each voice name to a dictionary from sound name to embedded resource name.
 * AddSoundFileReference fills it, and the lookups lowercase the character before reading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrarel.PhoneVoices
{
	public class PhoneVoiceResourceCollection
	{
		protected readonly Dictionary<string, Dictionary<string, string>> VoiceResources = new Dictionary<string, Dictionary<string, string>>();

		public List<string> VoiceNames => VoiceResources.Keys.ToList();

		public bool VoiceHasSoundForCharacter(string voiceName, string character)
		{
			// An unknown voice name makes the dictionary indexer throw KeyNotFoundException
			// instead of returning false.
			return VoiceResources[voiceName].ContainsKey(character.ToLowerInvariant());
		}

		public string GetSoundResourceName(string voiceName, string character)
		{
			if (!VoiceHasSoundForCharacter(voiceName, character.ToLowerInvariant()))
			{
				throw new ArgumentException($"The provided character ('{character}') is out of the range of accepted characters for this voice.");
			}
			return VoiceResources[voiceName][character.ToLowerInvariant()];
		}

		private void CreateSoundDictionaryForVoice(string voiceName)
		{
			if (!VoiceResources.ContainsKey(voiceName))
			{
				VoiceResources.Add(voiceName, new Dictionary<string, string>());
			}
		}

		public void AddSoundFileReference(string voiceName, string sound, string soundFileName)
		{
			CreateSoundDictionaryForVoice(voiceName);
			// Creates the voice entry on first use, and adding the same sound again overwrites the
			// earlier resource name.
			VoiceResources[voiceName][sound] = soundFileName;
		}
	}
}
