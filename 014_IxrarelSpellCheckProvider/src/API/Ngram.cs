/*
 * Holds an n-gram as its token list together with a count, as returned for debug output of user
 * language-model data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Ngram importable from and exportable to engine C++ codebase.
    /// </summary>
    [DataContract]
    public class Ngram
    {
        public Ngram(List<string> tokens, int count)
        {
            Tokens = tokens;
            Count = count;
        }

        /// <summary>
        /// Tokens has no DataMember attribute, so a data contract serializer writes only Count.
        /// </summary>
        public List<string> Tokens { get; set; }
        [DataMember]
        public int Count { get; set; }

        public override bool Equals(object obj)
        {
            Ngram s = obj as Ngram;
            // Tokens are compared with the default List comparer, which uses reference equality
            // and does not compare list contents.
            return s != null &&
                   EqualityComparer<List<string>>.Default.Equals(this.Tokens, s.Tokens) &&
                   this.Count == s.Count;
        }

        public override int GetHashCode()
        {
            int hashCode = 934537215;
            hashCode = (-1521134295 * hashCode) + EqualityComparer<List<string>>.Default.GetHashCode(this.Tokens);
            hashCode = (-1521134295 * hashCode) + this.Count.GetHashCode();
            return hashCode;
        }
    }
}
