/*
 * Turns a ContentPresenter's rendered height into a negative right margin. For example,
 * ActualHeight 20 gives Thickness(0, 0, -20, 0).
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class ContentToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct cast throws InvalidCastException if the bound value is not a
            // ContentPresenter.
            var presenter = (ContentPresenter)value;
            return new Thickness(0, 0, -presenter.ActualHeight, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
