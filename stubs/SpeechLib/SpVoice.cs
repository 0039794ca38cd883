// Stand-in for the SAPI 5.4 COM interop (SpeechLib), a speech device that can't be had here.
// It speaks nothing: Speak walks the text and raises Word and Sentence events with their
// character positions, then EndStream, as SAPI does (asynchronously for SVSFlagsAsync). Voices are
// the tokens registered under Software\Microsoft\Speech\Voices\Tokens (machine, then user), read
// from the registry as SAPI reads them. Writing to an SpFileStream gives a wave file with no samples.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace SpeechLib
{
    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2
    }

    public enum SpeechAudioFormatType
    {
        SAFTDefault = -1,
        SAFT22kHz16BitMono = 22
    }

    public enum SpeechStreamFileMode
    {
        SSFMOpenForRead = 0,
        SSFMCreateForWrite = 3
    }

    public delegate void _ISpeechVoiceEvents_EndStreamEventHandler(int StreamNumber, object StreamPosition);
    public delegate void _ISpeechVoiceEvents_WordEventHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);
    public delegate void _ISpeechVoiceEvents_SentenceEventHandler(int StreamNumber, object StreamPosition, int CharacterPosition, int Length);

    public interface ISpeechBaseStream
    {
    }

    public class SpObjectToken
    {
        private readonly string description;
        private readonly Dictionary<string, string> attributes;

        internal SpObjectToken(string description, Dictionary<string, string> attributes)
        {
            this.description = description;
            this.attributes = attributes;
        }

        public string GetAttribute(string AttributeName)
        {
            if (!attributes.TryGetValue(AttributeName, out var value))
                throw new ArgumentException("The token has no attribute " + AttributeName);
            return value;
        }

        public string GetDescription(int Locale = 0) => description;
    }

    public interface ISpeechObjectTokens
    {
        int Count { get; }
        SpObjectToken Item(int Index);
    }

    internal class SpObjectTokens : List<SpObjectToken>, ISpeechObjectTokens
    {
        public SpObjectToken Item(int Index) => this[Index];
    }

    public class SpAudioFormat
    {
        public SpeechAudioFormatType Type { get; set; } = SpeechAudioFormatType.SAFT22kHz16BitMono;
    }

    public class SpFileStream : ISpeechBaseStream
    {
        private FileStream file;

        public SpAudioFormat Format { get; } = new SpAudioFormat();

        public void Open(string FileName, SpeechStreamFileMode FileMode = SpeechStreamFileMode.SSFMOpenForRead, bool DoEvents = false)
        {
            file = FileMode == SpeechStreamFileMode.SSFMCreateForWrite ? File.Create(FileName) : File.OpenRead(FileName);
        }

        public void Close()
        {
            if (file != null && file.CanWrite)
            {
                // RIFF header of 22 kHz, 16-bit mono PCM with an empty data chunk.
                using (var writer = new BinaryWriter(file, Encoding.ASCII, true))
                {
                    writer.Write(Encoding.ASCII.GetBytes("RIFF")); writer.Write(36); writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                    writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(22050); writer.Write(44100);
                    writer.Write((short)2); writer.Write((short)16); writer.Write(Encoding.ASCII.GetBytes("data")); writer.Write(0);
                }
            }
            file?.Dispose();
            file = null;
        }
    }

    public class SpVoice
    {
        private const string TokensKey = @"SOFTWARE\Microsoft\Speech\Voices\Tokens";
        private static readonly Regex Words = new Regex(@"\S+");
        private static readonly Regex Sentences = new Regex(@"[^.!?]+[.!?]*");
        private readonly ManualResetEventSlim running = new ManualResetEventSlim(true);
        private int generation;
        private int streamNumber;
        private int sentencesToSkip;

        public event _ISpeechVoiceEvents_EndStreamEventHandler EndStream;
        public event _ISpeechVoiceEvents_WordEventHandler Word;
        public event _ISpeechVoiceEvents_SentenceEventHandler Sentence;

        public SpObjectToken Voice { get; set; }
        public ISpeechBaseStream AudioOutputStream { get; set; }
        public bool AllowAudioOutputFormatChangesOnNextSet { get; set; } = true;
        public int Rate { get; set; }
        public int Volume { get; set; } = 100;

        public SpVoice()
        {
            var voices = GetVoices();
            Voice = voices.Count > 0 ? voices.Item(0) : null;
        }

        public ISpeechObjectTokens GetVoices(string RequiredAttributes = "", string OptionalAttributes = "")
        {
            var tokens = new SpObjectTokens();
            foreach (var hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (var category = hive.OpenSubKey(TokensKey))
                {
                    if (category == null)
                        continue;
                    foreach (var name in category.GetSubKeyNames())
                    {
                        using (var token = category.OpenSubKey(name))
                        using (var attributeKey = token.OpenSubKey("Attributes"))
                        {
                            var attributes = new Dictionary<string, string>();
                            foreach (var attribute in attributeKey?.GetValueNames() ?? new string[0])
                                attributes[attribute] = Convert.ToString(attributeKey.GetValue(attribute));
                            tokens.Add(new SpObjectToken(Convert.ToString(token.GetValue("")), attributes));
                        }
                    }
                }
            }
            return tokens;
        }

        public int Speak(string Text, SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.SVSFDefault)
        {
            if (Flags.HasFlag(SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak))
                Interlocked.Increment(ref generation);
            var stream = Interlocked.Increment(ref streamNumber);
            var started = generation;
            if (Flags.HasFlag(SpeechVoiceSpeakFlags.SVSFlagsAsync))
                Task.Run(() => Render(Text, stream, started));
            else
                Render(Text, stream, started);
            return stream;
        }

        private void Render(string text, int stream, int started)
        {
            foreach (Match sentence in Sentences.Matches(text ?? ""))
            {
                if (sentencesToSkip > 0 && Interlocked.Decrement(ref sentencesToSkip) >= 0)
                    continue;
                if (sentence.Value.Trim().Length > 0)
                    Sentence?.Invoke(stream, sentence.Index, sentence.Index, sentence.Length);
                foreach (Match word in Words.Matches(sentence.Value))
                {
                    running.Wait();
                    if (started != generation)
                        return;
                    Word?.Invoke(stream, sentence.Index + word.Index, sentence.Index + word.Index, word.Length);
                }
            }
            EndStream?.Invoke(stream, text?.Length ?? 0);
        }

        public int Skip(string Type, int NumItems)
        {
            sentencesToSkip = NumItems;
            return NumItems;
        }

        public void Pause() => running.Reset();

        public void Resume() => running.Set();
    }
}
