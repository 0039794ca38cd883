using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ixrarel.Windows.Common.CommonHelpers;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    /// <summary>
    /// Monitor information handed to a coordinate transformation.
    /// </summary>
    public class ScreenParameterInfoEx : ScreenParameterInfo
    {
    }

    /// <summary>
    /// Coordinates of the active document's edit control.
    /// </summary>
    public static class WpfCoordinateConverter
    {
        private const uint EM_POSFROMCHAR = 0x00D6;

        /// <summary>
        /// Runs the transformation off the calling thread with the monitor under the mouse
        /// pointer (the primary one when none is found).
        /// </summary>
        public static Task TransformSizeCoordinateAsync(Action<ScreenParameterInfoEx> transformation)
        {
            return Task.Run(() =>
            {
                var cursor = System.Windows.Forms.Cursor.Position;
                var screens = PointToWpfCoordinateConverter.GetScreenInfo(new System.Drawing.Rectangle(cursor.X, cursor.Y, 1, 1));
                var screen = screens.FirstOrDefault(s => s.Active) ?? screens.FirstOrDefault(s => s.IsPrimary);
                transformation(new ScreenParameterInfoEx
                {
                    Left = screen?.Left ?? 0,
                    Top = screen?.Top ?? 0,
                    Width = screen?.Width ?? 0,
                    Height = screen?.Height ?? 0,
                    DpiX = screen?.DpiX ?? PointToWpfCoordinateConverter.Dpi100PercentValue,
                    DpiY = screen?.DpiY ?? PointToWpfCoordinateConverter.Dpi100PercentValue,
                    IsPrimary = screen?.IsPrimary ?? true,
                    Active = true
                });
            });
        }

        /// <summary>
        /// Client coordinates of the character at position in the active edit control.
        /// </summary>
        public static Point PositionToPoint(int position)
        {
            IntPtr hwnd = BaseApplication.DocumentManager.ActiveDocumentHandler.Hwnd;
            POINT point = POINT.GetPoint(NativeMethods.SendMessage(hwnd, EM_POSFROMCHAR, new IntPtr(position), IntPtr.Zero));
            return new Point(point.x, point.y);
        }
    }
}
