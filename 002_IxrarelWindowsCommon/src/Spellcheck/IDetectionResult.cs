/*
 * Pairs a sentence with the positions of the words matched in it.
 */
using System.Collections.Generic;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.Spellcheck
{
    public interface IDetectionResult
    {
        List<WordPositionInfo> MatchedWords();

        string Sentence { get; }
    }
}
