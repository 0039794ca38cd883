using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ixrarel.Windows.Interop.HookListeners.WinAPI
{
    /// <summary>
    /// Keyboard layout and input simulation helpers.
    /// </summary>
    public static class KeyboardNativeMethods
    {
        private const int INPUT_MOUSE = 0;
        private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const int MOUSEEVENTF_LEFTUP = 0x0004;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        private const int MOUSEEVENTF_RIGHTUP = 0x0010;
        private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        private const int MOUSEEVENTF_MIDDLEUP = 0x0040;

        /// <summary>
        /// The keyboard layout (HKL) of the thread that owns the foreground window, i.e. the layout
        /// the user is typing with; its low word is the language id. Given as the 32-bit value
        /// that Ixrarel.WindowsAPI.NativeMethods takes for an HKL.
        /// </summary>
        public static uint GetActiveKeyboardLayout()
        {
            return unchecked((uint)ActiveKeyboardLayout().ToInt64());
        }

        internal static IntPtr ActiveKeyboardLayout()
        {
            var threadId = HookNativeMethods.GetWindowThreadProcessId(HookNativeMethods.GetForegroundWindow(), IntPtr.Zero);
            return HookNativeMethods.GetKeyboardLayout(threadId);
        }

        /// <summary>
        /// Moves the cursor to the screen point and clicks the button there (press and release).
        /// </summary>
        public static void SendMouseClick(MouseButtons button, Point screenPos)
        {
            int down, up;
            switch (button)
            {
                case MouseButtons.Right:
                    down = MOUSEEVENTF_RIGHTDOWN;
                    up = MOUSEEVENTF_RIGHTUP;
                    break;
                case MouseButtons.Middle:
                    down = MOUSEEVENTF_MIDDLEDOWN;
                    up = MOUSEEVENTF_MIDDLEUP;
                    break;
                default:
                    down = MOUSEEVENTF_LEFTDOWN;
                    up = MOUSEEVENTF_LEFTUP;
                    break;
            }

            HookNativeMethods.SetCursorPos(screenPos.X, screenPos.Y);
            var inputs = new[]
            {
                new HookNativeMethods.INPUT { type = INPUT_MOUSE, mi = new HookNativeMethods.MOUSEINPUT { dwFlags = down } },
                new HookNativeMethods.INPUT { type = INPUT_MOUSE, mi = new HookNativeMethods.MOUSEINPUT { dwFlags = up } }
            };
            HookNativeMethods.SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(HookNativeMethods.INPUT)));
        }
    }
}
