using System.Collections.Generic;
using System.Linq;
using Ixrarel.SpellCheckProvider.API;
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
    }
}
