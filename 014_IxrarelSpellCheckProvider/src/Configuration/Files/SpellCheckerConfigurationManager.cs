using System.Configuration;

namespace Ixrarel.SpellCheckProvider.Configuration.Files
{
    /// <summary>
    /// Reads the speller entries from the application's configuration file.
    /// </summary>
    public class SpellCheckerConfigurationManager
    {
        private const string SectionName = "SpellCheckerConfigurations";

        public static SpellCheckerConfigurationsSection GetConfigurations()
        {
            var configurationsSection = ConfigurationManager.GetSection(SectionName);
            if (configurationsSection == null)
            {
                throw new ConfigurationErrorsException($"Could not load the \"{SectionName}\" section from the system's configuration.");
            }
            return (SpellCheckerConfigurationsSection) configurationsSection;
        }
    }
}
