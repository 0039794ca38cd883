/*
 * A serializable data contract pairing a word with an integer boost; the empty constructor leaves
 * Word null and Boost zero.
 */
using System.Runtime.Serialization;

namespace Ixrarel.SpellCheckProvider.API
{
    [DataContract]
    public class BoostedWord
    {
        public BoostedWord()
        { }

        public BoostedWord(string word, int boost)
        {
            Word = word;
            Boost = boost;
        }

        [DataMember]
        public string Word { get; set; }
        [DataMember]
        public int Boost { get; set; }
    }
}
