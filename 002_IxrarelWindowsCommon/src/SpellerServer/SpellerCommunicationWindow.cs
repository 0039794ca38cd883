/*
 * Hosts a speller server behind a hidden, borderless, transparent WPF window that other processes
 * reach through window messages. Once the window handle exists, the window hooks its message
 * procedure and creates the server from a SpellerAdapter, that handle, a private message number,
 * and the shared memory file and mutex names. Each arriving private message makes the server
 * process one command. On closing, the hook is removed and the server disposed.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Ixrarel.SpellerServer.API;
using Logger = Ixrarel.Windows.Logger.Logger;
using LogLevel = Ixrarel.Windows.Logger.LogLevel;
using ILogger = Ixrarel.Windows.Logger.ILogger;

namespace Ixrarel.Windows.Common.SpellerServer
{
    public class SpellerCommunicationWindow : Window
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(SpellerCommunicationWindow));

        /// <summary>
        /// 0x0400 is WM_USER, so this is 1024 + 44 = 1068; the processes sending messages and this
        /// window must use the same value.
        /// </summary>
        public const int SpellerCommWindowMessage = 0X0400 + 44;
        public const string SpellerCommMemFileName = "tpspmmfcomm";
        public const string SpellerCommMutexName = "tpshouldrunonlyoncemutex";

        /// <summary>
        /// Static, so it is shared by all instances; a second window would replace the first one's
        /// server.
        /// </summary>
        private static ISpellerServer _spellerServer;

        public SpellerCommunicationWindow()
        {
            Background = System.Windows.Media.Brushes.Transparent; // Avoid Click-Catcher
            AllowsTransparency = true;                             // Avoid Click-Catcher
            WindowStyle = WindowStyle.None;                        // Avoid Taskbar
            Visibility = Visibility.Hidden;                        // Avoid Taskbar
            ShowInTaskbar = false;                                 // Avoid Taskbar

            // The native handle exists only after SourceInitialized, so hooking and server
            // creation wait for this event.
            this.SourceInitialized += OnSourceInitialized;
            Closing += OnClosing;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            GetHwndSource().AddHook(WndProc);
            _spellerServer = SpellerServerFactory.CreateSpellerServer(new SpellerAdapter(),
                                                                      new WindowInteropHelper(this).Handle,
                                                                      SpellerCommWindowMessage,
                                                                      SpellerCommMemFileName,
                                                                      SpellerCommMutexName);
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The hook is removed first, so no message reaches the server after it is disposed.
            GetHwndSource().RemoveHook(WndProc);

            try
            {
                ((IDisposable)_spellerServer).Dispose();
            }
            catch (Exception ex)
            {
                // A disposal failure is logged, and the window still closes.
                Logger.Error("Exception when disposing speller server", ex);
            }
        }

        private HwndSource GetHwndSource()
        {
            return HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
        }

        private IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Other messages are left unhandled and pass on to normal processing.
            if (msg == SpellerCommWindowMessage)
            {
                try
                {
                    _spellerServer.ProcessCommand();
                }
                finally
                {
                    // handled is set even when ProcessCommand throws; the exception still
                    // propagates out of the hook.
                    handled = true;
                }
            }

            return IntPtr.Zero;
        }
    }
}
