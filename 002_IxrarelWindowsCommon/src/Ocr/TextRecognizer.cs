/*
 * Turns image files and PDFs into text using tesseract and Ghostscript. Images go straight to
 * TesseractEngine. PDFs go to GhostscriptEngine first, and when no text layer is found, each
 * rendered page is run through OCR in page order, with progress events per page and deletion of
 * the page images and their folder. Program folders come from app settings, falling back to the
 * application folder, and the culture picks the tesseract language, English by default. Failures
 * are logged and rethrown as OcrException, and Cancel stops OCR of further pages.
 */
using Ixrarel.Windows.Logger;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ixrarel.Windows.Common.Ocr
{
    public class TextRecognizer : INotifyProgressChanged
    {
        private static readonly ILogger logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(TextRecognizer));

        /// <summary>
        /// Reset at the start of each ProcessPdf and set by Cancel; it is checked only between
        /// pages.
        /// </summary>
        private bool isCancelled;

        private string[] supportedExtentions = new string[] { "png", "jpg", "bmp", "jpeg", "pdf" };

        public string[] SupportedExtentions
        {
            get { return supportedExtentions; }
        }

        public event EventHandler<ProgressKnownEventArgs> OnProgressKnown;
        public event EventHandler<ProgressChangedEventArgs> OnProgressChenged;
        public event EventHandler OnProgressFinished;

        /// <summary>
        /// Folder of the tesseract program; the "TesseractFolder" app setting, else the
        /// application folder.
        /// </summary>
        public static string TesseractFolder => System.Configuration.ConfigurationManager.AppSettings["TesseractFolder"] ?? AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Folder of the Ghostscript program; the "GhostscriptFolder" app setting, else the
        /// application folder.
        /// </summary>
        public static string GhostscriptFolder => System.Configuration.ConfigurationManager.AppSettings["GhostscriptFolder"] ?? AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Text of an image file; without a culture the English model is used.
        /// </summary>
        public string RecognizeFromFile(string pathToimageFile, CultureInfo detectionCulture = null)
        {
            string text = ProcessImage(pathToimageFile, detectionCulture ?? CultureInfo.InvariantCulture, TesseractFolder);
            // Raised only when recognition returned; an OcrException from ProcessImage skips it.
            OnProgressFinished?.Invoke(this, EventArgs.Empty);
            return text;
        }

        public string RecognizeFromPdfFile(string pdfPath, CultureInfo detectionCulture)
        {
            string text = ProcessPdf(pdfPath, detectionCulture, GhostscriptFolder, TesseractFolder);
            // Also raised after a cancelled run, whose result is "".
            OnProgressFinished?.Invoke(this, EventArgs.Empty);
            return text;
        }

        /// <summary>
        /// Any failure, such as a missing tesseract program, is logged and rethrown as OcrException
        /// with the original as inner exception. A non-zero tesseract exit is not treated as a
        /// failure here, and its error string is returned as the text.
        /// </summary>
        public string ProcessImage(string pathToimageFile, CultureInfo detectionCulture, string configurationFolder)
        {
            string text = string.Empty;
            try
            {
                string language = GetTesseractLanguage(detectionCulture);
                var engine = new TesseractEngine(configurationFolder);
                text = engine.ParseText(pathToimageFile, language);
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
                throw new OcrException("", ex);
            }
            return text;
        }

        /// <summary>
        /// Only these exact culture names map to other models; variants such as "fr-CA" or neutral
        /// "de" fall back to "eng", as does the invariant culture.
        /// </summary>
        private string GetTesseractLanguage(CultureInfo culture)
        {
            switch (culture.Name)
            {
                case "nb-NO":
                case "nn-NO":
                    return "nor";
                case "fr-FR":
                    return "fra";
                case "es-ES":
                    return "spa";
                case "de-DE":
                    return "deu";
                default:
                    return "eng";
            }
        }

        /// <summary>
        /// Returns the Ghostscript text when the PDF has a text layer. Otherwise it returns the OCR
        /// text of all pages concatenated with no separator, skipping pages whose OCR failed, or ""
        /// if cancelled.
        /// </summary>
        internal string ProcessPdf(string pdfPath, CultureInfo detectionCulture, string ghostscriptFolder, string tesseractFolder)
        {
            isCancelled = false;
            string text = string.Empty;
            try
            {
                var ghostscript = new GhostscriptEngine(ghostscriptFolder);
                text = ghostscript.ParseText(pdfPath);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                // If rendering never created a folder, TempImageFolder is null and DirectoryInfo
                // throws, which surfaces as OcrException.
                var imageFolder = new DirectoryInfo(ghostscript.TempImageFolder);
                // Pages come back in file system order, so they are sorted by name length and then
                // name to keep "image_2.jpg" before "image_10.jpg".
                FileInfo[] images = imageFolder.GetFiles("*.jpg");
                Array.Sort(images, (a, b) => a.Name.Length != b.Name.Length
                    ? a.Name.Length.CompareTo(b.Name.Length)
                    : string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
                string language = GetTesseractLanguage(detectionCulture);
                var tesseract = new TesseractEngine(tesseractFolder);
                var result = new StringBuilder(500);

                foreach (FileInfo image in images)
                {
                    // After Cancel the loop keeps going, so remaining images still raise progress
                    // and get deleted, but their OCR is skipped.
                    if (!isCancelled)
                    {
                        string pageText = tesseract.ParseText(image.FullName, language);
                        if (!pageText.StartsWith("Error. Tesseract stopped with an error code"))
                        {
                            result.Append(pageText);
                        }
                    }

                    // Both events fire for every image, cancelled or not, and ProgressKnown
                    // repeats the page count each time.
                    OnProgressKnown?.Invoke(this, new ProgressKnownEventArgs() { Maximum = images.Length });
                    OnProgressChenged?.Invoke(this, new ProgressChangedEventArgs());

                    try
                    {
                        File.Delete(image.FullName);
                    }
                    catch (Exception)
                    {
                    }
                }

                try
                {
                    // A non-recursive delete only succeeds on an empty folder, so it depends on
                    // every image having been deleted above; otherwise the error is ignored and
                    // the folder stays.
                    Directory.Delete(ghostscript.TempImageFolder);
                }
                catch (Exception)
                {
                }

                // A cancelled run discards the pages already recognized.
                return isCancelled ? string.Empty : result.ToString();
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
                throw new OcrException("", ex);
            }
        }

        /// <summary>
        /// Takes effect at the next page of a running ProcessPdf. Because ProcessPdf clears the
        /// flag when it starts, a Cancel issued before the call has no effect.
        /// </summary>
        public void Cancel()
        {
            isCancelled = true;
        }
    }
}
