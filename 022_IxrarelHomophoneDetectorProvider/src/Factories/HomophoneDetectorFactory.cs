/*
 * Hands out homophone detectors for configured pairs of target culture and user native language,
 * gated by the caller's claims. Create reads the configuration section, and the constructor copies
 * its entries into a list. A request passes the claim check, then a lookup of a matching
 * configuration, then a check that its three data files exist, and only then reaches the core
 * factory. Detector creation and the file check are virtual so subclasses can replace them.
 */
using Ixrarel.Authorization.Client;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.HomophoneDetectorProvider.Configuration;
using Ixrarel.HomophoneDetectorProvider.Configuration.Files;
using System;
using System.Collections.Generic;
using Ixrarel.HomophoneDetectorProvider.Configuration.Utilities;
using System.Linq;
using System.Security.Authentication;

namespace Ixrarel.HomophoneDetectorProvider.Factories
{
    public class HomophoneDetectorFactory : IHomophoneDetectorFactory
    {
        /// <summary>
        /// Claim type checked together with the target culture; the user native language is not
        /// part of the claim check.
        /// </summary>
        private const string ProductClaim = "ixrarel.confusables";

        public static HomophoneDetectorFactory Create(IClaimsManager claimsManager) => new HomophoneDetectorFactory(claimsManager, HomophoneDetectorConfigurationManager.GetConfigurations().Elements);

        private readonly IClaimsManager claimsManager;
        protected readonly List<HomophoneDetectorConfiguration> Configurations = new List<HomophoneDetectorConfiguration>();

        protected HomophoneDetectorFactory(IClaimsManager claimsManager, IEnumerable<HomophoneDetectorConfiguration> configurations)
        {
            this.claimsManager = claimsManager;

            foreach (var configuration in configurations)
            {
                Configurations.Add(configuration);
            }
        }

        /// <summary>
        /// Defaults the user language to "no" and forwards to the key-based overload.
        /// </summary>
        [Obsolete("This method will be removed. Use CreateHomophoneDetector(HomophoneDetectorConfigurationKey key) instead.")]
        public IHomophoneDetector CreateHomophoneDetector(string languageTag, string userNativeLanguage="no")
        {
            var homophoneDetectorConfigurationKey = new HomophoneDetectorConfigurationKey(languageTag, userNativeLanguage);
            return CreateHomophoneDetector(homophoneDetectorConfigurationKey);
        }

        public IHomophoneDetector CreateHomophoneDetector(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            // Throws before any detector is built: InvalidCredentialException without the claim,
            // ArgumentException when no configuration matches, and ConfigurationErrorsException
            // when a data file is missing.
            CheckLanguageTag(homophoneDetectorConfigurationKey);
            return CreateHomophoneDetectorImpl(homophoneDetectorConfigurationKey);
        }

        private void CheckLanguageTag(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            CheckLanguageTagExists(homophoneDetectorConfigurationKey);
            VerifyLanguageTagConfiguration(homophoneDetectorConfigurationKey);
        }

        private void CheckLanguageTagExists(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            if (!IsSupported(homophoneDetectorConfigurationKey.CultureId, homophoneDetectorConfigurationKey.UserNativeLanguage))
            {
                throw new ArgumentException($"The language tag \"{homophoneDetectorConfigurationKey.CultureId}\" for user language \"{homophoneDetectorConfigurationKey.UserNativeLanguage}\" is not supported by the homophone detector");
            }
        }

        private void VerifyLanguageTagConfiguration(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            GetConfiguration(homophoneDetectorConfigurationKey).VerifyFilesExist(GetFile());
        }

        private HomophoneDetectorConfiguration GetConfiguration(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            // Culture and user language are compared ignoring case with invariant rules, so
            // "EN-us" matches "en-US". The first match in configuration order wins, and null comes
            // back when none matches, which the CreateHomophoneDetector path rules out by checking
            // support first.
            return Configurations.FirstOrDefault(c => string.Compare(c.CultureId, homophoneDetectorConfigurationKey.CultureId, StringComparison.InvariantCultureIgnoreCase) == 0 && string.Compare(c.UserNativeLanguage, homophoneDetectorConfigurationKey.UserNativeLanguage, StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        public bool IsSupported(string targetLanguageTag, string userNativeLanguage="no")
        {
            var homophoneDetectorConfigurationKey = new HomophoneDetectorConfigurationKey(targetLanguageTag, userNativeLanguage);
            return IsSupported(homophoneDetectorConfigurationKey);
        }

        public bool IsSupported(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            // A missing claim throws rather than returning false, so IsSupported returns false
            // only for a claimed culture that has no configured entry.
            if (!claimsManager.HasClaim(ProductClaim, homophoneDetectorConfigurationKey.CultureId)) {
                throw new InvalidCredentialException("You don't have access to the word list \"" + homophoneDetectorConfigurationKey.CultureId + "\" for use in the homophone detector.");
            }

            return Configurations.Any(c => string.Compare(c.CultureId, homophoneDetectorConfigurationKey.CultureId, StringComparison.InvariantCultureIgnoreCase) == 0 && string.Compare(c.UserNativeLanguage, homophoneDetectorConfigurationKey.UserNativeLanguage, StringComparison.InvariantCultureIgnoreCase) == 0);
        }

        public IEnumerable<string> SupportedLanguages { 
            get {
                // A culture configured for several user languages appears once per entry, so
                // entries en-US with "no" and en-US with "sv" yield en-US twice.
                var languages = Configurations.Where(k => this.claimsManager.HasClaim(ProductClaim, k.CultureId));
                var supportedLanguages = new List<string>();
                foreach (var language in languages) {
                    supportedLanguages.Add(language.CultureId);
                }
                return supportedLanguages;
            }
        }

        protected virtual IHomophoneDetector CreateHomophoneDetectorImpl(HomophoneDetectorConfigurationKey homophoneDetectorConfigurationKey)
        {
            // Relies on CheckLanguageTag having run first, so GetConfiguration finds a match.
            return HomophoneDetectorCoreFactory.CreateHomophoneDetector(GetConfiguration(homophoneDetectorConfigurationKey));
        }

        protected virtual IFile GetFile()
        {
            // Returns a new FileImpl on each call; overriding this replaces the file-existence
            // check used during verification.
            return new FileImpl();
        }
    }
}
