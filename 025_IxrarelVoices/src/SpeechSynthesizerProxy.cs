/*
 * Implements ISpeechSynthesizer by forwarding to one System.Speech SpeechSynthesizer created in
 * the constructor. Its completion and progress events are re-raised with the types from
 * Interfaces. File output switches the synthesizer to a wave file for one synchronous Speak and
 * then back to the speakers.
 */
using System;
using System.Collections.ObjectModel;
using Ixrarel.Voices.Interfaces;
using WordProgressEventArgs = Ixrarel.Voices.Interfaces.WordProgressEventArgs;
using System.IO;
using System.Speech.Synthesis;

namespace Ixrarel.Voices
{
    internal class SpeechSynthesizerProxy : ISpeechSynthesizer
    {
        private readonly SpeechSynthesizer speechSynthesizer;

        public SpeechSynthesizerProxy()
        {
            speechSynthesizer = new SpeechSynthesizer();

            // Completion details from the library, such as an error or cancellation, are dropped,
            // and only a new empty EventArgs is passed on.
            speechSynthesizer.SpeakCompleted +=
                (o, e) => SpeakCompleted?.Invoke(o, new EventArgs());

            // Copies position, length and text into WordProgressEventArgs; the sender o is the
            // SpeechSynthesizer, not this proxy.
            speechSynthesizer.SpeakProgress +=
                (o, e) => SpeakProgress?.Invoke(o, new WordProgressEventArgs { CharacterCount = e.CharacterCount, CharacterPosition = e.CharacterPosition, Text = e.Text });

                
        }

        public void Dispose()
        {
            speechSynthesizer.Dispose();
        }

        public event EventHandler<EventArgs> SpeakCompleted;

        public event EventHandler<WordProgressEventArgs> SpeakProgress;

        public event EventHandler<WordProgressEventArgs> SentenceCompleted;

        void ISpeechSynthesizer.SelectVoice(string name)
        {
            // Matches the installed voice name, whereas SpVoiceProxy compares descriptions.
            speechSynthesizer.SelectVoice(name);
        }

        void ISpeechSynthesizer.SpeakAsync(string textToSpeak)
        {
            speechSynthesizer.SpeakAsync(textToSpeak);
        }

        void ISpeechSynthesizer.Speak(string textToSpeak)
        {
            speechSynthesizer.Speak(textToSpeak);
        }

        void ISpeechSynthesizer.Pause()
        {
            speechSynthesizer.Pause();
        }

        void ISpeechSynthesizer.Resume()
        {
            speechSynthesizer.Resume();
        }

        void ISpeechSynthesizer.SpeakAsyncCancelAll()
        {
            speechSynthesizer.SpeakAsyncCancelAll();
        }

        ReadOnlyCollection<InstalledVoice> ISpeechSynthesizer.GetInstalledVoices()
        {
            return speechSynthesizer.GetInstalledVoices();
        }

      public bool Speak(string text, string fileName)
      {
          try
          {
              // An existing file gives false, but the finally block still runs and sets output to
              // the default audio device.
              if (File.Exists(fileName))
                  return false;

              speechSynthesizer.SetOutputToWaveFile(fileName);
              speechSynthesizer.Speak(text);
          }
          finally
          {
              // This always resets to the default device, not to whatever output was set before
              // the call.
              speechSynthesizer.SetOutputToDefaultAudioDevice();
          }
          return true;
      }

      int ISpeechSynthesizer.Rate
        {
            get { return speechSynthesizer.Rate; }
            set { speechSynthesizer.Rate = value; }
        }

        int ISpeechSynthesizer.Volume
        {
            get { return speechSynthesizer.Volume; }
            set { speechSynthesizer.Volume = value; }
        }

        VoiceInfo ISpeechSynthesizer.Voice
        {
            get { return speechSynthesizer.Voice; }
        }
    }
}
