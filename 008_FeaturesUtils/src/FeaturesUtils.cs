using PathUtils;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using static System.Net.Mime.MediaTypeNames;

namespace FeaturesUtils
{
    /// <summary>
    /// Enum representing different configurations of RalveVex builds.
    /// </summary>
    /// <remarks>
    /// This enumeration categorizes the various build configurations of RalveVex:
    /// 
    /// - <see cref="SE"/>: Swedish Edition
    /// 
    /// - <see cref="StavaEN"/>: Stava English language version
    /// 
    /// - <see cref="StavaSV"/>: Stava Swedish language version
    /// 
    /// - <see cref="RalveVex"/>: Standard English version
    /// 
    /// - <see cref="RalveVexDSA"/>: A DSA version of RalveVex
    /// </remarks>
    public enum RalveVexBuildEnum
    {
        SE = 1004,
        StavaEN = 1005,
        StavaSV = 1006,
        RalveVex = 8000,
        RalveVexDSA = 8002
    }


    public static class FeaturesUtils
    {
        public static bool mScanningFeatureInstalled = false;

        private static RalveVexBuildEnum mRalveVexBuild;

        /// <summary>
        /// Flag to indicate whether the mScanningFeatureInstalled variable has been initialised. If not, will initialise on first use
        /// </summary>
        private static bool mInitialised { set; get; } = false;

        /// <summary>
        /// Flag to indicate whether scanning is installed. Indicates whether the access2text process is installed as well as other DLLs needed for scanning
        /// </summary>
        public static bool ScanningFeatureInstalled
        {
            get
            {
                if (!mInitialised)
                    Initialise();

                return mScanningFeatureInstalled;
            }
        }

        private static bool mScanFromScreenInstalled = false;
        private static bool mHasStava;

        public static RalveVexBuildEnum RalveVexBuild
        {
            get
            {
                if (!mInitialised)
                    Initialise();
                return mRalveVexBuild;
            }
        }

        public static bool IsStava
        {
            get
            {
                if (!mInitialised)
                    Initialise();
                // Only the two Stava language builds count here, independent of whether a spelling
                // database file was found by HasStava.
                switch (mRalveVexBuild)
                {
                    case RalveVexBuildEnum.StavaEN:
                    case RalveVexBuildEnum.StavaSV:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Flag to indicate whether scanning an application is installed (Omnipage)
        /// </summary>
        public static bool ScanFromScreenInstalled
        {
            get
            {
                if (!mInitialised)
                    Initialise();

                return mScanFromScreenInstalled;
            }
        }


        /// <summary>
        /// Checks if the whether scanning is installed. Checks whether the access2text process is installed as well as other DLLs needed for scanning. If not initialises on first use of variable
        /// </summary>
        public static void Initialise()
        {
            //If already initialised, nothing to do
            if (mInitialised)
                return;

            // The flag is set before any probing, so a failing file check or ini read leaves the
            // remaining fields at their defaults for the rest of the process; Initialise is not
            // guarded by a lock, so concurrent first callers may both run the probes.
            mInitialised = true; //Setting true here means that if there is an exception in the code, we won't reinitialise. 

            if (File.Exists(PathUtils.PathUtils.Scan2TextExePath))
                mScanningFeatureInstalled = true;

            if (File.Exists(PathUtils.PathUtils.Access2TextOmnipagePath))
                mScanFromScreenInstalled = true;

            // Either spelling database is enough to enable Stava; the checks set the flag but
            // never clear it.
            if (File.Exists(PathUtils.PathUtils.StavaSpellingDBPathENAppData))
                mHasStava = true;

            if (File.Exists(PathUtils.PathUtils.StavaSpellingDBPathSVProgramFiles))
                mHasStava = true;

            // The ini Type value is compared case-insensitively; a missing key falls back to
            // "ralvevex", which, like any unrecognised value, selects the standard RalveVex
            // build.
            switch (PathUtils.PathUtils.ReadProgramIni("Program", "Type", "ralvevex").ToUpperInvariant())
            {
                case "RALVEVEXSE":
                    mRalveVexBuild = RalveVexBuildEnum.SE;
                    break;
                case "CLAROSTAVA-SV":
                    mRalveVexBuild = RalveVexBuildEnum.StavaSV;
                    break;
                case "CLAROSTAVA-EN":
                    mRalveVexBuild = RalveVexBuildEnum.StavaEN;
                    break;
                case "RALVEVEXDSA":
                    mRalveVexBuild = RalveVexBuildEnum.RalveVexDSA;
                    break;
                default:
                    mRalveVexBuild = RalveVexBuildEnum.RalveVex;
                    break;
            }
        }

        public static bool HasStava()
        {
            if (!mInitialised) 
                Initialise();

            return mHasStava;
        }


        /// <summary>
        /// checks from the settings ini file if online voices are licensed by a DSA or not
        /// </summary>
        /// <returns></returns>
        public static bool OnlineVoicesAreLicensedAndShouldBeMadeAvailableToTheUser()
        {
            var DSAIni = PathUtils.IniFilesUtils.GetIniValue("RalveVex", "single_licence_type", PathUtils.PathUtils.LicensingIniFilePath, "");
            if (DSAIni.ToUpperInvariant() != "DSA")
            {
                return false;
            }
            else
            {
                // The date is expected to start "yyyy?mm" with any separator at index 4; a value
                // shorter than 7 characters, including the "0000" default, counts as unlicensed,
                // while non-numeric year or month characters make int.Parse throw.
                string dateStr = PathUtils.IniFilesUtils.GetIniValue("RalveVex", "date_created", PathUtils.PathUtils.LicensingIniFilePath, "0000");
                if (dateStr == null || dateStr.Length < 7)
                {
                    return false;
                }
                int Year = int.Parse(dateStr.Substring(0, 4));
                int Month = int.Parse(dateStr.Substring(5, 2));
                // Licences created in February 2024 or later enable online voices; for example
                // "2024-02-15" returns true and "2024-01-31" returns false.
                if (Year > 2024)
                {
                    return true;
                }
                else if (Year < 2024)
                {
                    return false;
                }
                else
                {
                    if (Month < 2)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }





        /// <summary>
        /// Decodes a Base64 encoded UTF-8 string received from COM into a .NET string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string COMStrToNETStr(string input)
        {
            var bytes = Encoding.Unicode.GetBytes(input);
            
            // Each character of the Base64 text becomes a two-byte UTF-16 unit; reading those
            // bytes back as UTF-8 yields each ASCII character followed by a NUL, so the NULs are
            // stripped before decoding. Input containing non-Base64 characters makes
            // FromBase64String throw.
            bytes = Convert.FromBase64String(Encoding.UTF8.GetString(bytes).Replace("\0", ""));

            // Any NUL characters in the decoded UTF-8 payload are also removed, so embedded NULs
            // never reach the caller.
            return Encoding.UTF8.GetString(bytes).Replace("\0", "");
        }


        public static string NETStrToCOMStr(string input)
        {
            //1. Remove any non-printable characters from the input string
            string filterPesskeybytes = Regex.Replace(input, @"\p{C}+", string.Empty);

            var bytes = Encoding.UTF8.GetBytes(filterPesskeybytes);
            string temp = Convert.ToBase64String(bytes);

            // The Unicode round trip returns the same Base64 text; the result contains only ASCII
            // characters, which COMStrToNETStr reads back through the same UTF-16 to UTF-8 step.
            bytes = Encoding.Unicode.GetBytes(temp);
            return Encoding.Unicode.GetString(bytes);
        }



    }
}
