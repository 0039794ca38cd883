/*
 * Lets the user pick a screen region by dragging and saves it as a PNG in the temp folder.
 * SnipToFile chooses the file path, sizes the window to the virtual screen spanning all monitors,
 * and captures that area into _fullImage. It shows the capture as the background and then blocks
 * in ShowDialog. The mouse handlers keep the selection rectangle in window coordinates. On
 * mouse-up a non-empty selection is converted to device pixels and cropped out of the capture. The
 * crop is written to the chosen path, and _fullImage is disposed afterwards. The path is returned
 * even when no selection was saved, in which case no file exists there.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixrarel.Windows.Common.UI.Helpers.ValueConverters;
using Ixrarel.Windows.Logger;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Ixrarel.Windows.Common.Ocr
{
    /// <summary>
    /// Interaction logic for SnippingTool.xaml
    /// </summary>
    public partial class SnippingTool : Window
    {
        /// <summary>
        /// Corner where the drag started, in window coordinates.
        /// </summary>
        System.Windows.Point _startPoint;
        Rect _selectRect;

        /// <summary>
        /// Chosen before the window is shown, so the mouse-up handler knows where to write.
        /// </summary>
        string _imageFileName;
        Bitmap _fullImage;

        public SnippingTool()
        {
            InitializeComponent();
            DataContext = this;
        }

        public string SnipToFile()
        {
            _imageFileName = GetTmpPngFilename();

            Left = System.Windows.Forms.SystemInformation.VirtualScreen.Left;
            Top = System.Windows.Forms.SystemInformation.VirtualScreen.Top;
            Width = System.Windows.Forms.SystemInformation.VirtualScreen.Width;
            Height = System.Windows.Forms.SystemInformation.VirtualScreen.Height;

            // The overlay uses window-local coordinates, starting at 0,0 rather than at the
            // virtual screen's Left and Top.
            _rectOverlay.Rect = new Rect(0, 0, Width, Height);
            logger.Debug($"SnipToFile: {Left}; {Top}; {Width}; {Height}");

            var virtualScreen = new System.Drawing.Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
            _fullImage = new Bitmap(virtualScreen.Width, virtualScreen.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            using (Graphics fullScreenGraphics = Graphics.FromImage(_fullImage))
            {
                // Copies from the virtual screen's top-left to the bitmap origin. Bitmap pixel 0,0
                // is therefore the same place as the window's origin, which the crop relies on.
                fullScreenGraphics.CopyFromScreen((int)Left, (int)Top, 0, 0, _fullImage.Size);
                _fullScreenImage.Source = ConvertBitmapToWpf(_fullImage);
            }

            Topmost = true;
            // Blocks until the window closes.
            this.ShowDialog();

            return _imageFileName;
        }

        string GetTmpPngFilename()
        {
            // GetTempFileName creates an empty .tmp file. It is deleted, and the same name with a
            // .png extension is returned, e.g. tmpA1.tmp becomes tmpA1.png.
            var tmpFilename = Path.GetTempFileName();
            try
            {
                File.Delete(tmpFilename);
            }
            catch (Exception)
            {
            }
            return tmpFilename.Replace(".tmp", ".png");
        }

        /// <summary>
        /// The pixels are read while the bitmap is locked, and UnlockBits comes only after Create,
        /// because Scan0 is valid only while the lock is held.
        /// </summary>
        private BitmapSource ConvertBitmapToWpf(System.Drawing.Bitmap bitmap)
        {
            var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly,
                bitmap.PixelFormat);

            // The buffer size is stride times height. For example, 1920x1080 at 4 bytes per pixel
            // gives a stride of 7680 and 8,294,400 bytes.
            BitmapSource converted = BitmapSource.Create(data.Width, data.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution,
                PixelFormats.Bgra32, null, data.Scan0, data.Stride * data.Height, data.Stride);

            bitmap.UnlockBits(data);
            return converted;
        }

        private void UpdateRect()
        {
            _rectSelect.Rect = _selectRect;
        }

        void Overlay_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;

            // A new drag starts as a zero-size rectangle at the press point.
            _startPoint = e.GetPosition(this);
            _selectRect = new System.Windows.Rect(_startPoint, new System.Windows.Size(0, 0));
            UpdateRect();
        }

        void Overlay_OnMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;

            System.Windows.Point nowPoint = e.GetPosition(this);
            // Uses the smaller coordinate as the corner, so dragging up or left also works. The
            // width and height variables hold the larger coordinates. Example: start (100,100) and
            // current point (40,160) give Rect(40,100,60,60).
            double x = Math.Min(nowPoint.X, _startPoint.X);
            double y = Math.Min(nowPoint.Y, _startPoint.Y);
            double width = Math.Max(nowPoint.X, _startPoint.X);
            double height = Math.Max(nowPoint.Y, _startPoint.Y);

            _selectRect = new Rect(x, y, width - x, height - y);
            UpdateRect();
        }

        void SnippingTool_OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click without a drag has zero size, and the window stays open.
            if (_selectRect.Width <= 0 || _selectRect.Height <= 0)
                return;
            // Truncates the WPF double coordinates to integers.
            var rect = new System.Drawing.Rectangle((int)_selectRect.X, (int)_selectRect.Y, (int)_selectRect.Width, (int)_selectRect.Height);
            Close();

            // Converts the rectangle in place from WPF units to device pixels, to match the
            // captured bitmap.
            PointToWpfCoordinateConverter.TransformToDevice(ref rect);

            logger.Debug($"SnippingTool_OnMouseUp: {_selectRect.Left}; {_selectRect.Top}; {_selectRect.Width}; {_selectRect.Height}");
            logger.Debug($"SnippingTool_OnMouseUp: Converted {rect.Left}; {rect.Top}; {rect.Width}; {rect.Height}");
            // Checked again because the converted rectangle can have zero size.
            if (rect.Width == 0 || rect.Height == 0)
                return;
            using (Bitmap snipImage = new Bitmap(rect.Width, rect.Height))
            {
                using (Graphics snipImageGraphics = Graphics.FromImage(snipImage))
                {
                    // The source and destination have the same size, so the region is copied
                    // without scaling.
                    snipImageGraphics.DrawImage(_fullImage, new System.Drawing.Rectangle(0, 0, rect.Width, rect.Height),
                        new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height), GraphicsUnit.Pixel);
                    snipImage.Save(_imageFileName, ImageFormat.Png);
                }
            }
            _fullImage.Dispose();
        }

        private static readonly ILogger logger = Logger.Logger.Current.Get(typeof(SnippingTool));
    }
}
