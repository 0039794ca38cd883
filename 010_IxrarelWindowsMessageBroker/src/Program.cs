/*
 * Relays messages between a broadcast channel and this process's standard streams using
 * length-prefixed frames. Each datagram arriving on the "ixrarelBroadcast" channel is written to
 * standard output as a 4-byte little-endian byte count followed by its text. Main then blocks
 * reading frames from standard input and exits when a frame's length is zero or its JSON "text"
 * field equals "stop".
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using XDMessaging;
using XDMessaging.Entities;

namespace Ixrarel.Windows.MessageBroker
{
    class Program
    {
        private struct Message
        {
            public string text;
            public string command;
            public string sender;
        }

        static string[] argStrings;

        static void Main(string[] args)
        {
            // UTF-8 without a byte-order mark, so the bytes Console.Write emits match the count
            // GetByteCount puts in the prefix.
            Console.OutputEncoding = new UTF8Encoding(false);

            var listener = new XDMessagingClient().Listeners.GetListenerForMode(XDTransportMode.Compatibility);
            argStrings = args;
            listener.RegisterChannel("ixrarelBroadcast");
            // This handler runs whenever a datagram arrives, independently of the stdin loop
            // below, and forwards only datagrams on this channel.
            listener.MessageReceived += (o, e) => {
                if (e.DataGram.Channel == "ixrarelBroadcast") {
                    OpenStandardStreamOut(e.DataGram.Message);
                }
            };
            OpenStandardStreamOut("{\"info\":\"Messagebroker started\"}");

            bool running = true;
            while (running) {
                string message = OpenStandardStreamIn();
                if (message == null) {
                    running = false;
                }
                else {
                    // An empty frame is skipped rather than parsed, and the loop keeps reading.
                    if (message != string.Empty) {                        
                        Message _message = JsonConvert.DeserializeObject<Message>(message);
                        if (_message.text == "stop") {
                            running = false;                            
                        }
                    }
                }
            }
        }
                        
        private static string OpenStandardStreamIn()
        {
            Stream stdIn = Console.OpenStandardInput();
            int arryUintLength = 0;
            byte[] intByteArray = new byte[4];
            stdIn.Read(intByteArray, 0, 4);
            // The length is read in the machine's byte order, and a zero length makes Main end its
            // loop.
            arryUintLength = BitConverter.ToInt32(intByteArray, 0);

            if ( arryUintLength == 0) {
                return null;
            }            

            string arrayString = "";
            for(int i = 0; i < arryUintLength; i++) {                
                arrayString += ((char)stdIn.ReadByte()).ToString();
            }
            return arrayString;
        }

        private static void OpenStandardStreamOut(string jsonStringData)
        {            
            int bufferLength = Encoding.UTF8.GetByteCount(jsonStringData);

            Stream stdOut = Console.OpenStandardOutput();

            // Low byte first, so a length of 300 gives the bytes 44, 1, 0, 0.
            stdOut.WriteByte((byte)((bufferLength >> 0) & 0xFF));
            stdOut.WriteByte((byte)((bufferLength >> 8) & 0xFF));
            stdOut.WriteByte((byte)((bufferLength >> 16) & 0xFF));
            stdOut.WriteByte((byte)((bufferLength >> 24) & 0xFF));
            // Flushing here writes the prefix out before the text that Console.Write sends through
            // its own writer.
            stdOut.Flush();
            Console.Write(jsonStringData);
        }
    }
}
