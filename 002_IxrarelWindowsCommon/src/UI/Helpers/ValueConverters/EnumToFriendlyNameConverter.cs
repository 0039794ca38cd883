/*
 * Shows an enum value as localized text by using the DescriptionAttribute text of its member as a
 * key into TranslationSource. The enum type comes from a type name given in the converter
 * parameter, otherwise from the value itself, otherwise from the binding target type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    [ValueConversion(typeof(object), typeof(string))]
    public class EnumToFriendlyNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
          
            // Type.GetType needs an assembly-qualified name for types outside the calling assembly
            // and mscorlib; an unresolved name gives null and so an empty key.
            var resultResouceKey = GetNameInResouurce(value.ToString(), parameter != null ? Type.GetType(parameter.ToString()): (value is Enum ? value.GetType() : targetType));

            return Localization.TranslationSource.Instance[resultResouceKey];
        }

        public static string GetNameInResouurce(string enumItemName, Type enumType)
        {
            if (enumType == null) return string.Empty;

            return GetDescription(enumItemName, enumType);
        }
        public static string GetDescription(string enumItemName, Type enumType)
        {
            // The member is found by the value's string form, so that string must exactly name a
            // public field of enumType.
            var valueAttribute = enumType.GetField(enumItemName).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            var value = valueAttribute?.FirstOrDefault();

            if (value == null) return string.Empty;

            return value.Description;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new AccessViolationException();
        }
    }
}
