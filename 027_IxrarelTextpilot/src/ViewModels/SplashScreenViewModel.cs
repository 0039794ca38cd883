/*
 * Builds the splash-screen labels, reading the executing assembly's version and the current local
 * year each time a label is read.
 */
using System;
using System.Reflection;

namespace Ixrarel.Textpilot.ViewModels
{
    public class SplashScreenViewModel
    {
        public string VersionLabelText => "Textpilot " + Assembly.GetExecutingAssembly().GetName().Version;

        public string CopyrightLabelText => "Copyright Ixrarel AS, 2001-" + DateTime.Now.Year;
    }
}
