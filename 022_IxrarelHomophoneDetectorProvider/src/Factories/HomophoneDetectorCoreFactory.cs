/*
 * Builds the native-backed detector by loading an adapter type through reflection. The adapter
 * assembly and type are chosen by process bitness. The assembly name reuses this assembly's
 * version and public key token, so the adapter must be built with the same ones. The configuration
 * is passed to the adapter's constructor.
 */
using System;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.HomophoneDetectorProvider.Configuration.Files;
using System.Reflection;
using System.Linq;

namespace Ixrarel.HomophoneDetectorProvider.Factories
{
    internal static class HomophoneDetectorCoreFactory
    {
        public static IHomophoneDetector CreateHomophoneDetector(HomophoneDetectorConfiguration configuration)
        {
            return HomophoneDetectorCoreWinLoader.CreateHomophoneDetectorCoreWin(configuration);
        }
    }

    internal class HomophoneDetectorCoreWinLoader
    {
        public static IHomophoneDetector CreateHomophoneDetectorCoreWin(HomophoneDetectorConfiguration configuration)
        {
            var type = Type.GetType(HomophoneDetectorCoreWinTypeName + ", " + AssemblyName);
            // Type.GetType returns null here when the type cannot be resolved, since no
            // throwOnError argument is given.
            if (type == null)
            {
                throw new TypeLoadException("An unknown exception occured when trying to load the type " + HomophoneDetectorCoreWinTypeName + " from the assembly " + AssemblyName +
                    ".");
            }
            // CreateInstance needs a public constructor on the adapter that takes one
            // HomophoneDetectorConfiguration argument.
            return (IHomophoneDetector)Activator.CreateInstance(type, configuration);
        }

        private static string HomophoneDetectorCoreWinTypeName => Environment.Is64BitProcess ? "HomophoneDetectorAdapter.HomophoneDetectorCoreWin64" : "HomophoneDetectorAdapter.HomophoneDetectorCoreWin32";
        private static string AssemblyName => AssemblyFileName + ", Version=" + ThisAssemblysVersion + ", Culture=neutral, PublicKeyToken=" + ThisAssemblysPublicKeyToken;
        private static string AssemblyFileName => Environment.Is64BitProcess ? "Ixrarel.HomophoneDetectorAdapter_64" : "Ixrarel.HomophoneDetectorAdapter_32";
        private static string ThisAssemblysVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private static string ThisAssemblysPublicKeyToken
        {
            get
            {
                // Each token byte becomes two lower-case hex digits, so bytes 0x0A and 0xFF give
                // "0aff". An assembly without a strong name gives an empty string, which is
                // written as "null" in the assembly name.
                var token = string.Concat(Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken().Select(i => i.ToString("x2")));
                return string.IsNullOrEmpty(token) ? "null" : token;
            }
        }
    }
}
