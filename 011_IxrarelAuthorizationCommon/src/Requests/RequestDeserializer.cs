/*
 * Parses plain JSON, not Base64, into an ActivateDesktopRequest with DataContractJsonSerializer,
 * which maps the lowercase DataMember keys onto properties; unlike RequestDecoder, it targets only
 * this one type.
 */
using System.Net;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace Ixrarel.Authorization.Common.Requests
{
    public class RequestDeserializer
    {
        public static ActivateDesktopRequest FromJson(string aRequestInJson)
        {
            using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(aRequestInJson)))
            {
                var _request = (ActivateDesktopRequest)new DataContractJsonSerializer(typeof(ActivateDesktopRequest)).ReadObject(ms);
                return _request;
            }
        }
    }
}
