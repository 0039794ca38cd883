using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Ixrarel.Authorization.Client;
using Ixrarel.Authorization.Common.Requests;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Parts.Tests.AuthorizationClient
{
    public class TokenRetrieverTests
    {
        [Fact]
        public void RetrieverSendsClientCredentialsAndValidatesTheAnsweredToken()
        {
            var (cert, key) = TokenKit.MakeCertificate();
            var token = TokenKit.MakeToken(key, new Claim("ixrarel.dictionary", "Vega.en"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var requests = new List<(string path, string body)>();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                var server = Task.Run(() =>
                {
                    foreach (var answer in new[] { (200, "{\"access_token\":\"" + token + "\",\"token_type\":\"Bearer\",\"expires_in\":3600}"), (400, "{\"error\":\"invalid_client\"}") })
                    {
                        var context = listener.GetContext();
                        using (var reader = new StreamReader(context.Request.InputStream))
                        {
                            requests.Add((context.Request.Url.AbsolutePath, reader.ReadToEnd()));
                        }
                        var bytes = Encoding.UTF8.GetBytes(answer.Item2);
                        context.Response.StatusCode = answer.Item1;
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });

                var domain = TokenKit.RunConfigured(Retrieve, ("cert", cert.RawData), ("address", $"http://127.0.0.1:{port}"));
                server.Wait(TimeSpan.FromSeconds(30));

                Assert.Equal(token, domain.GetData("token"));
                Assert.Equal(true, domain.GetData("hasClaim"));
                Assert.Equal(400, domain.GetData("errorCode"));
                AppDomain.Unload(domain);
            }

            var (path, body) = requests[0];
            // parsed by hand: System.Web's HttpUtility would hook Mono's configuration system for this whole test domain
            var form = body.Split('&').Select(pair => pair.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
            Assert.Equal("/connect/token", path);
            Assert.Equal("client_credentials", form["grant_type"]);
            Assert.Equal("app.lingx", form["scope"]);
            Assert.Equal("secret", form["client_secret"]);
            Assert.Equal("app.lingx", RequestDecoder.Decode(form["client_id"]).AppId);
        }

        private static void Retrieve()
        {
            var domain = AppDomain.CurrentDomain;
            var keys = new List<SecurityKey> { new X509SecurityKey(new X509Certificate2((byte[])domain.GetData("cert"))) };
            var request = new Request { RequestType = RequestTypes.GetSchoolClaims, AppId = "app.lingx" };
            var retriever = TokenRetriever.Create((string)domain.GetData("address"), request, "secret", keys);

            domain.SetData("token", retriever.Retrieve(out var principal));
            domain.SetData("hasClaim", new ClaimsManager(principal).HasClaim("ixrarel.dictionary", "Vega.en"));
            try
            {
                retriever.Retrieve();
            }
            catch (HttpException e)
            {
                domain.SetData("errorCode", e.GetHttpCode());
            }

        }
    }
}
