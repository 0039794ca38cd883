/*
 * Text-to-speech contract: reads characters, words, text and screen regions, reads to a file or in
 * the app window, stops reading, and raises speech and overlay events.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Ixrarel.Windows.Common.Reading
{
    public interface IReadingService
    {
        void ReadChar(char charPressed);
        void ReadWord(string word, bool readWithSinglewordVoice = false);
        /// <summary>
        /// isValid is nullable and defaults to null, so callers can leave a word's validity
        /// unknown.
        /// </summary>
        void ReadText(string text, char charPressed, bool? isValid = null);
        void ReadSelectedText(string selectedText, Rectangle mainWindowArea);
        void Read(string line, Rectangle rect, Rectangle mainWindowArea, bool trueCoordinates = false);

        event EventHandler<ReadingEventArgs> SpeakChanged;
        event EventHandler<ShowOverlayEventArgs> ShowOverlay;

        /// <summary>
        /// informOnStop defaults to true.
        /// </summary>
        void StopReading(bool informOnStop = true);
        void ReadToFile(CultureInfo ci, string text);
        void ReadFromScreen(CultureInfo ci, string text);
        void ReadInAppWindow(CultureInfo ci, string text);
        void SpeakActiveVoice(string text);

        bool IsPreviousReadingFinished { get; set; }
    }
}
