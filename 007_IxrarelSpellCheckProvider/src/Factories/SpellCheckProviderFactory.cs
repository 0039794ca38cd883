using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using Ixrarel.Authorization.Client;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Configuration;
using Ixrarel.SpellCheckProvider.Configuration.Files;

namespace Ixrarel.SpellCheckProvider.Factories
{
    /// <summary>
    /// Creates providers for the configured spellers the user holds a speller claim for.
    /// </summary>
    public class SpellCheckProviderFactory : ISpellCheckProviderFactory
    {
        private const string ProductClaim = "ixrarel.speller";

        /// <summary>
        /// Reads the application configuration section; it throws if the section is missing.
        /// </summary>
        public static SpellCheckProviderFactory Create(IClaimsManager claimsManager) => new SpellCheckProviderFactory(claimsManager, SpellCheckerConfigurationManager.GetConfigurations().Elements);

        private readonly IClaimsManager claimsManager;
        protected readonly List<SpellCheckerConfiguration> Configurations = new List<SpellCheckerConfiguration>();

        protected SpellCheckProviderFactory(IClaimsManager claimsManager, IEnumerable<SpellCheckerConfiguration> configurations)
        {
            this.claimsManager = claimsManager;
            Configurations.AddRange(configurations);
        }

        public ISpellCheckProvider CreateSpellCheckProvider(SpellCheckerConfigurationKey spellCheckerConfigurationKey)
        {
            // The licence claim and the configured entry are checked first, then the files.
            if (!IsSupported(spellCheckerConfigurationKey))
            {
                throw new ArgumentException($"The language tag \"{spellCheckerConfigurationKey.CultureId}\" with speller type \"{spellCheckerConfigurationKey.SpellerType}\" for user language \"{spellCheckerConfigurationKey.UserNativeLanguage}\" is not supported by the speller");
            }

            var configuration = GetConfiguration(spellCheckerConfigurationKey);
            configuration.VerifyFilesExist();
            return new SpellCheckProviderImpl(SpellerCoreWinLoader.CreateSpellerCoreWin(configuration, false), spellCheckerConfigurationKey);
        }

        public ISpellCheckProvider CreateSpellCheckProviderWithSortingDynamics(WordListConfigurationKey wordListConfigurationKey)
        {
            var provider = (SpellCheckProviderImpl)CreateSpellCheckProvider(new SpellCheckerConfigurationKey(wordListConfigurationKey.CultureId, wordListConfigurationKey.SpellerType, wordListConfigurationKey.UserNativeLanguage));
            provider.SortingDynamicsIsEnabled = true;
            return provider;
        }

        /// <summary>
        /// A missing licence claim throws instead of returning false.
        /// </summary>
        public bool IsSupported(SpellCheckerConfigurationKey spellCheckerConfigurationKey)
        {
            if (!claimsManager.HasClaim(ProductClaim, spellCheckerConfigurationKey.CultureId))
            {
                throw new InvalidCredentialException("You don't have access to the word list \"" + spellCheckerConfigurationKey.CultureId + "\" for use in the speller.");
            }

            return GetConfiguration(spellCheckerConfigurationKey) != null;
        }

        /// <summary>
        /// Only entries the user holds a claim for are listed.
        /// </summary>
        public IEnumerable<SpellCheckerConfigurationKey> SupportedConfigurations =>
            Configurations.Where(c => claimsManager.HasClaim(ProductClaim, c.CultureId))
                .Select(c => new SpellCheckerConfigurationKey(c.CultureId, c.SpellerType, c.UserNativeLanguage))
                .ToList();

        private SpellCheckerConfiguration GetConfiguration(SpellCheckerConfigurationKey key)
        {
            return Configurations.FirstOrDefault(c => string.Compare(c.CultureId, key.CultureId, StringComparison.InvariantCultureIgnoreCase) == 0
                                                      && c.SpellerType == key.SpellerType
                                                      && string.Compare(c.UserNativeLanguage, key.UserNativeLanguage, StringComparison.InvariantCultureIgnoreCase) == 0);
        }
    }
}
