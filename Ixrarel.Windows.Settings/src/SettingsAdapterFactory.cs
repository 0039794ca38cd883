using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Ixrarel.Windows.Settings
{
    /// <summary>
    /// Makes live settings objects: a class is built at run time for each settings interface,
    /// deriving from SettingsAdapter, whose properties read and write the store.
    /// </summary>
    public static class SettingsAdapterFactory
    {
        private static readonly Dictionary<Type, Type> adapterTypes = new Dictionary<Type, Type>();
        private static ModuleBuilder module;

        /// <summary>
        /// A T whose property reads come from the store or else from the defaults, and whose
        /// writes go to the store. The prefix (null for none) is put before every key.
        /// </summary>
        public static T New<T>(ISettingsStore store, T defaults, string prefix = null) where T : class, ISettings
        {
            return (T)New(typeof(T), store, defaults, prefix);
        }

        internal static object New(Type settingsType, ISettingsStore store, object defaults, string prefix)
        {
            return Activator.CreateInstance(GetAdapterType(settingsType), store, defaults, prefix, settingsType);
        }

        /// <summary>
        /// The properties of the interface and of the interfaces it extends, except those of
        /// ISettings and INotifyPropertyChanged, which SettingsAdapter implements.
        /// </summary>
        internal static IEnumerable<PropertyInfo> GetSettingsProperties(Type settingsType)
        {
            return new[] { settingsType }.Concat(settingsType.GetInterfaces())
                .Where(i => i != typeof(ISettings) && i != typeof(INotifyPropertyChanged))
                .SelectMany(i => i.GetProperties());
        }

        private static Type GetAdapterType(Type settingsType)
        {
            lock (adapterTypes)
            {
                Type adapterType;
                if (!adapterTypes.TryGetValue(settingsType, out adapterType))
                {
                    adapterType = BuildAdapterType(settingsType);
                    adapterTypes.Add(settingsType, adapterType);
                }
                return adapterType;
            }
        }

        private static Type BuildAdapterType(Type settingsType)
        {
            if (module == null)
            {
                var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Ixrarel.Windows.Settings.Adapters"), AssemblyBuilderAccess.Run);
                module = assembly.DefineDynamicModule("Ixrarel.Windows.Settings.Adapters");
            }
            var baseType = typeof(SettingsAdapter);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var getValue = baseType.GetMethod("GetValue", flags);
            var setValue = baseType.GetMethod("SetValue", flags);

            var type = module.DefineType(settingsType.FullName + "Adapter", TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Sealed, baseType);
            type.AddInterfaceImplementation(settingsType);
            foreach (var extended in settingsType.GetInterfaces())
                type.AddInterfaceImplementation(extended);

            var parameters = new[] { typeof(ISettingsStore), typeof(object), typeof(string), typeof(Type) };
            var constructor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameters);
            var il = constructor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldarg_2);
            il.Emit(OpCodes.Ldarg_3);
            il.Emit(OpCodes.Ldarg_S, (byte)4);
            il.Emit(OpCodes.Call, baseType.GetConstructor(flags, null, parameters, null));
            il.Emit(OpCodes.Ret);

            var built = new Dictionary<string, PropertyBuilder>();
            var accessors = MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot | MethodAttributes.SpecialName;
            foreach (var property in GetSettingsProperties(settingsType))
            {
                var propertyType = property.PropertyType;
                var name = built.ContainsKey(property.Name) ? property.DeclaringType.FullName + "." + property.Name : property.Name;
                var propertyBuilder = type.DefineProperty(name, PropertyAttributes.None, propertyType, null);
                built[name] = propertyBuilder;

                var getter = type.DefineMethod("get_" + name, accessors, propertyType, Type.EmptyTypes);
                il = getter.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldstr, property.Name);
                il.Emit(OpCodes.Call, getValue);
                il.Emit(OpCodes.Unbox_Any, propertyType);
                il.Emit(OpCodes.Ret);
                propertyBuilder.SetGetMethod(getter);
                if (property.GetMethod != null)
                    type.DefineMethodOverride(getter, property.GetMethod);

                if (property.SetMethod == null)
                    continue;
                var setter = type.DefineMethod("set_" + name, accessors, typeof(void), new[] { propertyType });
                il = setter.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldstr, property.Name);
                il.Emit(OpCodes.Ldarg_1);
                if (propertyType.IsValueType)
                    il.Emit(OpCodes.Box, propertyType);
                il.Emit(OpCodes.Call, setValue);
                il.Emit(OpCodes.Ret);
                propertyBuilder.SetSetMethod(setter);
                type.DefineMethodOverride(setter, property.SetMethod);
            }
            return type.CreateType();
        }
    }
}
