/*
 * Multi-binding front end for CultureToLanguageProfileNameConverter. The first bound value is the
 * profile culture, and the second becomes that converter's parameter, so a binding can switch to
 * the "ShortName" form. Each call builds a fresh single-value converter that shares this
 * instance's user settings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class CultureToLanguageProfileNameMultiConverter : IMultiValueConverter
    {
        private readonly IUserSettings _userSettings;

        public CultureToLanguageProfileNameMultiConverter(IUserSettings userSettings)
        {
            _userSettings = userSettings;
        }

        public CultureToLanguageProfileNameMultiConverter()
        {
            _userSettings = ((IApplicationRoutine)Application.Current).UserSettings;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Requires at least two values; the value at index 1 takes the place of the
            // MultiBinding's own ConverterParameter, which is ignored.
            var profilecCulture = values[0];
            var param = values[1];

            var converter = new CultureToLanguageProfileNameConverter(_userSettings);

            return converter.Convert(profilecCulture, null, param, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
