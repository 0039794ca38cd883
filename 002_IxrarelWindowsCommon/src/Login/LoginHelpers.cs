/*
 * Opens the account site in the user's browser already signed in. A license token is exchanged at
 * the account server for a login key, and that key goes into the query of the LoginWithKey page.
 * The method is async void, so callers cannot await it. Any exception, including a missing
 * AccountAuthURL setting, is caught and logged at debug level.
 */
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Common.Licensing;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Net.Http;
using System.Web;
using IdentityModel.Client;

namespace Ixrarel.Windows.Common.Login
{
    public class LoginHelpers
    {
        static ILogger log = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(LoginHelpers));
        /// <summary>
        /// Opens AccountServer with auto login
        /// </summary>
        /// <param name="redirectUrl"></param>
        public static async void OpenAccountPageWithAutoLogin(IIxrarelProductConfig config, string redirectUrl="")
        {
            try
            {
                var url = ConfigurationManager.AppSettings["AccountAuthURL"];
                var accessToken = new LicenseManager(config).GetToken();
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    client.SetBearerToken(accessToken);
                    // The leading slash makes the path resolve from the host root, ignoring any
                    // path inside AccountAuthURL. A non-success status ends the method without a
                    // log entry.
                    var response = await client.GetAsync("/api/LoginKey");
                    if (response.IsSuccessStatusCode)
                    {
                        var loginKey = JsonConvert.DeserializeObject<KeyResult>(await response.Content.ReadAsStringAsync());
                        // ParseQueryString(string.Empty) yields an empty collection whose ToString
                        // URL-encodes the values, so a key "a b" is sent as Key=a+b.
                        var collection = HttpUtility.ParseQueryString(string.Empty);
                        collection["Key"] = loginKey.Key;
                        if (!string.IsNullOrEmpty(redirectUrl))
                        {
                            collection["return_url"] = redirectUrl;
                        }
                        var uri = new UriBuilder(url + "/account/LoginWithKey") { Query = collection.ToString() };
                        Process.Start(new ProcessStartInfo(uri.ToString()));
                    }
                }
            }
            catch(Exception ex)
            {
                log.Debug("Exception when opening account link: ", ex);
            }            
        }
        
        struct KeyResult
        {
            public string Key { get; set; }
        }
    }
}
