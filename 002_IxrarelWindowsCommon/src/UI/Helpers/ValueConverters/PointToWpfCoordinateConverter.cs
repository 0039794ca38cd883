/*
 * Converts physical screen pixels to WPF device-independent units (96 per inch) using each
 * monitor's effective DPI, and back. A screen list and an active screen record live in static
 * fields shared by every method. Each Calculate* call lazily builds the list and then makes the
 * screen spanning the given x active; the DPI getters and the transforms read that record.
 * CalculateTop and CalculateLeft place content below or right of an anchor and flip it above or
 * left when it would pass the active screen's height or width.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Common.UI.Helpers.ValueConverters
{
    public static class PointToWpfCoordinateConverter
    {
        private static PresentationSource _sourceStatic;

        private static List<ScreenParameterInfo> _screensInfo = null;
        private static ScreenParameterInfo _activeScreenParameterInfo = null;

        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current
            .Get(typeof(PointToWpfCoordinateConverter));

        /// <summary>
        /// This is the DPI at 100 % scaling. Dividing a pixel value by a screen's DPI and
        /// multiplying by this gives device-independent units.
        /// </summary>
        public const int Dpi100PercentValue = 96;

        static PointToWpfCoordinateConverter()
        {
            // A zero scale makes the DPI getters use the active screen's DPI. The 1x1 rectangle at
            // the origin makes the screen covering (0,0) active.
            ScaleToUse = new DpiScale(0,0);
            InitScreenInfo(new Rectangle(0, 0, 1, 1));
        }

        public static List<ScreenParameterInfo> GetScreenInfo(Rectangle rectangle)
        {
            var screenInfo = new List<ScreenParameterInfo>();

            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                screen.GetDpi(MONITOR_DPI_TYPE.MDT_EFFECTIVE_DPI, out var dpix, out var dpiy);
                var scr = new ScreenParameterInfo
                {
                    DpiX = dpix,
                    DpiY = dpiy,
                    IsPrimary = screen.Primary,
                    Left = screen.Bounds.Left,
                    Top = screen.Bounds.Top,
                    Width = screen.Bounds.Width,
                    Height = screen.Bounds.Height
                };

                // A rectangle spanning several screens marks each of them active; callers take the
                // first.
                if (screen.Bounds.IntersectsWith(rectangle))
                {
                    scr.Active = true;
                }

                screenInfo.Add(scr);
            }

            return screenInfo;
        }

        /// <summary>
        /// When a component is non-zero, the matching getter returns it as the DPI in place of the
        /// screen's value.
        /// </summary>
        public static DpiScale ScaleToUse { get; set; }

        public static double WorkAreaWidth
        {
            get { return _activeScreenParameterInfo.Width; }
            // Writes into the active record, which is normally an entry of the cached screen list,
            // so that entry changes too.
            set
            {
                if (_activeScreenParameterInfo == null)
                    _activeScreenParameterInfo = new ScreenParameterInfo();

                _activeScreenParameterInfo.Width = value;
            }
        }
        public static double WorkAreaHeight
        {
            get { return _activeScreenParameterInfo.Height; }
            set
            {
                if (_activeScreenParameterInfo == null)
                    _activeScreenParameterInfo = new ScreenParameterInfo();
                _activeScreenParameterInfo.Height = value;
            }
        }

        public static void InitSystemSettings(ScreenParameterInfo scaleHolder = null)
        {
            if (scaleHolder != null)
                _activeScreenParameterInfo = scaleHolder;
        }

        public static double CalculateTop(int top, int left, int bottom, double height, bool findOverlay = false)
        {
            if (_screensInfo == null)
                _screensInfo = GetScreenInfo(new Rectangle(left, 0, Dpi100PercentValue, Dpi100PercentValue));

            if (_screensInfo != null)
            {
                // Uses open bounds here, unlike CalculateLeft's inclusive ones; when no screen
                // matches, the previous active screen stays.
                var screenInfo = _screensInfo.FirstOrDefault(x => x.Left < left && x.Left + x.Width > left);

                _activeScreenParameterInfo = screenInfo ?? _activeScreenParameterInfo;
                
            }

            var dpi = GetDpiY();
            var totalHeight = (int)_activeScreenParameterInfo.Height;

            if (findOverlay)
            {
                return top / dpi * Dpi100PercentValue;
            }
            // Compares in physical pixels, with height scaled by dpi/96. For example, with dpi
            // 144, bottom 620, height 200 and screen height 1080: 620 + 300 < 1080, so it returns
            // 620/144*96 ≈ 413.3. With top 880 and bottom 900 it returns 880/144*96 − 200 ≈ 386.7,
            // or 5 when that is not positive.
            if (bottom + height * (dpi / Dpi100PercentValue) < totalHeight)
            {
                return bottom / dpi * Dpi100PercentValue;
            }

            return (top / dpi * Dpi100PercentValue - height > 0 ? top / dpi * Dpi100PercentValue - height : 5);
        }

        internal static List<ScreenParameterInfo> ScreensInfo 
        {
            get => _screensInfo;
            set => _screensInfo = value; 
        }

        public static double CalculateLeft(int left, double width, bool findOverlay = false)
        {
            if (_screensInfo == null)
                _screensInfo = GetScreenInfo(new Rectangle(left, 0, Dpi100PercentValue, Dpi100PercentValue));

            if (_screensInfo != null)
            {
                var screenInfo = _screensInfo.FirstOrDefault(x => x.Left <= left && x.Left + x.Width >= left);

                _activeScreenParameterInfo = screenInfo ?? _activeScreenParameterInfo;
            }

            var totalWidth = (int)_activeScreenParameterInfo.Width;
            Logger.Debug($"CalculateLeft point left {left}  screen left {_activeScreenParameterInfo.Left} dpy {_activeScreenParameterInfo.DpiX} totalWidth {totalWidth} width {width}");
            // Reads the active screen's DpiX directly, so ScaleToUse has no effect in this method.
            double dpiX = _activeScreenParameterInfo.DpiX;

            if (findOverlay)
            {
                return left / dpiX * Dpi100PercentValue;
            }
            // A negative x lies on a screen left of the origin. If the whole scaled width fits
            // left of 0, the position is converted; otherwise −width is returned.
            if (left < 0)
            {
                if (left + width * (dpiX / Dpi100PercentValue) < 0)
                {
                    return left / dpiX * Dpi100PercentValue;
                }
                return -1 * width;
            }

            if (left + width * (dpiX / Dpi100PercentValue) < totalWidth)
            {
                return left / dpiX * Dpi100PercentValue;
            }

            // For example, with DpiX 96, left 1800, width 300 and totalWidth 1920: 2100 ≥ 1920, so
            // it returns 1500. When that is not positive it returns totalWidth − width − 5.
            return left / dpiX * Dpi100PercentValue - width > 0 ? 
                left / dpiX * Dpi100PercentValue - width : 
                totalWidth - (width + 5);
        }

        public static System.Windows.Point CalculatePoint(System.Windows.Point pt)
        {
            if (_screensInfo == null)
                _screensInfo = GetScreenInfo(new Rectangle((int)pt.X, 0, Dpi100PercentValue, Dpi100PercentValue));

            if (_screensInfo != null)
            {
                var screenInfo = _screensInfo.FirstOrDefault(x => x.Left <= pt.X && x.Left + x.Width >= pt.X);

                _activeScreenParameterInfo = screenInfo ?? _activeScreenParameterInfo;
            }

            // With a zero DpiY the point is returned unchanged. X goes through CalculateLeft with
            // width 1, which repeats the screen lookup.
            if (_activeScreenParameterInfo.DpiY != 0 && _activeScreenParameterInfo.DpiY != 0)
            {
                pt.X = CalculateLeft((int)pt.X, 1);
                pt.Y = pt.Y / GetDpiY() * Dpi100PercentValue;
            }

            return pt;
        }

        public static System.Drawing.Point? CalculatePoint(System.Drawing.Point? pos)
        {
            if (pos == null)
                return null;

            return CalculatePoint(pos.Value);
        }

        /// <summary>
        /// Skips the screen lookup, uses the current DPI getters and truncates; for example,
        /// (300,150) at 144 DPI gives (200,100).
        /// </summary>
        public static System.Drawing.Point CalculatePoint(System.Drawing.Point pos)
        {
            var dpiY = GetDpiY();
            var dpiX = GetDpiX();
            return new System.Drawing.Point((int)(pos.X / dpiX * Dpi100PercentValue),
                (int)(pos.Y / dpiY * Dpi100PercentValue));
        }

        public static double GetDpiY()
        {
            if (ScaleToUse.DpiScaleY != 0)
                return ScaleToUse.DpiScaleY;

            if (_activeScreenParameterInfo == null)
            {
                Logger.Warn($"_activeScreenParameterInfo null");
                return Dpi100PercentValue;
            }

            return _activeScreenParameterInfo.DpiY;
        }

        /// <summary>
        /// The horizontal display scale: 1 at 100 %, 1.5 at 150 %.
        /// </summary>
        public static double GetScaleX()
        {
            return GetDpiX() / Dpi100PercentValue;
        }

        public static double GetDpiX()
        {
            if (ScaleToUse.DpiScaleX != 0)
                return ScaleToUse.DpiScaleX;
            if (_activeScreenParameterInfo == null)
            {
                Logger.Warn($"_activeScreenParameterInfo null");
                return Dpi100PercentValue;
            }

            return _activeScreenParameterInfo.DpiX;
        }

        public static void TransformToDevice(ref Rectangle rect)
        {
            // Multiplies by DPI/96 and truncates; for example, (100,50,200,100) at 120 DPI becomes
            // (125,62,250,125).
            if (_activeScreenParameterInfo == null) InitScreenInfo(rect);
            var scalex = _activeScreenParameterInfo.DpiX / (double)Dpi100PercentValue;
            var scaley = _activeScreenParameterInfo.DpiY / (double)Dpi100PercentValue;

            var width = rect.Width * scalex;
            var height = rect.Height * scaley;
            var l = rect.X * scalex;
            var t = rect.Y * scaley;

            Logger.Debug($"Scalex: {scalex}; X: {l}; rcx:{rect.X}");

            rect = new Rectangle((int)l, (int)t,
                (int)width, (int)height);
        }

        public static void InitScreenInfo(Rectangle rect)
        {
            // With a cached non-empty list the rectangle is ignored and only the first Active
            // entry is reselected. The active record becomes null when no entry is marked.
            if (_screensInfo != null && _screensInfo.Count > 0)
            {
                _activeScreenParameterInfo = _screensInfo?.FirstOrDefault(x1 => x1.Active);
            }
            else
            {
                _screensInfo = GetScreenInfo(rect);
                _activeScreenParameterInfo = _screensInfo?.FirstOrDefault(x1 => x1.Active);
            }
        }


        public static void TransformBack(ref Rectangle rect)
        {
            if (_activeScreenParameterInfo == null) return;
            var scalex = _activeScreenParameterInfo.DpiX;
            var scaley = _activeScreenParameterInfo.DpiY;

            // Integer arithmetic truncates; for example, X 125 at DpiX 120 gives 100. Width and
            // height stay as they are.
            var l = rect.X * Dpi100PercentValue / scalex;
            var t = rect.Y * Dpi100PercentValue / scaley;

            rect = new Rectangle(l, t, rect.Width, rect.Height);
        }
    }
}
