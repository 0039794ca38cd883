using System;
using System.IO;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using Ixrarel.Authorization.Client;
using Xunit;

namespace Parts.Tests.AuthorizationClient
{
    public class TokenTests
    {
        [Fact]
        public void FileTokenPersistorSavesAndReadsAToken()
        {
            var file = Path.GetTempFileName();
            try
            {
                var persistor = new FileTokenPersistor(file);
                persistor.Save("first.token");
                persistor.Save("header.payload.signature");
                Assert.Equal("header.payload.signature", new FileTokenPersistor(file).Read());
            }
            finally
            {
                File.Delete(file);
            }
            Assert.Equal("", new FileTokenPersistor(file).Read());
        }

        [Fact]
        public void ActivatorAcceptsTokenOfItsCertificateAndRefusesAnotherKey()
        {
            var (cert, key) = TokenKit.MakeCertificate();
            var good = TokenKit.MakeToken(key, new Claim("ixrarel.speller", "en-GB"));
            var forged = TokenKit.MakeToken(TokenKit.MakeCertificate().key, new Claim("ixrarel.speller", "en-GB"));

            var domain = TokenKit.RunConfigured(Activate, ("cert", cert.RawData), ("good", good), ("forged", forged));

            Assert.Equal(true, domain.GetData("goodHasClaim"));
            Assert.Equal(false, domain.GetData("forgedAccepted"));
            AppDomain.Unload(domain);
        }

        private static void Activate()
        {
            var domain = AppDomain.CurrentDomain;
            var activator = new JwtTokenActivator(new X509Certificate2((byte[])domain.GetData("cert")));
            activator.Activate((string)domain.GetData("good"));
            domain.SetData("goodHasClaim", new ClaimsManager().HasClaim("ixrarel.speller", "en-GB"));
            try
            {
                activator.Activate((string)domain.GetData("forged"));
                domain.SetData("forgedAccepted", true);
            }
            catch (Exception)
            {
                domain.SetData("forgedAccepted", false);
            }
        }
    }
}
