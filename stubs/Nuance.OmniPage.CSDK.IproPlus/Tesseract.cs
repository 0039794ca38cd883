// Part of the OmniPage CSDK stand-in: runs Debian's tesseract and turns its hOCR into characters with their boxes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Nuance.OmniPage.CSDK.IproPlus
{
    internal static class Tesseract
    {
        private static readonly string[] Codes = { "eng", "deu", "fra", "nld", "spa", "ita" };
        private static readonly string[] LineClasses = { "ocr_line", "ocr_header", "ocr_caption", "ocr_textfloat" };

        internal static string Code(LANGUAGES language) { return Codes[(int)language]; }

        internal static List<LANGUAGES> InstalledLanguages()
        {
            var installed = Run("--list-langs").Split('\n').Select(l => l.Trim()).ToList();
            return Enum.GetValues(typeof(LANGUAGES)).Cast<LANGUAGES>().Where(l => installed.Contains(Code(l))).ToList();
        }

        internal static List<Character> Recognize(byte[] image, string languages, bool zoned)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, image);
                string hocr = Run("\"" + file + "\" stdout -l " + languages + " --psm " + (zoned ? "3" : "6") + " -c hocr_char_boxes=1 hocr");
                return ReadHocr(hocr);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static string Run(string arguments)
        {
            var info = new ProcessStartInfo("tesseract", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            // tesseract's OpenMP threads crawl on a busy machine; one thread a page is quick
            info.EnvironmentVariables["OMP_THREAD_LIMIT"] = "1";
            using (var process = Process.Start(info))
            {
                process.ErrorDataReceived += (s, e) => { };
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("tesseract " + arguments + " failed with exit code " + process.ExitCode);
                return output;
            }
        }

        private static List<Character> ReadHocr(string hocr)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
            XDocument doc;
            using (var reader = XmlReader.Create(new StringReader(hocr), settings))
                doc = XDocument.Load(reader);

            var result = new List<Character>();
            foreach (var line in doc.Descendants().Where(e => LineClasses.Contains(Class(e))))
            {
                int lineStart = result.Count;
                int[] previous = null;
                foreach (var word in line.Descendants().Where(e => Class(e) == "ocrx_word"))
                {
                    int[] box = Box(word, "bbox");
                    if (previous != null)
                        result.Add(new Character { Code = 0, left = previous[2], top = box[1], Width = Math.Max(0, box[0] - previous[2]), Height = box[3] - box[1] });
                    previous = box;

                    var glyphs = word.Descendants().Where(e => Class(e) == "ocrx_cinfo").ToList();
                    if (glyphs.Count > 0)
                    {
                        foreach (var glyph in glyphs)
                            foreach (char ch in glyph.Value)
                                result.Add(Make(ch, Box(glyph, "x_bboxes")));
                    }
                    else
                    {
                        // no glyph boxes: the word's box is shared out evenly among its letters
                        string text = word.Value.Trim();
                        for (int i = 0; i < text.Length; i++)
                        {
                            int w = (box[2] - box[0]) / text.Length;
                            result.Add(Make(text[i], new[] { box[0] + i * w, box[1], box[0] + (i + 1) * w, box[3] }));
                        }
                    }
                }
                if (result.Count > lineStart)
                {
                    var last = result[result.Count - 1];
                    last.Data |= 1;
                    result[result.Count - 1] = last;
                }
            }
            return result;
        }

        private static Character Make(char ch, int[] box)
        {
            return new Character { Code = ch, left = box[0], top = box[1], Width = box[2] - box[0], Height = box[3] - box[1] };
        }

        private static string Class(XElement e)
        {
            return (string)e.Attribute("class");
        }

        // title="bbox 13 15 71 34; baseline ..." gives left, top, right, bottom
        private static int[] Box(XElement e, string name)
        {
            foreach (string part in ((string)e.Attribute("title") ?? "").Split(';'))
            {
                string[] words = part.Trim().Split(' ');
                if (words[0] == name && words.Length >= 5)
                    return words.Skip(1).Take(4).Select(int.Parse).ToArray();
            }
            return new[] { 0, 0, 0, 0 };
        }
    }
}
