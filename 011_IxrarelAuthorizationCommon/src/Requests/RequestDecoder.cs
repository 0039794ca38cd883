/*
 * Turns a Base64 string of UTF-8 JSON back into a typed request. The JSON is first read as a
 * dictionary to find the request type name. That name is mapped to a class in this namespace, and
 * the JSON is then deserialized again as that class.
 */
using Ixrarel.Authorization.Common.Requests;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Ixrarel.Authorization.Common.Requests
{
    public class RequestDecoder
    {
        public static IRequest Decode(string anEncodedRequest)
        {
            try
            {
                string decodedRequest = DecodeString(anEncodedRequest);
                var jObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(decodedRequest);
                // The key match ignores case, so "RequestType" and "requesttype" both work.
                var requestTypeName = (string)jObj.First(x => x.Key.ToLower() == "requesttype").Value;
                Type requestType = Type.GetType($"Ixrarel.Authorization.Common.Requests.{requestTypeName}, Ixrarel.Authorization.Common");
                return (IRequest)JsonConvert.DeserializeObject(decodedRequest, requestType);
            }
            catch (Exception ex)
            {
                // Bad Base64, invalid JSON or a missing request type key all surface as an
                // ArgumentException wrapping the cause.
                throw new ArgumentException("Could not decode a request from the value supplied", ex);
            }
        }

        private static string DecodeString(string encodedString)
        {
            byte[] byteArray = Convert.FromBase64String(encodedString);
            return Encoding.UTF8.GetString(byteArray);
        }

    }
}
