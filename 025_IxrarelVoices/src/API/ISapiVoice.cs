using System;
using Ixrarel.Voices.Interfaces;

namespace Ixrarel.Voices.API
{
	/// <summary>
	/// One speaking voice. Speak(text) returns before the speech has finished.
	/// </summary>
	public interface ISapiVoice : IDisposable
	{
		void Speak(string text);
		Rate Rate { get; set; }
		void Pause();
		void Resume();
		void Stop();
		/// <summary>
		/// Returns false if the file already exists.
		/// </summary>
		bool Speak(string text, string fileName);
		int Volume { get; set; }
		event EventHandler<WordProgressEventArgs> WordCompleted;
		/// <summary>
		/// This event is fired when a sentence is completed.
		/// </summary>
		event EventHandler<WordProgressEventArgs> SentenceCompleted;
		event EventHandler<EventArgs> SpeakCompleted;
	}
}
