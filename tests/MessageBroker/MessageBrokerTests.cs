using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using XDMessaging;
using Xunit;

namespace Parts.Tests.MessageBroker
{
    public class MessageBrokerTests
    {
        private static Process StartBroker()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ixrarel.Windows.MessageBroker.exe");
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
        }

        private static void Run(Action<Process> test)
        {
            using (var broker = StartBroker())
            {
                try
                {
                    test(broker);
                }
                finally
                {
                    if (!broker.HasExited) broker.Kill();
                }
            }
        }

        private static string ReadFrame(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var read = Task.Run(() => Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32())));
            Assert.True(read.Wait(10000), "no frame on stdout");
            return read.Result;
        }

        private static void WriteFrame(Process broker, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            var stdin = broker.StandardInput.BaseStream;
            stdin.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            stdin.Write(bytes, 0, bytes.Length);
            stdin.Flush();
        }

        [Fact]
        public void BroadcastComesOutFramedAndStopFrameEndsBroker()
        {
            Run(broker =>
            {
                var stdout = broker.StandardOutput.BaseStream;
                Assert.Equal("{\"info\":\"Messagebroker started\"}", ReadFrame(stdout));

                // sent the way 015's MessageBroadcaster sends
                new XDMessagingClient().Broadcasters.GetBroadcasterForMode(XDTransportMode.Compatibility)
                    .SendToChannel("ixrarelBroadcast", "{\"Type\":\"Word\",\"Data\":\"blå\"}");
                Assert.Equal("{\"Type\":\"Word\",\"Data\":\"blå\"}", ReadFrame(stdout));

                WriteFrame(broker, "{\"text\":\"stop\"}");
                Assert.True(broker.WaitForExit(10000));
            });
        }

        [Fact]
        public void ZeroLengthFrameEndsBroker()
        {
            Run(broker =>
            {
                ReadFrame(broker.StandardOutput.BaseStream);
                WriteFrame(broker, "{\"text\":\"go on\"}");
                WriteFrame(broker, "");
                Assert.True(broker.WaitForExit(10000));
            });
        }
    }
}
