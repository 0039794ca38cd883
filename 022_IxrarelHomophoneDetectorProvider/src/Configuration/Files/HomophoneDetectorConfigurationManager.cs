/*
 * Loads the homophone detector section from the application's configuration through
 * ConfigurationManager and returns it typed. When the section is absent, GetSection yields null,
 * and a ConfigurationErrorsException naming the section is thrown instead of returning null.
 */
using System.Configuration;

namespace Ixrarel.HomophoneDetectorProvider.Configuration.Files
{
    public class HomophoneDetectorConfigurationManager
    {
        /// <summary>
        /// Must match the section name registered in the configuration file, since GetSection looks
        /// the section up by this name.
        /// </summary>
        private const string SectionName = "HomophoneDetectorConfigurations";

        public static HomophoneDetectorConfigurationsSection GetConfigurations()
        {
            var configurationsSections = ConfigurationManager.GetSection(SectionName);
            CheckConfigurationSections(configurationsSections);
            return (HomophoneDetectorConfigurationsSection) configurationsSections;
        }

        private static void CheckConfigurationSections(object configurationsSections)
        {
            if (configurationsSections == null)
            {
                throw new ConfigurationErrorsException($"Could not load the \"{SectionName}\" section from the system's configuration.");
            }
        }
    }
}
