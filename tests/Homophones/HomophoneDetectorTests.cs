using System;
using System.Configuration;
using System.Linq;
using System.Security.Authentication;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.HomophoneDetectorProvider.Factories;
using Xunit;

namespace Parts.Tests.Homophones
{
    public class HomophoneDetectorTests
    {
        private static HomophoneDetectorFactory Factory(params string[] confusablesCultures)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var claims = confusablesCultures.Select(c => new Claim("ixrarel.confusables", c)).ToArray();
            return HomophoneDetectorFactory.Create(new ClaimsManager(new ClaimsPrincipal(new ClaimsIdentity(claims, "test"))));
        }

        [Fact]
        public void ListedHomophoneGivesOneDetectionPerAlternative()
        {
            var detector = Factory("en-GB", "nb-NO").CreateHomophoneDetector(new HomophoneDetectorConfigurationKey("en-GB"));

            var results = detector.DetectHomophones("Put it over their, please.").ToList();

            Assert.Equal(new[] { "Put it over there, please.", "Put it over they're, please." }, results.Select(r => r.Sentence.ToString()));
            var matched = Assert.Single(results[0].MatchedWords());
            Assert.Equal("there", matched.Content);
            Assert.Equal(12, matched.OriginalRange.Position);
            Assert.Empty(detector.DetectHomophones("No match in this sentence."));
        }

        [Fact]
        public void ConfigurationWithMissingFilesIsRejected()
        {
            var factory = Factory("nb-NO");
            var error = Assert.Throws<ConfigurationErrorsException>(() => factory.CreateHomophoneDetector(new HomophoneDetectorConfigurationKey("nb-NO")));
            Assert.Contains("engine word list file", error.Message);
        }

        [Fact]
        public void CultureWithoutConfusablesClaimIsRefused()
        {
            Assert.Throws<InvalidCredentialException>(() => Factory("nb-NO").CreateHomophoneDetector(new HomophoneDetectorConfigurationKey("en-GB")));
        }
    }
}
