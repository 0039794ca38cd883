/*
 * Declares operations on a window's text, each addressed by a window handle. They cover finding,
 * selecting and replacing words, reading lines, sentences and selections, and mapping a character
 * position to a screen point. FindNextWord and FindActiveWord take a string instead of a handle,
 * so they work on text that callers have already read.
 */
using System;
using System.Drawing;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Interop.EditDocHandler
{
    public interface ITPEditDocHandler
    {
        IntPtr getFocusedWindow();
        
        Point GetPointFromWordPosition(IntPtr hwnd, int start);
        bool GetAndSelectWord(IntPtr hwnd,POINT pos, out string word, string exitSymbols, out int start, out int end, out char charAfterWord);
        /// <summary>
        /// The start and end values are nullable, so callers may leave the range unspecified; how
        /// that is handled is up to the implementation.
        /// </summary>
        void Replace(IntPtr hwnd, string word, int? start, int? end);
        void SetSelection(IntPtr hwnd, int start, int end);

        string GetCurrentLine(IntPtr hwnd, out int charIndex, out int end, out int indexInLine, out int line);
        string GetLineByCharIndex(IntPtr hwnd, int index, out int length, out int lineStart, out int line);
        string GetLine(IntPtr hwnd, int line, int length);
        string GetCurrentSentenceText(IntPtr hwnd);
        string FindNextWord(string text, int index, out int current, out int next, out char charAfterWord);
        string FindActiveWord(string text, char charpressed, int charIndex, int sartCharIndexLine, out int startIndex,out int endIndex, string exitSymbols );
        string GetSelectedWord(IntPtr hwnd, out int startIndex, out int endIndex, string exitSymbols);
        string GetSelectedText(IntPtr hwnd, out int startRange, out int endRange);
    }
}
