using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Ixrarel.Dictionaries.API;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Spellcheck;
using Parts.Tests.SpellCheckProvider;
using Xunit;

namespace Parts.Tests.WindowsCommonServices
{
    /// <summary>Dictionaries installed for German only.</summary>
    internal class GermanDictionaries : IAppDictionariesService
    {
        public IEnumerable<DictionaryDescription> AvailableDictionaries => GetDictionariesAvailableForCulture(new CultureInfo("de-DE"));
        public string ActiveDictionariesFindArticlesFor(IIxrarelProductConfig config, string phrase) => "";
        public string[] ActiveDictionariesFindArticlesNames(string phrase, int maxArticles = 6) => new string[0];
        public void OnProfileDictionariesChanged() { }
        public IEnumerable<DictionaryDescription> ActiveDictionaries => AvailableDictionaries;
        public IEnumerable<DictionaryDescription> GetDictionariesAvailableForCulture(CultureInfo cultureInfo) =>
            cultureInfo.Name == "de-DE" ? new[] { new DictionaryDescription { Id = "DictIdVegaTyNo", SourceLanguage = "de" } } : new DictionaryDescription[0];
    }

    public class LanguageProfilesConfiguratorTests
    {
        [Fact]
        public void ProfilesFollowTheLicensedSpellersAndDictionaries() => SpellCheckProviderTests.RunWithSpeller(Configure);

        private static void Configure()
        {
            LanguageProfilesConfigurator Configurator(params Claim[] claims) => new LanguageProfilesConfigurator(new GermanDictionaries(), null,
                new AppSpellerService(new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(claims, "test"))), new TestProfiles(), null, new TestLicensing(), null));

            var stored = new List<LanguageProfile>
            {
                new LanguageProfile("fr-FR", "Nuance Thomas", new List<string>(), active: true),
                new LanguageProfile("en-GB", "My voice", new List<string> { "DictIdCappEngNo" })
            };
            var profiles = Configurator(new Claim("ixrarel.speller", "en-GB")).InitializeLanguageProfiles(stored);

            // The French profile has neither speller nor dictionary; the stored English one stays as it was and becomes active.
            Assert.Equal(new[] { "en-GB", "de-DE" }, profiles.Select(p => p.MainCulture.Name));
            Assert.Same(stored[1], profiles[0]);
            Assert.True(profiles[0].Active);
            Assert.False(profiles[1].Active);
            Assert.Equal("Nuance Anna", profiles[1].VoiceName);
            Assert.Contains("DictIdVegaTyNo", profiles[1].ActiveDictionaries);

            // Without a licensed speller only the dictionary's culture is left.
            Assert.Equal(new[] { "de-DE" }, Configurator().InitializeLanguageProfiles(new List<LanguageProfile>()).Select(p => p.MainCulture.Name));
        }
    }
}
