/*
 * Implements ISpeechSynthesizer on a SAPI SpVoice COM object. Voice lists and the current voice
 * come from SAPI object tokens and are turned into System.Speech InstalledVoice and VoiceInfo
 * objects by reflection, so callers get the same types as with SpeechSynthesizerProxy. Engine
 * word, sentence and end-of-stream callbacks are re-raised as SpeakProgress, SentenceCompleted and
 * SpeakCompleted, with the spoken excerpt cut from currentText. Writing to a file swaps the
 * engine's output stream and puts the previous one back afterward.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Speech.Synthesis;
using Ixrarel.Voices.Interfaces;
using Ixrarel.Voices.Utilities;
using SpeechLib;
using WordProgressEventArgs = Ixrarel.Voices.Interfaces.WordProgressEventArgs;

namespace Ixrarel.Voices
{
    internal partial class SpVoiceProxy : ISpeechSynthesizer
    {
        /// <summary>
        /// Builds System.Speech voice objects without running their constructors, by creating them
        /// uninitialized and writing their private fields.
        /// </summary>
        private static class SapiObjectCreator
        {
            public static InstalledVoice CreateEnabledInstalledVoice(SpObjectToken spObjectToken)
            {
                // The token's Name attribute becomes the voice name and its description becomes
                // the description. The culture falls back to CurrentCulture when the Language
                // attribute can't be read.
                return CreateEnabledInstalledVoice(CreateVoiceInfo(spObjectToken.GetAttribute("Name"),
                                                                   spObjectToken.GetDescription(),
                                                                   SapiAttributeHelper.GetCultureInfo(spObjectToken)));
            }

            private static InstalledVoice CreateEnabledInstalledVoice(VoiceInfo voiceInfo)
            {
                // Only _voice and _enabled are set, and every other field keeps its default. If a
                // field name is absent in the loaded System.Speech, GetField returns null and
                // SetValue throws NullReferenceException.
                var instance =
                    (InstalledVoice) FormatterServices.GetUninitializedObject(typeof (InstalledVoice));
                typeof (InstalledVoice).GetField("_voice", BindingFlags.NonPublic | BindingFlags.Instance)
                                       .SetValue(instance, voiceInfo);
                // Marked enabled, so every voice from this proxy passes an Enabled filter.
                typeof (InstalledVoice).GetField("_enabled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(
                    instance, true);
                return instance;
            }

            public static VoiceInfo CreateVoiceInfo(string name, string description, CultureInfo culture)
            {
                var instance = (VoiceInfo) FormatterServices.GetUninitializedObject(typeof (VoiceInfo));
                typeof (VoiceInfo).GetField("_name", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, name);
                typeof (VoiceInfo).GetField("_description", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance,
                                                                                                                     description);
                typeof (VoiceInfo).GetField("_culture", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, culture);
                return instance;
            }
        }

        /// <summary>
        /// Dispose sets this to null, so any member that uses it afterward throws
        /// NullReferenceException.
        /// </summary>
        private SpeechLib.SpVoice spVoice;

        /// <summary>
        /// The end of a stream is reported as SpeakCompleted with empty EventArgs.
        /// </summary>
        private void SpVoice_EndStream(int streamNumber, object streamPosition)
        {
            SpeakCompleted?.Invoke(this, new EventArgs());
        }

        private void SpVoice_Word(int streamNumber, object streamPosition, int characterPosition, int length)
        {
            string currentTextExcerpt = GetCurrentTextExcerpt(characterPosition, length);
            SpeakProgress?.Invoke(this, CreateWordProgressEventArgs(characterPosition, length, currentTextExcerpt));
        }

        private void SpVoice_Sentence(int streamNumber, object streamPosition, int characterPosition, int length)
        {
            string currentTextExcerpt = GetCurrentTextExcerpt(characterPosition, length);
            SentenceCompleted?.Invoke(this, CreateWordProgressEventArgs(characterPosition, length, currentTextExcerpt));
        }

        private static WordProgressEventArgs CreateWordProgressEventArgs(int characterPosition, int length,
                                                                         string currentTextExcerpt)
        {
            return new WordProgressEventArgs {CharacterCount = length, CharacterPosition = characterPosition, Text = currentTextExcerpt};
        }

        /// <summary>
        /// This is the text that word and sentence positions refer to, and excerpts are cut from
        /// it.
        /// </summary>
        private string currentText;

        /// <summary>
        /// Returns "" instead of throwing when currentText is null or the range runs past its end.
        /// With "Hello world", position 6 and length 5 give "world", while position 6 and length 9
        /// give "".
        /// </summary>
        private string GetCurrentTextExcerpt(int characterPosition, int length)
        {
            var currentTextExcerpt = "";
            try
            {
                currentTextExcerpt = currentText.Substring(characterPosition, length);
            }
            catch
            {
            }
            return currentTextExcerpt;
        }

        #region ISpeechSynthesizer Members

        public void Dispose()
        {
            spVoice = null;
        }

        public event EventHandler<EventArgs> SpeakCompleted;
        public event EventHandler<WordProgressEventArgs> SpeakProgress;

        public event EventHandler<WordProgressEventArgs> SentenceCompleted;

        /// <summary>
        /// Picks the first token whose description equals name exactly, case-sensitively. Tokens
        /// that throw are skipped, and if none match, the current voice stays.
        /// SpeechSynthesizerProxy matches by voice name instead.
        /// </summary>
        void ISpeechSynthesizer.SelectVoice(string name)
        {
            ISpeechObjectTokens sapiVoices = spVoice.GetVoices();
            for (int i = 0; i < sapiVoices.Count; i++)
            {
                try
                {
                    if (sapiVoices.Item(i).GetDescription().Equals(name))
                    {
                        spVoice.Voice = sapiVoices.Item(i);
                        break;
                    }
                }
                catch
                {
                }
            }
        }

        void ISpeechSynthesizer.Pause()
        {
            spVoice.Pause();
        }

        void ISpeechSynthesizer.Resume()
        {
            spVoice.Resume();
        }

        void ISpeechSynthesizer.SpeakAsyncCancelAll()
        {
            // Speaking empty text with the purge flag drops every queued request, and skipping
            // int.MaxValue sentences then ends what is still playing.
            spVoice.Speak("", SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
            spVoice.Skip("Sentence", int.MaxValue);
        }

        ReadOnlyCollection<InstalledVoice> ISpeechSynthesizer.GetInstalledVoices()
        {
            var res = new List<InstalledVoice>();

            ISpeechObjectTokens voices = spVoice.GetVoices();
            for (int i = 0; i < voices.Count; i++)
            {
                // Every token is reported as enabled, whatever its state in SAPI.
                InstalledVoice voice = SapiObjectCreator.CreateEnabledInstalledVoice(voices.Item(i));
                res.Add(voice);
            }
            return new ReadOnlyCollection<InstalledVoice>(res);
        }

        public bool Speak(string text, string fileName)
        {
            // Kept so the finally block can restore the previous output, including after the early
            // return.
            ISpeechBaseStream oldOutputStream = spVoice.AudioOutputStream;
            try
            {
                // Refuses to overwrite: an existing file gives false, and nothing is spoken.
                if (File.Exists(fileName))
                    return false;

                var stream = new SpFileStream();
                // The file is written as 22 kHz, 16-bit mono.
                stream.Format.Type = SpeechAudioFormatType.SAFT22kHz16BitMono;
                SpFileStream fileStream = stream;
                fileStream.Open(fileName, SpeechStreamFileMode.SSFMCreateForWrite);
                // Stops SAPI from switching the stream to the voice's preferred format when the
                // stream is assigned, so the file keeps the format set above.
                spVoice.AllowAudioOutputFormatChangesOnNextSet = false;
                spVoice.AudioOutputStream = fileStream;
                // Without the async flag this call returns only after the whole text is written,
                // so the file can be closed next.
                spVoice.Speak(text, SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
                fileStream.Close();
            }
            finally
            {
                spVoice.AudioOutputStream = oldOutputStream;
            }
            return true;
        }

        int ISpeechSynthesizer.Rate
        {
            get { return spVoice.Rate; }
            set { spVoice.Rate = value; }
        }

        int ISpeechSynthesizer.Volume
        {
            get { return spVoice.Volume; }
            set { spVoice.Volume = value; }
        }

        VoiceInfo ISpeechSynthesizer.Voice
        {
            get
            {
                // The culture is always CurrentCulture here, not the token's language;
                // RateConverter reads only the Name.
                return SapiObjectCreator.CreateVoiceInfo(spVoice.Voice.GetAttribute("Name"), spVoice.Voice.GetDescription(), CultureInfo.CurrentCulture);
            }
        }

        #endregion
    }
}
