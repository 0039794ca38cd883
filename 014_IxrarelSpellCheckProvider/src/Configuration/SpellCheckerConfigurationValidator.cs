using System.Configuration;
using System.IO;
using Ixrarel.SpellCheckProvider.Configuration.Files;

namespace Ixrarel.SpellCheckProvider.Configuration
{
    internal static class SpellCheckerConfigurationValidator
    {
        /// <summary>
        /// Checks the required engine files in order and stops at the first missing one.
        /// </summary>
        /// <exception cref="ConfigurationErrorsException">Throws if a file is missing.</exception>
        public static void VerifyFilesExist(this SpellCheckerConfiguration spellCheckerConfiguration)
        {
            var cultureId = spellCheckerConfiguration.CultureId;
            VerifyFileExists("engine word list file", spellCheckerConfiguration.EngineWordlistPath, cultureId);
            VerifyFileExists("engine rules file", spellCheckerConfiguration.EngineRulesPath, cultureId);
            VerifyFileExists("engine sorting file", spellCheckerConfiguration.EngineSortingFilePath, cultureId);
        }

        private static void VerifyFileExists(string fileDescription, string fileName, string cultureId)
        {
            if (!File.Exists(fileName))
            {
                throw new ConfigurationErrorsException($"The {fileDescription} \"{fileName}\" for the language \"{cultureId}\" could not be found");
            }
        }
    }
}
