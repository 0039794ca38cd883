/*
 * Gives one IDetectionResult view over either a homophone detector result or a given list of
 * matched words with its sentence. When a detector result was supplied it takes precedence for
 * both the sentence and the matches; otherwise the stored list and sentence are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrarel.Windows.Common.Wordlists;

namespace Ixrarel.Windows.Common.Spellcheck
{
    public class DetectionResultEx : IDetectionResult
    {
        private readonly HomophoneDetectorProvider.API.DetectionResult _result;

        private string _sentance = string.Empty;
        private List<WordPositionInfo> _matchedWords = new List<WordPositionInfo>();

        public DetectionResultEx(HomophoneDetectorProvider.API.DetectionResult result)
        {
            _result = result;
        }
        public DetectionResultEx(IEnumerable<WordPositionInfo> matchedWords, string sentance)
        {
            _matchedWords = matchedWords.ToList();
            _sentance = sentance;
        }
        /// <summary>
        /// From the list-based constructor _result is null, so this falls through to _sentance;
        /// from the detector constructor _sentance stays string.Empty.
        /// </summary>
        public string Sentence => _result?.Sentence.ToString() ?? _sentance;

        public List<WordPositionInfo> MatchedWords()
        {
            if (_result != null)
            {
                // Builds a new list on every call, copying each match's Content and OriginalRange
                // into Word, Position and Length, so edits to the returned list are not kept.
                return
                    _result.MatchedWords().Select(
                        x => new WordPositionInfo() {Word = x.Content, Position = x.OriginalRange.Position, Length = x.OriginalRange.Length})
                        .ToList();
            }
            else
            {
                // Returns the stored list itself, so edits made by a caller are seen by later
                // calls.
                return _matchedWords;
            }
        }
    }
}
