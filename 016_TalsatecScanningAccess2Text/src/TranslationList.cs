/*
 * Wraps a string dictionary whose indexer returns the key itself when no translation exists. The
 * setter and Add both overwrite an existing entry.
 */
using System.Collections.Generic;



namespace Talsatec.Scanning.Access2Text
{
    internal class TranslationList
    {
        Dictionary<string, string> mTranslations = new Dictionary<string, string>();

        public string this[string key]
        {
            get
            {
                if (mTranslations.ContainsKey(key))
                    return mTranslations[key];

                // Example: with no entry for "Cancel", the result is "Cancel".
                return key;
            }

            set
            {
                mTranslations[key] = value;
            }
        }

        public bool HasTranslationFor(string key)
        {
            return mTranslations.ContainsKey(key);
        }

        public void Add(string key, string value)
        {
            mTranslations[key] = value;
        }
    }
}
