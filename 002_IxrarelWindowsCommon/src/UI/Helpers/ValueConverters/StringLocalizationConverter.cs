/*
 * Localizes a bound string. Hotkey text is rewritten token by token with translated key names; any
 * other non-empty string is looked up in TranslationSource and falls back to itself. Values that
 * are not strings or are empty pass through unchanged, and ConvertBack also returns its input
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ixrarel.Windows.Common.Localization;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class StringLocalizationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value as string;
            if (!string.IsNullOrEmpty(name))
            {
                var hotkeyValue = GetLocalizedKeyForHotkey(name, culture);
                if (!string.IsNullOrEmpty(hotkeyValue))
                {
                    return hotkeyValue;
                }

                return TranslationSource.Instance[name] ?? name;
            }

            return value;
        }

        private string GetLocalizedKeyForHotkey(string key, CultureInfo culture)
        {
            var resultkey = key;

            // Tokens are found ignoring case, but Replace matches case, so only upper-case
            // occurrences change. Each replacement runs on the previous result in list order. For
            // example, if HK_Name_CONTROL translates to "Ctrl", "CONTROL+S" becomes "Ctrl+S".
            foreach (var hkname in HotkeyNames)
            {
                if (resultkey.IndexOf(hkname, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    var value = TranslationSource.Instance["HK_Name_" + hkname];
                    if (!string.IsNullOrEmpty(value))
                        resultkey = resultkey.Replace(hkname, value);
                }
            }

            // An empty result means no token was replaced and tells Convert to use the plain
            // lookup.
            return resultkey.Equals(key) ? string.Empty : resultkey;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
        private List<string> HotkeyNames = new List<string>
        {
            "SHIFT",
            "ALT",
            "UP",
            "CONTROL",
            "RETURN",
            "DOWN",
            "LEFT",
            "RIGHT",
            "HOME",
            "END",
            "SPACE",
            "PAGEOPP",
            "NEXT",
            "INSERT",
            "DELETE"
        };
    }
}
