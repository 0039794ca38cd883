/*
 * Listens on a named pipe for clients that each write one startup-mode byte, and raises
 * PipeMessage with the decoded mode. It then replaces the pipe with a new instance and waits
 * again. Listen starts the first wait. WaitForConnectionCallBack runs on a thread-pool thread for
 * each connection and starts the next wait itself. Close and Dispose tear down the stream held in
 * _pipeServer.
 */
using System;
using System.IO.Pipes;
using Ixrarel.Windows.Common.Settings;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.CommonHelpers.Pipe
{
    [Obsolete("This is not used and probably should be removed")]
    public class PipeServer : IDisposable
    {
        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof (PipeServer));

        public event DelegateMessage PipeMessage;

        private string _pipeName;
        private NamedPipeServerStream _pipeServer;


        public void Listen(string pipeName)
        {
            try
            {
                _pipeName = pipeName;

                // A limit of one server instance means only one stream with this name can exist at
                // a time, which is why the callback closes the old stream before it creates the
                // next.
                _pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous);
                // The stream itself is passed as the async state, so the callback reads it back
                // from AsyncState and not from the field.
                _pipeServer.BeginWaitForConnection(WaitForConnectionCallBack, _pipeServer);
            }
            catch (Exception ex)
            {
                Log.Error("Listen failed ", ex);
            }
        }


        public void Close()
        {
            if (_pipeServer.IsConnected)
            {
                _pipeServer.Close();
            }
            _pipeServer.Dispose();
        }


        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            try
            {
                var pipeServer = (NamedPipeServerStream) iar.AsyncState;
                pipeServer.EndWaitForConnection(iar);

                // ReadByte blocks until the client writes. It returns -1 if the client disconnects
                // first, and that -1 is cast to the enum unchanged.
                var mode = pipeServer.ReadByte();

                // Handlers run synchronously on the callback thread, before the pipe is closed and
                // replaced.
                PipeMessage.Invoke(this,
                    new PipeServiceEventArgs() {LingXStartupMode = (LingXStartupModes) mode});

                // Closing comes first because, with the one-instance limit, creating another
                // stream under the same name while this one is open throws an IOException.
                pipeServer.Close();
                pipeServer = null;

                pipeServer = new NamedPipeServerStream(_pipeName,
                    PipeDirection.In, 1, PipeTransmissionMode.Byte,
                    PipeOptions.Asynchronous);

                pipeServer.BeginWaitForConnection(WaitForConnectionCallBack, pipeServer);
            }
            catch (Exception ex)
            {
                // Any failure in this block, including one thrown by an event handler, is logged,
                // and no further wait is started.
                Log.Error("WaitForConnectionCallBack failed ", ex);
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
