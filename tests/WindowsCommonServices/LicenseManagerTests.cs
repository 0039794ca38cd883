using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Licensing;
using Parts.Tests.AuthorizationClient;
using Xunit;

namespace Parts.Tests.WindowsCommonServices
{
    /// <summary>The product's config with its data folders in a test folder.</summary>
    internal class TestProductConfig : ProgramProductConfig
    {
        private readonly string folder;
        public TestProductConfig(string folder) { this.folder = folder + "/"; }
        public override string ApplicationDataFolder => folder;
        public override string CommonApplicationDataFolder => folder;
    }

    /// <summary>
    /// The licence server is a listener on 127.0.0.1 that publishes its certificate and refuses
    /// every token request; the manager runs in its own domain (it reaches System.Web's HttpException).
    /// </summary>
    public class LicenseManagerTests
    {
        [Fact]
        public void WithARefusingServerNoSavedOrForeignTokenIsLoadedAndNoKeyActivates()
        {
            var (cert, _) = TokenKit.MakeCertificate();
            var (_, otherKey) = TokenKit.MakeCertificate();
            // A legacy token (no user name): the manager would take it after the refused renewal if its signature passed.
            var foreignToken = TokenKit.MakeToken(otherKey, new Claim("ixrarel.productvariant", "TEXTPILOTPLUSS"));
            var folder = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var requests = 0;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        var context = listener.GetContext();
                        Interlocked.Increment(ref requests);
                        var jwks = context.Request.Url.AbsolutePath == "/.well-known/jwks";
                        var bytes = Encoding.UTF8.GetBytes(jwks ? "{\"keys\":[{\"x5c\":[\"" + Convert.ToBase64String(cert.RawData) + "\"]}]}" : "{\"error\":\"invalid_client\"}");
                        context.Response.StatusCode = jwks ? 200 : 400;
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
                try
                {
                    var domain = TokenKit.RunConfigured(LoadAndActivate, ("folder", folder), ("address", $"http://127.0.0.1:{port}"), ("foreign", foreignToken));
                    AppDomain.Unload(domain);
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
            Assert.True(requests > 0);
        }

        private static void LoadAndActivate()
        {
            var domain = AppDomain.CurrentDomain;
            LicenseManager.LicenseServerBaseAddress = (string)domain.GetData("address");
            var manager = new LicenseManager(new TestProductConfig((string)domain.GetData("folder")));

            Assert.False(manager.LoadToken());
            Assert.NotEqual(LicenseActivationResult.Success, manager.Activate("TEXTPILOT-0000-0000"));
            Assert.False(File.Exists(manager.GetLicenseFileName()));

            File.WriteAllText(manager.GetLicenseFileName(), (string)domain.GetData("foreign"));
            Assert.False(manager.LoadToken());
            Assert.False(manager.IsLegacyTokenOnDisk());
            Assert.NotEqual(LicenseActivationResult.Success, manager.LicenseActivationResultCheck());
            Assert.False(new Ixrarel.Authorization.Client.ClaimsManager().HasClaim("ixrarel.productvariant", "TEXTPILOTPLUSS"));
        }

        [Fact]
        public void ClaimsDecideLegacyDemoAddonAndErrorResults()
        {
            var manager = new LicenseManager(new ProgramProductConfig());
            var previous = Thread.CurrentPrincipal;
            try
            {
                Thread.CurrentPrincipal = Principal(new Claim("ixrarel.licensetype", "TEXTPILOTPLUSS,DEMO"));
                Assert.True(manager.IsShortDemoToken());
                Assert.True(manager.IsLegacyTokenLoaded());
                Thread.CurrentPrincipal = Principal(new Claim("ixrarel.licensetype", "TEXTPILOTPLUSS,DEMO"), new Claim("ixrarel.licensetype", "TEXTPILOTPLUSS,FULL"), new Claim("name", "pupil"));
                Assert.False(manager.IsShortDemoToken());
                Assert.False(manager.IsLegacyTokenLoaded());
                Assert.Equal("pupil", manager.GetUsername());
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
            }

            Assert.Equal(LicenseActivationResult.EmptyClaimsList, manager.LicenseActivationResultCheckTestable(new Claim[0]));
            Assert.Equal(LicenseActivationResult.TooManyActivations, manager.LicenseActivationResultCheckTestable(new[] { new Claim("ixrarel.errorcode", "TOO_MANY_ACTIVATIONS") }));
            Assert.Equal(LicenseActivationResult.WrongActivationCode, manager.LicenseActivationResultCheckTestable(new[] { new Claim("name", "pupil") }));
            Assert.Equal(LicenseActivationResult.ValidAddonKey, manager.LicenseActivationResultCheckTestable(new[] { new Claim("ixrarel.productvariant", "TEXTPILOTTYSKORDBOK") }));
            Assert.Equal(LicenseActivationResult.Success, manager.LicenseActivationResultCheckTestable(new[] { new Claim("ixrarel.productvariant", "TEXTPILOTPLUSS") }));
        }

        private static ClaimsPrincipal Principal(params Claim[] claims) => new ClaimsPrincipal(new ClaimsIdentity(claims, "test"));
    }
}
