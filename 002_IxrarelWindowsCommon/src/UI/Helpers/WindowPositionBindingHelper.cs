/*
 * Restores a window's saved placement and keeps the settings object updated as the window moves or
 * resizes. The IWindowStateSettings overload restores position, size and the maximized state, and
 * it saves the restore bounds on every change. The IWindowPositionSettings overload restores only
 * the position and tracks whether the window is minimized. It centers the window when the saved
 * position lies on no screen. The screen lookup converts the window rectangle before testing it
 * against each screen's working area.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Ixrarel.Windows.Settings;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;

namespace Ixrarel.Windows.Common.UI.Helpers
{
    public static class WindowPositionBindingHelper
    {
        public static void BindWindowState(this Window window, IWindowStateSettings settings)
        {
            // If any field is int.MinValue, or all four are zero, nothing counts as saved and the
            // window keeps its default placement. Left=0, Top=0, Width=800, Height=600 is still
            // restored.
            if (settings.Left != int.MinValue && settings.Top != int.MinValue && settings.Width != int.MinValue && settings.Height != int.MinValue)
            {
                if (!(settings.Left == 0 && settings.Top == 0 && settings.Width == 0 && settings.Height == 0))
                {
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Left = settings.Left;
                    window.Top = settings.Top;


                    window.Width = settings.Width;
                    window.Height = settings.Height;

                    window.WindowState = settings.IsMaximized ? WindowState.Maximized : WindowState.Normal;
                }
            }

            // The handlers capture the settings object and write to it for as long as the window
            // lives.
            window.LocationChanged += (sender, args) => UpdateSettings(settings, window, window.WindowState == WindowState.Maximized);
            window.SizeChanged += (sender, args) => UpdateSettings(settings, window, window.WindowState == WindowState.Maximized);
        }

        private static void UpdateSettings(IWindowStateSettings settings, Window window, bool isMaximized)
        {
            // RestoreBounds holds the normal-state rectangle even while the window is maximized or
            // minimized, so the saved geometry reopens at normal size. Values are truncated to
            // int.
            settings.Left = (int)window.RestoreBounds.Left;
            settings.Top = (int)window.RestoreBounds.Top;
            settings.Width = (int)window.RestoreBounds.Width;
            settings.Height = (int)window.RestoreBounds.Height;
            settings.IsMaximized = isMaximized;
        }

        public static void BindWindowState(this Window window, IWindowPositionSettings settings)
        {
            if (settings == null)
                return;
            // A zero on either axis counts as unsaved, so a window saved at Left=0, Top=200 opens
            // at its default location. A window saved as minimized is also not repositioned.
            if (!settings.IsMinimized && settings.Left != 0 && settings.Top != 0 && settings.Left != int.MinValue && settings.Top != int.MinValue)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = settings.Left;
                window.Top = settings.Top;
                window.WindowState = WindowState.Normal;
                PositionWindowOnVisibleScreen(window);
            }

            window.LocationChanged += (sender, args) =>
            {
                settings.Left = (int)window.RestoreBounds.Left;
                settings.Top = (int)window.RestoreBounds.Top;
                settings.IsMinimized = window.WindowState == WindowState.Minimized;
            };
            // Resizing updates only the minimized flag, because this settings type stores no size.
            window.SizeChanged += (sender, args) => settings.IsMinimized = window.WindowState == WindowState.Minimized;
        }

        private static void PositionWindowOnVisibleScreen(Window window)
        {
            // The window is centered on screen when its rectangle meets no screen's working area.
            if (GetWindowScreen(window) == null)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        public static Screen GetWindowScreen(System.Drawing.Rectangle windowRect)
        {
            // The primary screen wins whenever it overlaps. Otherwise the first overlapping screen
            // is returned, or null when none overlaps.
            if (!Screen.PrimaryScreen.WorkingArea.IntersectsWith(windowRect))
                return Screen.AllScreens.FirstOrDefault(s => s.WorkingArea.IntersectsWith(windowRect));
            else
                return Screen.PrimaryScreen;
        }

        public static Screen GetWindowScreen(Window window)
        {
            var oArea = new System.Drawing.Rectangle((int)window.Left, (int)window.Top, (int)window.Width, (int)window.Height);
            // The rectangle is passed by ref and adjusted in place before the lookup, because
            // Screen working areas are in device pixels.
            Ixrarel.Windows.Common.UI.Helpers.ValueConverters.PointToWpfCoordinateConverter.TransformToDevice(ref oArea);
            return GetWindowScreen(oArea);
        }
    }
}
