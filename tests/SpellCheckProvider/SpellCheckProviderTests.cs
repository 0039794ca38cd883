using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Authentication;
using System.Security.Claims;
using System.Xml.Linq;
using Ixrarel.Authorization.Client;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Factories;
using Parts.Tests.AuthorizationClient;
using Xunit;

namespace Parts.Tests.SpellCheckProvider
{
    /// <summary>
    /// Runs each case in an AppDomain whose config holds a SpellCheckerConfigurations section
    /// pointing at a tiny Hunspell dictionary written here.
    /// </summary>
    public class SpellCheckProviderTests
    {
        internal static void RunWithSpeller(CrossAppDomainDelegate test)
        {
            var dir = Path.Combine(Path.GetTempPath(), "speller-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "en_GB.aff"), "SET UTF-8\nTRY esianrtolcdugmphbyfvkwz\nSFX S Y 1\nSFX S 0 s .\n");
            File.WriteAllText(Path.Combine(dir, "en_GB.dic"), "7\nhello\nworld/S\nhouse/S\nspell\ncheck/S\nword/S\nParis\n");
            File.WriteAllText(Path.Combine(dir, "en_GB.sorting"), "world\nword\n");
            var sections = new[]
            {
                new XElement("section", new XAttribute("name", "SpellCheckerConfigurations"),
                    new XAttribute("type", "Ixrarel.SpellCheckProvider.Configuration.Files.SpellCheckerConfigurationsSection, Ixrarel.SpellCheckProvider")),
                new XElement("SpellCheckerConfigurations", new XElement("SpellCheckerConfiguration",
                    new XAttribute("cultureId", "en-GB"), new XAttribute("spellerType", "Normal"), new XAttribute("userNativeLanguage", "nb"),
                    new XAttribute("engineWordlistPath", Path.Combine(dir, "en_GB.dic")),
                    new XAttribute("engineRulesPath", Path.Combine(dir, "en_GB.aff")),
                    new XAttribute("engineSortingFilePath", Path.Combine(dir, "en_GB.sorting"))))
            };
            try
            {
                AppDomain.Unload(TokenKit.RunConfigured(test, sections, ("dir", dir)));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        internal static ISpellCheckProvider CreateProvider(params Claim[] claims)
        {
            var claimsManager = new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(claims, "test")));
            // As 002's AppSpellerService creates it.
            return SpellCheckProviderFactory.Create(claimsManager)
                .CreateSpellCheckProviderWithSortingDynamics(new WordListConfigurationKey("en-GB", SpellerType.Core, "nb"));
        }

        [Fact]
        public void MisspeltWordsAreReportedWithSuggestionsAndUserWordsAccepted() => RunWithSpeller(CheckAndSuggest);

        private static void CheckAndSuggest()
        {
            using (var provider = CreateProvider(new Claim("ixrarel.speller", "en-GB")))
            {
                Assert.Empty(provider.Check("Hello worlds, (Paris) check."));

                var error = Assert.Single(provider.Check("hello wrld"));
                Assert.Equal(6, error.StartIndex);
                Assert.Equal(4, error.Length);
                Assert.Equal(CorrectiveAction.Replace, error.CorrectiveAction);
                Assert.Contains("world", provider.GetSuggestions("wrld").Select(s => s.Text));

                Assert.Single(provider.Check("Ixrarel spell"));
                provider.AddUserWord("Ixrarel");
                Assert.Empty(provider.Check("Ixrarel spell"));
                provider.RemoveUserWord("ixrarel");
                Assert.Single(provider.Check("Ixrarel spell"));

                provider.Ignore("wrld");
                Assert.Empty(provider.Check("hello WRLD"));
            }
        }

        [Fact]
        public void ActivatedWordsComeFirstInSuggestions() => RunWithSpeller(SortByActivation);

        private static void SortByActivation()
        {
            using (var provider = CreateProvider(new Claim("ixrarel.speller", "en-GB")))
            {
                var suggestions = provider.GetSuggestions("wors").Select(s => s.Text).ToList();
                Assert.True(suggestions.Count > 1, string.Join(",", suggestions));
                var last = suggestions.Last();
                provider.ActivateWord(last);
                Assert.Equal(last, provider.GetSuggestions("wors").First().Text);
                Assert.Equal(1, provider.GetActivatedWords().Single().Boost);
            }
        }

        [Fact]
        public void PredictionsComeFromTheUserModelThenTheWordLists() => RunWithSpeller(Predict);

        private static void Predict()
        {
            using (var provider = CreateProvider(new Claim("ixrarel.speller", "en-GB")))
            {
                Assert.Equal(new[] { "world", "word" }, provider.GetPredictions("wo", "hello").SuggestionList.Select(s => s.Text));
                provider.UpdateUserLanguageModel("my worlds worlds", LMParagraphBoundary.Before);
                Assert.Equal("worlds", provider.GetPredictions("wor", "").SuggestionList.First().Text);
                provider.ClearUserLanguageModel();
                Assert.Equal("world", provider.GetPredictions("wor", "").SuggestionList.First().Text);
            }
        }

        [Fact]
        public void OptionValueReadsBackAndItsDescriptionLoads() => RunWithSpeller(Options);

        private static void Options()
        {
            using (var provider = CreateProvider(new Claim("ixrarel.speller", "en-GB")))
            {
                provider.SetOptionValue("strategy", "onlyrules");
                Assert.Equal("OnlyRules", provider.GetOptionValue("Strategy"));
                provider.SetOptionValue("MaxSpellerSuggestionCount", "1");
                Assert.Single(provider.GetSuggestions("wors"));
                Assert.Throws<ArgumentException>(() => provider.SetOptionValue("Strategy", "Sometimes"));
                Assert.Throws<ArgumentException>(() => provider.GetOptionValue("NoSuchOption"));

                var description = provider.GetOptionDescription("Strategy");
                Assert.Equal("Speller strategy", description.Heading);
                Assert.StartsWith("Which word lists", description.Description);
                Assert.Contains("\"OnlyRules\"", description.Description);
                Assert.Contains("Rules only", description.Labels);
                Assert.Equal(new[] { "Selected" }, provider.GetOptionDescription("LookupWordFirst").Labels);
            }
        }

        [Fact]
        public void UserRuleRoundTripsThroughItsDataContract()
        {
            var serializer = new DataContractSerializer(typeof(UserRule));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new UserRule("colour", "color"));
            stream.Position = 0;
            Assert.Equal(new UserRule("colour", "color"), serializer.ReadObject(stream));
        }

        [Fact]
        public void FactoryRefusesWithoutSpellerClaim() => RunWithSpeller(Refuse);

        private static void Refuse()
        {
            var factory = SpellCheckProviderFactory.Create(new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("ixrarel.speller", "de-DE") }, "test"))));
            Assert.Empty(factory.SupportedConfigurations);
            Assert.Throws<InvalidCredentialException>(() => CreateProvider(new Claim("ixrarel.speller", "de-DE")));
        }
    }
}
