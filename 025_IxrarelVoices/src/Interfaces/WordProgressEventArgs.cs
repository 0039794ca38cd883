/*
 * Reports where a spoken word or sentence starts, its length and its text.
 */
using System;

namespace Ixrarel.Voices.Interfaces
{
    public class WordProgressEventArgs : EventArgs
    {
        public int CharacterPosition { get; set; }
        public int CharacterCount { get; set; }
        public string Text { get; set; }
    }
}
