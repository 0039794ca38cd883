using System;
using System.Collections.Generic;
using System.Linq;
using Ixrarel.SpellCheckProvider.API;

namespace Ixrarel.SpellCheckProvider
{
    /// <summary>
    /// Sorting dynamics: words and bigrams the user picks are activated with a boost, and
    /// suggestions with a higher boost come first. Activations are kept only when enabled.
    /// </summary>
    public partial class SpellCheckProviderImpl : ISortingDynamicsHandler
    {
        private readonly Dictionary<string, BoostedWord> activatedWords = new Dictionary<string, BoostedWord>();
        private readonly Dictionary<Tuple<string, string>, BoostedWordWithContext> activatedBigrams = new Dictionary<Tuple<string, string>, BoostedWordWithContext>();

        public bool SortingDynamicsIsEnabled { get; internal set; }

        public ICollection<BoostedWord> GetUserWordsBoosts()
        {
            return userWords.Select(w => new BoostedWord(w, activatedWords.TryGetValue(w, out var b) ? b.Boost : 0)).ToList();
        }

        public void AddUserWordsBoost(ICollection<BoostedWord> userWordsBoosts)
        {
            AddUserWords(userWordsBoosts.Select(b => b.Word).ToList());
            AddActivatedWords(userWordsBoosts);
        }

        public ICollection<BoostedWord> GetActivatedWords()
        {
            return activatedWords.Values.ToList();
        }

        public void AddActivatedWords(ICollection<BoostedWord> words)
        {
            foreach (var word in words)
            {
                ActivateWord(word.Word, word.Boost);
            }
        }

        public ICollection<BoostedWordWithContext> GetActivatedBigrams()
        {
            return activatedBigrams.Values.ToList();
        }

        public void AddActivatedBigrams(ICollection<BoostedWordWithContext> bigrams)
        {
            foreach (var bigram in bigrams)
            {
                ActivateBigram(bigram.LeftSideContext, bigram.Word, bigram.Boost);
            }
        }

        /// <summary>
        /// A boost of -1 raises the current boost by one (a new entry starts at 1).
        /// </summary>
        public void ActivateBigram(string leftWordContext, string word, int boostValue = -1)
        {
            if (!SortingDynamicsIsEnabled)
                return;

            var key = Tuple.Create(leftWordContext, word);
            activatedBigrams.TryGetValue(key, out var current);
            activatedBigrams[key] = new BoostedWordWithContext(leftWordContext, word, boostValue < 0 ? (current?.Boost ?? 0) + 1 : boostValue);
        }

        public void ActivateWord(string word, int boostValue = -1)
        {
            if (!SortingDynamicsIsEnabled)
                return;

            activatedWords.TryGetValue(word, out var current);
            activatedWords[word] = new BoostedWord(word, boostValue < 0 ? (current?.Boost ?? 0) + 1 : boostValue);
        }

        public void InitialiseActivatedWords(ICollection<BoostedWord> words)
        {
            activatedWords.Clear();
            AddActivatedWords(words);
        }

        public void InitialiseActivatedBigrams(ICollection<BoostedWordWithContext> bigrams)
        {
            activatedBigrams.Clear();
            AddActivatedBigrams(bigrams);
        }

        /// <summary>
        /// Stable: suggestions without a boost keep the core's order; a bigram with the last word
        /// of the left context counts before the word's own boost.
        /// </summary>
        private IEnumerable<Suggestion> SortByActivation(IEnumerable<Suggestion> suggestions, string leftContext)
        {
            if (!SortingDynamicsIsEnabled)
                return suggestions;

            var leftWord = (leftContext ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            return suggestions
                .OrderByDescending(s => activatedBigrams.TryGetValue(Tuple.Create(leftWord, s.Text), out var b) ? b.Boost : 0)
                .ThenByDescending(s => activatedWords.TryGetValue(s.Text, out var w) ? w.Boost : 0)
                .ToList();
        }
    }
}
