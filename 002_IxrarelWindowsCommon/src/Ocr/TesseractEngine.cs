/*
 * Runs the tesseract command-line program on a copy of an image and returns the recognized text.
 * ParseText copies the input to a temp file and starts the program with an output base name and
 * "+"-joined language codes. It waits for the process, then reads the ".txt" file tesseract adds
 * to that base name. A non-zero exit returns an error string instead of throwing, and the copied
 * input and the text output are deleted afterwards.
 */
using System.Diagnostics;
using System.IO;

namespace Ixrarel.Windows.Common.Ocr
{
    public class TesseractEngine
    {
        public string ConfigurationFolder { get; set; }

        public TesseractEngine(string configurationFolder)
        {
            ConfigurationFolder = configurationFolder;
        }

        /// <summary>
        /// The tesseract program: the "TesseractExecutable" app setting, else tesseract.exe in
        /// ConfigurationFolder.
        /// </summary>
        public string Executable => System.Configuration.ConfigurationManager.AppSettings["TesseractExecutable"]
                                    ?? Path.Combine(ConfigurationFolder ?? string.Empty, "tesseract.exe");

        /// <summary>
        /// Languages are joined with "+", e.g. ("nor", "eng") gives "-l nor+eng"; with no
        /// languages, "-l " is passed with no value.
        /// </summary>
        public string ParseText(string imagePath, params string[] threeLetersLangNames)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            string outputPath = Path.GetTempFileName();
            string inputPath = Path.GetTempFileName();
            File.Copy(imagePath, inputPath, true);

            try
            {
                var startInfo = new ProcessStartInfo()
                {
                    WorkingDirectory = ConfigurationFolder,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    FileName = Executable,
                    Arguments = $"\"{inputPath}\" \"{outputPath}\" -l {string.Join("+", threeLetersLangNames)}"
                };
                var process = Process.Start(startInfo);
                process.WaitForExit();

                // Tesseract appends ".txt" to the output base, so the path is updated both for
                // reading and for the cleanup in finally. If the process fails to start, finally
                // deletes the base file instead.
                outputPath = $"{outputPath}.txt";

                if (process.ExitCode == 0)
                {
                    return File.ReadAllText(outputPath);
                }

                // ProcessPdf checks for this prefix to drop failed pages, so the wording must stay
                // in step with that check.
                return "Error. Tesseract stopped with an error code = " + process.ExitCode;
            }
            finally
            {
                stopwatch.Stop();

                if (File.Exists(outputPath))
                {
                    File.Delete(outputPath);
                }

                if (File.Exists(inputPath))
                {
                    File.Delete(inputPath);
                }
            }
        }
    }
}
