using System;

namespace Ixrarel.Windows.TXControls
{
    /// <summary>
    /// Asks a handler whether Word is misspelled; the handler sets IsError.
    /// </summary>
    public class SpellCheckWordEventArgs : EventArgs
    {
        public SpellCheckWordEventArgs(string word)
        {
            Word = word;
        }

        public string Word { get; }

        public bool IsError { get; set; }
    }
}
