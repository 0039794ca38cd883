/*
 * Case-insensitive word lookup and removal over string lists. Both compare invariant lower-case
 * forms, and RemoveWord drops every case variant into a new list without changing the input.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Ixrarel.SpellCheckProvider.Extensions
{
    static class StringListExtensions
    {
        public static bool ContainsWord(this List<string> wordList, string word)
        {
            word = word.ToLowerInvariant();
            return wordList.Any(w => w.ToLowerInvariant().Equals(word));
        }

        public static List<string> RemoveWord(this List<string> stringList, string word)
        {
            word = word.ToLowerInvariant();
            return stringList.Where(w => !w.ToLowerInvariant().Equals(word)).ToList();
        }
    }
}
