namespace Ixrarel.SpellCheckProvider.Configuration.Enums
{
    /// <summary>
    /// Dictionary classes of words.
    /// </summary>
    public enum WordClassification
    {
        D1, /// Dictionary (<= 10 misspellings per word)
        D2, /// Dictionary (> 10 misspellings per word)
        D3, /// Dictionary
        C1, /// Non pure, i.e., contains parts of others
        C2 /// Non dictionary
    }
}
