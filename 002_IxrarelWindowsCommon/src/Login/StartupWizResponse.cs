/*
 * Holds startup wizard values as plain strings, one property each, so numbers and flags such as
 * ScreenDpi stay unparsed text. Being a struct, it is copied on assignment.
 */
using System;

namespace Ixrarel.Windows.Common.Login
{
    public struct StartupWizResponse
    {
        public string provider { get; set; }
        public string StartUpWiz { get; set; }
        public string command { get; set; }
        public string login_hint { get; set; }
        public string licensekey { get; set; }
        public string hide_feide_login { get; set; }
        public string ScreenDpi { get; set; }
        public string NetworkIniFileExists { get; set; }
        public string IsSharedLicense { get; set; }
        public string Version { get; set; }

        public string callbackUri { get; set; }
    }
}
