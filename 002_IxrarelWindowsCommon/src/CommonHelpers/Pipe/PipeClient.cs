/*
 * Sends one startup-mode byte to a named pipe on the local machine, acting as the client side of
 * PipeServer.
 */
using System;
using System.IO.Pipes;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.CommonHelpers.Pipe
{
    [Obsolete("This is not used and probably should be removed")]
    public class PipeClient
    {
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof (PipeClient));

        /// <summary>
        /// Send start mode of application
        /// </summary>
        /// <param name="TimeOut">in milliseconds to wait for connection. Default mode is 1000.</param>
        public bool Send(LingXStartupModes mode, string pipeName, int TimeOut = 1000)
        {
            try
            {
                // "." targets the local machine, and the stream is write-only; disposing it right
                // after the single byte ends the connection.
                using (var pipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out,
                    PipeOptions.Asynchronous))
                {
                    // Connect throws TimeoutException when no server answers within TimeOut
                    // milliseconds, and the catch below turns that into a false result.
                    pipeStream.Connect(TimeOut);
                    Log.Debug("[Client] Pipe connection established");
                    // The mode travels as a single byte, so only values 0 to 255 arrive intact;
                    // every LingXStartupModes member falls in that range.
                    pipeStream.WriteByte((byte) mode);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Send failed ", ex);
                return false;
            }
            return true;
        }
    }
}
