/*
 * Serializable form of a suggestion: its text plus its lookup type stored as the enum's name, so
 * LookupType.Lexicon becomes "Lexicon", and Lexicon is the default when no type is given.
 */
using System.Runtime.Serialization;
using Ixrarel.SpellCheckProvider.API;

namespace Ixrarel.Windows.Common.SpellerServer
{
    /// <summary>
    /// Serializable version of a suggestion
    /// </summary>
    [DataContract]
    public class SuggestionSurrogate
    {
        public SuggestionSurrogate(
            string text,
            LookupType suggestionType = LookupType.Lexicon)
        {
            Text = text;
            // Storing the name rather than the enum makes the JSON carry readable text such as
            // "Lexicon" instead of a number.
            LookUpType = suggestionType.ToString();
        }

        [DataMember]
        public string Text { get; private set; }

        [DataMember]
        public string LookUpType { get; private set; }
    }
}
