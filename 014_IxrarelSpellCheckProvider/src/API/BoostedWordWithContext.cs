/*
 * Adds a left-side context string to the word-and-boost pair, and the sorting interface uses this
 * type for its activated bigrams.
 */
using System.Runtime.Serialization;

namespace Ixrarel.SpellCheckProvider.API
{
    [DataContract]
    public class BoostedWordWithContext : BoostedWord
    {
        public BoostedWordWithContext()
        { }

        public BoostedWordWithContext(string leftSideContext, string word, int boost) : base(word, boost)
        {
            LeftSideContext = leftSideContext;
        }

        [DataMember]
        public string LeftSideContext { get; set; }
    }
}
