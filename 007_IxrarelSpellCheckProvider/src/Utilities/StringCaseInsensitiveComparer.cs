/*
 * Compares strings by their invariant lower-case form and hashes that same form, so equal strings
 * such as "Word" and "WORD" share a hash code.
 */
using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.Utilities
{
    public class StringCaseInsensitiveComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return x.ToLowerInvariant().Equals(y.ToLowerInvariant());
        }

        public int GetHashCode(string aString)
        {
            return aString.ToLowerInvariant().GetHashCode();
        }
    }
}
