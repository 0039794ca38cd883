/*
 * Polls the foreground window every 200 ms, narrows it to the focused control through
 * GetGUIThreadInfo, classifies it with WindowMonitorListener, and reports it to
 * App.Engine.NewWindow when its process name, class name or handle differs from the last one
 * recorded. Init creates the listener and timer once; Uninit stops the timer and drops both, after
 * which Init can build them again. The static Last* properties and GotMyself are the shared state:
 * they record the last reported focus and whether it belonged to this app's own process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Jalnetro.Components.Common;
using Jalnetro.Components.WindowsAPI;
using Jalnetro.Components.WindowMonitor;
using System.Windows.Threading;
using Jalnetro.Components.Common.WindowTypes;
using Talsatec;

namespace RalveVex.Utility
{
    internal class WindowMonitor
    {
        /// <summary>
        /// With the other backing fields below, starts as an empty string, "Unknown" or IntPtr.Zero
        /// until the first change of focus is recorded.
        /// </summary>
        private static string _LastFocusWindowClassName = string.Empty;
        public static string LastFocusWindowClassName
        {
            get { return _LastFocusWindowClassName; }
            private set { _LastFocusWindowClassName = value; }
        }
        private static FocusWindowType _LastFocusWindowType = default(FocusWindowType);
        public static FocusWindowType LastFocusWindowType
        {
            get { return _LastFocusWindowType; }
            private set { _LastFocusWindowType = value; }
        }
        private static string _LastFocusWindowName = "Unknown";
        public static string LastFocusWindowProcessName
        {
            get { return _LastFocusWindowName; }
            private set { _LastFocusWindowName = value; }
        }
        private static IntPtr _LastFocusWindowHandle = IntPtr.Zero;
        public static IntPtr LastFocusWindowHandle
        {
            get { return _LastFocusWindowHandle; }
            private set { _LastFocusWindowHandle = value; }
        }
        /// <summary>
        /// True when the last changed focus belonged to a process named RALVEVEX or RALVEVEX WPF,
        /// compared case-insensitively; it is updated only when the focus changes.
        /// </summary>
        internal static bool GotMyself { get; private set; }

        private static WindowMonitorListener _windowMonitorListener;
        private static System.Windows.Threading.DispatcherTimer _WindowsMonitorTimer;

        internal static void Init()
        {
            // The null guard makes repeat calls no-ops, so only one timer ticks at a time.
            if (_windowMonitorListener == null)
            {
                _windowMonitorListener = new WindowMonitorListener();
                _WindowsMonitorTimer = new System.Windows.Threading.DispatcherTimer();
                // 200 ms gives up to five polls a second; a DispatcherTimer ticks on the
                // dispatcher of the thread that created it, here the thread calling Init.
                _WindowsMonitorTimer.Interval = TimeSpan.FromMilliseconds(200);
                _WindowsMonitorTimer.Tick += _WindowsMonitorTimer_Tick;
                _WindowsMonitorTimer.Start();
            }
        }

        internal static void Uninit()
        {
            try
            { if (_WindowsMonitorTimer != null) _WindowsMonitorTimer.Stop(); }
            catch (Exception ex)
            { ErrorHandlerCommon.LogError(new Exception("Failed to do _WindowsMonitorTimer.Stop() in Uninit()",ex)); }
            // Both references are cleared even if Stop threw.
            _WindowsMonitorTimer = null;
            _windowMonitorListener = null;
        }


        /// <summary>
        /// Each tick goes foreground window, then its thread, then the focused control handle, then
        /// listener args, then the change check and the engine call; any exception is logged, so
        /// polling continues on later ticks.
        /// </summary>
        private static void _WindowsMonitorTimer_Tick(object sender, EventArgs e)
        {
            if (App.IsClosing) return;

            try
            {
                WindowTypeEventArgs args = new WindowTypeEventArgs();
                IntPtr windowHandle = NativeMethods.GetForegroundWindow();
                var wn = Helper.GetWindowTitle(windowHandle);

                // Use GetGuiThreadInfo so we focus the actual control if there is one, not the overall window
                GuiThreadInfo guiInfo = new GuiThreadInfo();
                // GetGUIThreadInfo requires cbSize to be set to the structure size before the
                // call.
                guiInfo.cbSize = Marshal.SizeOf(typeof(GuiThreadInfo));
                uint remote;
                // The return value is the id of the thread that created the window; 0 means none
                // was found, e.g. when there is no foreground window, and the tick stops.
                int ourThread = (int)NativeMethods.GetWindowThreadProcessId(windowHandle, out remote);
                if (ourThread == 0) return;
                var guiInfoSuccess = NativeMethods.GetGUIThreadInfo(ourThread, ref guiInfo);
                // On failure the top-level foreground handle is kept and classified instead of a
                // control.
                if (guiInfoSuccess)
                {
                    // hwndFocus can be Zero when that thread has no focused window; the Zero check
                    // below then ends the tick.
                    windowHandle = guiInfo.hwndFocus;
                }
                else
                {
                    ErrorHandlerCommon.LogWarning("Window Monitor: GetGUIThreadInfo failed. Window is: " + wn);
                }

                // Get window info and pass it to the Engine
                if (windowHandle == IntPtr.Zero) return;

                var wasSuccessful = _windowMonitorListener.GetWindowTypeEventArgs(windowHandle, ref args);
                // The handler is called directly with a null sender.
                if (wasSuccessful == true)
                    _windowMonitorListener_WindowMonitorEvent(null, args);
                else
                    ErrorHandlerCommon.LogWarning("Window Monitor: Could not create window type args in _WindowsMonitorTimer_Tick(). Window is: " + wn);
            }
            catch (Exception ex)
            { ErrorHandlerCommon.LogError(new Exception("Windows Monitor error in _WindowsMonitorTimer_Tick().", ex)); }
        }

        private static void _windowMonitorListener_WindowMonitorEvent(object sender, WindowTypeEventArgs e)
        {
            if (App.IsClosing) return;

            // Make sure something new grabbed focus.
            if (e.ProcessName == LastFocusWindowProcessName && e.WindowClassname == LastFocusWindowClassName && e.WindowHandle == LastFocusWindowHandle)
                return;

            // With no WPF Application object nothing is reported and GotMyself is left unchanged.
            if (Application.Current != null)
            {
                try
                {
                    // Invoke waits for the delegate to finish, so the engine call and the Last*
                    // updates happen before GotMyself is computed below.
                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        try
                        {
                            if (App.Engine != null)
                            {
                                // New goal is we now always do this, even if the window type and process are the same just in case something weird is going on
                                App.Engine.NewWindow(e.ProcessName, e.ProcessId, e.WindowHandle, e.FocusWindowType);
                            }
                            // Update for next time
                            WindowMonitor.LastFocusWindowProcessName = e.ProcessName;
                            // These are stored even when App.Engine is null, so the same focus is
                            // not reported again later.
                            WindowMonitor.LastFocusWindowClassName = e.WindowClassname;
                            WindowMonitor.LastFocusWindowHandle = e.WindowHandle;
                            WindowMonitor.LastFocusWindowType = e.FocusWindowType;
                        }
                        catch (Exception ex)
                        {
                            ErrorHandlerCommon.LogError(new Exception("Windows Monitor error trying to tell the VB6 Engine the foreground window.", ex));
                        }
                    }));

                    var UpcasePName = e.ProcessName.ToUpperInvariant();
                    // The name is upper-cased first, so "RalveVex" and "ralvevex" both match.
                    if (UpcasePName == "RALVEVEX" || UpcasePName == "RALVEVEX WPF")
                        GotMyself = true;
                    else
                        GotMyself = false;
                    // Sets the same value already stored inside the delegate.
                    LastFocusWindowType = e.FocusWindowType;
                }
                catch (Exception ex)
                {
                    Talsatec.ErrorHandlerCommon.LogError(ex);
                }
            }
        }
    }

}
