/*
 * Reads a SAPI token's Language attribute as a hex locale ID and returns its CultureInfo, or
 * CurrentCulture when it can't be read.
 */
using System;
using System.Globalization;

namespace Ixrarel.Voices.Utilities
{
    public static class SapiAttributeHelper
    {
        public static CultureInfo GetCultureInfo(SpeechLib.SpObjectToken spObjectToken)
        {
            try
            {
                string languageString = spObjectToken.GetAttribute("Language");
                // Only the first entry of a semicolon-separated list is used: "409;9" becomes
                // "409", which parses as hex 0x409 (1033, en-US).
                if (languageString.Contains(";"))
                {
                    languageString = languageString.Substring(0, languageString.IndexOf(";", StringComparison.Ordinal));
                }
                return CultureInfo.GetCultureInfo(int.Parse(languageString, NumberStyles.HexNumber));
            }
            catch (Exception)
            {
            }

            return CultureInfo.CurrentCulture;
        }
    }
}
