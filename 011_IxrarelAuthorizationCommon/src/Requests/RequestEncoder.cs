/*
 * Inverse of RequestDecoder: serializes a request to JSON with Json.NET and Base64-encodes its
 * UTF-8 bytes.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace Ixrarel.Authorization.Common.Requests
{
    public class RequestEncoder
    {
        public static string Encode(IRequest aRequest)
        {
            var json = JsonConvert.SerializeObject(aRequest);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
    }
}
