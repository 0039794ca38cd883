/*
 * Holds the settings for one scan job as mutable properties. The constructor sets defaults: paper
 * scan, no input or output file, graphics and results shown, a prompt to scan more, no sounds, and
 * no preview or proof. Language defaults to "LANG_ENG" and UILanguage to "en-gb". JobID,
 * ProductName and CompanyName default to empty strings, and ScanHost to null.
 */
using Microsoft.Win32;

namespace Talsatec.Scanning.Access2Text
{
    public class ScanInstruction
    {
        public ScanInstruction()
        {
            ScanType = ScanInstructionType.Paper;
            InputFile = null;
            OutputFile = null;

            ShowGraphics = true;
            Simplify = false;

            Preview = false;
            Proof = false;

            ShowResult = true;
            AskToScanMore = true;

            PlaySounds = false;

            Language = "LANG_ENG";
            UILanguage = "en-gb";

            JobID = "";

            ProductName = "";
            CompanyName = "";

            ScanHost = null;
        }

        public ScanInstructionType ScanType { get; set; }

        public string InputFile { get; set; }
        public string OutputFile { get; set; }

        public bool ShowGraphics { get; set; }
        public bool Simplify { get; set; }

        public bool Preview { get; set; }
        public bool Proof { get; set; }

        public bool ShowResult { get; set; }
        public bool AskToScanMore { get; set; }

        public bool PlaySounds { get; set; }

        public string Language { get; set; }
        public string UILanguage { get; set; }
        public string JobID { get; set; }
        public string ProductName { get; set; }
        public string CompanyName { get; set; }

        public ScanningHostForm ScanHost { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns a registry
        /// key.
        /// </summary>
        public RegistryKey ResultKey { get; set; }
    }
}
