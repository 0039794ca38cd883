/*
 * Builds the list of languages the program can use once, on first use, and supplies translated
 * text for UI controls through engine lookups. Each language property calls Init first. Init loads
 * Languages.xml from the program folder and picks LanguagesToShow.xml from the settings path or
 * the program folder. It then decides on the native language and fills the list with it first,
 * followed by the languages shown for it. Finally it reads the saved index and clamps it into the
 * list. The nested static classes turn each control property into an engine key through GetText,
 * GetCaption (".Caption" suffix) or GetToolTip (".ToolTipText" suffix), and look the text up again
 * on every read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Talsatec;
using RalveVex.Utility;

namespace RalveVex.Resources
{
    public static class I18N
    {
        /// <summary>
        /// Set to true at the very start of Init, before any loading. A property read made while
        /// Init is still running, such as NativeLanguage inside PopulateLanguagesList, then returns
        /// at once instead of re-entering Init. It is never reset, so Init's work runs at most once
        /// per process, even if a load inside it throws.
        /// </summary>
        private static bool mInitialised = false;

        /// <summary>
        /// Holds the document that lists which languages to show for each native language. It comes
        /// from the settings path when the custom-language setting is on and loads, otherwise from
        /// the program folder. Only PopulateLanguagesList reads it.
        /// </summary>
        private static XmlDocument mLanguagesToShowDoc;

        /// <summary>
        /// Holds Languages.xml from the program folder. Init uses it only to check whether a
        /// languages/language element exists whose id equals the native language code, or failing
        /// that its two-letter code.
        /// </summary>
        private static XmlDocument mLanguageXMLDoc;

        /// <summary>
        /// Maps short keys to full culture names. Some keys differ from the culture's own
        /// two-letter code: "cz" gives "cs-CZ" and "no" gives "nb-NO". A caller therefore cannot
        /// derive the key by cutting the culture name. The field is public, static and mutable.
        /// </summary>
        public static Dictionary<string, string> LCIDs = new Dictionary<string, string>
        {
            ["ca"] = "ca-ES",
            ["cy"] = "cy-GB",
            ["cz"] = "cs-CZ",
            ["da"] = "da-DK",
            ["de"] = "de-DE",
            ["en"] = "en-GB",
            ["es"] = "es-ES",
            ["eu"] = "eu-ES",
            ["fi"] = "fi-FI",
            ["fr"] = "fr-FR",
            ["it"] = "it-IT",
            ["ko"] = "ko-KR",
            ["nl"] = "nl-NL",
            ["no"] = "nb-NO",
            ["pl"] = "pl-PL",
            ["pt"] = "pt-PT",
            ["sv"] = "sv-SE"
        };

        /// <summary>
        /// Stays null until Init runs. After Init, index 0 always holds the native language and
        /// later entries come from LanguagesToShow.xml, so the list has at least one entry.
        /// </summary>
        private static List<Language> mLanguages;

        /// <summary>
        /// Runs Init if needed, then returns the first list entry, which Init and
        /// PopulateLanguagesList always fill with the native language.
        /// </summary>
        public static Language NativeLanguage
        {
            get
            {
                Init();
                return mLanguages[0];
            }
        }

        /// <summary>
        /// Indexes the list directly with mLanguageIndex. Init clamps the saved value into range,
        /// but the LanguageIndex setter does not, so a caller must keep any value it sets between 0
        /// and LanguageCount - 1 or this getter throws.
        /// </summary>
        public static Language CurrentLanguage
        {
            get
            {
                Init();
                return mLanguages[mLanguageIndex];
            }
        }

        /// <summary>
        /// Zero-based position of the current language in mLanguages. Init reads it from the INI
        /// key LanguageIndexZeroBased and clamps it.
        /// </summary>
        private static int mLanguageIndex;

        public static int LanguageIndex
        {
            get
            {
                Init();
                return mLanguageIndex;
            }
            // Init runs before the store. Otherwise a value set before first use would later be
            // overwritten when a lazy Init read the saved index. The value itself is stored
            // unchecked.
            set
            {
                Init();
                mLanguageIndex = value;
            }
        }

        /// <summary>
        /// Order matters here: both XML files must be loaded before the native language is checked,
        /// and the list must be built before the saved index can be clamped to its length. Load
        /// failures of Languages.xml or the program-folder LanguagesToShow.xml are not caught and
        /// propagate to whichever property triggered Init.
        /// </summary>
        public static void Init()
        {
            // Guards against a second run, including the re-entrant NativeLanguage read made from
            // PopulateLanguagesList.
            if (mInitialised) return;

            // Flag is set before loading so that nested property reads during Init see it and
            // return early.
            mInitialised = true;

            mLanguageXMLDoc = new XmlDocument();
            // XmlDocument.Load throws if the file is missing or not well-formed XML. No fallback
            // exists for this file.
            mLanguageXMLDoc.Load($@"{Talsatec.PathUtils.ProgramFolder}\Languages.xml");

            // Only the exact string "1" turns the custom path on. A missing key yields the default
            // "0", so the program-folder copy is used.
            if (IniFiles.GetRalveVexSetting("UserSettings", "UseCustomLanguages", "0") == "1")
            {
                // A missing or malformed file in the settings path is not fatal here. The
                // exception is logged with the original as inner exception, and the program-folder
                // copy is loaded instead.
                try
                {
                    mLanguagesToShowDoc = new XmlDocument();
                    mLanguagesToShowDoc.Load($@"{Talsatec.PathUtils.SettingsPath}\LanguagesToShow.xml");
                }
                catch (System.Exception ex)
                {
                    ErrorHandlerCommon.LogError(new System.Exception(
                        "Something went wrong loading the LanguagesToShow.xmlfrom %appdata%. See InnerException. Loading from Program Files instead.",
                        ex));
                    // Discards the partly built document so the null check below loads the
                    // program-folder copy.
                    mLanguagesToShowDoc = null;
                }
            }

            // Reached both when custom languages are off and when the custom load failed. In
            // either case the program-folder LanguagesToShow.xml is loaded.
            if (mLanguagesToShowDoc == null)
            {
                mLanguagesToShowDoc = new XmlDocument();
                mLanguagesToShowDoc.Load($@"{Talsatec.PathUtils.ProgramFolder}\LanguagesToShow.xml");
            }

            // PopulateLanguagesList replaces this list with a fresh one, so only the list built
            // there survives.
            mLanguages = new List<Language>();

            Language nativeLanguage;
            // In this mode the native language is fixed to "sv", with no lookup in Languages.xml
            // and no log line. The INI keys Language and Language1 are also left untouched further
            // down.
            if (FeaturesUtils.IsStava)
            {
                nativeLanguage = new Language("sv");
                mLanguages.Add(nativeLanguage);
            }
            else
            {
                // Starts from the UI culture's full name. For example, "de-AT" gives a language
                // whose full code is checked first.
                nativeLanguage = new Language(CultureInfo.CurrentUICulture.Name);

                // Fallback order traced for "de-AT". If Languages.xml has no id "de-AT", the
                // two-letter code "de" is tried. If that exists, UseFallback is called on the same
                // object; if neither exists, the language is replaced with "en-us".
                if (mLanguageXMLDoc.DocumentElement.SelectSingleNode("languages/language[@id='" + nativeLanguage.LanguageCode + "']") == null)
                {
                    if (mLanguageXMLDoc.DocumentElement.SelectSingleNode("languages/language[@id='" + nativeLanguage.TwoLetterLanguageCode + "']") == null)
                        nativeLanguage = new Language("en-us");
                    else
                        nativeLanguage.UseFallback();
                }

                // Logs the code finally chosen, after any fallback.
                ErrorHandlerCommon.LogInfo("System Language: " + nativeLanguage.LanguageCode);
            }

            // Filled by PopulateLanguagesList with the native language code.
            string languageToWriteToConfigIni = "";
            // After this call mLanguages holds the native language at index 0, followed by any
            // languages listed for it.
            PopulateLanguagesList(ref languageToWriteToConfigIni, nativeLanguage);

            // The same native code is written to both Language and Language1 in the I18N section,
            // and only outside the "sv"-only mode.
            if (!FeaturesUtils.IsStava) IniFiles.SaveRalveVexSetting("I18N", "Language", languageToWriteToConfigIni);

            if (!FeaturesUtils.IsStava)
            {
                IniFiles.SaveRalveVexSetting("I18N", "Language1", languageToWriteToConfigIni);
            }

            // The key is read with default "-1". If it comes back as -1, whether missing or stored
            // as -1, it is read again with default "0". For a missing key this gives 0; a stored
            // -1 still gives -1, which the clamp below raises to 0. int.Parse throws on a
            // non-numeric stored value.
            mLanguageIndex = int.Parse(IniFiles.GetRalveVexSetting("I18N", "LanguageIndexZeroBased", "-1"));
            if (mLanguageIndex == -1)
                mLanguageIndex = int.Parse(IniFiles.GetRalveVexSetting("I18N", "LanguageIndexZeroBased", "0"));

            // Clamps into the list range. For example, a stored 5 with 3 languages becomes 2, and
            // a negative value becomes 0. The list always has at least the native entry, so
            // LanguageCount - 1 is never negative.
            if (mLanguageIndex < 0)
                mLanguageIndex = 0;
            if (mLanguageIndex > LanguageCount - 1)
                mLanguageIndex = LanguageCount - 1;

            // Language2 receives the code of the language at the clamped index. Unlike Language
            // and Language1, it is written in every mode.
            IniFiles.SaveRalveVexSetting("I18N", "Language2", mLanguages[mLanguageIndex].LanguageCode);
        }

        /// <summary>
        /// Rebuilds mLanguages with the native language first. It then scans every systemLanguage
        /// node under /language/languagesToShow whose id attribute equals the native code, and
        /// appends a new Language for each child's text that differs from that code. If no node
        /// matches, the list holds only the native language. If several nodes match, all their
        /// children are appended. Codes repeated across children are appended again, since nothing
        /// removes duplicates.
        /// </summary>
        private static void PopulateLanguagesList(ref string languageToWriteToConfigIni, Language nativeLanguage)
        {
            mLanguages = new List<Language>();
            mLanguages.Add(nativeLanguage);
            // The out value is the native code whether or not a matching systemLanguage entry
            // exists.
            languageToWriteToConfigIni = nativeLanguage.LanguageCode;

            foreach (XmlNode systemLanguage in mLanguagesToShowDoc.SelectNodes("/language/languagesToShow/systemLanguage"))
            {
                // Each systemLanguage node needs an id attribute; GetNamedItem returns null for a
                // missing one, and reading Value on it throws. The comparison is exact and
                // case-sensitive against the code chosen in Init, which may be "en-us" after
                // fallback.
                if (systemLanguage.Attributes.GetNamedItem("id").Value == nativeLanguage.LanguageCode)
                {
                    // The NativeLanguage read re-enters Init, which returns at once because
                    // mInitialised is already true. It then reads mLanguages[0], the native
                    // language added above.
                    ErrorHandlerCommon.LogInfo("I18N: found systemLanguage entry in languageToShow for: " + NativeLanguage.LanguageCode);
                    languageToWriteToConfigIni = nativeLanguage.LanguageCode;
                    int i = 1;

                    // Each child's InnerText is taken as a language code. A child equal to the
                    // native code is skipped so the native language appears only once, at index 0.
                    for (int loop = 0; loop < systemLanguage.ChildNodes.Count; loop++)
                    {
                        if (systemLanguage.ChildNodes[loop].InnerText != nativeLanguage.LanguageCode)
                        {
                            Language l = new Language(systemLanguage.ChildNodes[loop].InnerText);

                            mLanguages.Add(l);
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The languages listed: the native one first, then those shown for it (the engine's language profiles).
        /// </summary>
        public static IEnumerable<Language> Languages
        {
            // Returns the live list itself, not a copy.
            get
            {
                Init();
                return mLanguages;
            }
        }

        /// <summary>
        /// Runs Init, so Init's own clamp code calls it re-entrantly and gets the list count
        /// directly.
        /// </summary>
        public static int LanguageCount
        {
            get
            {
                Init();
                return mLanguages.Count;
            }
        }

        /// <summary>
        /// Passes the key straight to the engine with fixed flag arguments, and does no caching
        /// here. Every accessor below that uses it looks the text up again on each read.
        /// </summary>
        public static string GetText(string key) => App.Engine.GetI18N(key, false, false, "1", false);

        /// <summary>
        /// Appends ".Caption" to the key and replaces every "&amp;" in the result with "_". For
        /// example, a returned "&amp;Scan" becomes "_Scan".
        /// </summary>
        static string GetCaption(string key) => App.Engine.GetI18N(key + ".Caption", false, false, "1", false).Replace("&", "_");

        /// <summary>
        /// Appends ".ToolTipText" and, unlike GetCaption, passes true as the second argument. It
        /// does not replace "&amp;".
        /// </summary>
        static string GetToolTip(string key) => App.Engine.GetI18N(key + ".ToolTipText", true, false, "1", false);

        /// <summary>
        /// Resolves a display name in three steps. First the lowercased code is translated. If the
        /// engine hands back the key unchanged and the code has a hyphen, the part from the hyphen
        /// on is tried. If that also comes back unchanged, .NET's culture display name is used, or
        /// the code itself if no culture matches. Traced for "pt-BR": "pt-br" is tried first, then
        /// "-br", then new CultureInfo("pt-BR").DisplayName.
        /// </summary>
        public static string LanguageFromCode(string code)
        {
            string test = GetText($"{code.ToLowerInvariant()}");
            // A result equal to the lowercased key is taken to mean no translation exists. A code
            // without a hyphen returns that result as is, even if it was not translated.
            if (test == code.ToLowerInvariant() && code.Contains('-'))
            {
                // The substring includes the hyphen, so "pt-BR" yields the key "-br", not "br".
                string suffix = code.Substring(code.IndexOf('-')).ToLowerInvariant();
                test = GetText(suffix);
                if (test == suffix)
                {
                    try
                    {
                        // The CultureInfo constructor throws for a name it does not recognise,
                        // which the catch below turns into returning the code unchanged.
                        return new CultureInfo(code).DisplayName;
                    }
                    catch
                    {
                        //code doesn't parse as a recoginized culture
                        return code;
                    }   
                }
            }
            // Reached with either the translation of the full code or the translation of its
            // hyphen suffix. In the suffix case, only the suffix's text is returned.
            return test;
        }

        /// <summary>
        /// Replaces the first two given code points with a straight apostrophe and the last two
        /// with a straight double quote, leaving all other characters as they are. A null input
        /// throws inside the try. The exception is logged and null is returned.
        /// </summary>
        public static string ReplaceSmartPunctuation(string s)
        {
            try
            {
                s = s.Replace(char.ConvertFromUtf32(8216), "'");
                s = s.Replace(char.ConvertFromUtf32(8217), "'");
                s = s.Replace(char.ConvertFromUtf32(8220), "\"");
                s = s.Replace(char.ConvertFromUtf32(8221), "\"");
            }
            catch (System.Exception ex)
            {
                ErrorHandlerCommon.LogError(ex);
            }
            return s;
        }

        /// <summary>
        /// Toolbar captions and tooltips all use keys under "frmStart.toolbar.". Each button's
        /// _Text and _ToolTip properties share one key, differing only in the suffix GetCaption or
        /// GetToolTip appends.
        /// </summary>
        public static class Toolbar
        {
            public static string BtnScan_Text => GetCaption("frmStart.toolbar.Scan");
            public static string BtnScanPaper_Text => GetCaption("frmStart.toolbar.Scan.Scanner");
            public static string BtnScanFile_Text => GetCaption("frmStart.toolbar.Scan.File");
            public static string BtnScanScreen_Text => GetCaption("frmStart.toolbar.Scan.Screen");
            public static string BtnPlay_Text => GetCaption("frmStart.toolbar.Play");
            public static string BtnStop_Text => GetCaption("frmStart.toolbar.Stop");
            public static string BtnDictate_Text => GetCaption("frmStart.toolbar.ASR");
            public static string BtnFont_Text => GetCaption("frmStart.toolbar.Font");
            public static string BtnFontIncrease_Text => GetCaption("frmStart.toolbar.Font.Increase");
            public static string BtnFontDecrease_Text => GetCaption("frmStart.toolbar.Font.Decrease");
            public static string BtnFontForeground_Text => GetCaption("frmStart.toolbar.Font.ForegroundColour");

            public static string BtnSpacing_Text => GetCaption("frmStart.toolbar.Spacing");
            public static string BtnSpacingCharacters_Text => GetCaption("frmStart.toolbar.Spacing.IncreaseCharacter");
            public static string BtnSpacingLines_Text => GetCaption("frmStart.toolbar.Spacing.IncreaseLine");
            public static string BtnSpacingParagraphs_Text => GetCaption("frmStart.toolbar.Spacing.IncreaseParagraph");
            public static string BtnSpacingColumns_Text => GetCaption("frmStart.toolbar.Spacing.Columns");

            public static string BtnHomophones_Text => GetCaption("frmStart.toolbar.Homophones");
            public static string BtnHomophonesCheck_Text => GetCaption("frmStart.toolbar.Homophones.CheckHomophones");
            public static string BtnHomophonesShow_Text => GetCaption("frmStart.toolbar.Homophones.ShowHomophones");
            public static string BtnHomophonesClear_Text => GetCaption("frmStart.toolbar.Homophones.ClearHomophones");

            public static string BtnCheck_Text => GetCaption("frmStart.toolbar.Check");
            public static string BtnPrediction_Text => GetCaption("frmStart.toolbar.Prediction");
            public static string BtnSave_Text => GetCaption("frmStart.toolbar.Save");
            public static string BtnSaveAudio_Text => GetCaption("frmStart.toolbar.Save.SaveAsAudio");
            public static string BtnExtras_Text => GetCaption("frmStart.toolbar.Extras");

            public static string BtnSettings_Text => GetCaption("frmStart.toolbar.Settings");
            public static string BtnHelp_Text => GetCaption("frmStart.toolbar.Help");
            public static string BtnUndock_Text => GetCaption("frmStart.toolbar.Undock");
            public static string BtnClose_Text => GetCaption("frmStart.toolbar.Close");

            public static string BtnScan_ToolTip => GetToolTip("frmStart.toolbar.Scan");
            public static string BtnScanPaper_ToolTip => GetToolTip("frmStart.toolbar.Scan.Scanner");
            public static string BtnScanFile_ToolTip => GetToolTip("frmStart.toolbar.Scan.File");
            public static string BtnScanScreen_ToolTip => GetToolTip("frmStart.toolbar.Scan.Screen");
            public static string BtnPlay_ToolTip => GetToolTip("frmStart.toolbar.Play");
            public static string BtnStop_ToolTip => GetToolTip("frmStart.toolbar.Stop");
            public static string BtnDictate_ToolTip => GetToolTip("frmStart.toolbar.ASR");
            public static string BtnFont_ToolTip => GetToolTip("frmStart.toolbar.Font");
            public static string BtnFontIncrease_ToolTip => GetToolTip("frmStart.toolbar.Font.Increase");
            public static string BtnFontDecrease_ToolTip => GetToolTip("frmStart.toolbar.Font.Decrease");
            public static string BtnFontForeground_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour");

            public static string BtnSpacing_ToolTip => GetToolTip("frmStart.toolbar.Spacing");
            public static string BtnSpacingCharacters_ToolTip => GetToolTip("frmStart.toolbar.Spacing.IncreaseCharacter");
            public static string BtnSpacingLines_ToolTip => GetToolTip("frmStart.toolbar.Spacing.IncreaseLine");
            public static string BtnSpacingParagraphs_ToolTip => GetToolTip("frmStart.toolbar.Spacing.IncreaseParagraph");
            public static string BtnSpacingColumns_ToolTip => GetToolTip("frmStart.toolbar.Spacing.Columns");

            public static string BtnHomophones_ToolTip => GetToolTip("frmStart.toolbar.Homophones");
            public static string BtnHomophonesCheck_ToolTip => GetToolTip("frmStart.toolbar.Homophones.CheckHomophones");
            public static string BtnHomophonesShow_ToolTip => GetToolTip("frmStart.toolbar.Homophones.ShowHomophones");
            public static string BtnHomophonesClear_ToolTip => GetToolTip("frmStart.toolbar.Homophones.ClearHomophones");

            public static string BtnCheck_ToolTip => GetToolTip("frmStart.toolbar.Check");
            public static string BtnPrediction_ToolTip => GetToolTip("frmStart.toolbar.Prediction");
            public static string BtnSave_ToolTip => GetToolTip("frmStart.toolbar.Save");
            public static string BtnSaveAudio_ToolTip => GetToolTip("frmStart.toolbar.Save.SaveAsAudio");
            public static string BtnExtras_ToolTip => GetToolTip("frmStart.toolbar.Extras");

            public static string BtnSettings_ToolTip => GetToolTip("frmStart.toolbar.Settings");
            public static string BtnHelp_ToolTip => GetToolTip("frmStart.toolbar.Help");
            public static string BtnUndock_ToolTip => GetToolTip("frmStart.toolbar.Undock");
            public static string BtnClose_ToolTip => GetToolTip("frmStart.toolbar.Close");

            /// <summary>
            /// Tooltips only, one per colour swatch. The keys contain literal "%" and "-"
            /// characters, such as "Grey80%" and "Blue-Grey", so the translation source must use
            /// the same spellings.
            /// </summary>
            public static class ForeColour
            {
                public static string BtnBlack_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Black");
                public static string BtnBrown_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Brown");
                public static string BtnOliveGreen_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.OliveGreen");
                public static string BtnDarkGreen_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.DarkGreen");
                public static string BtnDarkTeal_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.DarkTeal");
                public static string BtnDarkBlue_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.DarkBlue");
                public static string BtnIndigo_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Indigo");
                public static string BtnGrey80_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Grey80%");
                public static string BtnDarkRed_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.DarkRed");
                public static string BtnOrange_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Orange");
                public static string BtnDarkYellow_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.DarkYellow");
                public static string BtnGreen_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Green");
                public static string BtnTeal_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Teal");
                public static string BtnBlue_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Blue");
                public static string BtnBlueGrey_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Blue-Grey");
                public static string BtnGrey50_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Grey50%");
                public static string BtnRed_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Red");
                public static string BtnLightOrange_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.LightOrange");
                public static string BtnLime_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Lime");
                public static string BtnSeaGreen_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.SeaGreen");
                public static string BtnAqua_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Aqua");
                public static string BtnLightBlue_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.LightBlue");
                public static string BtnViolet_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Violet");
                public static string BtnGrey40_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Grey40%");
                public static string BtnPink_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Pink");
                public static string BtnGold_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Gold");
                public static string BtnYellow_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Yellow");
                public static string BtnBrightGreen_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.BrightGreen");
                public static string BtnTurquoise_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Turquoise");
                public static string BtnSkyBlue_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.SkyBlue");
                public static string BtnPlum_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Plum");
                public static string BtnGrey25_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Grey25%");
                public static string BtnRose_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Rose");
                public static string BtnTan_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Tan");
                public static string BtnLightYellow_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.LightYellow");
                public static string BtnLightGreen_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.LightGreen");
                public static string BtnLightTurquoise_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.LightTurquoise");
                public static string BtnPaleBlue_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.PaleBlue");
                public static string BtnLavender_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.Lavender");
                public static string BtnWhite_ToolTip => GetToolTip("frmStart.toolbar.Font.ForegroundColour.White");
            }
        }

        /// <summary>
        /// Most keys here are under "frmSetup.". BtnAbout_Text uses GetText with the plain key
        /// "About", so no ".Caption" suffix is added and "&amp;" is not replaced.
        /// </summary>
        public static class Settings
        {
            public static string Title => GetCaption("frmSetup");
            public static string BtnAbout_Text => GetText("About");
            public static string BtnUpgrade_Text => GetCaption("frmSetup.cmdUpgrade");
            public static string BtnBack_Text => GetCaption("frmSetup.cmdBack");

            public static string BtnOK_Text => GetCaption("frmSetup.cmdOK");
            public static string BtnOK_ToolTip => GetToolTip("frmSetup.cmdOK");

            /// <summary>
            /// Speech tab text; GetMoreVoices uses GetText with an English phrase as its key
            /// instead of a control key.
            /// </summary>
            public static class Speech
            {
                public static string TabTitle => GetCaption("frmSetup.tabSettings.speech");

                public static string GroupVoice_Text => GetCaption("frmSetup.fraSpeech");
                public static string LblSpeed_Text => GetCaption("frmSetup.lblSpeed");
                public static string LblVolume_Text => GetCaption("frmSetup.lblVolume");
                public static string BtnTest_Text => GetCaption("frmSetup.cmdTest");
                public static string BtnTest_ToolTip => GetToolTip("frmSetup.cmdTest");
                public static string BtnPronounce_Text => GetCaption("frmSetup.cmdDictionary");
                public static string BtnPronounce_ToolTip => GetToolTip("frmSetup.cmdDictionary");
                public static string BtnSaveAudio_Text => GetCaption("frmSetup.cmdSave");
                public static string BtnSaveAudio_ToolTip => GetToolTip("frmSetup.cmdSave");

                public static string BtnAdvSpeech_Text => GetCaption("frmSetup.cmdAdvanced");

                public static string ChkPauseBetweenWords_Text => GetCaption("frmSetup.chkPause");
                public static string ChkStopAfterSentence_Text => GetCaption("frmSetup.chkPauseSpeech");
                public static string ChkSpeakOnCtrlHover_Text => GetCaption("frmSetup.chkSpeakWordOnControlAndHover");
                public static string ChkSkipReferences_Text => GetCaption("frmSetup.chkSkipReferences");
                public static string GetMoreVoices => GetText("Get more voices");
            }

            /// <summary>
            /// Several keys carry an index in parentheses, such as chkAutoSpeak(0) to
            /// chkAutoSpeak(3), and each index selects a different control's text.
            /// </summary>
            public static class AdvSpeech
            {
                public static string TabTitle => GetCaption("frmSetup.tabAdvancedSpeech.advancedspeech");

                public static string GroupAutoSpeak_Text => GetCaption("frmSetup.fraAutospeak");
                public static string ChkSpeakOnMouseSelect_Text => GetCaption("frmSetup.chkMouseSelect");
                public static string GroupSpeakUnderMouse_Text => GetCaption("frmSetup.fraMouseObjects");
                public static string ChkAllUnderMouse_Text => GetCaption("frmSetup.chkMouseObject(0)");
                public static string ChkSomeUnderMouse_Text => GetCaption("frmSetup.chkMouseObject(1)");
                public static string ChkEchoCharacters_Text => GetCaption("frmSetup.chkAutoSpeak(0)");
                public static string ChkEchoWords_Text => GetCaption("frmSetup.chkAutoSpeak(1)");
                public static string ChkEchoSentences_Text => GetCaption("frmSetup.chkAutoSpeak(2)");
                public static string ChkEchoCursorMove_Text => GetCaption("frmSetup.chkAutoSpeak(3)");
                public static string ChkEchoDragon_Text => GetCaption("frmSetup.chkDragon");
                public static string ChkUseLetterSounds_Text => GetCaption("frmSetup.chkWavPronounce");
                public static string RadLetterSoundsMale_Text => GetCaption("frmSetup.optLetters(0)");
                public static string RadLetterSoundsFemale_Text => GetCaption("frmSetup.optLetters(1)");
                public static string GroupHighlight_Text => GetCaption("frmSetup.fraHighlight");
                /// <summary>
                /// The highlight option indices do not follow the order of these properties: None
                /// uses index 4, while Word to Paragraph use 0 to 3.
                /// </summary>
                public static string RadHighlightNone_Text => GetCaption("frmSetup.optHighlight(4)");
                public static string RadHighlightWord_Text => GetCaption("frmSetup.optHighlight(0)");
                public static string RadHighlightTrail_Text => GetCaption("frmSetup.optHighlight(1)");
                public static string RadHighlightSentence_Text => GetCaption("frmSetup.optHighlight(2)");
                public static string RadHighlightParagraph_Text => GetCaption("frmSetup.optHighlight(3)");
                public static string LblPreview_Text => GetCaption("frmSetup.lblTextColours(0)");
                public static string BtnForeground_Text => GetCaption("frmSetup.cmdFColour(0)");
                public static string BtnForeground_ToolTip => GetToolTip("frmSetup.cmdFColour(0)");
                public static string BtnBackground_Text => GetCaption("frmSetup.cmdBColour(0)");
                public static string BtnBackground_ToolTip => GetToolTip("frmSetup.cmdBColour(0)");
                public static string ChkNoBackground_Text => GetCaption("frmSetup.chkBackground");
                public static string ChkFocusSentence_Text => GetCaption("frmSetup.chkGreyOutWord");
            }

            /// <summary>
            /// View tab text; chkShow(0) to chkShow(9) each pick the caption of one toolbar-button
            /// checkbox.
            /// </summary>
            public static class View
            {
                public static string TabTitle => GetCaption("frmSetup.tabSettings.view");

                public static string GroupToolbar_Text => GetCaption("frmSetup.fraButton");
                public static string RadSmall_Text => GetCaption("frmSetup.optIconSize(0)");
                public static string RadMedium_Text => GetCaption("frmSetup.optIconSize(1)");
                public static string RadLarge_Text => GetCaption("frmSetup.optIconSize(2)");
                public static string ChkShowCaptions_Text => GetCaption("frmSetup.chkCaption");
                public static string ChkDockToWindow_Text => GetCaption("frmSetup.chkFloat");
                public static string GroupButtons_Text => GetCaption("frmSetup.fraButtons");
                public static string ChkShowPlay_Text => GetCaption("frmSetup.chkShow(0)");
                public static string ChkShowExtras_Text => GetCaption("frmSetup.chkShow(1)");
                public static string ChkShowCheck_Text => GetCaption("frmSetup.chkShow(2)");
                public static string ChkShowHomophones_Text => GetCaption("frmSetup.chkShow(3)");
                public static string ChkShowHelp_Text => GetCaption("frmSetup.chkShow(4)");
                public static string ChkShowDictate_Text => GetCaption("frmSetup.chkShow(5)");
                public static string ChkShowFont_Text => GetCaption("frmSetup.chkShow(6)");
                public static string ChkShowPrediction_Text => GetCaption("frmSetup.chkShow(7)");
                public static string ChkShowSave_Text => GetCaption("frmSetup.chkShow(8)");
                public static string ChkShowScan_Text => GetCaption("frmSetup.chkShow(9)");
            }

            /// <summary>
            /// BaseDictName, NoPredictionFiles and BasicDictionaryOnly use GetText with English
            /// phrases as keys. The rest use frmSetup control keys.
            /// </summary>
            public static class Prediction
            {
                public static string TabTitle => GetCaption("frmSetup.tabSettings.prediction");

                public static string ChkUsePrediction_Text => GetCaption("frmSetup.chkUsePrediction");
                public static string GroupPrediction_Text => GetCaption("frmSetup.fraPrediction");
                public static string LblPredictionStyle_Text => GetCaption("frmSetup.lblPredictionType");
                public static string BaseDictName => GetText("Base dictionary name");
                public static string LblPredictionDictionary_Text => GetCaption("frmSetup.lblPrediction");
                public static string NoPredictionFiles => GetText("No prediction files");
                public static string ChkIncludeBasicDictionary_Text => GetCaption("frmSetup.chkIncludeMainDictionary");
                public static string BasicDictionaryOnly => GetText("(Basic dictionary only)");
                public static string ChkShowIgnored_Text => GetCaption("frmSetup.chkShowIgnored");
                public static string ChkPredictNextWord_Text => GetCaption("frmSetup.chkPredictNext");
                public static string GroupLearnPrediction_Text => GetCaption("frmSetup.fraLearnPrediction");
                public static string ChkAddNewWords_Text => GetCaption("frmSetup.chkAutoaddnew");
                public static string ChkSpellCheckNewWords_Text => GetCaption("frmSetup.chkSpellCheck");
                public static string ChkLearnWordOrder_Text => GetCaption("frmSetup.chkWordOrder");
                public static string ChkSortFrequency_Text => GetCaption("frmSetup.chkSortFreq");
                public static string ChkSaveDictionary_Text => GetCaption("frmSetup.chkSaveDictionary");
                public static string GroupPredictionList_Text => GetCaption("frmSetup.fraPredictionWindow");
                /// <summary>
                /// Uses the same key as Check.ChkShowPictures_Text, so both tabs always show
                /// identical text for this checkbox.
                /// </summary>
                public static string ChkShowPictures_Text => GetCaption("frmSetup.chkShowPictures");
                public static string ChkWindowFollowsCursor_Text => GetCaption("frmSetup.chkWindowAlwaysVisible");
                public static string LblListWords_Text => GetCaption("frmSetup.lblListWords");
                public static string RadListAlphabetically_Text => GetCaption("frmSetup.optList(0)");
                public static string RadListByLikelihood_Text => GetCaption("frmSetup.optList(1)");
                public static string LblPredictAfterLetters_Text => GetCaption("frmSetup.lblPredictAfter");
                public static string LblPredictionEntries_Text => GetCaption("frmSetup.lblPredictionEntries");
                public static string LblMinimumWordLength_Text => GetCaption("frmSetup.lblMinWordLength");
                public static string BtnFont_Text => GetCaption("frmSetup.cmdPredictionFont");
                public static string BtnForeground_Text => GetCaption("frmSetup.cmdFColour(1)");
                public static string BtnForeground_ToolTip => GetToolTip("frmSetup.cmdFColour(1)");
                public static string BtnBackground_Text => GetCaption("frmSetup.cmdBColour(1)");
                public static string BtnBackground_ToolTip => GetToolTip("frmSetup.cmdBColour(1)");
            }

            /// <summary>
            /// Check tab text; only ChkShowPhonetics has both a caption and a tooltip here.
            /// </summary>
            public static class Check
            {
                public static string TabTitle => GetCaption("frmSetup.tabSettings.check");

                public static string GroupCheckWindow_Text => GetCaption("frmSetup.fraCheck");
                public static string ChkShowSpellChecker_Text => GetCaption("frmSetup.chkShowSpellChecker");
                public static string ChkShowSyllabification_Text => GetCaption("frmSetup.chkSyllables");
                public static string ChkShowMeanings_Text => GetCaption("frmSetup.chkShowMeanings");
                public static string ChkShowPictures_Text => GetCaption("frmSetup.chkShowPictures");
                public static string ChkShowPartSpeech_Text => GetCaption("frmSetup.chkShowPart");
                public static string ChkShowPhonetics_Text => GetCaption("frmSetup.chkShowPhonetics");
                public static string ChkShowPhonetics_ToolTip => GetToolTip("frmSetup.chkShowPhonetics");
                public static string BtnHomophones_Text => GetCaption("frmSetup.cmdHomophones");
                public static string GroupDictionaryTooltip_Text => GetCaption("frmSetup.fraTooltips");
                public static string ChkUseDictionaryTooltip_Text => GetCaption("frmSetup.chkShowTooltips");
                public static string ChkTooltipFollowsCursor_Text => GetCaption("frmSetup.chkAlwaysShowTooltips");

            }

            /// <summary>
            /// Homophones tab text; the caption and tooltip for compound words share the key
            /// frmSetup.chkHomophonesCompound.
            /// </summary>
            public static class Homophones
            {
                public static string TabTitle => GetCaption("frmSetup.tabHomophones.homophones");

                public static string GroupExclude_Text => GetCaption("frmSetup.fraExclude");
                public static string ChkShowHomophones_Text => GetCaption("frmSetup.chkShowHomophones");
                public static string ChkShowCompoundWords_Text => GetCaption("frmSetup.chkHomophonesCompound");
                public static string BtnHomophoneColour_Text => GetCaption("frmSetup.cmdHomophoneColour");
                public static string ChkShowCompoundWords_ToolTip => GetToolTip("frmSetup.chkHomophonesCompound");
            }

            /// <summary>
            /// Scan tab text; most checkboxes pair a caption and a tooltip from the same frmSetup
            /// key.
            /// </summary>
            public static class Scan
            {
                public static string TabTitle => GetCaption("frmSetup.tabSettings.scan");

                public static string GroupFormat_Text => GetCaption("frmSetup.fraFormat");
                public static string RadKeepFormat_Text => GetCaption("frmSetup.optFormat(0)");
                public static string RadSimplifyFormat_Text => GetCaption("frmSetup.optFormat(1)");
                public static string ChkShowGraphics_Text => GetCaption("frmSetup.chkFormat");
                public static string GroupScanning_Text => GetCaption("frmSetup.fraLanguage");
                public static string LblScanLanguage_Text => GetCaption("frmSetup.lblLanguageForScanning");
                public static string ChkPreviewScan_Text => GetCaption("frmSetup.chkScanPreview");
                public static string ChkPreviewScan_ToolTip => GetToolTip("frmSetup.chkScanPreview");
                public static string ChkProofread_Text => GetCaption("frmSetup.chkScanProofread");
                public static string ChkProofread_ToolTip => GetToolTip("frmSetup.chkScanProofread");
                public static string ChkAdvancedSaveOptions_Text => GetCaption("frmSetup.chkAdvancedSaveOptions");
                public static string ChkAdvancedSaveOptions_ToolTip => GetToolTip("frmSetup.chkAdvancedSaveOptions");
                public static string ChkViewResult_Text => GetCaption("frmSetup.chkScanShowResult");
                public static string ChkViewResult_ToolTip => GetToolTip("frmSetup.chkScanShowResult");

                public static string BtnScannerWizard_Text => GetCaption("frmSetup.cmdSettings");
                public static string BtnScannerWizard_ToolTip => GetCaption("frmSetup.cmdSettings");
                public static string BtnReset_Text => GetCaption("frmSetup.cmdResetScanner");
                public static string BtnReset_ToolTip => GetToolTip("frmSetup.cmdResetScanner");
            }

            /// <summary>
            /// Nested under Settings, but its keys are under "frmPronunciations." rather than
            /// "frmSetup.".
            /// </summary>
            public static class Pronounce
            {
                public static string Title => GetCaption("frmPronunciations");

                public static string GroupPronunciation_Text => GetCaption("frmPronunciations.fraNewPronunciation");
                public static string LblSource_Text => GetCaption("frmPronunciations.lblSource");
                public static string LblDestination_Text => GetCaption("frmPronunciations.lblDestination");
                public static string ChkWholeWords_Text => GetCaption("frmPronunciations.chkWholeWords");
                public static string BtnTest_Text => GetCaption("frmPronunciations.cmdTest");
                public static string BtnAdd_Text => GetCaption("frmPronunciations.cmdAdd");
                public static string BtnRemove_Text => GetCaption("frmPronunciations.cmdRemove");
                public static string BtnOK_Text => GetCaption("frmPronunciations.cmdOK");
                public static string BtnCancel_Text => GetCaption("frmPronunciations.cmdCancel");
            }
        }

        /// <summary>
        /// All lookups here use GetText with English phrases as keys, so no suffix is added and
        /// "&amp;" is not replaced.
        /// </summary>
        public static class About
        {
            /// <summary>
            /// The translated title keeps a %RALVEVEX% placeholder, which is filled in here with
            /// the product name. Translations must keep the placeholder for the name to appear.
            /// </summary>
            public static string Title => GetText("About %RALVEVEX%").Replace("%RALVEVEX%", "RalveVex");

            /// <summary>
            /// The full English sentence is itself the lookup key, so any change to its wording
            /// changes which translation is found.
            /// </summary>
            public static string LabelLicenceKey_Text => GetText("Licence key");
            public static string BtnDeleteLicence_Text => GetText("Delete licence key");
            public static string LabelAnalytics_Text => GetText("Analytics");
            public static string TextCheckAnalytics_Text => GetText("Help us improve our products and services by automatically sending anonymous usage statistics");
        }

        /// <summary>
        /// Text for the save-progress window, with keys under "frmSaveProgress".
        /// </summary>
        public static class SaveToAudio
        {
            public static string Title => GetCaption("frmSaveProgress");
            public static string LblProgress_Text => GetCaption("frmSaveProgress.lblProgress");
            public static string BtnCancel_Text => GetCaption("frmSaveProgress.cmdCancel");
        }
    }
}
