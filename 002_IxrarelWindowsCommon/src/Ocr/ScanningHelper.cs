using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace Ixrarel.Windows.Common.Ocr
{
    /// <summary>
    /// Scanning of a screen area for "scan and read".
    /// </summary>
    public interface IScanningHelper
    {
        /// <summary>
        /// The area the user marks on the screen; mediumVision holds the paths of a second,
        /// enlarged capture when there is one, else null.
        /// </summary>
        Bitmap CaptureScanArea(out string[] mediumVision);

        /// <summary>
        /// The capture saved as image files for recognition.
        /// </summary>
        string[] CropImageAndGetPaths(Bitmap bitmap);

        string CloudOcr(CultureInfo culture, string filePath);
    }

    public interface IModelsManager
    {
        /// <summary>
        /// Recognition works from TIFF captures (converted for the recognizer) rather than from
        /// copies of the capture.
        /// </summary>
        bool UsingNewModel { get; }
    }

    public class ScanningHelper : IScanningHelper, IModelsManager
    {
        public bool UsingNewModel => true;

        public Bitmap CaptureScanArea(out string[] mediumVision)
        {
            mediumVision = null;
            string path = new SnippingTool().SnipToFile();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }

            using (var image = Image.FromFile(path))
            {
                return new Bitmap(image);
            }
        }

        public string[] CropImageAndGetPaths(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return new string[] { null };
            }

            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
            bitmap.Save(path, ImageFormat.Tiff);
            return new[] { path };
        }

        /// <summary>
        /// The cloud recognition service is not here: the text is recognised by the local
        /// tesseract program.
        /// </summary>
        public string CloudOcr(CultureInfo culture, string filePath)
        {
            return new TextRecognizer().ProcessImage(filePath, culture, TextRecognizer.TesseractFolder);
        }
    }
}
