/*
 * Lists the fix a spelling error asks for; Remove shares Delete's value 3.
 */
namespace Ixrarel.SpellCheckProvider.API
{
    public enum CorrectiveAction
    {
        None = 0,
        GetSuggestions = 1,
        Replace = 2,
        Delete = 3,
        GetSuggestionsForWrongCapitalization = 4,
        Remove = Delete
    }
}
