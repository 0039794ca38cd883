// Stand-in for the native speller adapter (Ixrarel.SpellerAdapter_64, a native engine that can't be had):
// a speller core on WeCantSpell.Hunspell, loaded by SpellerCoreWinLoader the same way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Configuration.Enums;
using Ixrarel.SpellCheckProvider.Configuration.Files;
using Ixrarel.SpellCheckProvider.Core;
using Ixrarel.SpellCheckProvider.Verification;
using WeCantSpell.Hunspell;

namespace SpellerAdapter
{
    /// <summary>
    /// Checks and suggests with the Hunspell dictionary (engineWordlistPath = .dic, engineRulesPath =
    /// .aff); predicts from the sorting file (one word a line, most frequent first), the dictionary's
    /// root words and a user unigram model.
    /// </summary>
    public class SpellerCoreWin64 : ISpellerCore
    {
        private readonly WordList wordList;
        private readonly List<string> sortedWords;
        private readonly HashSet<string> userWords = new HashSet<string>();
        private readonly List<UserRule> userRules = new List<UserRule>();
        private readonly HashSet<string> activeGroups = new HashSet<string>();
        private readonly Dictionary<string, int> userUnigrams = new Dictionary<string, int>();

        public SpellerCoreWin64(SpellCheckerConfiguration configuration, bool cacheSpellerResources)
        {
            wordList = WordList.CreateFromFiles(configuration.EngineWordlistPath, configuration.EngineRulesPath);
            sortedWords = File.ReadAllLines(configuration.EngineSortingFilePath).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        public event EventHandler<UserDataEventArgs> UserDataChangedEvent;

        public List<Suggestion> SpellCheck(string word, string leftContext, string rightContext)
        {
            var suggestions = userRules.Where(r => string.Equals(r.Attribute, word, StringComparison.InvariantCultureIgnoreCase))
                .Select(r => new Suggestion(r.Value, LookupType.Exact))
                .ToList();
            if (LookupWordFirst && VerifyWord(word) == VerificationState.VerifiedCorrectCapitalization)
            {
                suggestions.Add(new Suggestion(word, LookupType.Lexicon));
            }
            suggestions.AddRange(wordList.Suggest(word)
                .Select(s => new Suggestion(s, s.Contains(" ") ? LookupType.DoubleWord : LookupType.Lexicon)));
            return suggestions.Distinct().Take(MaxSpellerSuggestionCount).ToList();
        }

        public Suggestions PredictFromLanguageModel(IList<LMToken> history, LMPrefixToken prefix)
        {
            var words = userUnigrams.Where(u => u.Key.StartsWith(TypedPart(prefix), StringComparison.InvariantCultureIgnoreCase))
                .OrderByDescending(u => u.Value)
                .Select(u => u.Key);
            return CreatePredictions(prefix, words);
        }

        public Suggestions PredictFromWordLists(IList<LMToken> history, LMPrefixToken prefix)
        {
            var words = sortedWords.Concat(userWords).Concat(wordList.RootWords.OrderBy(w => w, StringComparer.InvariantCulture))
                .Where(w => w.StartsWith(TypedPart(prefix), StringComparison.InvariantCultureIgnoreCase));
            return CreatePredictions(prefix, words);
        }

        public Suggestions Predict(IList<LMToken> history, LMPrefixToken prefix)
        {
            switch (PredictionStrategy)
            {
                case PredictionStrategy.LanguageModelOnly:
                    return PredictFromLanguageModel(history, prefix);
                case PredictionStrategy.WordListOnly:
                    return PredictFromWordLists(history, prefix);
                default:
                    var fromModel = PredictFromLanguageModel(history, prefix);
                    return fromModel.SuggestionList.Any() ? fromModel : PredictFromWordLists(history, prefix);
            }
        }

        private Suggestions CreatePredictions(LMPrefixToken prefix, IEnumerable<string> words)
        {
            var list = words.Where(w => w.Length > TypedPart(prefix).Length && !w.Contains(" "))
                .Distinct()
                .Take(MaxPredictionSuggestionCount)
                .Select(w => new Suggestion(w, w, LookupType.Lexicon, PredictionType.Standard))
                .ToList();
            return new Suggestions(prefix.IgnorablePrefixPart ?? "", list);
        }

        private static string TypedPart(LMPrefixToken prefix) => prefix.Prefix.Substring((prefix.IgnorablePrefixPart ?? "").Length);

        public VerificationState VerifyWord(string word)
        {
            if (string.IsNullOrEmpty(word) || userWords.Contains(word) || wordList.Check(word))
            {
                return VerificationState.VerifiedCorrectCapitalization;
            }

            // Known in another case (e.g. "paris" for "Paris").
            return wordList.Suggest(word).Any(s => string.Equals(s, word, StringComparison.InvariantCultureIgnoreCase))
                ? VerificationState.VerifiedIncorrectCapitalization
                : VerificationState.NotFound;
        }

        public void SetUserWords(ICollection<string> words)
        {
            userWords.Clear();
            userWords.UnionWith(words);
            UserDataChangedEvent?.Invoke(this, new UserDataEventArgs(SpellCheckProviderEventType.UserWordsWereChanged));
        }

        public void SetUserRules(ICollection<UserRule> rules)
        {
            userRules.Clear();
            userRules.AddRange(rules);
            UserDataChangedEvent?.Invoke(this, new UserDataEventArgs(SpellCheckProviderEventType.UserRuleWasChanged));
        }

        public void ActivateGroups(ICollection<string> groupNames) => activeGroups.UnionWith(groupNames);

        public void DeactivateGroups(ICollection<string> groupNames) => activeGroups.ExceptWith(groupNames);

        public void DeactivateAllGroups() => activeGroups.Clear();

        public IEnumerable<TopLevelGroup> TopLevelGroups => activeGroups.Select(g => new TopLevelGroup(g, true)).ToList();

        public CompoundingStrategy CompoundingStrategy { get; set; } = CompoundingStrategy.VerifyCompound;
        public SpellerStrategy SpellerStrategy { get; set; } = SpellerStrategy.CombinedLookup;
        public PredictionStrategy PredictionStrategy { get; set; } = PredictionStrategy.UseWordListIfLanguageModelEmpty;
        public int FrequencyFloor { get; set; }
        public WordClassification WordClassification { get; set; } = WordClassification.D3;
        public bool LookupWordFirst { get; set; }
        public int MaxSpellerSuggestionCount { get; set; } = 10;
        public int MaxPredictionSuggestionCount { get; set; } = 10;
        public int MajorMainWordlistVersion => 0;
        public int MinorMainWordlistVersion => 0;
        public SemanticVersion SpellerDataVersion => new SemanticVersion(0, 0, 0);
        public SemanticVersion LanguageModelVersion => new SemanticVersion(0, 0, 0);
        public bool UseUserLanguageModel { get; set; } = true;
        public float UserLanguageModelWeight { get; set; } = 1f;
        public float PredictionRelativeProbability { get; set; } = 1f;
        public bool FilterPredictionsOnInputCaseForLowerCasePrefix { get; set; }
        public bool FilterPredictionsOnInputCaseForFrontCasePrefix { get; set; }
        public bool TransformPredictionsToInputCaseForFrontCasePrefix { get; set; }
        public bool UseCorrectivePrediction { get; set; }
        public int CorrectivePredictionMinPrefixLength { get; set; } = 3;
        public bool UseWildcardsInPrediction { get; set; }

        public void TrainUserLanguageModel(string text)
        {
            UpdateUserLanguageModel(text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(LMToken.CreateTextToken).ToList());
        }

        public void UpdateUserLanguageModel(IList<LMToken> history)
        {
            if (!UseUserLanguageModel)
                return;

            foreach (var token in history.Where(t => t.TokenType == LMTokenType.Text))
            {
                userUnigrams.TryGetValue(token.Text, out var count);
                userUnigrams[token.Text] = count + 1;
            }
            UserDataChangedEvent?.Invoke(this, new UserDataEventArgs(SpellCheckProviderEventType.UserLanguageModelWasChanged));
        }

        public void ClearUserLanguageModel()
        {
            userUnigrams.Clear();
            UserDataChangedEvent?.Invoke(this, new UserDataEventArgs(SpellCheckProviderEventType.UserLanguageModelWasChanged));
        }

        /// <summary>
        /// The data is the unigram model as UTF-8 lines "word TAB count".
        /// </summary>
        public void InitialiseUserLanguageModel(byte[] ngramData)
        {
            userUnigrams.Clear();
            foreach (var line in Encoding.UTF8.GetString(ngramData ?? new byte[0]).Split('\n'))
            {
                var parts = line.Split('\t');
                if (parts.Length == 2 && int.TryParse(parts[1], out var count))
                {
                    userUnigrams[parts[0]] = count;
                }
            }
        }

        public ICollection<Ngram> UserNgrams() => userUnigrams.Select(u => new Ngram(new List<string> { u.Key }, u.Value)).ToList();

        public byte[] UserLanguageModelByteData() => Encoding.UTF8.GetBytes(string.Join("\n", userUnigrams.Select(u => u.Key + "\t" + u.Value)));

        public void SaveUserLanguageModelToFile(string filename) => File.WriteAllBytes(filename, UserLanguageModelByteData());

        public void LoadUserLanguageModelFromFile(string filename) => InitialiseUserLanguageModel(File.ReadAllBytes(filename));

        public void Dispose()
        {
        }
    }
}
