using Ixrarel.Voices.Interfaces;
using SpeechLib;

namespace Ixrarel.Voices
{
    internal partial class SpVoiceProxy
    {
        public SpVoiceProxy()
        {
            spVoice = new SpVoice();
            spVoice.EndStream += SpVoice_EndStream;
            spVoice.Word += SpVoice_Word;
            spVoice.Sentence += SpVoice_Sentence;
        }

        void ISpeechSynthesizer.Speak(string textToSpeak)
        {
            currentText = textToSpeak;
            spVoice.Speak(textToSpeak, SpeechVoiceSpeakFlags.SVSFDefault);
        }

        void ISpeechSynthesizer.SpeakAsync(string textToSpeak)
        {
            currentText = textToSpeak;
            spVoice.Speak(textToSpeak, SpeechVoiceSpeakFlags.SVSFlagsAsync);
        }
    }
}
