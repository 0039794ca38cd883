/*
 * Wraps one named voice on an ISpeechSynthesizer backend chosen at construction: the SpeechLib
 * proxy by default, otherwise the System.Speech proxy. The constructor creates the backend, then
 * selects the voice and forwards backend events, so the voice is set before any call can reach it.
 * Rate is kept as a Rate value and translated for the current voice by RateConverter, while Volume
 * is clamped and lives only in the backend.
 */
using System;
using Ixrarel.Voices.API;
using Ixrarel.Voices.Interfaces;
using Ixrarel.Voices.Utilities;

namespace Ixrarel.Voices
{
    internal class SapiVoice : ISapiVoice
    {
        private readonly string voiceName;
        private readonly ISpeechSynthesizer speechSynthesizer;


        internal SapiVoice(string voiceName, bool useSpeechLib = true)
        {
            this.voiceName = voiceName;
            // This virtual call runs from the constructor, so an override runs before any subclass
            // constructor body and must not rely on subclass fields.
            speechSynthesizer = CreateSpeechSynthesizer(useSpeechLib);
            SetUpSpeechSynthesizer();
        }

      /// <summary>
      /// Reads as ExtraSlow (value 0) until the setter runs, whatever speed the engine actually
      /// uses.
      /// </summary>
      private Rate rate;

        public Rate Rate
        {
            get { return rate; }
            set
            {
                // Converted against the backend's current voice: for example, SuperFast gives 4
                // for "Inger HTS (bokmål)" and 8 for other voices.
                speechSynthesizer.Rate = speechSynthesizer.ConvertToSapiRate(value);
                rate = value;
            }
        }

        /// <summary>
        /// For voices in the Ixrarel name list, the code string is spoken synchronously first.
        /// Only then is the text queued asynchronously.
        /// </summary>
        public void Speak(string text)
        {
            if (this.voiceName.IsAIxrarelVoiceName())
            {
                speechSynthesizer.Speak(FriendCode.Code);
            }
            speechSynthesizer.SpeakAsync(text);
        }

        public void Dispose()
        {
            speechSynthesizer.Dispose();
        }

        public void Pause()
        {
            speechSynthesizer.Pause();
        }

        public void Resume()
        {
            speechSynthesizer.Resume();
        }

        public void Stop()
        {
            speechSynthesizer.SpeakAsyncCancelAll();
        }

        public bool Speak(string text, string fileName)
        {
            // The code goes to the current audio output, because the backend only switches to the
            // file inside its own Speak. It is also said when the file already exists and false
            // comes back.
            if (this.voiceName.IsAIxrarelVoiceName())
            {
                speechSynthesizer.Speak(FriendCode.Code);
            }
            return  speechSynthesizer.Speak(text, fileName);
        }

        public int Volume
        {
            get { return speechSynthesizer.Volume; }
            set { speechSynthesizer.Volume = NormalizeVolumeValue(value); }
        }

        /// <summary>
        /// Clamps to 0..100: for example, -5 becomes 0 and 150 becomes 100.
        /// </summary>
        private int NormalizeVolumeValue(int volume)
        {
            if (volume < 0)
                return 0;
            if (volume > 100)
                return 100;
            return volume;
        }

        public event EventHandler<Interfaces.WordProgressEventArgs> WordCompleted;
        public event EventHandler<Interfaces.WordProgressEventArgs> SentenceCompleted;
        public event EventHandler<EventArgs> SpeakCompleted;

        protected virtual ISpeechSynthesizer CreateSpeechSynthesizer(bool useSpeechLib = true)
        {
            return useSpeechLib
                ? (ISpeechSynthesizer)new SpVoiceProxy()
                : new SpeechSynthesizerProxy();
      }

        private void SetUpSpeechSynthesizer()
        {
            speechSynthesizer.SelectVoice(voiceName);

            // The backend's per-word progress is re-raised as WordCompleted, and sender passes
            // through unchanged, so it is the backend's sender rather than this SapiVoice.
            speechSynthesizer.SpeakProgress +=
                (sender, e) =>
                WordCompleted?.Invoke(sender, e);

            speechSynthesizer.SpeakCompleted +=
                (sender, e) => SpeakCompleted?.Invoke(sender, e);

            speechSynthesizer.SentenceCompleted +=
                (sender, e) => SentenceCompleted?.Invoke(sender, e);
        }
    }
}
