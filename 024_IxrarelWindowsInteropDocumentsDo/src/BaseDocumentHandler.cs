/*
 * Wraps a window handle and an injected set of window API methods, and looks up running COM
 * applications by ProgID through Marshal.GetActiveObject. In TryGetMsOfficeApplication, a failed
 * lookup stamps LastTryTime. That marks the handler invalid, and further lookups return null for
 * three seconds. A successful lookup clears the stamp, and the change back to valid raises
 * ValidStatusChanged. For one specific COM error the lookup first runs FixIssueWithFocus and then
 * retries. FixIssueWithFocus briefly puts a transparent topmost window with a focused text box in
 * front on its own STA thread, then hands foreground and focus back to the handle.
 */
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Ixrarel.Windows.Interop.Documents
{
    public class BaseDocumentHandler
    {
        public static string TWMRootName = "document";
        public static string TWMTextAttributeName = "text";
        public static string TWMTextElementName = "text";
        public static string TWMLangItemName = "lang";
        public static string TWMLangIdAttributeName = "langid";
        public static string TWMStartPositionAttributeName = "start";
        private static readonly ILogger L = Logger.Logger.Current.Get(typeof(BaseDocumentHandler));
        /// <summary>
        /// Window API methods supplied by the constructor; GetOwnerProcessName uses them to get the
        /// id of the process that owns Hwnd.
        /// </summary>
        protected IDocumentWinapiMethods D;

        public BaseDocumentHandler(IntPtr hwnd, IDocumentWinapiMethods docWinapiMethods)
        {
            L.Debug("BaseDocumentHandler.ctor for window: " + hwnd);
            Hwnd = hwnd;
            D = docWinapiMethods;
        }

        public IntPtr Hwnd { get; set; }
        public string ClassName { get; set; }
        public string ProcessName { get; set; }
        public string SeparatorSymbols { get; set; }
        public string EndSentenceSymbols { get; set; }
        public DocumentHandlerType DocumentType { get; set; }

        public virtual void ChangeDocumentLanguage(int languageId)
        {
        }

        /// <summary>
        /// Name of the process that owns the window, or null when it has exited.
        /// </summary>
        public string GetOwnerProcessName()
        {
            D.GetWindowThreadProcessId(Hwnd, out int processId);
            try
            {
                return System.Diagnostics.Process.GetProcessById(processId).ProcessName;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Set before a focus-workaround retry so the workaround is not entered again while it
        /// runs; only a successful retry clears it, so after a retry that fails throughout it stays
        /// set and later calls skip the workaround.
        /// </summary>
        protected bool protectFromComError = false;
        private DateTime? lastTryTime;

        /// <summary>
        /// Blocks the caller for at least timeDelay plus 50 ms, and longer if the helper thread has
        /// not yet shown its window.
        /// </summary>
        public static void FixIssueWithFocus(IntPtr hWnd, int timeDelay = 200)
        {
            Window wnd = null;
            var wndCreated = new ManualResetEventSlim(false);

            var wndThread = new Thread(() =>
            {
                wnd = new Window
                {
                    ShowActivated = true,
                    Opacity = 1,
                    WindowStyle = WindowStyle.None,
                    Topmost = true,
                    AllowsTransparency = true,
                    Background = Brushes.Transparent,
                };
                var textBox = new TextBox
                {
                    Opacity = 1,
                };
                wnd.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                wnd.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                wnd.Content = textBox;
                wnd.ShowInTaskbar = false;
                // Re-asserts Topmost each time the helper window receives keyboard focus.
                KeyboardFocusChangedEventHandler handler = (q, w) => wnd.Topmost = true;
                wnd.GotKeyboardFocus += handler;
                wnd.Show();
                wnd.Activate();
                textBox.Focus();
                Keyboard.Focus(textBox);
                // Signals the waiting caller only after the window is shown and the text box
                // focused; Dispatcher.Run then keeps this thread pumping messages until its
                // dispatcher is shut down.
                wndCreated.Set();
                Dispatcher.Run();
            });

            wndThread.SetApartmentState(ApartmentState.STA);
            wndThread.Start();
            // The helper window holds focus for timeDelay milliseconds; if the thread has not
            // created it by then, the shutdown waits until it has.
            Thread.Sleep(timeDelay);
            wndCreated.Wait();
            // Runs on the helper thread's dispatcher, so CurrentDispatcher there is that thread's
            // dispatcher; shutting it down lets Dispatcher.Run return and the thread finish.
            wnd?.Dispatcher.Invoke(() =>
            {
                Dispatcher.CurrentDispatcher.InvokeShutdown();
                wnd.Close();
            });

            // A zero handle leaves focus wherever closing the helper window put it.
            if (hWnd != IntPtr.Zero)
            {
                NativeMethods.SetForegroundWindow(hWnd);
                NativeMethods.SetFocus(hWnd);
            }

            Thread.Sleep(50);
        }

        /// <summary>
        /// Time of the last failed lookup, or null after a success. Assigning the same value does
        /// nothing, and the event fires only when a change leaves the value null, that is, on a
        /// change from invalid to valid.
        /// </summary>
        private DateTime? LastTryTime
        {
            get => lastTryTime;
            set
            {
                if (lastTryTime == value)
                {
                    return;
                }

                lastTryTime = value;
                if (IsValid)
                {
                    ValidStatusChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Setting false stamps the current time; setting true clears it and may raise
        /// ValidStatusChanged.
        /// </summary>
        protected internal bool IsValid
        {
            get => !LastTryTime.HasValue;
            set => LastTryTime = value ? (DateTime?)null : DateTime.Now;
        }
        /// <summary>
        /// Cooldown after a failure during which TryGetMsOfficeApplication returns null without
        /// calling COM.
        /// </summary>
        private TimeSpan tryBreak = TimeSpan.FromSeconds(3);

        protected object TryGetMsOfficeApplication(string progId)
        {
            L.Debug("TryGetMsOfficeApplication: " + progId);
            // Example: after a failure recorded at time t, a call at t+2s returns null here, while
            // a call at t+4s tries COM again.
            if (LastTryTime != null)
            {
                if (DateTime.Now - LastTryTime.Value < tryBreak)
                {
                    return null;
                }
            }
            object progIdApp = null;
            try
            {
                progIdApp = Marshal.GetActiveObject(progId);
            }
            catch (COMException comEx)
            {
                // When a failure was already recorded, only the timestamp is refreshed, so the
                // focus workaround and the recursive retry below run only while the handler is
                // valid.
                if (LastTryTime != null)
                {
                    LastTryTime = DateTime.Now;
                    return null;
                }

                if (comEx.ErrorCode == unchecked((int)0x800401E3) && !protectFromComError)
                {
                    const int DELAY_MSEC = 100;
                    // Three attempts, each holding the helper window longer: 200, then 400, then
                    // 600 ms.
                    for (int i = 0; i < 3; i++)
                    {
                        protectFromComError = true;
                        try
                        {
                            FixIssueWithFocus(Hwnd, (i + 1) * 200);
                            progIdApp = Marshal.GetActiveObject(progId);
                        }
                        catch (Exception ex2)
                        {
                            // Any exception from the workaround or the lookup is swallowed, and
                            // the loop waits 100 ms before the next attempt.
                            Thread.Sleep(DELAY_MSEC);
                        }

                        if (progIdApp != null)
                        {
                            protectFromComError = false;
                            break;
                        }
                    }

                    if (progIdApp == null)
                    {
                        LastTryTime = DateTime.Now;
                    }
                    return progIdApp;
                }

                // The timestamp is set before recursing, so the nested call hits the cooldown
                // check and returns null at once instead of recursing again.
                if (comEx.ErrorCode == unchecked((int)0x800706BE))
                {
                    LastTryTime = DateTime.Now;
                    return this.TryGetMsOfficeApplication(progId);
                }

                LastTryTime = DateTime.Now;
                return null;
            }
            // Success clears the failure time, which raises ValidStatusChanged if the handler was
            // invalid.
            LastTryTime = null;
            return progIdApp;
        }

        public virtual bool SpellCheckPreparing(bool isGetErrors, bool startFromBeginning = false)
        {
            return true;
        }

        /// <summary>
        /// Same lookup without the cooldown or timestamp bookkeeping: one 250 ms focus workaround,
        /// a further 250 ms wait, then a single retry; it runs synchronously and blocks the calling
        /// thread.
        /// </summary>
        protected object TryGetMsOfficeApplicationAsync(string progId = "PowerPoint.Application")
        {
            object progIdApp = null;
            try
            {
                progIdApp = Marshal.GetActiveObject(progId);
            }
            catch (COMException comEx)
            {
                if (comEx.ErrorCode == unchecked((int)0x800401E3) && !protectFromComError)
                {
                    const int DELAY_MSEC = 100;

                    protectFromComError = true;
                    try
                    {
                        var focusTimeDelay = 250;
                        L.Debug("FixIssueWithFocus");
                        FixIssueWithFocus(Hwnd, focusTimeDelay);
                        Thread.Sleep(focusTimeDelay);
                        progIdApp = Marshal.GetActiveObject(progId);
                    }
                    catch (Exception ex2)
                    {
                        Thread.Sleep(DELAY_MSEC);
                    }

                    if (progIdApp != null)
                    {
                        protectFromComError = false;
                    }

                    return progIdApp;
                }

                return null;
            }

            return progIdApp;
        }

        /// <summary>
        /// Only logs: on failure it writes the last Win32 error code with msg, on success a success
        /// line; it never throws.
        /// </summary>
        private static void Throw(bool success, string msg)
        {
            if (!success)
            {
                var errorCode = Marshal.GetLastWin32Error();
                L.Debug($"Problem {msg}: {errorCode}");
            }
            else
            {
                L.Debug($"Success {msg}");
            }
        }

        /// <summary>
        /// Raised synchronously from the LastTryTime setter, on the thread whose successful lookup
        /// cleared the failure time.
        /// </summary>
        public event EventHandler<EventArgs> ValidStatusChanged;
    }
}
