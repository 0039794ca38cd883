using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Microsoft.IdentityModel.Tokens;

namespace Parts.Tests.AuthorizationClient
{
    /// <summary>Test certificates, tokens, and an AppDomain whose config holds TokenValidationParameters.</summary>
    internal static class TokenKit
    {
        /// <summary>Carries a failure out of the other domain as a plain exception (xunit's aren't serializable).</summary>
        [Serializable]
        private class Runner
        {
            public CrossAppDomainDelegate Callback;

            public void Run()
            {
                try
                {
                    Callback();
                }
                catch (Exception e)
                {
                    throw new Exception(e.ToString());
                }
            }
        }

        public const string Issuer = "https://licence.test";
        public const string Audience = "ixrarel.app";

        /// <summary>A self-signed certificate (public part) and the key that signs for it.</summary>
        public static (X509Certificate2 cert, RSA key) MakeCertificate()
        {
            var key = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(),
                IssuerName = "CN=licence.test",
                SubjectName = "CN=licence.test",
                NotBefore = DateTime.UtcNow.AddDays(-1),
                NotAfter = DateTime.UtcNow.AddDays(1),
                SubjectPublicKey = key
            };
            return (new X509Certificate2(builder.Sign(key)), key);
        }

        public static string MakeToken(RSA signer, params Claim[] claims)
        {
            var credentials = new SigningCredentials(new RsaSecurityKey(signer), SecurityAlgorithms.RsaSha256);
            return new JwtSecurityTokenHandler().CreateEncodedJwt(Issuer, Audience, new ClaimsIdentity(claims),
                DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddHours(1), DateTime.UtcNow, credentials);
        }

        /// <summary>Runs a static method in a new AppDomain configured as a host must be; returns the domain for its data.</summary>
        public static AppDomain RunConfigured(CrossAppDomainDelegate callback, params (string key, object value)[] data)
        {
            return RunConfigured(callback, new XElement[0], data);
        }

        /// <summary>Same, with further config sections: their declarations ("section" elements) and elements.</summary>
        public static AppDomain RunConfigured(CrossAppDomainDelegate callback, XElement[] sections, params (string key, object value)[] data)
        {
            // The runner may shadow-copy this assembly; the code base is where its dependencies are.
            var assemblyPath = new Uri(typeof(TokenKit).Assembly.CodeBase).LocalPath;
            var baseConfig = assemblyPath + ".config";
            var doc = File.Exists(baseConfig) ? XDocument.Load(baseConfig) : new XDocument(new XElement("configuration"));
            var declarations = doc.Root.Element("configSections");
            if (declarations == null)
            {
                declarations = new XElement("configSections");
                doc.Root.AddFirst(declarations);
            }
            declarations.Add(new XElement("section",
                new XAttribute("name", "TokenValidationParameters"),
                new XAttribute("type", "System.Configuration.NameValueSectionHandler, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")),
                sections.Where(e => e.Name == "section"));
            declarations.AddAfterSelf(new XElement("TokenValidationParameters",
                new XElement("add", new XAttribute("key", "ValidAudience"), new XAttribute("value", "other;" + Audience)),
                new XElement("add", new XAttribute("key", "ValidIssuer"), new XAttribute("value", Issuer))),
                sections.Where(e => e.Name != "section"));
            var configFile = Path.Combine(Path.GetTempPath(), "tokenkit-" + Guid.NewGuid() + ".config");
            doc.Save(configFile);

            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(assemblyPath),
                ConfigurationFile = configFile
            };
            var domain = AppDomain.CreateDomain("configured-" + Guid.NewGuid(), null, setup);
            foreach (var (key, value) in data)
            {
                domain.SetData(key, value);
            }
            domain.DoCallBack(new Runner { Callback = callback }.Run);
            File.Delete(configFile);
            return domain;
        }
    }
}
