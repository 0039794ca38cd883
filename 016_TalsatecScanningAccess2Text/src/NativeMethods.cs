using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Talsatec.Scanning.Access2Text
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Screen text is too small for OCR, so grabs are enlarged by this factor before recognition.
        /// </summary>
        internal const int SCALE_FACTOR = 4;

        /// <summary>
        /// Writes the bitmap in src, enlarged by SCALE_FACTOR, to dst as a bitmap; dst may be src.
        /// </summary>
        public static void ScaleBmp(string src, string dst)
        {
            Bitmap lScaled;
            using (var lStream = new MemoryStream(File.ReadAllBytes(src)))
            using (var lImage = new Bitmap(lStream))
            {
                lScaled = new Bitmap(lImage.Width * SCALE_FACTOR, lImage.Height * SCALE_FACTOR, PixelFormat.Format24bppRgb);
                using (var lGraph = Graphics.FromImage(lScaled))
                {
                    lGraph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    lGraph.DrawImage(lImage, 0, 0, lScaled.Width, lScaled.Height);
                }
            }

            using (lScaled)
                lScaled.Save(dst, ImageFormat.Bmp);
        }
    }
}
