/*
 * Turns a bool into its opposite for one-way WPF bindings, and refuses any non-bool target type.
 */
using System;

namespace TX_Text_Control_Words
{
    using System;
    using System.Windows.Data;

    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Boolean))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so a binding that writes back through this
            // converter throws.
            throw new NotSupportedException();
        }
    }
}
