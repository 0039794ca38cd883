using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Ixrarel.Windows.Common;
using Ixrarel.Windows.Common.Settings;
using Prilalio.Appsettings.V1Alpha2;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    /// <summary>
    /// The user's cloud settings against an in-process TLS gRPC server on 127.0.0.1 (the test
    /// App.config's cloudsettingsendpoint and cloudsettingsrootcertificates) and a local API token
    /// endpoint under licenseserverbaseaddress.
    /// </summary>
    public class CloudSettingsManagerTests
    {
        private class SettingsServer : AppsettingsService.AppsettingsServiceBase
        {
            public readonly Dictionary<string, Settings> Records = new Dictionary<string, Settings>();
            public readonly List<string> Authorizations = new List<string>();

            private void Seen(ServerCallContext context) => Authorizations.Add(context.RequestHeaders.GetValue("authorization"));

            public override Task<Settings> GetSettings(GetSettingsRequest request, ServerCallContext context)
            {
                Seen(context);
                return Task.FromResult(Records.TryGetValue(request.Name, out var found) ? found : new Settings { Name = request.Name });
            }

            public override Task<Settings> UpdateSettings(UpdateSettingsRequest request, ServerCallContext context)
            {
                Seen(context);
                var stored = request.Settings.Clone();
                stored.UpdateTime = Timestamp.FromDateTime(DateTime.UtcNow);
                Records[stored.Name] = stored;
                return Task.FromResult(stored);
            }

            public override Task<Empty> DeleteSettings(DeleteSettingsRequest request, ServerCallContext context)
            {
                Seen(context);
                Records.Remove(request.Name);
                return Task.FromResult(new Empty());
            }
        }

        private static string Base64Url(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        [Fact]
        public async Task SettingsAreMergedOnUpdateReadBackAndDeleted()
        {
            long exp = (long)(DateTime.UtcNow.AddHours(1) - new DateTime(1970, 1, 1)).TotalSeconds;
            string apiToken = Base64Url("{\"alg\":\"none\"}") + "." + Base64Url("{\"exp\":" + exp + "}") + ".";
            var tokenServer = new HttpListener();
            tokenServer.Prefixes.Add(ConfigurationManager.AppSettings["licenseserverbaseaddress"] + "/");
            tokenServer.Start();
            var tokens = Task.Run(() =>
            {
                while (tokenServer.IsListening)
                {
                    HttpListenerContext context;
                    try { context = tokenServer.GetContext(); } catch (Exception) { return; }
                    bool known = context.Request.Headers["Authorization"] == "Bearer user-token" && context.Request.Url.AbsolutePath == "/api/LingapiToken";
                    context.Response.StatusCode = known ? 200 : 401;
                    byte[] body = Encoding.UTF8.GetBytes(known ? "\"" + apiToken + "\"" : string.Empty);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            var settingsServer = new SettingsServer();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var server = new Server
            {
                Services = { AppsettingsService.BindService(settingsServer) },
                Ports = { new ServerPort("127.0.0.1", new Uri("http://" + ConfigurationManager.AppSettings["cloudsettingsendpoint"]).Port,
                    new SslServerCredentials(new[] { new KeyCertificatePair(File.ReadAllText(Path.Combine(dir, "WindowsCommon/cloudsettings.crt")), File.ReadAllText(Path.Combine(dir, "WindowsCommon/cloudsettings.key"))) })) }
            };
            server.Start();
            try
            {
                var manager = new CloudSettingsManager(new ProgramProductConfig(), "user-token");
                var empty = await manager.GetSettings();
                Assert.Null(empty.UpdateTime);

                await manager.UpdateSettings(new Dictionary<string, string> { ["Voice"] = "Anna", ["Speed"] = "1" });
                await manager.UpdateSettings(new Dictionary<string, string> { ["Speed"] = "2" });
                var read = await manager.GetSettings();
                Assert.Equal("apps/Textpilot/settings", read.Name);
                Assert.Equal(new Dictionary<string, string> { ["Voice"] = "Anna", ["Speed"] = "2" }, await manager.MapFieldToDictionary(read.Values));
                Assert.NotNull(read.UpdateTime);

                await manager.DeleteSettings();
                Assert.Empty(settingsServer.Records);
                Assert.All(settingsServer.Authorizations, a => Assert.Equal("Bearer " + apiToken, a));
            }
            finally
            {
                await server.ShutdownAsync();
                tokenServer.Close();
                await tokens;
            }
        }
    }
}
