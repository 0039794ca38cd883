/*
 * Voice that implements the SAPI and phone voice interfaces but produces no sound. VoiceService
 * hands it out when a requested voice is not installed or cannot be created, so callers can use
 * the voice interfaces without checking for a missing voice.
 */
using System;
using Ixrarel.Voices.API;
using Ixrarel.Voices.Interfaces;

namespace Ixrarel.Windows.Common.Voices
{
    public class NullFakeVoice : ISapiVoice, IDisposable, IPhoneVoice
    {
        public NullFakeVoice(string voiceName)
        {
            VoiceName = voiceName;
        }

        private string VoiceName { get; set; }

        /// <summary>
        /// None of the three events is ever raised, so code waiting for word, sentence or speak
        /// completion gets no notification from this voice.
        /// </summary>
        public event EventHandler<WordProgressEventArgs> WordCompleted;
        public event EventHandler<WordProgressEventArgs> SentenceCompleted;

        public event EventHandler<EventArgs> SpeakCompleted;

        public void Dispose()
        {
        }

        public void Speak(string text)
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Always returns false, so a caller checking the result can tell that no output file was
        /// written.
        /// </summary>
        public bool Speak(string text, string fileName)
        {
            return false;
        }

        public void SayPhone(string character)
        {
        }

        public void SayLetterSound(string letter)
        {
        }

        /// <summary>
        /// Rate and Volume only store the assigned values and affect nothing.
        /// </summary>
        public Rate Rate { get; set; }
        public int Volume { get; set; }
    }
}
