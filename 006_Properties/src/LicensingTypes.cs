using System;
using System.Collections.Generic;

/// <summary>
/// The products a licence can be for; a host names itself and the products whose keys also
/// unlock it as a combination of flags.
/// </summary>
[Flags]
public enum LicensingProviders
{
    None = 0,
    RalveVexPro = 1 << 0,
    RalveVexPlus = 1 << 1,
    RalveVexStandard = 1 << 2,
    RalveVexSE = 1 << 3,
    WordReadPlus = 1 << 4,
    WordRead = 1 << 5,
    Dicionary = 1 << 6,
    TalsatecIdeas = 1 << 7,
    TalsatecView = 1 << 8,
    ScreenRuler = 1 << 9,
    TalsatecCapture = 1 << 10,
    SaveToVideo = 1 << 11,
    TalsatecAudioNote = 1 << 12,
    BookReader = 1 << 13,
    TalsatecWritingHelper = 1 << 14,
    TalsatecPDF = 1 << 15,
    Scan2Text = 1 << 16,
    RalveVex = 1 << 17
}

public enum LicenceType
{
    Unknown,
    Trial,
    Single,
    Expired,
    TooManyUses
}

internal static class LicensingProvidersExtensions
{
    /// <summary>
    /// Each single product flag set in the value, lowest first.
    /// </summary>
    internal static IEnumerable<LicensingProviders> GetFlags(this LicensingProviders value)
    {
        foreach (LicensingProviders flag in Enum.GetValues(typeof(LicensingProviders)))
        {
            if (flag != LicensingProviders.None && value.HasFlag(flag))
            {
                yield return flag;
            }
        }
    }
}

/// <summary>
/// What the last key check found: its state, the key that was checked and its expiry month
/// ("000000" for an unlimited key).
/// </summary>
internal static class KeyInformation
{
    internal static LicensingInfo.LicenceKeyState State { get; set; } = LicensingInfo.LicenceKeyState.Unknown;
    internal static string LicenceKey { get; set; } = "";
    internal static string DateValue { get; set; } = "";
}

namespace LicensingSystem
{
    internal static class Logger
    {
        internal static void LogInfo(string message)
        {
            System.Diagnostics.Trace.TraceInformation("Talsatec.LicensingSystem: " + message);
        }
    }
}

namespace LicensingNativeMethods
{
    internal static class NativeMethods
    {
        [Flags]
        internal enum FileSystemFeature : uint
        {
            CaseSensitiveSearch = 0x1,
            CasePreservedNames = 0x2,
            UnicodeOnDisk = 0x4,
            PersistentACLS = 0x8,
            FileCompression = 0x10,
            VolumeQuotas = 0x20,
            SupportsSparseFiles = 0x40,
            SupportsReparsePoints = 0x80,
            VolumeIsCompressed = 0x8000,
            SupportsObjectIDs = 0x10000,
            SupportsEncryption = 0x20000,
            NamedStreams = 0x40000,
            ReadOnlyVolume = 0x80000
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        internal static extern bool GetVolumeInformationW(string rootPathName, System.Text.StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out FileSystemFeature fileSystemFlags,
            System.Text.StringBuilder fileSystemNameBuffer, int fileSystemNameSize);
    }
}
