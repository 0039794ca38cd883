/*
 * Wraps payloads in an envelope tagged with the message type, serializes it with Json.NET and
 * sends it over an XDMessaging broadcaster to a channel. The object overload serializes first and
 * hands its JSON to the string overload.
 */
using Ixrarel.Windows.Common.BrowserSupport;
using Newtonsoft.Json;
using System;
using XDMessaging;

namespace Ixrarel.LingX.BrowsersSupport
{

    public class MessageBroadcaster : IMessageBroadcaster
    {
        private struct Envelope
        {
            public string Type { get; set; }
            public object Data { get; set; }
        }

        /// <summary>
        /// Static, so all instances share one broadcaster and each constructor call replaces it.
        /// </summary>
        private static IXDBroadcaster _broadcaster;
        private const string DefaultChannel = "ixrarelBroadcast";

        public MessageBroadcaster()
        {
            try
            {
                _broadcaster = new XDMessagingClient().Broadcasters.GetBroadcasterForMode(XDTransportMode.Compatibility);
            }
            catch (Exception)
            {
            }
        }

        public void Broadcast(string json, BroadcasterMessegeType type, string channel = DefaultChannel)
        {
            // Parsing the JSON lets Data nest as an object rather than an escaped string, e.g.
            // {"a":1} becomes {"Type":"...","Data":{"a":1}}.
            var envelope = new Envelope() { Type = type.ToString(), Data = JsonConvert.DeserializeObject(json) };
            var envelopeJson = JsonConvert.SerializeObject(envelope);
            _broadcaster.SendToChannel(channel, envelopeJson);
        }

        public void Broadcast(object serializableObject, BroadcasterMessegeType type, string channel = DefaultChannel)
        {
            var objectToJson = JsonConvert.SerializeObject(serializableObject);
            Broadcast(objectToJson, type, channel);
        }

    }
}
