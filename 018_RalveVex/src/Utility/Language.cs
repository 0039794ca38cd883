/*
 * Holds one lower-cased language code and derives from it a fallback code, the ini section for
 * speech settings, resource file paths, a default voice name and an index used for scanning. Most
 * paths and flags use only the first two letters, so regional variants share them, while the ini
 * section, letter-sound folder and default voice look at the full code. UseFallback replaces the
 * code with the fallback, and every value derived afterwards follows the new code.
 */
using System.IO;
using System;
using System.Windows.Media;
using static RalveVex.Resources.I18N;
using Talsatec;

namespace RalveVex.Utility
{
    public class Language
    {
        private string mLanguageCode;
        private string mLanguageCodeFallback;

		public const string NO_FLAG_FILE_FOUND = "No Flag File Found";

		public Language(string LanguageCode)
		{
			mLanguageCode = LanguageCode.ToLowerInvariant();
			if (mLanguageCode.Length > 5) { mLanguageCode = mLanguageCode.Substring(0, 4); } // for el-polytonikos

			// Sometimes there's a fallback for settings.
			//
			switch (mLanguageCode)
			{
				case "ca":
				case "ca-es":
					mLanguageCodeFallback = "es";
					break;
				case "eu":
				case "eu-es":
					mLanguageCodeFallback = "es";
					break;
				default:
					mLanguageCodeFallback = mLanguageCode.Substring(0, 2);
					break;
			}

			// A plain two-letter code such as de would fall back to itself, so it gets an empty
			// fallback, meaning none.
			if (mLanguageCodeFallback == mLanguageCode)
			{
				mLanguageCodeFallback = "";
			}
		}

		// ================================================================================================================

		public string LanguageSpecificIniSection
		{
			get
			{
				// This build keeps its speech settings in the en-gb section whatever the language;
				// otherwise the section is Speech- plus the full code, e.g. Speech-nl-be.
				if (FeaturesUtils.RalveVexBuild == RalveVexBuildEnum.SayItWithSymbolsBrazilian)
				{
					return "Speech-en-gb";
				}
				else
				{
					return "Speech-" + mLanguageCode;
				}
			}
		}

		public ImageSource Flag { get; }

		public string LanguageCode
        {
            get { return mLanguageCode; }
        }

		public bool HasHomophones
		{
			get
			{
				// Decided by the first two letters, so en-us and en-gb both report homophones.
				switch (TwoLetterLanguageCode)
				{
					case "en":
					case "de":
					case "fr":
					case "it":
					case "nl":
					case "pl":
					case "sv":
						return true;
					default:
						return false;
				}
			}
		}

		public string LanguageCodeFallback
        {
            get { return mLanguageCodeFallback; }
        }

		public string TwoLetterLanguageCode
		{
			get { return LanguageCode.Substring(0, 2);  }
		}

        public void UseFallback()
        {
            // Does nothing when there is no fallback; otherwise the original code is overwritten
            // and cannot be restored, e.g. en-gb becomes en for good.
            if (mLanguageCodeFallback != "")
            {
                mLanguageCode = mLanguageCodeFallback;
            }
        }

        public bool IsSwedish
        {
            get { return (mLanguageCode.Substring(0,2) == "sv"); }
        }

		public bool IsDutch
		{
			get { return (mLanguageCode.Substring(0, 2) == "nl"); }
		}

        public string PicturesPath
        {
            // e.g. nl-be uses pictures_nl.xml, the same file as nl.
            get { return Talsatec.PathUtils.ProgramFolder +@"\Resources\pictures_" + TwoLetterLanguageCode + ".xml"; }
        }

        public string RulesPath
        {
            get { return Talsatec.PathUtils.ProgramFolder +@"\Resources\Dictionaries\rules_" + TwoLetterLanguageCode + ".xml"; }
        }

        // ReSharper disable once InconsistentNaming
        public string TranslationsPath
        {
            get
            {
                // Combines this language's two letters with those of the native language, e.g.
                // English with Swedish as the native language gives Translations_en_sv.xml.
                return Talsatec.PathUtils.ProgramFolder +
                    @"\Resources\Dictionaries\Translations_" + TwoLetterLanguageCode + "_" +
                    NativeLanguage.TwoLetterLanguageCode + @".xml";
            }
        }

		public string LetterSoundsFolder
		{
			get
			{
				// Full codes are checked first, so en-us and nl-be get their own folders before
				// the two-letter rule applies; an empty string means no letter sounds, e.g. for nl
				// or fr.
				switch (LanguageCode)
				{
					case "en-us":
						return Talsatec.PathUtils.ProgramFolder + @"\Resources\LetterSounds\" + "en-us";
					case "nl-be":
						return Talsatec.PathUtils.ProgramFolder + @"\Resources\LetterSounds\" + "nl-be";
				}
				switch (TwoLetterLanguageCode)
				{
					case "de":
						return Talsatec.PathUtils.ProgramFolder + @"\Resources\LetterSounds\" + "de";
					case "no":
						return Talsatec.PathUtils.ProgramFolder + @"\Resources\LetterSounds\" + "no";
					case "sv":
						return Talsatec.PathUtils.ProgramFolder + @"\Resources\LetterSounds\" + "sv";
					case "en":
						return Talsatec.PathUtils.ProgramFolder + @"\Resources\LetterSounds\" + "en";
					default:
						return "";
				}
			}
		}

