/*
 * Wraps enum values with a localized display string so they can be listed in UI collections.
 * GetItems reads the enum's public static fields, groups them by numeric value, sorts the groups
 * and builds one wrapper per group. Each wrapper's constructor looks up the translation key for
 * its name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public class EnumWrapper
    {
        public string DisplayString { get; set; }

        public EnumWrapper(string name, Type enumType)
        {
            var resourceName = EnumToFriendlyNameConverter.GetNameInResouurce(name, enumType);
            var translation = TranslationSource.Instance[resourceName];
            if (string.IsNullOrEmpty(translation))
            {
                // A missing or empty translation shows as "??" followed by the key, so
                // untranslated entries stand out in the UI.
                translation = $"??{resourceName}";
            }
            DisplayString = translation;
            // Enum.Parse throws when the name is not a member of enumType.
            RealEnum = Enum.Parse(enumType, name) as Enum;
        }

        public Enum RealEnum { get; set; }

        /// <summary>
        /// Sorting is on the unsigned value, so a member equal to -1 becomes ulong.MaxValue and is
        /// listed after every non-negative member.
        /// </summary>
        public static IEnumerable<EnumWrapper> GetItems(Type type)
        {
            // Lazily evaluated, so each enumeration builds new wrappers.
            // One entry a value, by value: a second name for a value (declared after it) is left out.
            return type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .GroupBy(field => unchecked((ulong)Convert.ToInt64(field.GetRawConstantValue())))
                .OrderBy(values => values.Key)
                .Select(values => new EnumWrapper(values.First().Name, type));
        }

        public static ObservableCollection<EnumWrapper> GetObservableCollection(Type type)
        {
            return new ObservableCollection<EnumWrapper>(GetItems(type));
        }
    }
}
