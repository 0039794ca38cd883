using FeaturesUtils;
using System;
using System.Windows;
using Talsatec.GA4Helper;
using Jalnetro.Components.GoogleAnalytics4;
namespace RalveVex.Utility
{
    class Features
    {

        /// <summary>
        /// The splash screen needs to know the build type. It shouldn't rely on the ini file as it doesn't have
        /// write permissions.
        /// </summary>
        public static RalveVexBuildEnum BuildForSplashScreen
        {
            get
            {
                // Only Program.ini is read here, and unknown or missing types fall back to the
                // standard build.
                string type = PathUtils.PathUtils.ReadProgramIni("Program", "Type", "").ToUpperInvariant();

                switch (type)
                {
                    case "RALVEVEXSE":
                        return RalveVexBuildEnum.BuildNetSwedish;
                    case "CLAROSTAVA-EN":
                    case "CLAROSTAVA-SV":
                        return RalveVexBuildEnum.BuildStava;
                    default:
                        return RalveVexBuildEnum.Build;
                }
            }
        }
    }
}
