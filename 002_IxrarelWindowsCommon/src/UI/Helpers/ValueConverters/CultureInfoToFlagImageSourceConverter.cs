/*
 * Maps a CultureInfo to an image path built from its two-letter ISO language name; for example,
 * nb-NO gives "/ResourcesNew/flag_nb.png".
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    [ValueConversion(typeof(CultureInfo), typeof(string))]
    public class CultureInfoToFlagImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives a null name, which interpolates as empty and produces
            // "/ResourcesNew/flag_.png".
            var cultureInfo = ((CultureInfo) value)?.TwoLetterISOLanguageName;

            return $"/ResourcesNew/flag_{cultureInfo}.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
