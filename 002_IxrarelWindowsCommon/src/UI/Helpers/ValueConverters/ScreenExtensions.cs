/*
 * Reports a screen's DPI. On OS versions above 8.0 it asks GetDpiForMonitor, with the requested
 * DPI type, for the monitor nearest a point just inside the screen's top-left corner. Otherwise it
 * reads two device capabilities of the desktop device context, which gives one system-wide value
 * for every screen and ignores dpiType.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
 
    public static class ScreenExtensions
    {
        public static void GetDpi(this Screen screen, MONITOR_DPI_TYPE dpiType, out int dpiX, out int dpiY)
        {
            var pnt = new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1);
            var mon = NativeMethods.MonitorFromPoint((POINT)pnt, MonitorOptions.MONITOR_DEFAULTTONEAREST);
            
            if (SystemInfoHelper.GetOSVersion() > new Version(8,0,0,0))
            {
                NativeMethods.GetDpiForMonitor(mon, dpiType, out dpiX, out dpiY);
            }
            else
            {
                IntPtr desktop = System.Drawing.Graphics.FromHwnd(IntPtr.Zero).GetHdc();
                dpiX = NativeMethods.GetDeviceCaps(desktop, 88);
                dpiY = NativeMethods.GetDeviceCaps(desktop, 90);
            }
        }
    }
}
