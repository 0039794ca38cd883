namespace Ixrarel.SpellCheckProvider.Core
{
    /// <summary>
    /// Only Text tokens carry text.
    /// </summary>
    public enum LMTokenType
    {
        /// <summary>
        /// No text.
        /// </summary>
        ParagraphBegin = 0,
        /// <summary>
        /// No text.
        /// </summary>
        ParagraphEnd = 1,
        /// <summary>
        /// No text.
        /// </summary>
        SentenceBoundary = 2,
        /// <summary>
        /// Text Content.
        /// </summary>
        Text = 3
    }
}
