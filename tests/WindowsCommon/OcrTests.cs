using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Ixrarel.Windows.Common.Ocr;
using Xunit;

namespace Parts.Tests.WindowsCommon
{
    /// <summary>
    /// Text recognition as the app runs it: tesseract for images, Ghostscript then tesseract for
    /// PDF pages (programs named by the test App.config).
    /// </summary>
    public class OcrTests
    {
        private static string DrawWord(string word)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            using (var bitmap = new Bitmap(600, 160))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 48, FontStyle.Bold))
            {
                graphics.Clear(Color.White);
                graphics.DrawString(word, font, Brushes.Black, 20, 30);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void PrintedWordIsRecognisedFromImage()
        {
            string image = DrawWord("HELLO");
            try
            {
                string text = new TextRecognizer().RecognizeFromFile(image);
                Assert.Contains("HELLO", text.ToUpperInvariant());
            }
            finally
            {
                File.Delete(image);
            }
        }

        [Fact]
        public void ScannedPdfPageGoesThroughGhostscriptAndTesseract()
        {
            // A page that holds only an image of the word, so the text layer is empty and the
            // page images are recognised.
            string ps = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ps");
            string pdf = Path.ChangeExtension(ps, ".pdf");
            File.WriteAllText(ps, "/Helvetica-Bold findfont 60 scalefont setfont 72 600 moveto (WORLD) show showpage\n");
            var gs = Process.Start(new ProcessStartInfo("gs", $"-q -dSAFER -dBATCH -dNOPAUSE -sDEVICE=pdfimage24 -r150 -o \"{pdf}\" \"{ps}\"") { UseShellExecute = false });
            gs.WaitForExit();
            try
            {
                string text = new TextRecognizer().RecognizeFromPdfFile(pdf, new CultureInfo("en-GB"));
                Assert.Contains("WORLD", text.ToUpperInvariant());
            }
            finally
            {
                File.Delete(ps);
                File.Delete(pdf);
            }
        }

        [Fact]
        public void UnreadableImageIsReportedAsOcrError()
        {
            string notImage = Path.GetTempFileName();
            File.WriteAllText(notImage, "not an image");
            try
            {
                string text = new TextRecognizer().RecognizeFromFile(notImage);
                Assert.StartsWith("Error. Tesseract stopped with an error code", text);
            }
            finally
            {
                File.Delete(notImage);
            }
        }
    }
}
