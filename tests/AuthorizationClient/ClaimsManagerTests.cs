using System;
using System.Security.Claims;
using Ixrarel.Authorization.Client;
using Ixrarel.Authorization.Common;
using Xunit;

namespace Parts.Tests.AuthorizationClient
{
    public class ClaimsManagerTests
    {
        internal static ClaimsPrincipal Principal(params Claim[] claims)
        {
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "test"));
        }

        [Fact]
        public void HasClaimHonoursPlainExpiringAndMissingClaims()
        {
            var later = UnixTime.GetCurrentUnixTimestampSeconds() + 3600;
            var earlier = UnixTime.GetCurrentUnixTimestampSeconds() - 3600;
            var manager = new ClaimsManager(Principal(
                new Claim("ixrarel.speller", "en-GB"),
                new Claim("ixrarel.voice", "anna:" + later),
                new Claim("ixrarel.dictionary", "oxford:" + earlier)));

            Assert.True(manager.HasClaim("ixrarel.speller", "EN-gb"));
            Assert.True(manager.HasClaim("ixrarel.voice", "anna"));
            Assert.False(manager.HasClaim("ixrarel.dictionary", "oxford"));
            Assert.False(manager.HasClaim("ixrarel.speller", "de-DE"));
            Assert.False(manager.HasClaim("ixrarel.editor", "any"));
        }
    }
}
