using System;

namespace Ixrarel.Windows.Interop.Documents
{
    /// <summary>
    /// A word of a document with its screen position (device pixels) and what surrounds it.
    /// </summary>
    public class WordInfo
    {
        public string Text { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public double Height { get; set; }
        public double DpiX { get; set; }
        public double DpiY { get; set; }
        /// <summary>
        /// Caret offset from the word start.
        /// </summary>
        public int CursorIndex { get; set; }
        public bool IsCursorOnWord { get; set; }
        /// <summary>
        /// Set when a walk through the document was cancelled before a word was found.
        /// </summary>
        public bool IsInterrupt { get; set; }
        /// <summary>
        /// The text is a whole sentence rather than one word.
        /// </summary>
        public bool IsSentence { get; set; }
        public int LanguageId { get; set; }
        public char NextChar { get; set; }
        public bool SkipUpdatingPosition { get; set; }
    }

    public class WordInfoEventArgs : EventArgs
    {
        public WordInfoEventArgs(WordInfo wordInfo)
        {
            WordInfo = wordInfo;
        }

        public WordInfo WordInfo { get; }
    }
}
