/*
 * Checks that the three files named by a homophone detector configuration exist, asking the
 * supplied IFile rather than the file system directly, and throws a ConfigurationErrorsException
 * for the first one missing.
 */
using Ixrarel.HomophoneDetectorProvider.Configuration.Files;
using Ixrarel.HomophoneDetectorProvider.Configuration.Utilities;
using System.Configuration;

namespace Ixrarel.HomophoneDetectorProvider.Configuration
{
    internal static class SpellCheckerConfigurationValidator
    {
        /// <summary>
        /// Verifies the files exist.
        /// </summary>
        /// <exception cref="System.Configuration.ConfigurationErrorsException">Throws if fails.</exception>
        public static void VerifyFilesExist(this HomophoneDetectorConfiguration spellCheckerConfiguration, IFile file)
        {
            var cultureId = spellCheckerConfiguration.CultureId;

            // The checks run in this order and stop at the first throw, so if the word list is
            // missing, the rules and homophone files are never checked.
            VerifyFileExists("engine word list file", spellCheckerConfiguration.EngineWordlistPath, cultureId, file);
            VerifyFileExists("rules collection file", spellCheckerConfiguration.RuleCollectionPath, cultureId, file);
            VerifyFileExists("homophones collection file", spellCheckerConfiguration.HomophoneMapPath, cultureId, file);
        }

        private static void VerifyFileExists(string fileDescription, string fileName, string cultureId, IFile file)
        {
            if (!file.Exists(fileName))
            {
                // For example, a missing rules file yields: The rules collection file "x" for the
                // language "en" could not be found.
                throw new ConfigurationErrorsException(
                    $"The {fileDescription} \"{fileName}\" for the language \"{cultureId}\" could not be found" );
            }
        }
    }
}
