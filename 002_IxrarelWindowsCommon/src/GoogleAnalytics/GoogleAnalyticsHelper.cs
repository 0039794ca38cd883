/*
 * Builds Google Analytics Measurement Protocol hits (screen views, events and exceptions) as
 * key/value pairs and posts them from a background task. The constructor fills baseParameters once
 * with the protocol version, tracking id, client id, primary screen working-area size and
 * installed UI culture. Every Post method copies that dictionary, adds its hit type and fields and
 * an optional session control flag, then hands it to SendAsync. When the helper is disabled or the
 * post throws, callers get an empty string instead of a status code.
 */
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixrarel.Windows.Common.GoogleAnalytics
{
    public class GoogleAnalyticsHelper
    {
        // Google Analytics for Measurement Protocol
// https://developers.google.com/analytics/devguides/collection/protocol/v1/devguide

        private readonly string appName;
        private readonly string appVersion;
        private readonly ILogger logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(GoogleAnalyticsHelper));

        /// <summary>
        /// Holds the fields sent with every hit. Each request works on a copy, so per-hit keys
        /// never carry over into later hits.
        /// </summary>
        private Dictionary<string, string> baseParameters;

        private readonly HttpClient httpClient;

        private readonly bool isEnabled;

        public GoogleAnalyticsHelper(string trackingId, string clientId, string appName, string appVersion, bool isEnabled)
        {
            this.appName = appName;
            this.appVersion = appVersion;
            httpClient = new HttpClient();
            this.isEnabled = isEnabled;

            baseParameters = new Dictionary<string, string>
            {
                {"v", "1"},
                {"tid", trackingId},
                {"cid", clientId},
                {"sr", $"{System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width}x{System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height}"},
                {"ul", CultureInfo.InstalledUICulture.Name},
            };
        }

        /// <summary>
        /// Only the exact strings "start" and "end" add an "sc" field; an empty or any other value
        /// leaves the hit without one. Dictionary.Add throws on a duplicate key, so this runs once
        /// per dictionary.
        /// </summary>
        private void AddSessionControl(string sessionControl, ref Dictionary<string, string> parameters)
        {
            if (sessionControl == "start" || sessionControl == "end")
            {
                parameters.Add("sc", sessionControl);
            }
        }

        /// <summary>
        /// Screen views carry the app name and version ("an", "av") and the screen name in "cd";
        /// the event and exception hits here do not send the app name or version.
        /// </summary>
        public async Task<string> PostScreenViewRequest(string screenName, string sessionControl = "")
        {
            var parameters = new Dictionary<string, string>(baseParameters);
            parameters.Add("t", "screenview");
            parameters.Add("an", appName);
            parameters.Add("av", appVersion);
            parameters.Add("cd", screenName);
            AddSessionControl(sessionControl, ref parameters);

            return await SendAsync(parameters);
        }

        /// <summary>
        /// Label and value are optional. A null or empty label omits "el", and the sentinel -1
        /// omits "ev", so -1 itself cannot be sent as a value; value 5, for example, adds "ev" =
        /// "5".
        /// </summary>
        private Dictionary<string, string> CreateEventParameters(string category, string action, string label = "", int value = -1, string sessionControl = "")
        {
            var parameters = new Dictionary<string, string>(baseParameters);
            parameters.Add("t", "event");
            parameters.Add("ec", category);
            parameters.Add("ea", action);

            if (!string.IsNullOrEmpty(label))
            {
                parameters.Add("el", label);
            }

            if (value != -1)
            {
                parameters.Add("ev", value.ToString());
            }

            AddSessionControl(sessionControl, ref parameters);

            return parameters;
        }

        public async Task<string> PostEventRequest(string category, string action, string label = "", int value = -1, string sessionControl = "")
        {
            var parameters = CreateEventParameters(category, action, label, value, sessionControl);

            return await SendAsync(parameters);
        }

        public async Task<string> PostEventRequest(string category, string action, IDocumentOperations docHandler, int value = -1, string sessionControl = "")
        {
            // Null parts concatenate as empty text, so a null handler gives the label "Proc:
            // |Class:" rather than throwing.
            var parameters = CreateEventParameters(category, action, "Proc: " + docHandler?.ProcessName + "|Class:" + docHandler?.ClassName, value, sessionControl);

            return await SendAsync(parameters);
        }

        /// <summary>
        /// The description goes in "exd" and the fatal flag is sent as "1" or "0" in "exf".
        /// </summary>
        public async Task<string> PostExceptionRequest(string exception, bool isFatal, string sessionControl = "")
        {
            var parameters = new Dictionary<string, string>(baseParameters);
            parameters.Add("t", "exception");
            parameters.Add("exd", exception);
            parameters.Add("exf", isFatal ? "1" : "0");
            AddSessionControl(sessionControl, ref parameters);

            return await SendAsync(parameters);
        }

        /// <summary>
        /// Runs the post on a thread-pool task and blocks there on the HTTP results. It returns the
        /// response status code name, such as "OK", or "" when disabled or when anything inside the
        /// task throws, because the catch swallows every exception.
        /// </summary>
        private async Task<string> SendAsync(Dictionary<string, string> parameters)
        {
            return await Task.Factory.StartNew(() =>
            {
                if (!isEnabled) return "";

                try
                {
                      using (var content = new FormUrlEncodedContent(parameters))
                    {
                        // The form-encoded body is read back as a string and re-wrapped in
                        // StringContent, so it goes out with StringContent's default text/plain
                        // UTF-8 content type.
                        var contentResult = new StringContent(content.ReadAsStringAsync().Result);
                        logger.Debug("Post content.");
                        var result = httpClient.PostAsync("https://www.google-analytics.com/collect", contentResult);
                        logger.Debug("EnsureSuccessStatusCode");
                        logger.Debug($" code {result.Result.StatusCode}");
                        // Non-success codes are returned by name rather than thrown.
                        return result.Result.StatusCode.ToString();
                    }
                    
                }
                catch (Exception)
                {
                }
            
                return "";
            });
            
        }
    }
}
