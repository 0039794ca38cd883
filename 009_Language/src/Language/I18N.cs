/*
 * Loads a translations XML file into a map from key to an entry holding text for each language
 * code, and returns text for a key in one chosen language. The constructor takes the language from
 * its argument; if that is null it reads the [I18N] Language value from config.ini in the settings
 * path, and it uses "en" when either gives an empty string. An optional Languages.xml beside the
 * executable maps language ids to fallback ids. The indexer tries the chosen language, then its
 * fallback, then the fallback's fallback, and otherwise returns the key itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Talsatec;

namespace Language
{
    public class I18N
    {
        public I18N(string language, string translationsFile)
        {
            if (language == null)
            {
                var iniDir = MainWindow.SettingsPath;
                mLanguageName = IniFiles.GetIniValue("I18N", "Language", iniDir + @"\config.ini", "");
            }
            else
            {
                mLanguageName = language;
            }

            // GetIniValue returns the "" default when the file or value is missing, so both a
            // missing and a blank setting end up as "en".
            if (mLanguageName == "")
            {
                mLanguageName = "en";
            }

            var doc = XDocument.Load(translationsFile);
            // Each item needs a key element, and keys must be unique: a repeated key makes Add
            // throw, and the whole constructor fails.
            var items = doc.Element("language").Element("contents").Elements("item");

            foreach (var item in items)
            {
                var key = item.Element("key").Value;
                var explanation = nullSafe(item.Element("explanation"));

                var entry = new I18NEntry(key, explanation);

                foreach (var e in item.Elements("content"))
                {
                    // If one item lists the same language twice, AddContent keeps the later text.
                    entry.AddContent(e.Attribute("language").Value, e.Value);
                }

                mItems.Add(key, entry);
            }

            // The fallback file is optional; without it the fallback map stays empty, and any text
            // missing in the chosen language comes back as the key.
            var fallbacksFile = AppDomain.CurrentDomain.BaseDirectory + @"\Languages.xml";
            if (File.Exists(fallbacksFile))
            {
                var languages = XDocument.Load(fallbacksFile).Root.Element("languages").Elements("language");
                // Only language elements with a fallback attribute are kept, so <language id="nb"
                // fallback="da"/> becomes nb→da. A repeated id makes ToDictionary throw.
                var fallbackLanguages = languages
                    .Where(l => l.Attribute("fallback") != null)
                    .Select(l => new KeyValuePair<string, string>(l.Attribute("id").Value, l.Attribute("fallback").Value))
                    .ToDictionary(kv => kv.Key, kv => kv.Value);

                mFallbackLanguages = new Dictionary<string, string>(fallbackLanguages);
            }
        }

        /// <summary>
        /// Turns a missing optional element into "" rather than null.
        /// </summary>
        private string nullSafe(XElement element)
        {
            if (element == null)
            {
                return "";
            }

            return element.Value;
        }

        /// <summary>
        /// Holds the text for one key in each language. Its indexer returns null for a language it
        /// lacks, which is the signal lookupItem uses to try a fallback.
        /// </summary>
        private class I18NEntry
        {
            public I18NEntry(string key, string explanation)
            {
                mKey = key;
                mExplanation = explanation;
                mContentList = new Dictionary<string, string>();
            }

            public string Key
            {
                get { return mKey; }
            }

            public string Explanation
            {
                get { return mExplanation; }
            }

            public string this[string item]
            {
                get { return lookupContent(item); }
            }

            public void AddContent(string lang, string content)
            {
                if (mContentList.ContainsKey(lang))
                {
                    mContentList.Remove(lang);
                }

                mContentList.Add(lang, content);
            }

            private string lookupContent(string item)
            {
                if (mContentList.ContainsKey(item))
                {
                    return mContentList[item];
                }
                return null;
            }

            string mKey;
            string mExplanation;
            Dictionary<string, string> mContentList;
        }

        private Dictionary<string, I18NEntry> mItems = new Dictionary<string, I18NEntry>();
        string mLanguageName;
        private Dictionary<string, string> mFallbackLanguages = new Dictionary<string, string>();

        public string LanguageName
        {
            get { return mLanguageName; }
        }
        public string this[string key]
        {
            get { return lookupItem(key); }
        }

        /// <summary>
        /// With the language "nb", fallbacks nb→da and da→en, and an item holding only "en" text,
        /// "nb" gives null, "da" gives null and "en" gives the text. No deeper fallbacks are
        /// followed. An unknown key, or text found in none of these languages, returns the key
        /// unchanged.
        /// </summary>
        private string lookupItem(string key)
        {
            string str;

            if (mItems.ContainsKey(key))
            {
                str = mItems[key][mLanguageName];

                if (str == null)
                {
                    // If no fallback is listed for the chosen language, the key is returned
                    // straight away.
                    if (mFallbackLanguages.ContainsKey(mLanguageName))
                    {
                        str = mItems[key][mFallbackLanguages[mLanguageName]];
                        if (str == null)
                        {
                            //Check the fallback of the fallback, in case the file got messed around with
                            if (mFallbackLanguages.ContainsKey(mFallbackLanguages[mLanguageName]))
                            {
                                str = mItems[key][mFallbackLanguages[mFallbackLanguages[mLanguageName]]];
                            }
                        }

                        //If the string's still not available, default to the key
                        if (str == null)
                        {
                            str = key;
                        }
                    }
                    else
                    {
                        str = key;
                    }
                }
            }
            else
            {
                str = key;
            }

            return str;
        }
    }
}
