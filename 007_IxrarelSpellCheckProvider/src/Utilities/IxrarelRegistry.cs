/*
 * Reads a registry value by full key path, passing null as the default, so a missing key or a
 * missing value both give null.
 */
using Ixrarel.SpellCheckProvider.Interfaces;
using Microsoft.Win32;

namespace Ixrarel.SpellCheckProvider.Utilities
{
    class IxrarelRegistry : IRegistry
    {
        public object GetValue(string keyName, string valueName)
        {
            return Microsoft.Win32.Registry.GetValue(keyName, valueName, null);
        }
    }
}
