/*
 * A generic converter maps a bool to one of two values of T and maps back. The Visibility subclass
 * has a parameterless constructor so XAML can create it, and it maps true to Visible and false to
 * Collapsed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }
        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a bool, including null, yields False.
            return value is bool && ((bool)value) ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The result is true only when the value is a T equal to True; False, null or any
            // other type give false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, True);
        }
    }

    public sealed class ConfigurableBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public ConfigurableBooleanToVisibilityConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
    }
}
