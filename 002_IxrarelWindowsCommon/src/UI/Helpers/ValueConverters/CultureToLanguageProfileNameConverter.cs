/*
 * Turns a CultureInfo into a language profile name, worded in the user's interface language. The
 * name comes from a fixed table, keyed first by the active UI language and then by the profile's
 * two-letter code. When no entry matches, it falls back to the parent culture's upper-cased
 * display name. A "ShortName" parameter instead gives a one-letter tag for the two Norwegian
 * written forms and skips the table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    [ValueConversion(typeof(CultureInfo), typeof(string))]
    public class CultureToLanguageProfileNameConverter : IValueConverter
    {
        private readonly IUserSettings _userSettings;

        /// <summary>
        /// The outer key is the active UI language, and only en and nb are present; the inner key
        /// is the profile language. For example, active nb with profile de-DE gives "Tysk".
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> _langugeProfileNames =
            new Dictionary<string, Dictionary<string, string>>
            {
                {
                    "en", new Dictionary<string, string>
                    {
                        {"en", "English"},
                        {"nb", "Bokmål"},
                        {"nn", "Nynorsk"},
                        {"de", "German"},
                        {"es", "Spanish"},
                        {"fr", "French"}
                    }
                },
                {
                    "nb", new Dictionary<string, string>
                    {
                        {"en", "Engelsk"},
                        {"nb", "Bokmål"},
                        {"nn", "Nynorsk"},
                        {"de", "Tysk"},
                        {"es", "Spansk"},
                        {"fr", "Fransk"}
                    }
                }

            };

        public CultureToLanguageProfileNameConverter(IUserSettings userSettings)
        {
            _userSettings = userSettings;
        }

        public CultureToLanguageProfileNameConverter()
        {
            // Needs the running Application object to implement IApplicationRoutine; the settings
            // it exposes then take precedence over the binding culture.
            _userSettings = ((IApplicationRoutine)Application.Current).UserSettings;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var profileCulture = (CultureInfo)value;
            var profileTwoLetterName = profileCulture.TwoLetterISOLanguageName.ToLower();

            if (parameter != null)
            {
                if (parameter.ToString() == "ShortName")
                {

                    // Drops the first letter: nb gives "B" and nn gives "N"; any other language
                    // gives an empty string.
                    if (profileTwoLetterName == "nn" | profileTwoLetterName == "nb")
                    {
                        return profileTwoLetterName.Substring(1).ToUpper();
                    }

                    return string.Empty;

                }
            }

            // This is the fallback name and is read from Parent, so a specific culture such as
            // nb-NO yields the name of the neutral nb culture.
            var defaultProfileName = ((CultureInfo)value).Parent.DisplayName.ToUpper();

            var activeCulture = culture == null ? 
                string.Empty : 
                culture.TwoLetterISOLanguageName;

            if (_userSettings != null)
            {

                // When settings exist, their Culture string replaces the binding's culture; it
                // must be a valid culture name or the CultureInfo constructor throws.
                activeCulture =
                        new CultureInfo(_userSettings.Culture).TwoLetterISOLanguageName.ToLower();
            }


            if (!_langugeProfileNames.ContainsKey(activeCulture))
            {
                return defaultProfileName;
            }


            if (!_langugeProfileNames[activeCulture].ContainsKey(profileTwoLetterName))
            {
                return defaultProfileName;
            }

            return _langugeProfileNames[activeCulture][profileTwoLetterName];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
