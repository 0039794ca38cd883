/*
 * Builds an OidcClient for the account server from AppSettings. It first sets LoginUris.RandomPort
 * so that the client's redirect URIs point at the port the local listener uses. Settings are read
 * on every access, so a missing key yields null.
 */
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using System;
using System.Configuration;

namespace Ixrarel.Windows.Common.Login
{
    public class OidcClientFactory
    {
        public static string AccountAuthUrl => ConfigurationManager.AppSettings["AccountAuthURL"];

        public static string AccountClientId => ConfigurationManager.AppSettings["AccountClientID"];

        public static OidcClient Create(IBrowser browser = null)
        {
            // A SystemBrowser brings its own probed port. Any other browser, or none, gets a
            // freshly probed port, which is 0 when the whole range is busy.
            if (browser is SystemBrowser sb)
            {
                LoginUris.RandomPort = sb.Port;
            }
            else
            {
                LoginUris.RandomPort = SystemBrowser.GetReservedPortNumber();
            }

            // Form-post response mode matches SystemBrowser, which waits for a POST. The 20-minute
            // ClockSkew widens the accepted token time window.
            var clientOptions = new OidcClientOptions
            {
                Authority = AccountAuthUrl,

                ClientId = AccountClientId,
                ClientSecret = "secret",

                Scope = "openid profile api1 ProductResources offline_access prilalio",

                RedirectUri = LoginUris.OptionsRedirect,
                PostLogoutRedirectUri = LoginUris.OptionsPostLogoutRedirect,

                ResponseMode = OidcClientOptions.AuthorizeResponseMode.FormPost,
                Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode,
                ClockSkew = TimeSpan.FromMinutes(20)
            };

            // Without a browser the options keep the library's default browser.
            if (browser != null)
            {
                clientOptions.Browser = browser;
            }

            var client = new OidcClient(clientOptions);

            return client;
        }
    }
}
