/*
 * Checks, as an extension method on one configuration, that its engine word list, rule collection
 * and homophone map files exist, going through IFile so the existence check can be substituted.
 * The three paths are checked in that order. The first missing one stops the check with a
 * ConfigurationErrorsException naming the file, the user language and the target culture, so later
 * files are not checked.
 */
using Ixrarel.HomophoneDetectorProvider.Configuration.Files;
using Ixrarel.HomophoneDetectorProvider.Configuration.Utilities;
using System.Configuration;

namespace Ixrarel.HomophoneDetectorProvider.Configuration
{
    internal static class HomophoneDetectorConfigurationValidator
    {
        public static void VerifyFilesExist(this HomophoneDetectorConfiguration homophoneDetectorConfiguration, IFile file)
        {
            var cultureId = homophoneDetectorConfiguration.CultureId;
            var userNativeLanguage = homophoneDetectorConfiguration.UserNativeLanguage;
            VerifyFileExists("engine word list file", homophoneDetectorConfiguration.EngineWordlistPath, cultureId, userNativeLanguage, file);
            VerifyFileExists("rules collection file", homophoneDetectorConfiguration.RuleCollectionPath, cultureId, userNativeLanguage, file);
            VerifyFileExists("homophones collection file", homophoneDetectorConfiguration.HomophoneMapPath, cultureId, userNativeLanguage, file);
        }

        private static void VerifyFileExists(string fileDescription, string fileName, string cultureId, string userNativeLanguage, IFile file)
        {
            if (!file.Exists(fileName))
            {
                throw new ConfigurationErrorsException($"The {fileDescription} \"{fileName}\" for user language \"{userNativeLanguage}\" and target language \"{cultureId}\" could not be found");
            }
        }
    }
}
