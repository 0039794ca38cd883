using System.IO;
using System.Linq;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Xunit;

namespace Parts.Tests.LegacyDictionaryProvider
{
    public class LegacyDictionaryProviderTests
    {
        [Fact]
        public void ClaimedDictionaryFileServesArticlesAndIndexes()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "Vega.nb.dict"), new[] { "Bokmål\tnb-NO\tnb-NO", "hus\t<p>bygning</p>", "husk\t<p>minne</p>", "hage\t<p>grønt</p>" });
            File.WriteAllLines(Path.Combine(folder, "Vega.en.dict"), new[] { "English\ten-GB\ten-GB", "house\t<p>building</p>" });
            var claims = new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("ixrarel.dictionary", "Vega.nb") }, "test")));
            var provider = new Ixrarel.LegacyDictionaryProvider.LegacyDictionaryProvider(claims, folder);

            var dictionary = Assert.Single(provider.AvailableDictionaries);
            Assert.Equal(("Vega.nb", "Bokmål", "nb-NO"), (dictionary.Id, dictionary.DisplayName, dictionary.SourceLanguage));

            using (var articles = provider.CreateArticleProvider(provider.AvailableDictionaries))
            {
                var article = Assert.Single(articles.FindArticlesFor("hus"));
                Assert.Equal(("Vega.nb", "<p>bygning</p>"), (article.DictionaryId, article.Content));
                Assert.Equal("<p>bygning</p>", articles.LoadArticleFor(article.Id).Content);
                Assert.Empty(articles.FindArticlesFor("house"));
                Assert.Equal(new[] { "hus", "husk" }, articles.FindArticleIndexes("HU", 6));
                Assert.Equal(new[] { "hus" }, articles.FindArticleIndexes("hu", 1));
            }
            Directory.Delete(folder, true);
        }
    }
}
