using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Base of the classes SettingsAdapterFactory makes for a settings interface. A property
    /// reads the value stored under "prefix + name", else its default; a write stores the value
    /// and raises PropertyChanged. A property whose type is itself a settings interface is a
    /// nested adapter on the same store, with the prefix "name.".
    /// </summary>
    public abstract class SettingsAdapter : ISettings, INotifyPropertyChanged
    {
        /// <summary>
        /// The text some DefaultValue attributes hold for "an empty list".
        /// </summary>
        private const string EmptyEnumerable = "Enumerable.Empty";

        private readonly ISettingsStore store;
        private readonly object defaults;
        private readonly string prefix;
        private readonly Dictionary<string, PropertyInfo> properties;
        private readonly Dictionary<string, object> nested = new Dictionary<string, object>();

        protected SettingsAdapter(ISettingsStore store, object defaults, string prefix, Type settingsType)
        {
            this.store = store;
            this.defaults = defaults;
            this.prefix = prefix ?? string.Empty;
            properties = new Dictionary<string, PropertyInfo>();
            foreach (var property in SettingsAdapterFactory.GetSettingsProperties(settingsType))
                if (!properties.ContainsKey(property.Name))
                    properties.Add(property.Name, property);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ISettingsStore SettingsStore => store;

        protected object GetValue(string name)
        {
            var property = properties[name];
            var type = property.PropertyType;
            lock (nested)
            {
                object value;
                if (nested.TryGetValue(name, out value))
                    return value;
                if (type.IsInterface && typeof(ISettings).IsAssignableFrom(type))
                {
                    value = SettingsAdapterFactory.New(type, store, GetDefaultsValue(name), prefix + name + ".");
                    nested[name] = value;
                    return value;
                }
                if (store.TryGetValue(prefix + name, type, out value))
                    return value;
                value = GetDefault(property);
                // A default list or object is kept, so that what is added to it is not lost.
                if (value != null && !type.IsValueType && !(value is string))
                    store.SetValue(prefix + name, value);
                return value;
            }
        }

        protected void SetValue(string name, object value)
        {
            object old;
            if (store.TryGetValue(prefix + name, properties[name].PropertyType, out old) && Equals(old, value))
                return;
            store.SetValue(prefix + name, value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private object GetDefaultsValue(string name)
        {
            var property = defaults?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.CanRead ? property.GetValue(defaults) : null;
        }

        /// <summary>
        /// The DefaultValue of the defaults object's property, else of the interface property,
        /// else the defaults object's value, else the type's default.
        /// </summary>
        private object GetDefault(PropertyInfo property)
        {
            var type = property.PropertyType;
            var defaultsProperty = defaults?.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
            var attribute = (DefaultValueAttribute)defaultsProperty?.GetCustomAttribute(typeof(DefaultValueAttribute))
                ?? (DefaultValueAttribute)property.GetCustomAttribute(typeof(DefaultValueAttribute));
            object value;
            if (attribute != null)
                value = ConvertDefault(attribute.Value, type);
            else if (defaultsProperty != null && defaultsProperty.CanRead)
                value = defaultsProperty.GetValue(defaults);
            else
                value = null;
            if (value == null && type.IsValueType)
                value = Activator.CreateInstance(type);
            return value;
        }

        private static object ConvertDefault(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var text = value as string;
            if (text == EmptyEnumerable && typeof(IEnumerable).IsAssignableFrom(type))
                return Activator.CreateInstance(type);
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (text != null)
            {
                var converter = TypeDescriptor.GetConverter(underlying);
                var textConstructor = underlying.GetConstructor(new[] { typeof(string) });
                // A type without a converter may be made from its text (e.g. a typeface description).
                if (!converter.CanConvertFrom(typeof(string)) && textConstructor != null)
                    return textConstructor.Invoke(new object[] { text });
                return converter.ConvertFromInvariantString(text);
            }
            if (underlying.IsEnum)
                return Enum.ToObject(underlying, value);
            return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
