/*
 * Turns system foreground-window changes into a .NET event by installing a Win32 WinEvent hook for
 * the foreground event only. Hook and Unhook share one static hook handle, which makes
 * installation idempotent. The native callback raises ForegroundWindowChanged with the new
 * window's handle.
 */
using System;

namespace RalveVex.Utility
{
    public static class ForegroundWindowHook
    {

        static IntPtr hWinEventHook;

        /// <summary>
        /// The delegate is kept in a static field so it is not garbage-collected while native code
        /// still holds the callback.
        /// </summary>
        static WinEventDelegate callback;
        public static event EventHandler<IntPtr> ForegroundWindowChanged;

        static ForegroundWindowHook()
        {
            callback = WinEventProc;
        }

        public static bool Hook()
        {
            if (hWinEventHook == IntPtr.Zero)
            {
                try
                {
                    // Out-of-context hooks deliver callbacks on the installing thread through its
                    // message loop, so Hook should be called from a thread that pumps messages.
                    hWinEventHook = NativeMethods.SetWinEventHook(WinEvent.SystemForeground,
                         WinEvent.SystemForeground, IntPtr.Zero, callback, 0, 0, WinEventFlags.OutOfContext);
                }
                catch (Exception e) { ErrorHandler.LogError(e); }
            }
            return hWinEventHook != IntPtr.Zero;
        }

        public static bool Unhook()
        {
            if (hWinEventHook != IntPtr.Zero)
            {
                try
                {
                    // If native removal fails, the handle is kept and false is returned, so a
                    // later Unhook can retry.
                    if (NativeMethods.UnhookWinEvent(hWinEventHook) == false)
                        return false;
                    hWinEventHook = IntPtr.Zero;
                }
                catch (Exception e) { ErrorHandler.LogError(e); }
            }
            return true;
        }

        private static void WinEventProc(IntPtr hWinEventHook, WinEvent eventType, IntPtr hWnd,
         int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            try
            {
                // The event is raised with a null sender and the hWnd of the window that came to
                // the foreground. Subscriber exceptions are logged rather than passed back into
                // native code.
                if (ForegroundWindowChanged != null)
                    ForegroundWindowChanged(null, hWnd);
            }
            catch (Exception e) { ErrorHandler.LogError(e); }
        }
    }
}
