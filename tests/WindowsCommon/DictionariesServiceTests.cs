using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Dictionary;
using Ixrarel.Windows.Common.LanguageProfiles;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    /// <summary>
    /// Dictionary lookups of the active language profile through the apps' DictionariesService over
    /// the legacy dictionary files.
    /// </summary>
    public class DictionariesServiceTests
    {
        internal class Profiles : IAppLanguageProfileService
        {
            public List<LanguageProfile> LanguageProfiles { get; set; }
            public LanguageProfile ActiveLanguageProfile { get; set; }
            public event EventHandler LanguageProfileChangedEvent;
            public void Changed() => LanguageProfileChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void ActiveProfileDictionariesAnswerLookupsAndFollowProfileChanges()
        {
            // The apps' service reads the dictionary files beside the program.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dictionaries");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "Bokmaal.nb.dict"), new[] { "Bokmål\tnb-NO\tnb-NO", "hus\t<p>bygning</p>", "husk\t<p>minne</p>" });
            File.WriteAllLines(Path.Combine(folder, "Engelsk.nb.dict"), new[] { "Engelsk\tnb-NO\ten-GB", "hus\t<p>house</p>" });
            var claims = new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("ixrarel.dictionary", "Bokmaal.nb"), new Claim("ixrarel.dictionary", "Engelsk.nb") }, "test")));
            var profile = new LanguageProfile("nb-NO", "", new List<string> { "Bokmaal.nb" });
            var profiles = new Profiles { LanguageProfiles = new List<LanguageProfile> { profile }, ActiveLanguageProfile = profile };
            var service = new Ixrarel.LingX.Dictionaries.DictionariesService(claims, profiles);
            try
            {
                Assert.Null(service.ActiveDictionariesFindArticlesNames("hu"));
                service.OnProfileDictionariesChanged();
                Assert.Equal(new[] { "hus", "husk" }, service.ActiveDictionariesFindArticlesNames("hu"));
                Assert.Equal(string.Format(DictionariesServiceBase.EmptyDocumentFormat, "", "<hr>Bokmål<hr><p>bygning</p>"), service.ActiveDictionariesFindArticlesFor(new ProgramProductConfig(), "Hus"));
                Assert.Equal(string.Format(DictionariesServiceBase.EmptyDocumentFormat, "", ""), service.ActiveDictionariesFindArticlesFor(new ProgramProductConfig(), "bil"));

                profile.ActiveDictionaries.Add("Engelsk.nb");
                profiles.Changed();
                Assert.Equal(string.Format(DictionariesServiceBase.EmptyDocumentFormat, "", "<hr>Bokmål<hr><p>bygning</p><hr>Engelsk<hr><p>house</p>"), service.ActiveDictionariesFindArticlesFor(new ProgramProductConfig(), "hus"));

                // Norwegian needs the culture on both sides; other languages on either side.
                Assert.Equal(new[] { "Bokmaal.nb" }, service.GetDictionariesAvailableForCulture(new System.Globalization.CultureInfo("nb-NO")).Select(d => d.Id));
                Assert.Equal(new[] { "Engelsk.nb" }, service.GetDictionariesAvailableForCulture(new System.Globalization.CultureInfo("en-GB")).Select(d => d.Id));
            }
            finally
            {
                service.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }
}
