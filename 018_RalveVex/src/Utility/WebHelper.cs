/*
 * Opens the online help manual: builds its address from the build flavor, the app version and a
 * language, logs it and starts it with the system's default handler. A GA4 "HelpOpened" event is
 * posted first, and any failure is logged and swallowed.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Talsatec;
using Talsatec.GA4Helper;
using Jalnetro.Components.GoogleAnalytics4;
using static Talsatec.FeaturesUtils;

namespace RalveVex.Utility
{
    public static class WebHelper
    {
        const string HelpFormatLink = @"https://help.example/help/help_files/manuals.php?os=windows&product={0}&language={1}&version={2}";
        public static void OpenHelpPage()
        {
            try
            {
                GoogleAnalytics4.GA4.PostEvent("HelpOpened", "Help", "NA");
                // Only the SE build maps to "ralvevexse"; every other build value gives
                // "ralvevex".
                var product = RalveVexBuildEnum.RalveVexSE != RalveVexBuild ? "ralvevex" : "ralvevexse";
                var version = App.RalveVexVersionString;
                var language = Talsatec.PathUtils.GetSettingFromAnyIniFile("I18N", "ForcedLanguage", "", Talsatec.PathUtils.LanguageOverrideIniFilename).ToUpperInvariant();
                // An empty forced-language setting (the default "") falls back to the UI culture
                // name, e.g. "sv-SE"; the forced value is upper-cased, while the fallback keeps
                // its own casing.
                if (language == "")
                    language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                var url = string.Format(HelpFormatLink, product, language, version);
                ErrorHandlerCommon.LogInfo("Opening help page: " + url);
                Process.Start(url);
            }
            catch (Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
        }
    }

}
