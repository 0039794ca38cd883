namespace Ixrarel.SpellCheckProvider.Configuration.Enums
{
    /// <summary>
    /// The numeric ids are explicit and not consecutive, so keep them unchanged.
    /// </summary>
    public enum WordListId
    {
        Unknown = 0,
        /// <summary>
        /// The percentages are correction rates measured for each word list.
        /// </summary>
        Bokmaal = 10,  // 26% of all misspellings are corrected, 10% in double a 
        Nynorsk = 11,  // 32% of all misspellings are corrected, 15% in double a 
        Oxford = 12,   // 32% of all misspellings are corrected
        Deutsch = 13,   // 13% of all misspellings are corrected
        Espanyol = 14,  // 9% of all misspellings are corrected
        French = 15,    // 11% of all misspellings are corrected
        Danish = 16,   // 22.4% of all misspellings are corrected
        Swedish = 17,   // 13.7% of all misspellings are corrected
        /// <summary>
        /// Ids 98 and 99 are set apart from the language word lists.
        /// </summary>
        UserWordlist = 98, // A user worlist
        Omni = 99  // This wordlist contains words from all languages
    }
} 
