/*
 * Plays one embedded voice clip for a character. The resource name is resolved through
 * PhoneVoiceResources, then the stream is opened from the provided assembly, handed to the
 * injected player, and disposed once Play returns.
 */
using System.IO;

namespace Ixrarel.PhoneVoices
{
	public class PhoneSoundPlayer
	{
		private readonly IStreamPlayer _keySoundPlayer;
		private readonly IAssemblyProvider _assemblyProvider;
		public PhoneSoundPlayer(IStreamPlayer keySoundPlayer, IAssemblyProvider assemblyProvider)
		{
			this._keySoundPlayer = keySoundPlayer;
			this._assemblyProvider = assemblyProvider;
		}

		public void PlayPhone(string voiceName, string soundCharacter)
		{
			// Throws if the voice lacks the character or if the voice is unknown.
			string soundResourceName = PhoneVoiceResources.GetSoundResourceName(voiceName, soundCharacter);
			using (Stream keySound = _assemblyProvider.GetAssembly().GetManifestResourceStream(soundResourceName))
			{
				this._keySoundPlayer.Play(keySound);
			}
		}

		public void PlayLetterSound(string voiceName, string soundCharacter)
		{
			// The suffix is added before lowercasing, so "Q" resolves the "q_bokst" sound.
			string soundResourceName = PhoneVoiceResources.GetSoundResourceName(voiceName, soundCharacter + "_bokst");
			using (Stream keySound = _assemblyProvider.GetAssembly().GetManifestResourceStream(soundResourceName))
			{
				this._keySoundPlayer.Play(keySound);
			}
		}
	}
}
