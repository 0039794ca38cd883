/*
 * Bundles the predictions for a prefix with the stripped prefix; the list reference is stored as
 * given.
 */
using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.API
{
    public class Suggestions
    {
        public Suggestions(string strippedPrefix, List<Suggestion> suggestionList)
        {
            StrippedPrefix = strippedPrefix;
            SuggestionList = suggestionList;
        }

        public string StrippedPrefix { get; }

        public List<Suggestion> SuggestionList { get; }
    }
}
