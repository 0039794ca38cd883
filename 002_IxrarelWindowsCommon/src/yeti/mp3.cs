/*
 * Declares wave format tags and MP3 setting structs and enums in the yeti namespaces. Pcm 1 and
 * Float 3 match the standard WAVE format tags for integer PCM and IEEE float. ACC and MP3 are
 * serializable structs with default sequential layout, so field order and sizes fix their memory
 * layout if passed to native code.
 */
using System;

namespace yeti
{
    public enum WaveFormats : int
    {
        Pcm = 1,
        Float = 3
    }
}

namespace yeti.mp3
{
    namespace structs
    {
        [Serializable]
        public struct ACC
        {
            public uint dwSampleRate;
            public byte byMode;
            public UInt16 wBitrate;
            public byte byEncodingMethod;
        }
        [Serializable]
        public struct MP3
        {
            public uint dwSampleRate;
            public byte byMode;
            public UInt16 wBitrate;
            public Int32 bPrivate;
            public Int32 bCRC;
            public Int32 bCopyright;
            public Int32 bOriginal;
        }
    }

    namespace enums
    {
        public enum MpegMode : uint
        {
            STEREO = 0,
            JOINT_STEREO = 1,
            DUAL_CHANNEL = 2,
            MONO = 3,
            NOT_SET = 4,
            MAX_INDICATOR = 5
        }
        public enum VBRMETHOD : int
        {
            /// <summary>
            /// VBR_METHOD_NONE is the only negative value, so the enum's base type must stay
            /// signed.
            /// </summary>
            VBR_METHOD_NONE = -1,
            VBR_METHOD_DEFAULT = 0,
            VBR_METHOD_OLD = 1,
            VBR_METHOD_NEW = 2,
            VBR_METHOD_MTRH = 3,
            VBR_METHOD_ABR = 4
        }
    }

}
