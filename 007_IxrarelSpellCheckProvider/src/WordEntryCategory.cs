namespace Ixrarel.SpellCheckProvider
{
    /// <summary>
    /// Where a known word comes from: the user's own words or the speller's word list.
    /// </summary>
    public enum WordEntryCategory
    {
        UserWord,
        WordlistWord
    }
}
