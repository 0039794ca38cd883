/*
 * Abstraction for anything that can play sound data given as a stream.
 */
using System.IO;

namespace Ixrarel.PhoneVoices
{
	public interface IStreamPlayer
	{
		void Play(Stream fileContent);
	}
}
