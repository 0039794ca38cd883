using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Description;
using Autofac;
using Autofac.Integration.Wcf;
using Newtonsoft.Json.Linq;
using System.Security.Claims;
using System.Text;
using Ixrarel.Authorization.Client;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Factories;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.SpellerServer;
using Ixrarel.Windows.Common.Wordlists;
using Parts.Tests.AuthorizationClient;
using Parts.Tests.SpellCheckProvider;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    /// <summary>
    /// The browser add-ins' JSON service over its WCF web host (plain HTTP here: the app's HTTPS
    /// binding needs a certificate bound to its port), with a Hunspell speller made here and the
    /// user's word lists in a temporary settings folder.
    /// </summary>
    public class AppJsonServiceTests
    {
        private class Speller : IAppSpellerService
        {
            public ISpellCheckProvider Provider;
            public IEnumerable<WordListConfigurationKey> SupportedConfigurations => throw new NotSupportedException();
            public ISpellCheckProvider ActiveSpellCheckProvider => Provider;
            public IHomophoneDetector ActiveHomophoneDetectorProvider => null;
            public ISpellCheckProvider GetSpellCheckProvider(CultureInfo cultureInfo) => Provider;
            public IHomophoneDetector GetHomophoneDetectorProvider(CultureInfo cultureInfo) => null;
            public void UpdateActiveSpellCheckProviderDialects() { }
            public void UpdateAllProvidersSpellerOptions() { }
            public IEnumerable<Suggestion> GetSuggestionsWithReplacements(string word, CultureInfo cultureInfo = null, string leftContext = null, string rightContext = null) => Provider.GetSuggestions(word, leftContext, rightContext);
            public void UpdateActiveSpellerCompoundsMode() { }
        }

        [Fact]
        public void PingCorrectionAndAddWordAnswer() => SpellCheckProviderTests.RunWithSpeller(Answer);

        private static void Answer()
        {
            var claims = new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("ixrarel.speller", "en-GB") }, "test")));
            var profile = new LanguageProfile("en-GB", "", new List<string>());
            var profiles = new DictionariesServiceTests.Profiles { LanguageProfiles = new List<LanguageProfile> { profile }, ActiveLanguageProfile = profile };
            var wordlists = new WordListService(profiles, null, new ProgramProductConfig()) { SettingsPath = (string)AppDomain.CurrentDomain.GetData("dir") };
            using (var provider = SpellCheckProviderFactory.Create(claims).CreateSpellCheckProviderWithSortingDynamics(new WordListConfigurationKey("en-GB", SpellerType.Core, "nb")))
            {
                var builder = new ContainerBuilder();
                var service = new AppJsonService(new Speller { Provider = provider }, wordlists, profiles, null, null, null, null, null, null, null);
                builder.RegisterInstance(service).As<IAppJsonService>();
                // As BaseApplication.StartWcfervices hosts it, over plain HTTP on 127.0.0.1.
                var host = new ServiceHost(typeof(AppJsonService), new Uri[0]);
                var endpoint = host.AddServiceEndpoint(typeof(IAppJsonService), new WebHttpBinding(), "http://127.0.0.1:18478/ixrarel/");
                host.AddDependencyInjectionBehavior<IAppJsonService>(builder.Build());
                endpoint.Behaviors.Add(new WebHttpBehavior());
                endpoint.Behaviors.Add(new CorsSupportBehavior());
                host.Open();
                try
                {
                    var client = new WebClient { BaseAddress = "http://127.0.0.1:18478/ixrarel/" };
                    Assert.Equal("{\"ResponseString\":\"Pong\"}", client.DownloadString("ping/"));

                    client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                    var correction = JObject.Parse(client.UploadString("correction", "{\"word\":\"wrld\",\"leftContext\":\"hello\"}"));
                    Assert.True((bool)correction["HasError"]);
                    Assert.Contains("world", correction["lingitwords"]["correction"].Select(s => (string)s["Text"]));
                    client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                    Assert.False((bool)JObject.Parse(client.UploadString("correction", "world"))["HasError"]);

                    Assert.Equal("Error", service.AddWord(" "));
                    Assert.Equal("\"OK\"", client.DownloadString("add/word/Ixrarel"));
                    Assert.Empty(provider.Check("Ixrarel"));
                    Assert.Contains("Ixrarel", wordlists.GetUserWordsEx("en-GB", wordlists.GetDefaultWordlist("en-GB").Id).Select(w => w.Word));
                }
                finally
                {
                    host.Close();
                }
            }
        }
    }
}
