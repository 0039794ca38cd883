using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Ixrarel.LingX;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Factories;
using Ixrarel.Windows.Common.Spellcheck;
using Xunit;

namespace Parts.Tests.WindowsCommonServices
{
    public class AppSpellerServiceTests
    {
        [Fact]
        public void SuggestionsTakeTheCaseOfTheTypedWord()
        {
            List<string> Fixed(string word)
            {
                var suggestions = new List<Suggestion> { new Suggestion("world", LookupType.Exact), new Suggestion("word", LookupType.Exact) };
                AppSpellerService.FixSuggestionsUppercase(word, ref suggestions);
                return suggestions.Select(s => s.Text).ToList();
            }

            Assert.Equal(new[] { "WORLD", "WORD" }, Fixed("WRLD"));
            Assert.Equal(new[] { "World", "Word" }, Fixed("Wrld"));
            Assert.Equal(new[] { "World", "Word" }, Fixed("W"));
            Assert.Equal(new[] { "world", "word" }, Fixed("wRLD"));
        }

        /// <summary>
        /// In a domain configured by LingX.exe.config, with the files LingX's build puts beside it.
        /// </summary>
        [Fact]
        public void ShippedLingXConfigurationGivesTheSpellerAndHomophonesTheAppAsksFor()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The config's log goes to %APPDATA%, which Linux lacks.
            var appData = Path.Combine(Path.GetTempPath(), "lingx-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("APPDATA", appData);
            var domain = AppDomain.CreateDomain("lingx-" + Guid.NewGuid(), null,
                new AppDomainSetup { ApplicationBase = baseDirectory, ConfigurationFile = Path.Combine(baseDirectory, "LingX.exe.config") });
            try
            {
                domain.DoCallBack(CheckShippedLingX);
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("APPDATA", null);
                Directory.Delete(appData, true);
            }
        }

        private static void CheckShippedLingX()
        {
            try
            {
                // The app runs in its folder, against which the homophone paths resolve.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                var claims = new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(new[]
                    { new Claim("ixrarel.speller", "en-GB"), new Claim("ixrarel.speller", "de-DE"), new Claim("ixrarel.confusables", "en-GB") }, "test")));
                // No correction settings: their interface holds WPF types, which Mono can't load, and
                // the service reads them only once a configured speller exists; that speller is made
                // below with the key the service asks for.
                var service = new AppSpellerService(claims, new TestProfiles(), null, new Ixrarel.LingX.Licensing.ProductVariantsHelper(LingDysProductConfig.Instance, claims), null);
                using (var speller = SpellCheckProviderFactory.Create(claims).CreateSpellCheckProviderWithSortingDynamics(new WordListConfigurationKey("en-GB", SpellerType.Extended, "nb")))
                {
                    Assert.Equal(4, Assert.Single(speller.Check("the hous")).StartIndex);
                    Assert.Contains("house", speller.GetSuggestions("hous").Select(s => s.Text));
                }

                var detections = service.GetHomophoneDetectorProvider(new CultureInfo("en-GB")).DetectHomophones("Over their.");
                Assert.Contains("Over there.", detections.Select(d => d.Sentence.ToString()));

                Assert.IsType<NullFakeSpellcheckProvider>(service.GetSpellCheckProvider(new CultureInfo("de-DE")));
                Assert.IsType<NullFakeHomophoneDetectorProvider>(service.GetHomophoneDetectorProvider(new CultureInfo("de-DE")));
            }
            catch (Exception e)
            {
                // xunit's exceptions don't cross domains.
                throw new Exception(e.ToString());
            }
        }
    }
}
