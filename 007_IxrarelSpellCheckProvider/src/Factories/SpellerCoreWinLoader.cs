/*
 * Creates the speller core for the current process bitness by reflection from a companion adapter
 * assembly. The assembly-qualified name is built from the properties below. It must match that
 * assembly's version and public key token, both of which are read from the executing assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixrarel.SpellCheckProvider.Configuration.Files;
using Ixrarel.SpellCheckProvider.Core;

namespace Ixrarel.SpellCheckProvider.Factories
{
    internal class SpellerCoreWinLoader
    {
        public static ISpellerCore CreateSpellerCoreWin(SpellCheckerConfiguration spellCheckerConfiguration, bool cacheSpellerResources)
        {
            var spellerCoreWinType = Type.GetType(SpellerCoreWinTypeName + ", " + AssemblyName);
            if (spellerCoreWinType == null)
            {
                throw new TypeLoadException("An unknown exception occured when trying to load the type " + SpellerCoreWinTypeName + " from the assembly " + AssemblyName + ".");
            }

            // Activator picks the constructor taking (SpellCheckerConfiguration, bool), and the
            // cast requires the loaded type to implement ISpellerCore.
            return (ISpellerCore)Activator.CreateInstance(spellerCoreWinType, spellCheckerConfiguration, cacheSpellerResources);
        }

        private static string SpellerCoreWinTypeName => Environment.Is64BitProcess ? "SpellerAdapter.SpellerCoreWin64" : "SpellerAdapter.SpellerCoreWin32";

        private static string AssemblyName => AssemblyFileName + ", Version=" + ThisAssemblysVersion + ", Culture=neutral, PublicKeyToken=" + ThisAssemblysPublicKeyToken;

        private static string AssemblyFileName => Environment.Is64BitProcess ? "Ixrarel.SpellerAdapter_64" : "Ixrarel.SpellerAdapter_32";

        private static string ThisAssemblysVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private static string ThisAssemblysPublicKeyToken 
        {
            get
            {
                // Each token byte becomes two lowercase hex digits, so bytes 0x0a and 0xff give
                // "0aff". An empty token maps to "null", which is how assembly names write it for
                // unsigned assemblies.
                var publicKeyTokenString = string.Concat(Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken().Select(i => i.ToString("x2")));
                return string.IsNullOrEmpty(publicKeyTokenString)? "null" : publicKeyTokenString; 
            } 
        }    
    }
}
