/*
 * View models for list items. EmptyViewModel carries only a display name. ValueViewModel pairs a
 * display name with a non-null value and bases equality and hashing on that value alone, so a
 * wrapper built elsewhere still matches the list entry holding an equal value.
 */
using System;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    internal sealed class EmptyViewModel : ViewModelBase
    {
        public EmptyViewModel(string displayName)
        {
            DisplayName = displayName;
        }
    }

    /// <summary>
    /// Helper class to show object value as Description. e.g. ComboBox
    /// </summary>
    internal class ValueViewModel<T> : ViewModelBase
    {
        public ValueViewModel(string displayName, T value)
        {
            // Rejecting null lets Equals and GetHashCode call methods on Value without checks.
            if (value == null) throw new ArgumentNullException(nameof(value));
            Value = value;
            DisplayName = displayName;
        }

        public T Value { get; private set; }

        public override bool Equals(object obj)
        {
            var model = obj as ValueViewModel<T>;
            // Only a ValueViewModel of the same T can match, and display names are ignored.
            if (model != null) return model.Value.Equals(Value);
            return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