		public bool UseWordWeb
		{
			get
			{
				if (TwoLetterLanguageCode == "en")
				{
					return true;
				}

				// Any language qualifies when IsStava is true, not only English.
				if (FeaturesUtils.IsStava)
				{
					return true;
				}

				return false;
			}
		}

		public bool IsEnglish
		{
			get
			{
				return (TwoLetterLanguageCode == "en");
			}
		}

		public string DefaultVoice
		{
			get
			{
				// Two builds fix the voice regardless of language; otherwise the full code is
				// matched, so an unlisted code such as en or sv-se gets the default at the end.
				switch (FeaturesUtils.RalveVexBuild)
				{
					case RalveVexBuildEnum.SayItWithSymbolsBrazilian:
						return "Vocalizer Daniel - Talsatec";
					case RalveVexBuildEnum.ListenForSwitchingSwedish:
						return "Acapela Erik";
				}

				switch (LanguageCode)
				{
					case "en-us": return "Vocalizer Tom - Talsatec";
					case "sv":    return "Acapela Erik";
					case "nl":    return "Vocalizer Claire - Talsatec";
					case "en-gb": return "Vocalizer Expressive Kate - Talsatec";
					case "fi":    return "Vocalizer Mikko - Talsatec";
					case "da":    return "Acapela Mette";
					case "no":    return "Acapela Olav";
					case "es":    return "Vocalizer Monica - Talsatec";
					case "ca":    return "Vocalizer Nuria - Talsatec";
					case "eu":    return "ScanSoft Arantxa_Full_22kHz";
					case "fr":    return "Vocalizer Virginie - Talsatec";
					case "de":    return "Vocalizer Steffi - Talsatec";
					case "it":    return "Vocalizer Silvia - Talsatec";
					case "pl":    return "Vocalizer Agata - Talsatec";
					case "es-mx": return "Vocalizer Paulina - Talsatec";
					case "es-ar": return "Vocalizer Diego - Talsatec";
					case "fr-ca": return "Vocalizer Julie - Talsatec";
					case "nl-be": return "Vocalizer Ellen - Talsatec";
					case "cz":    return "Vocalizer Zuzana - Talsatec";
					case "pt":    return "Vocalizer Joana - Talsatec";
					default:      return "Vocalizer Expressive Kate - Talsatec";
				}
			}
		}

		public int ScanningLanguageIndex
		{
			get
			{
				// From ScanSoft.AgentsBridge.Backup21Apr2014\Scanning Engine\Scanner\Scanning\UATScanningEngine.cs
				// Near the end of the file

				switch (TwoLetterLanguageCode)
				{
					case "en": return 0;
					case "de": return 1;
					case "fr": return 2;
					case "nl": return 3;
					case "no": return 4;
					case "sv": return 5;
					case "fi": return 6;
					case "da": return 7;
					case "is": return 8;
					case "pt": return 9;
					case "es": return 10;
					case "ca": return 11;
					case "gl": return 12;
					case "it": return 13;
					case "mt": return 14;
					case "el": return 15;
					case "pl": return 16;
					case "cz": return 17;
					case "sk": return 18;
					case "hu": return 19;
					case "sl": return 20;
					case "hr": return 21;
					case "ro": return 22;
					case "sq": return 23;
					case "tr": return 24;
					case "et": return 25;
					case "lv": return 26;
					case "lt": return 27;
					case "eo": return 28;
					case "sr": return 29;
					case "mk": return 31;
					case "mo": return 32;
					case "bg": return 33;
					case "be": return 34;
					case "uk": return 35;
					case "ru": return 36;
					case "af": return 39;
					case "eu": return 41;
					case "gd": return 57;
					case "gn": return 59;
					case "in": return 63; // yuk, it's double meaning "input method"/"Indonesian". This must be fixed before we can do Indonesian.
					case "ms": return 75; // this is also choose region basic scanning, not Malaysian, so must be fixed before we can build for Malaysian.
					case "cy": return 113; // Welsh
					case "ja": return 119;
					case "zh": return 120;
					case "ko": return 122;
					default: return 0;
				}
			}
		}

		public string SAPI5VoiceName
		{
			// DefaultVoice applies only while the section has no Voice key; the section follows
			// the code, so UseFallback or another build switches to a different stored voice.
			get { return IniFiles.GetRalveVexSetting(LanguageSpecificIniSection, "Voice", DefaultVoice); }
			set { IniFiles.SaveRalveVexSetting(LanguageSpecificIniSection, "Voice", value); }
		}

		public int SAPI5VoiceSpeed
		{
			get
			{
				try
				{
					// Text that is not a whole number yields 0 through the catch.
					return Int32.Parse(IniFiles.GetRalveVexSetting(LanguageSpecificIniSection, "SpeechSpeed", "0"));
				}
				catch
				{
					return 0;
				}
			}
			set { IniFiles.SaveRalveVexSetting(LanguageSpecificIniSection, "SpeechSpeed", value.ToString()); }
		}

		public int SAPI5VoiceVolume
		{
			get
			{
				// Unlike the speed, there is no catch here, so text that is not a whole number
				// throws to the caller.
				return Int32.Parse(IniFiles.GetRalveVexSetting(LanguageSpecificIniSection, "SpeechVolume", "90"));
			}
			set { IniFiles.SaveRalveVexSetting(LanguageSpecificIniSection, "SpeechVolume", value.ToString()); }
		}

	}
}
