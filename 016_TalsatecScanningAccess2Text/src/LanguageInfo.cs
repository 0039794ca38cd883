/*
 * Reads the language list from Data\Languages.xml beside the executing assembly into code and
 * fallback pairs. The constructors are private, so GetLanguages is the only way to get instances.
 * A missing file gives an empty array, and so does any failure while reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using System.Xml.Linq;
using System.Reflection;

namespace Talsatec.Scanning.Access2Text
{
    class LanguageInfo
    {
        string mCode, mFallback;

        public string LanguageCode { get { return mCode; } }
        public string FallbackLanguage { get { return mFallback; } }

        private LanguageInfo(string code)
        {
            mCode = code;
            mFallback = null;
        }
        private LanguageInfo(string code, string fallback)
        {
            mCode = code;
            mFallback = fallback;
        }

        public static LanguageInfo[] GetLanguages()
        {
            try
            {
                List<LanguageInfo> lLangs = new List<LanguageInfo>();

                string lTranslationFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Data\\Languages.xml";
                if (File.Exists(lTranslationFile))
                {
                    XDocument xdoc = XDocument.Load(lTranslationFile);
                    // Each language element needs a code attribute; the fallback attribute is
                    // optional. A missing code throws, and the catch then discards every entry
                    // read so far.
                    foreach (XElement item in xdoc.Element("languageList").Elements("language"))
                    {
                        string code = item.Attribute("code").Value;

                        XAttribute fallbackAttribute = item.Attribute("fallback");
                        string fallback;
                        if (fallbackAttribute != null)
                            fallback = fallbackAttribute.Value;
                        else
                            fallback = null;

                        lLangs.Add(new LanguageInfo(code, fallback));
                    }
                }

                // The array keeps the file's order. I18N searches it front to back, so the first
                // entry with a given code wins.
                return lLangs.ToArray();
            }
            catch { return new LanguageInfo[] { }; }
        }
    }
}
