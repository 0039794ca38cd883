// Stand-in for the yeti LAME wrapper (not served): reads WAV files; MP3 encoding needs the LAME encoder, which is not here.
using System;
using System.IO;
using System.Text;

namespace yeti.wav
{
    public class WaveFormat
    {
        public short FormatTag { get; set; }
        public short Channels { get; set; }
        public int SamplesPerSec { get; set; }
        public int AvgBytesPerSec { get; set; }
        public short BlockAlign { get; set; }
        public short BitsPerSample { get; set; }
    }

    /// <summary>The PCM data of a RIFF WAVE file; Length and Read cover the data chunk only.</summary>
    public class WaveStream : Stream
    {
        private readonly Stream _stream;
        private readonly long _dataStart;
        private readonly long _dataLength;

        public WaveStream(string fileName) : this(new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
        }

        public WaveStream(Stream stream)
        {
            _stream = stream;
            var reader = new BinaryReader(stream, Encoding.ASCII);
            if (new string(reader.ReadChars(4)) != "RIFF")
                throw new InvalidDataException("Not a RIFF file");
            reader.ReadInt32();
            if (new string(reader.ReadChars(4)) != "WAVE")
                throw new InvalidDataException("Not a WAVE file");
            while (stream.Position < stream.Length)
            {
                string chunk = new string(reader.ReadChars(4));
                int size = reader.ReadInt32();
                if (chunk == "fmt ")
                {
                    long next = stream.Position + size;
                    Format = new WaveFormat
                    {
                        FormatTag = reader.ReadInt16(),
                        Channels = reader.ReadInt16(),
                        SamplesPerSec = reader.ReadInt32(),
                        AvgBytesPerSec = reader.ReadInt32(),
                        BlockAlign = reader.ReadInt16(),
                        BitsPerSample = reader.ReadInt16()
                    };
                    stream.Position = next;
                }
                else if (chunk == "data")
                {
                    _dataStart = stream.Position;
                    _dataLength = Math.Min(size, stream.Length - _dataStart);
                    break;
                }
                else
                {
                    stream.Position += size + (size & 1);
                }
            }
            if (Format == null)
                throw new InvalidDataException("No fmt chunk");
        }

        public WaveFormat Format { get; }

        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => false;
        public override long Length => _dataLength;

        public override long Position
        {
            get => _stream.Position - _dataStart;
            set => _stream.Position = _dataStart + Math.Max(0, Math.Min(value, _dataLength));
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            long left = _dataLength - Position;
            if (left <= 0) return 0;
            return _stream.Read(buffer, offset, (int)Math.Min(count, left));
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            Position = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? Position + offset : _dataLength + offset;
            return Position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing) _stream.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace yeti.mp3
{
    public class Mp3WriterConfig
    {
        public Mp3WriterConfig(yeti.wav.WaveFormat format)
        {
            Format = format;
        }

        public yeti.wav.WaveFormat Format { get; }
    }

    /// <summary>
    /// Writes MP3 through the LAME encoder DLL, which this stand-in does not have: creating a
    /// writer fails with NotSupportedException, which the caller logs.
    /// </summary>
    public class Mp3Writer : IDisposable
    {
        public Mp3Writer(Stream output, Mp3WriterConfig config)
        {
            throw new NotSupportedException("MP3 encoding (LAME) is not available in this build.");
        }

        public int OptimalBufferSize => 4096;

        public void Write(byte[] buffer, int offset, int count)
        {
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
