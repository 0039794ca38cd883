using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Claims;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Wordlists;
using Parts.Tests.SpellCheckProvider;
using Xunit;

namespace Parts.Tests.WindowsCommonServices
{
    /// <summary>The app's profile service in its plainest form: one active English profile.</summary>
    internal class TestProfiles : IAppLanguageProfileService
    {
        public List<LanguageProfile> LanguageProfiles { get; set; } = new List<LanguageProfile> { new LanguageProfile("en-GB", "", new List<string>(), active: true) };
        public LanguageProfile ActiveLanguageProfile { get => LanguageProfiles[0]; set { } }
        public event EventHandler LanguageProfileChangedEvent;
    }

    /// <summary>A licence whose only switch the word lists read: replacements on.</summary>
    internal class TestLicensing : ILicensingHelper
    {
        public string ProductName => "Textpilot";
        public bool IsEditorEnabled => false;
        public bool IsConfusablesEnabled => false;
        public bool IsConfusablesEnabledForCulture(CultureInfo culture) => false;
        public bool IsOcrEnabledForCulture(CultureInfo culture) => false;
        public bool IsAnyMainProductEnabled => true;
        public bool AreDialectsEnabled => false;
        public bool IsAddreplacementButtonAvaliable => true;
        public bool IsOverlayReadingWindowEnabled => false;
        public bool IsGrammarCheckEnabled => false;
        public bool IsExtendedSpellerEnabled => false;
        public bool PhoneVoicesEnabled => false;
        public bool ReplacementsEnabled => true;
        public bool SpeechWhileTypingEnabled => false;
        public bool SuggestionsReadingEnabled => false;
        public bool ActivationActionsEnabled => false;
        public bool DeactivationActionsEnabled => false;
        public string QuickGuidePath => "";
        public SpellCheckMode AdvancedSpellCheckMode => default(SpellCheckMode);
        public bool IsPluss => false;
        public bool IsSchool => false;
    }

    public class WordListServiceTests
    {
        private static WordListService Open(string folder) =>
            new WordListService(new TestProfiles(), new TestLicensing(), new ProgramProductConfig()) { SettingsPath = folder };

        [Fact]
        public void WordAddedToAListIsFoundByTheSpellerAndKeptInTheFile() => SpellCheckProviderTests.RunWithSpeller(AddWord);

        private static void AddWord()
        {
            var folder = Path.Combine(Path.GetTempPath(), "wordlists-" + Guid.NewGuid());
            try
            {
                var service = Open(folder);
                Assert.Equal(WordListService.DefaultWordListId, service.GetDefaultWordlist("en-GB").Id);
                service.CreateWord("en-GB", "Ixrarel", WordListService.DefaultWordListId);
                service.CreateRule("en-GB", "teh", "the");
                using (var provider = SpellCheckProviderTests.CreateProvider(new Claim("ixrarel.speller", "en-GB")))
                {
                    Assert.Single(provider.Check("Ixrarel spell"));
                    service.InitializeSpellCheckProvider(provider);
                    Assert.Empty(provider.Check("Ixrarel spell"));
                    provider.ActivateWord("world");
                    provider.ActivateBigram("hello", "world");
                    service.Save(provider);
                }
                service.Dispose();

                var reopened = Open(folder);
                Assert.Equal(new[] { "Ixrarel" }, reopened.GetActiveUserWords("en-GB"));
                Assert.Equal("the", reopened.GetUserRules("en-GB").Single().Value);
                Assert.Contains("world", reopened.GetActivatedWords("en-GB").Select(a => a.Word));
                Assert.Equal("hello", reopened.GetActivatedBigrams("en-GB").Single().LeftSideContext);
                reopened.Dispose();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AWordListFileImportedIntoAListReachesTheSpeller() => SpellCheckProviderTests.RunWithSpeller(Import);

        private static void Import()
        {
            var source = Path.Combine(Path.GetTempPath(), "wordlists-" + Guid.NewGuid());
            var folder = Path.Combine(Path.GetTempPath(), "wordlists-" + Guid.NewGuid());
            try
            {
                // A file of another user's lists, in the service's own format.
                var other = Open(source);
                other.CreateWord("en-GB", "Ixrarel", other.CreateWordList("en-GB", "School").Id, 3);
                other.CreateRule("en-GB", "teh", "the");
                other.Dispose();

                var service = Open(folder);
                var imported = service.CreateWordList("en-GB", "Imported");
                service.ImportWordList("en-GB", Directory.GetFiles(source, "*.crxml").Single(), imported.Id);
                Assert.Equal(3, service.GetUserWordsEx("en-GB", imported.Id).Single(a => a.Word == "Ixrarel").Boost);
                Assert.Equal("the", service.GetUserRules("en-GB", imported.Id).Single().Value);
                using (var provider = SpellCheckProviderTests.CreateProvider(new Claim("ixrarel.speller", "en-GB")))
                {
                    Assert.Single(provider.Check("Ixrarel spell"));
                    // As when the settings window closes.
                    service.Save(provider);
                    Assert.Empty(provider.Check("Ixrarel spell"));
                }
                service.Dispose();
            }
            finally
            {
                Directory.Delete(source, true);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WordsAndRulesAreCopiedMovedAndRemovedBetweenLists() => SpellCheckProviderTests.RunWithSpeller(Lists);

        private static void Lists()
        {
            var folder = Path.Combine(Path.GetTempPath(), "wordlists-" + Guid.NewGuid());
            try
            {
                var service = Open(folder);
                var school = service.CreateWordList("en-GB", "School");
                var home = service.CreateWordList("en-GB", "Home");
                Assert.Equal(new[] { 1, 2, 3 }, service.Wordlists.Select(a => a.Id));

                // A word of another language goes to that language's lists only.
                service.CreateWord("nb-NO", "hei", WordListService.DefaultWordListId);
                Assert.Equal(2, service.CreateWordList("nb-NO", "Skole").Id);

                var word = service.CreateWord("en-GB", "Ixrarel", school.Id);
                service.CopyWord("en-GB", word.Id, home.Id);
                Assert.Equal("Ixrarel", service.GetUserWordsEx("en-GB", home.Id).Single().Word);
                Assert.Equal("Ixrarel", service.GetUserWordsEx("en-GB", school.Id).Single().Word);

                var rule = service.CreateRule("en-GB", "teh", "the", school.Id);
                service.MoveRule("en-GB", rule.Id, school.Id, home.Id);
                Assert.Empty(service.GetUserRules("en-GB", school.Id));
                Assert.Equal("the", service.GetUserRules("en-GB", home.Id).Single().Value);
                service.RemoveRule("en-GB", rule.Id, home.Id);
                Assert.Empty(service.GetUserRules("en-GB"));

                // An inactive list's words don't reach the speller.
                service[school.Id] = false;
                service.RemoveWord("en-GB", word.Id, home.Id);
                Assert.Equal(new[] { "Ixrarel" }, service.GetUserWords("en-GB"));
                Assert.Empty(service.GetActiveUserWords("en-GB"));

                service.RemoveWordList("en-GB", school.Id, out var removedWords, out _);
                Assert.Equal("Ixrarel", removedWords.Single().Word);
                Assert.Equal(new[] { 1, 3 }, service.Wordlists.Select(a => a.Id));
                service.Dispose();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
