using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.WinAPI;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    /// <summary>
    /// Windows low-level keyboard and mouse hooks (SetWindowsHookEx) and the focus and caret
    /// WinEvent hook (SetWinEventHook). Install from a thread with a message loop (the UI thread);
    /// the callbacks arrive on it.
    /// </summary>
    public class HooksService : IHooksService, IDisposable
    {
        private static readonly ILogger logger = Logger.Logger.Current.Get(typeof(HooksService));

        // The delegates are kept in fields so the collector does not take them while Windows calls them.
        private readonly HookNativeMethods.LowLevelProc keyboardProc;
        private readonly HookNativeMethods.LowLevelProc mouseProc;
        private readonly HookNativeMethods.WinEventProc winEventProc;
        private IntPtr keyboardHook = IntPtr.Zero;
        private IntPtr mouseHook = IntPtr.Zero;
        private IntPtr focusHook = IntPtr.Zero;
        private IntPtr locationHook = IntPtr.Zero;

        public HooksService()
        {
            keyboardProc = KeyboardHookProc;
            mouseProc = MouseHookProc;
            winEventProc = WinEventHookProc;
        }

        public event EventHandler<KeyEventArgsExt> KeyEvent;

        public event EventHandler<MouseEventExtArgs> MouseEvent;

        public event EventHandler<AccessibleEventArgs> AccessibleEvent;

        public void InstallKeyboardHook()
        {
            if (keyboardHook == IntPtr.Zero)
                keyboardHook = SetHook(HookNativeMethods.WH_KEYBOARD_LL, keyboardProc);
        }

        public void InstallMouseHook()
        {
            if (mouseHook == IntPtr.Zero)
                mouseHook = SetHook(HookNativeMethods.WH_MOUSE_LL, mouseProc);
        }

        public void InstallAccessibilityHook()
        {
            if (focusHook != IntPtr.Zero)
                return;
            const uint flags = HookNativeMethods.WINEVENT_OUTOFCONTEXT;
            focusHook = HookNativeMethods.SetWinEventHook(HookNativeMethods.EVENT_OBJECT_FOCUS, HookNativeMethods.EVENT_OBJECT_FOCUS, IntPtr.Zero, winEventProc, 0, 0, flags);
            locationHook = HookNativeMethods.SetWinEventHook(HookNativeMethods.EVENT_OBJECT_LOCATIONCHANGE, HookNativeMethods.EVENT_OBJECT_LOCATIONCHANGE, IntPtr.Zero, winEventProc, 0, 0, flags);
        }

        private static IntPtr SetHook(int hookId, HookNativeMethods.LowLevelProc proc)
        {
            using (var module = Process.GetCurrentProcess().MainModule)
            {
                var hook = HookNativeMethods.SetWindowsHookEx(hookId, proc, HookNativeMethods.GetModuleHandle(module.ModuleName), 0);
                if (hook == IntPtr.Zero)
                    logger.Error($"SetWindowsHookEx({hookId}) failed: {Marshal.GetLastWin32Error()}");
                return hook;
            }
        }

        private IntPtr KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                var data = Marshal.PtrToStructure<HookNativeMethods.KBDLLHOOKSTRUCT>(lParam);
                var message = wParam.ToInt32();
                var isDown = message == HookNativeMethods.WM_KEYDOWN || message == HookNativeMethods.WM_SYSKEYDOWN;
                var keyCode = (Keys)data.vkCode;
                var keyState = KeyboardState();
                var keyData = keyCode | ModifierKeys(keyState);

                var unicodeChar = '\0';
                if (isDown)
                {
                    var buffer = new StringBuilder(2);
                    // Flag 4: the translation leaves the keyboard state (pending dead keys) as it is.
                    if (HookNativeMethods.ToUnicodeEx((uint)data.vkCode, (uint)data.scanCode, keyState, buffer, buffer.Capacity, 4, KeyboardNativeMethods.ActiveKeyboardLayout()) > 0)
                        unicodeChar = buffer[0];
                }

                var e = new KeyEventArgsExt(keyData, isDown, unicodeChar, keyState);
                Raise(KeyEvent, e);
                if (e.Handled)
                    return (IntPtr)1;
            }
            return HookNativeMethods.CallNextHookEx(keyboardHook, nCode, wParam, lParam);
        }

        /// <summary>
        /// The state of the modifier and lock keys as the whole desktop sees it; a low-level hook
        /// runs before the input reaches any thread, so the thread's own state would lag.
        /// </summary>
        private static byte[] KeyboardState()
        {
            var keyState = new byte[256];
            foreach (var key in new[] { Keys.ShiftKey, Keys.ControlKey, Keys.Menu, Keys.LShiftKey, Keys.RShiftKey, Keys.LControlKey, Keys.RControlKey, Keys.LMenu, Keys.RMenu })
                if (HookNativeMethods.GetAsyncKeyState((int)key) < 0)
                    keyState[(int)key] = 0x80;
            foreach (var key in new[] { Keys.CapsLock, Keys.NumLock })
                keyState[(int)key] = (byte)(HookNativeMethods.GetKeyState((int)key) & 1);
            return keyState;
        }

        private static Keys ModifierKeys(byte[] keyState)
        {
            var keys = Keys.None;
            if (keyState[(int)Keys.ControlKey] != 0)
                keys |= Keys.Control;
            if (keyState[(int)Keys.ShiftKey] != 0)
                keys |= Keys.Shift;
            if (keyState[(int)Keys.Menu] != 0)
                keys |= Keys.Alt;
            return keys;
        }

        private IntPtr MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                var data = Marshal.PtrToStructure<HookNativeMethods.MSLLHOOKSTRUCT>(lParam);
                var button = MouseButtons.None;
                var isDown = false;
                switch (wParam.ToInt32())
                {
                    case HookNativeMethods.WM_LBUTTONDOWN: button = MouseButtons.Left; isDown = true; break;
                    case HookNativeMethods.WM_LBUTTONUP: button = MouseButtons.Left; break;
                    case HookNativeMethods.WM_RBUTTONDOWN: button = MouseButtons.Right; isDown = true; break;
                    case HookNativeMethods.WM_RBUTTONUP: button = MouseButtons.Right; break;
                    case HookNativeMethods.WM_MBUTTONDOWN: button = MouseButtons.Middle; isDown = true; break;
                    case HookNativeMethods.WM_MBUTTONUP: button = MouseButtons.Middle; break;
                }
                if (button != MouseButtons.None)
                    Raise(MouseEvent, new MouseEventExtArgs(button, 1, data.x, data.y, 0, isDown));
            }
            return HookNativeMethods.CallNextHookEx(mouseHook, nCode, wParam, lParam);
        }

        private void WinEventHookProc(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint dwEventThread, uint dwmsEventTime)
        {
            Raise(AccessibleEvent, AccessibleEventArgs.FromData(eventType, hwnd, (HookObjectType)idObject, idChild));
        }

        /// <summary>
        /// A failing handler must not break the hook chain of the whole desktop.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T e)
        {
            try
            {
                handler?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                logger.Error("Hook handler failed", ex);
            }
        }

        public void Dispose()
        {
            if (keyboardHook != IntPtr.Zero)
                HookNativeMethods.UnhookWindowsHookEx(keyboardHook);
            if (mouseHook != IntPtr.Zero)
                HookNativeMethods.UnhookWindowsHookEx(mouseHook);
            if (focusHook != IntPtr.Zero)
                HookNativeMethods.UnhookWinEvent(focusHook);
            if (locationHook != IntPtr.Zero)
                HookNativeMethods.UnhookWinEvent(locationHook);
            keyboardHook = mouseHook = focusHook = locationHook = IntPtr.Zero;
        }
    }
}
