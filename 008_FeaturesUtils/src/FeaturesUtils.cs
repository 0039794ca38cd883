using PathUtils;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using static System.Net.Mime.MediaTypeNames;

namespace Talsatec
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
        RalveVexDSA = 8002,

        // The names the RalveVex toolbar (018) uses for the builds above.
        RalveVexSE = SE,
        TalsatecStavaFree = StavaEN,
        TalsatecStavaPaid = StavaSV,
        RalveVexPaid = RalveVex,
        RalveVexOrange = RalveVexDSA,

        // Builds the toolbar tells apart that no Program Type above selects.
        CLDS = 9000,
        CLSNO,
        CLSSE,
        CLSSV,
        ExamToolbar,
        P4EHomophonesBeta,
        P4EHomophonesCustomer,
        StavaBeta,
        StavaCustomer,
        SayItWithSymbolsBrazilian,
        ListenForSwitchingSwedish,
        Windows7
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

            if (File.Exists(PathUtils.Scan2TextExePath))
                mScanningFeatureInstalled = true;

            if (File.Exists(PathUtils.Access2TextOmnipagePath))
                mScanFromScreenInstalled = true;

            // Either spelling database is enough to enable Stava; the checks set the flag but
            // never clear it.
            if (File.Exists(PathUtils.StavaSpellingDBPathENAppData))
                mHasStava = true;

            if (File.Exists(PathUtils.StavaSpellingDBPathSVProgramFiles))
                mHasStava = true;

            // The ini Type value is compared case-insensitively; a missing key falls back to
            // "ralvevex", which, like any unrecognised value, selects the standard RalveVex
            // build.
            switch (PathUtils.ReadProgramIni("Program", "Type", "ralvevex").ToUpperInvariant())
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

        public static bool HasStava
        {
            get
            {
                if (!mInitialised)
                    Initialise();

                return mHasStava;
            }
        }

        /// <summary>
        /// Product name of the installed build, as shown in titles and the About box.
        /// </summary>
        public static string BuildName
        {
            get
            {
                if (IsStava)
                    return "TalsatecStava";
                if (RalveVexBuild == RalveVexBuildEnum.SE)
                    return "RalveVex SE";
                return "RalveVex";
            }
        }

        /// <summary>
        /// The splash screen needs to know the build type. It shouldn't rely on the user settings as it doesn't have
        /// write permissions: only Program.ini is read, unknown or missing types give the standard build.
        /// </summary>
        public static RalveVexBuildEnum BuildForSplashScreen
        {
            get
            {
                switch (PathUtils.ReadProgramIni("Program", "Type", "").ToUpperInvariant())
                {
                    case "RALVEVEXSE":
                        return RalveVexBuildEnum.RalveVexSE;
                    case "CLAROSTAVA-EN":
                    case "CLAROSTAVA-SV":
                        return RalveVexBuildEnum.TalsatecStavaPaid;
                    default:
                        return RalveVexBuildEnum.RalveVexPaid;
                }
            }
        }

        public static bool IsExamBuild
        {
            get { return RalveVexBuild == RalveVexBuildEnum.ExamToolbar; }
        }

        /// <summary>
        /// The standalone Stava builds have no word prediction.
        /// </summary>
        public static bool HasPrediction
        {
            get { return !IsStava; }
        }

        /// <summary>
        /// A version is licensed when the licence file holds a licence type for RalveVex.
        /// </summary>
        public static bool IsLicensedVersion
        {
            get { return IniFilesUtils.GetIniValue("RalveVex", "single_licence_type", PathUtils.LicensingIniFilePath, "") != ""; }
        }

        public enum OnlineVoiceAvailabilityEnum
        {
            EnabledForUser,
            FeatureNotLicensed,
            WindowsMediaPlayerNotAvailable
        }


        /// <summary>
        /// checks from the settings ini file if online voices are licensed by a DSA or not
        /// </summary>
        /// <returns></returns>
        public static OnlineVoiceAvailabilityEnum OnlineVoicesAreLicensedAndShouldBeMadeAvailableToTheUser()
        {
            var DSAIni = IniFilesUtils.GetIniValue("RalveVex", "single_licence_type", PathUtils.LicensingIniFilePath, "");
            if (DSAIni.ToUpperInvariant() != "DSA")
            {
                return OnlineVoiceAvailabilityEnum.FeatureNotLicensed;
            }
            else
            {
                // The date is expected to start "yyyy?mm" with any separator at index 4; a value
                // shorter than 7 characters, including the "0000" default, counts as unlicensed,
                // while non-numeric year or month characters make int.Parse throw.
                string dateStr = IniFilesUtils.GetIniValue("RalveVex", "date_created", PathUtils.LicensingIniFilePath, "0000");
                if (dateStr == null || dateStr.Length < 7)
                {
                    return OnlineVoiceAvailabilityEnum.FeatureNotLicensed;
                }
                int Year = int.Parse(dateStr.Substring(0, 4));
                int Month = int.Parse(dateStr.Substring(5, 2));
                // Licences created in February 2024 or later enable online voices; for example
                // "2024-02-15" gives EnabledForUser and "2024-01-31" FeatureNotLicensed.
                if (Year > 2024)
                {
                    return OnlineVoiceAvailabilityEnum.EnabledForUser;
                }
                else if (Year < 2024)
                {
                    return OnlineVoiceAvailabilityEnum.FeatureNotLicensed;
                }
                else
                {
                    if (Month < 2)
                    {
                        return OnlineVoiceAvailabilityEnum.FeatureNotLicensed;
                    }
                    else
                    {
                        return OnlineVoiceAvailabilityEnum.EnabledForUser;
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
