/*
 * Turns requests into JSON strings: Json.NET serializes UpgradeSchoolRequest, and the
 * data-contract serializer handles Request; the compiler picks the overload from the argument's
 * static type.
 */
using Newtonsoft.Json;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Ixrarel.Authorization.Common.Requests
{
    public class RequestSerializer
    {
        public static string ToJson(Request aRequest)
        {
            // Uses the runtime type so a derived request's own members are written too; null falls
            // back to Request.
            var ser = new DataContractJsonSerializer(aRequest == null ? typeof(Request) : aRequest.GetType());

            using (var ms = new MemoryStream())
            {
                ser.WriteObject(ms, aRequest);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static string ToJson(UpgradeSchoolRequest aRequest)
        {
            return JsonConvert.SerializeObject(aRequest);
        }
    }
}
