namespace Ixrarel.SpellCheckProvider.API
{
    /// <summary>
    /// Describes the relationship between prefix and rest of paragraph.
    ///  -Unknown if prefix might or might not be at the begining of paragraph.
    ///  -Yes if prefix is at the beginning of a paragraph.
    ///  -No if prefix has preceeding words, or context, in the same paragraph.
    ///
    /// </summary>
    public enum LMParagraphBoundary
    {
        /// <summary>
        /// Use Unknown when the position of the prefix in the paragraph cannot be determined.
        /// </summary>
        Unknown = 0,
        Yes = 1,
        No = 2,
        None = Unknown,
        Before = Yes
    }
}
