using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Ixrarel.Dictionaries.API;
using Xunit;

namespace Parts.Tests.DictionariesAPI
{
    public class DictionaryProviderTests
    {
        private class Provider : DictionaryProvider
        {
            public Provider(IClaimsManager claimsManager) : base(claimsManager) { }

            public override IArticleProvider CreateArticleProvider(IEnumerable<DictionaryDescription> descriptions) => null;

            protected override IEnumerable<DictionaryDescription> UnfilteredDictionaries => new[]
            {
                new DictionaryDescription { Id = "Vega.en", DisplayName = "English", SourceLanguage = "en-GB", TargetLanguage = "en-GB" },
                new DictionaryDescription { Id = "Vega.de", DisplayName = "Deutsch", SourceLanguage = "de-DE", TargetLanguage = "de-DE" }
            };

            protected override string GetClaimValueForDictionary(DictionaryDescription aDictionary) => aDictionary.Id;
        }

        [Fact]
        public void OnlyDictionariesWithTheirClaimAreAvailable()
        {
            var claims = new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("ixrarel.dictionary", "Vega.en") }, "test")));
            var available = new Provider(claims).AvailableDictionaries.ToList();

            Assert.Equal(new[] { "Vega.en" }, available.Select(d => d.Id));
            Assert.Empty(new Provider(new ClaimsManager(new ClaimsPrincipal())).AvailableDictionaries);
            Assert.Equal(available[0], new DictionaryDescription { Id = "Vega.en", DisplayName = "English", SourceLanguage = "en-GB", TargetLanguage = "en-GB" });
        }
    }
}
