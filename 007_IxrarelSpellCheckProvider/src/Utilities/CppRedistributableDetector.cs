/*
 * Checks for the 32-bit C++ runtime by reading the value "Installed" through an IRegistry under
 * two registry paths, one under Wow6432Node and one without it.
 */
using System.Configuration;
using Ixrarel.SpellCheckProvider.Interfaces;

namespace Ixrarel.SpellCheckProvider.Utilities
{
    public class CppRedistributableDetector
    {
        private readonly IRegistry registry;
        public CppRedistributableDetector(IRegistry registry)
        {
            this.registry = registry;
        }   

        public void CheckIsInstalled()
        {
            var wow6432NodeInstalledPropertyValue = registry.GetValue(
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\14.0\\VC\\Runtimes\\x86", "Installed");
            var regularInstalledPropertyValue = registry.GetValue(
                "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\VisualStudio\\14.0\\VC\\Runtimes\\x86", "Installed");

            // Either value being present, whatever its content, counts as installed; only when
            // both reads return null is a configuration error thrown.
            if (wow6432NodeInstalledPropertyValue == null && regularInstalledPropertyValue == null)
            {
                throw new ConfigurationErrorsException("The Visual C++ Redistributable for Visual Studio 2015 is required to run this program, but was not found on the system.");
            }
        }
    }
}
