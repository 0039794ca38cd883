/*
 * Holds translations as a lazily created singleton that maps a language code to a TranslationList.
 * Construction starts a background thread that loads LanguageInfo data and
 * Data\Access2Text.Language.xml. HasLoaded turns true only if that thread finishes without an
 * exception. Until then, lookups may find nothing and return empty lists. Those lists give back
 * each key unchanged, so the UI shows keys rather than failing.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using System.IO;

using System.Xml.Linq;

namespace Talsatec.Scanning.Access2Text
{
    class I18N
    {
        Dictionary<string, TranslationList> mLanguages = new Dictionary<string, TranslationList>();
        LanguageInfo[] mLanguageInfo;
        bool mHasLoaded = false;

        public bool HasLoaded { get { return mHasLoaded; } }

        static I18N mInstance;

        public static I18N Translations
        {
            get
            {
                if (mInstance == null)
                    mInstance = new I18N();
                return mInstance;
            }
        }

        private I18N()
        {
            // Any exception here stops loading and leaves HasLoaded false. The languages read so
            // far stay in the dictionary.
            Thread thread = new Thread(delegate()
            {
                try
                {
                    mLanguageInfo = LanguageInfo.GetLanguages();

                    string lTranslationFile = AppDomain.CurrentDomain.BaseDirectory + "\\Data\\Access2Text.Language.xml";
                    if (File.Exists(lTranslationFile))
                    {
                        XDocument xldoc = XDocument.Load(lTranslationFile);
                        // The expected shape is language/contents/item[key]/content[language].
                        // Example: an item with key="Scan" and a content with language="fr" fills
                        // mLanguages["fr"]["Scan"].
                        foreach (XElement item in xldoc.Element("language").Element("contents").Elements("item"))
                        {
                            var key = item.Attribute("key").Value;
                            foreach (var content in item.Elements("content"))
                            {
                                string trans = content.Attribute("language").Value;
                                if (!mLanguages.ContainsKey(trans))
                                    mLanguages[trans] = new TranslationList();
                                // A repeated key for the same language keeps the last value read.
                                mLanguages[trans][key] = content.Value;
                            }
                        }
                    }

                    mHasLoaded = true;
                }
                catch { }
            });
            thread.Start();
        }

        /// <summary>
        /// Its body is empty. Calling it through Translations only forces construction, which
        /// starts loading early.
        /// </summary>
        public void Init() { }

        public TranslationList this[string language]
        {
            get
            {
                // An exact match wins. Otherwise the LanguageInfo entry for the code may point to
                // a fallback language, which is looked up the same way.
                if (mLanguages.ContainsKey(language))
                    return mLanguages[language];

                // try falling back to continental langauge
                foreach (var item in mLanguageInfo ?? new LanguageInfo[0])
                    if (item.LanguageCode == language && item.FallbackLanguage != null)
                        return this[item.FallbackLanguage];

                // The empty list returns any requested key as its own translation.
                return new TranslationList();
            }
        }

        /// <summary>
        /// Returns the LanguageInfo whose code equals language. It returns null when there is no
        /// match, or when language info has not loaded yet, because the resulting exception is
        /// caught.
        /// </summary>
        public LanguageInfo GetInfoForLanguage(string language)
        {
            try
            {
                foreach (LanguageInfo state in mLanguageInfo)
                    if(state.LanguageCode == language)
                        return state;
                    
                // not found, so find fallback state for language code
                foreach (LanguageInfo state in mLanguageInfo)
                    if (state.LanguageCode == language && state.FallbackLanguage != null)
                        return GetInfoForLanguage(state.FallbackLanguage);
            }
            catch { }

            return null;
        }
    }
}
