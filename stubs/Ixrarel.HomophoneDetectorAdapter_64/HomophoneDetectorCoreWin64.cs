// Stand-in for the native homophone detector core (Ixrarel.HomophoneDetectorAdapter_64), which
// can't be had here. It reads the configured homophone map (one group of words that sound alike
// per line, separated by spaces or commas; '#' starts a comment) and, for each word of a sentence
// found in a group, returns one DetectionResult per other member of the group: the sentence with
// that alternative in place, the alternative marked as matched. It has no rule engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ixrarel.HomophoneDetectorProvider.API;
using Ixrarel.HomophoneDetectorProvider.Configuration.Files;

namespace HomophoneDetectorAdapter
{
    public class HomophoneDetectorCoreWin64 : IHomophoneDetector
    {
        private static readonly Regex WordPattern = new Regex(@"[\p{L}\p{N}']+");
        private readonly Dictionary<string, string[]> groups = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public HomophoneDetectorCoreWin64(HomophoneDetectorConfiguration configuration)
        {
            LanguageTag = configuration.CultureId;
            UserNativeLanguage = configuration.UserNativeLanguage;
            foreach (var line in File.ReadAllLines(configuration.HomophoneMapPath))
            {
                var words = line.Split('#')[0].Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var word in words)
                    groups[word] = words;
            }
        }

        public IEnumerable<DetectionResult> DetectHomophones(string sentence)
        {
            var matches = WordPattern.Matches(sentence).Cast<Match>().ToList();
            var results = new List<DetectionResult>();
            for (var i = 0; i < matches.Count; i++)
            {
                if (!groups.TryGetValue(matches[i].Value, out var group))
                    continue;
                foreach (var alternative in group.Where(a => !a.Equals(matches[i].Value, StringComparison.OrdinalIgnoreCase)))
                {
                    var description = matches[i].Value + " / " + alternative;
                    results.Add(new DetectionResult(Confidence.AlmostCertain, Rebuild(sentence, matches, i, MatchCase(matches[i].Value, alternative), description), description, "Homophone"));
                }
            }
            return results;
        }

        private static Sentence Rebuild(string sentence, IList<Match> matches, int replaced, string alternative, string description)
        {
            var words = new List<WordInText>();
            var position = 0;
            for (var i = 0; i < matches.Count; i++)
            {
                var content = i == replaced ? alternative : matches[i].Value;
                var postEnd = i + 1 < matches.Count ? matches[i + 1].Index : sentence.Length;
                var postToken = sentence.Substring(matches[i].Index + matches[i].Length, postEnd - matches[i].Index - matches[i].Length);
                if (i == 0 && matches[0].Index > 0)
                    words.Add(new WordInText(WordInText.ContentTagValue.Pre, "", sentence.Substring(0, matches[0].Index), new Range(0, 0)));
                if (i == 0)
                    position = matches[0].Index;
                words.Add(new WordInText(WordInText.ContentTagValue.Body, content, postToken, new Range(position, content.Length),
                    i == replaced ? new MatchResult("Homophone", description) : null));
                position += content.Length + postToken.Length;
            }
            return new Sentence(words);
        }

        private static string MatchCase(string original, string alternative)
        {
            return char.IsUpper(original[0]) ? char.ToUpper(alternative[0]) + alternative.Substring(1) : alternative;
        }

        public SemanticVersion HomophoneDataVersion => new SemanticVersion(1, 0, 0);

        public string LanguageTag { get; }

        public string UserNativeLanguage { get; }

        public SemanticVersion Version => new SemanticVersion(1, 0, 0);
    }
}
