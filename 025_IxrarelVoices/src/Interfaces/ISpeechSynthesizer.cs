/*
 * Common surface that SpVoiceProxy, on the SAPI COM object, and SpeechSynthesizerProxy, on
 * System.Speech, both implement, so SapiVoice can drive either. Rate and Volume are the engine's
 * raw integers, and RateConverter adds the mapping from Rate to those integers.
 */
using System;
using System.Collections.ObjectModel;
using System.Speech.Synthesis;

namespace Ixrarel.Voices.Interfaces
{
	public interface ISpeechSynthesizer : IDisposable
	{
		void SelectVoice(string name);
		void SpeakAsync(string textToSpeak);
		void Speak(string textToSpeak);
		void Pause();
		void Resume();
		void SpeakAsyncCancelAll();
		ReadOnlyCollection<InstalledVoice> GetInstalledVoices();
		bool Speak(string text, string fileName);
		int Rate { get; set; }
		int Volume { get; set; }
    VoiceInfo Voice { get; }
    event EventHandler<EventArgs> SpeakCompleted;
    event EventHandler<WordProgressEventArgs> SpeakProgress;
    /// <summary>
    /// This event is fired when a sentence is completed.
    /// </summary>
    event EventHandler<WordProgressEventArgs> SentenceCompleted;
  }
}
