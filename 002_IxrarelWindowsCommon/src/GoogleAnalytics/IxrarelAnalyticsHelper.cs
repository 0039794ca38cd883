/*
 * Sends usage events as a JSON object to an endpoint read from app settings. The constructor
 * builds baseParameters with the user id, product name and version, and an OS description. The
 * PostEventRequest overloads fold category, action and label into eventType and eventInfo.
 * SendAsync then serializes the flat dictionary and posts it on a background task. A disabled
 * helper or a failed post yields an empty string.
 */
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Ixrarel.Windows.Common.GoogleAnalytics
{
    /// <summary>
    /// Posts usage events as JSON to the endpoint in the "IxrarelAnalyticsEndpoint" app setting.
    /// </summary>
    public class IxrarelAnalyticsHelper
    {
         
       
        private readonly Dictionary<string, string> baseParameters;

        private readonly HttpClient httpClient;

        private readonly bool isEnabled;

        public IxrarelAnalyticsHelper(string clientId, string appName, string appVersion, bool isEnabled)
        {
           
            httpClient = new HttpClient();
            this.isEnabled = isEnabled;

            baseParameters = new Dictionary<string, string>
            {
                { "userid", clientId},
                {"productName", appName},
                {"productVersion", appVersion},
                 {"operationSystem", Common.CommonHelpers.SystemInfoHelper.GetOSVersionNameWithBits()}
            };
        }

        /// <summary>
        /// Adds the two per-event keys to a copy, leaving baseParameters unchanged between events.
        /// </summary>
        private Dictionary<string, string> CreateEventParameters(string eventType, string eventInfo)
        {
           
            return new Dictionary<string, string>(baseParameters)
            {
                 {"eventType", eventType},
                  {"eventInfo", eventInfo},
            };
        }
        /// <summary>
        /// Category and action are joined with "|" into the event type, and the label becomes
        /// eventInfo. For example, ("Menu", "Open", "x") posts eventType "Menu|Open" and eventInfo
        /// "x". With two string arguments, overload resolution picks the eventType/eventInfo
        /// overload because it needs no default.
        /// </summary>
        public async Task<string> PostEventRequest(string category, string action, string label = "") 
        {
            return await PostEventRequest(category + "|" + action, label);
        }
        /// <summary>
        /// Builds the label "Proc: &lt;process&gt;|Class:&lt;class&gt;" (empty parts for a null
        /// handler) and routes through the three-string overload, so the event type becomes
        /// "category|action".
        /// </summary>
        public async Task<string> PostEventRequest(string category, string action, IDocumentOperations docHandler)
        {
            return await PostEventRequest(category,action, "Proc: " + docHandler?.ProcessName + "|Class:" + docHandler?.ClassName);
        }
        public async Task<string> PostEventRequest(string eventType, string eventInfo = "")
        {
            var parameters = CreateEventParameters(eventType, eventInfo);
            return await SendAsync(parameters);
        }

        /// <summary>
        /// Returns the HTTP status code name, or "" when disabled or when the post throws inside
        /// the task.
        /// </summary>
        private async Task<string> SendAsync(Dictionary<string, string> parameters)
        {
           
                return await Task.Factory.StartNew(() =>
              {
                      if (!isEnabled) return "";


                      // Serialization happens before the try, so an exception here faults the
                      // returned task instead of yielding "".
                      var jsonString = SerializeParameters(parameters);

                          try
                          {
                              using (StringContent content = new StringContent(jsonString, Encoding.UTF8, "application/json"))
                              {
                                  var contentResult = new StringContent(content.ReadAsStringAsync().Result);

                                  // The JSON body is posted as application/json in UTF-8, and the
                                  // endpoint setting is read again on every call.
                                  var result = httpClient.PostAsync(ConfigurationManager.AppSettings["IxrarelAnalyticsEndpoint"], content).Result;
                                  return result.StatusCode.ToString();
                              }
                             
                          }
                          catch (Exception)
                          {
                          }

                  return "";
              });
            
        }

        private string SerializeParameters(Dictionary<string, string> parameters)
        {
            // A flat string dictionary becomes one JSON object, e.g.
            // {"userid":"u1","productName":"App",...}.
            return JsonConvert.SerializeObject(parameters);
        }
    }
}
