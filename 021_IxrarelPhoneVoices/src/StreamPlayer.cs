/*
 * Plays a WAV stream by passing it to a new System.Media.SoundPlayer and calling Play.
 */
using System.IO;
using SPlayer = System.Media.SoundPlayer;

namespace Ixrarel.PhoneVoices
{
	public class StreamPlayer : IStreamPlayer
	{
		public void Play(Stream fileContent)
		{
			var player = new SPlayer(fileContent);
			player.Play();
		}
	}
}
