using System;
using System.Windows;
using System.Windows.Interop;

namespace RalveVex
{
    public static class Utils
    {
        /// <summary>
        /// The DPI scale of the device the window is on (1.0 at 96 dpi).
        /// </summary>
        public static DpiScale GetDpiScale_FromDevice(Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            var hdc = NativeMethods.GetDC(handle);
            try
            {
                return new DpiScale(NativeMethods.GetDeviceCaps(hdc, DeviceCap.LOGPIXELSX) / 96.0, NativeMethods.GetDeviceCaps(hdc, DeviceCap.LOGPIXELSY) / 96.0);
            }
            finally
            {
                NativeMethods.ReleaseDC(handle, hdc);
            }
        }

        /// <summary>
        /// The primary monitor's scale in percent, e.g. 150 at 144 dpi.
        /// </summary>
        public static int GetMonitor1DPI()
        {
            var hdc = NativeMethods.GetDC(IntPtr.Zero);
            try
            {
                return NativeMethods.GetDeviceCaps(hdc, DeviceCap.LOGPIXELSX) * 100 / 96;
            }
            finally
            {
                NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
            }
        }

        public static void AddStyleEx(IntPtr handle, NativeWindowStyleEx style)
        {
            NativeMethods.SetWindowLong(handle, WindowLong.ExStyle, NativeMethods.GetWindowLong(handle, WindowLong.ExStyle) | (int)style);
        }

        public static Rect GetRect(this Window window)
        {
            return new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
        }

        /// <summary>
        /// OLE colour (0x00BBGGRR) as the engine takes it.
        /// </summary>
        public static int ToOle(this System.Windows.Media.Color color)
        {
            return color.R | (color.G << 8) | (color.B << 16);
        }

        /// <summary>
        /// Points (Windows Forms) to device-independent pixels (WPF).
        /// </summary>
        public static double ToWPF_FontSize(this float points)
        {
            return points * 96.0 / 72.0;
        }

        public static float ToWinForms_FontSize(this double wpfSize)
        {
            return (float)(wpfSize * 72.0 / 96.0);
        }
    }
}
