/*
 * Extracts text from a PDF by running the Ghostscript command-line program, and renders each page
 * to JPEG for later OCR when that yields no letters. ParseText writes txtwrite output to a
 * temporary .txt file and returns the text if it contains any letter. Otherwise it calls
 * ConvertToImages, which points TempImageFolder at a fresh temp directory of page images. After an
 * empty ParseText result, callers read TempImageFolder and remove those images themselves. Both
 * runs resolve the program through GetExecutablePath and wait for the process to exit.
 */
using Ixrarel.Windows.Logger;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Ixrarel.Windows.Common.Ocr
{
    class GhostscriptEngine
    {
        ILogger logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(GhostscriptEngine));
        /// <summary>
        /// The output path must come straight after "-o", so ParseText appends the quoted path
        /// next.
        /// </summary>
        string textArguments = "-dSAFER -dBATCH -dNOPAUSE -sDEVICE=txtwrite -o ";
        /// <summary>
        /// {0} becomes the image folder, and %d is Ghostscript's page number, so a three-page PDF
        /// gives image_1.jpg to image_3.jpg at 150 dpi.
        /// </summary>
        string imageArguments = "-dSAFER -dBATCH -dNOPAUSE -sDEVICE=jpeg -r150 -dTextAlphaBits=4 -dGraphicsAlphaBits=4 -dMaxStripSize=8192 \"-sOutputFile={0}image_%d.jpg\" ";

        public string GetTemporaryDirectory()
        {
            // The trailing separator matters: imageArguments puts the folder straight before
            // "image_%d.jpg", so the pages land inside the folder.
            var tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }

        public string ConfigurationFolder { get; set; }

        /// <summary>
        /// Set only by ConvertToImages. It stays null when the text path succeeded or the temp
        /// folder could not be created.
        /// </summary>
        public string TempImageFolder { get; private set; }

        public GhostscriptEngine(string configurationFolder)
        {
            this.ConfigurationFolder = configurationFolder;
        }

        private string GetExecutablePath()
        {
            // Without a copy in ConfigurationFolder the bare name is returned and the process
            // start resolves it through the usual search path.
            // The "GhostscriptExecutable" app setting names another program (e.g. gs).
            string executable = System.Configuration.ConfigurationManager.AppSettings["GhostscriptExecutable"] ?? "gswin32c.exe";
            if (!string.IsNullOrEmpty(ConfigurationFolder))
            {
                string candidate = Path.Combine(ConfigurationFolder, executable);
                if (File.Exists(candidate))
                {
                    return Path.GetFullPath(candidate);
                }
            }
            return executable;
        }

        /// <summary>
        /// Returns the extracted text, or "" when the output had no letters or Ghostscript exited
        /// non-zero; in both of those cases page images are rendered. The temp .txt file is removed
        /// in finally, even when starting the process throws.
        /// </summary>
        public string ParseText(string pdfPath)
        {
            string outputPath = Path.GetTempFileName();
            // GetTempFileName creates an empty file; appending ".txt" makes Ghostscript write a
            // separate file, and that is the one read and deleted below.
            outputPath = $"{outputPath}.txt";

            try
            {
                var startInfo = new ProcessStartInfo()
                {
                    WorkingDirectory = ConfigurationFolder,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    FileName = GetExecutablePath(),
                    CreateNoWindow = true,
                    Arguments = $"{textArguments} \"{outputPath}\" \"{pdfPath}\""
                };
                var process = Process.Start(startInfo);

                process.WaitForExit();

                if (process.ExitCode == 0)
                {
                    string text = File.ReadAllText(outputPath);

                    // Output without a single letter, e.g. only spaces and line breaks, counts as
                    // no text layer, so the pages are rendered for OCR instead.
                    if (text.Any(c => Char.IsLetter(c)))
                    {
                        return text;
                    }
                    ConvertToImages(pdfPath);
                }
                else
                {
                    logger.Error("Failed to get text ");
                    ConvertToImages(pdfPath);
                }
            }
            finally
            {
                if (File.Exists(outputPath))
                {
                    File.Delete(outputPath);
                }
            }


            return string.Empty;
        }

        /// <summary>
        /// Any exception, such as the program not being found, is swallowed. TempImageFolder may
        /// then name an empty folder or stay unset.
        /// </summary>
        private void ConvertToImages(string pdfPath)
        {
            try
            {
                TempImageFolder = GetTemporaryDirectory();

                var startInfo = new ProcessStartInfo()
                {
                    WorkingDirectory = ConfigurationFolder,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    FileName = GetExecutablePath(),
                    Arguments = $"{string.Format(imageArguments, TempImageFolder)} \"{pdfPath}\""
                };

                var process = Process.Start(startInfo);
                process.WaitForExit();

            }
            catch (Exception)
            {
            }
        }
    }
}
