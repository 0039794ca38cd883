/*
 * Reply body for a liveness check: a single ResponseString that is "Pong" unless set to something
 * else.
 */
using System.Runtime.Serialization;

namespace Ixrarel.Windows.Common.SpellerServer
{
    [DataContract]
    public class PingJsonSvcResult
    {
        private string _responseString = "Pong";
        [DataMember]
        public string ResponseString
        {
            get { return _responseString; }
            set { _responseString = value; }
        }
    }
}
