using Ixrarel.SpellCheckProvider.API;
using System.Collections.Generic;

namespace Ixrarel.Windows.Common.Spellcheck
{
    using Ixrarel.Windows.Interop.Documents;

    /// <summary>    
    /// <para>Since I need to send back a correct replacement for a word, no matter which are replaced (happens when multiple words are highlighted and some aren't spelling errors) the original args will get an additional property: 
    /// string PreviousText. That string will let the language server know which changes were made set of start location. This class also gives an IEnumerable of suggestions to use in context menu.</para>
    /// </summary>
    public class WordinfoEventArgsEx : WordInfoEventArgs
    {
        /// <summary>
        /// Suggestions are stored as given and not copied, so a lazy sequence is evaluated each
        /// time it is enumerated.
        /// </summary>
        IEnumerable<Suggestion> suggestions;
        string compoundWord;

        public WordinfoEventArgsEx(WordInfo wordInfo, IEnumerable<Suggestion> suggestions) : base(wordInfo)
        {
            this.suggestions = suggestions;
        }

        /// <summary>
        /// Overload for a word that is part of a compound; the other constructor leaves the
        /// compound word null.
        /// </summary>
        public WordinfoEventArgsEx(WordInfo wordInfo, IEnumerable<Suggestion> suggestions, string compoundWord) : base(wordInfo)
        {
            this.suggestions = suggestions;
            this.compoundWord = compoundWord;
        }

        /// <summary>
        /// Not set by either constructor; it stays null until a caller assigns it.
        /// </summary>
        public string PreviousText { get; set; }
        public IEnumerable<Suggestion> Suggestions { get => suggestions; set => suggestions = value; }
        public string CompoundWord { get => compoundWord; set => compoundWord = value; }
    }
}
