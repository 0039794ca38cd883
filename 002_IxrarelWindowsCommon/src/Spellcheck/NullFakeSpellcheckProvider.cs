/*
 * Stands in for a spell-check provider that does nothing: every add, remove, activate, option and
 * language-model call ignores its arguments. Queries return new empty collections, empty sequences
 * or null, and prediction calls return a Suggestions holding the given prefix and no entries. Its
 * properties keep the values they start with, since no member assigns them, and no member raises
 * UserDataChangedEvent.
 */
using Ixrarel.SpellCheckProvider.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrarel.Windows.Common.Spellcheck
{
    /// <summary>
    /// Keeps no data between calls, so a caller can swap it in wherever the interface is expected
    /// and always get empty results.
    /// </summary>
    public class NullFakeSpellcheckProvider : ISpellCheckProvider
    {
        /// <summary>
        /// A non-null empty string; UserNativeLanguage uses the same initialiser.
        /// </summary>
        public string LanguageTag { get; } = "";

        public void AddUserRule(UserRule userRule)
        {
        }

        public void AddUserRules(ICollection<UserRule> userRuleCollection)
        {
        }

        public void RemoveUserRule(UserRule userRule)
        {
        }

        public ICollection<UserRule> GetUserRules()
        {
            // A new collection is returned on each call, so anything a caller adds to it is not
            // seen by later calls and does not reach the provider.
            return new System.Collections.ObjectModel.Collection<UserRule>();
        }

        public void RemoveAllUserRules()
        {
        }

        public void AddUserWord(string userWord)
        {
        }

        public void AddUserWords(ICollection<string> userWords)
        {
        }

        public void RemoveUserWord(string userWord)
        {
        }

        public ICollection<string> GetUserWords()
        {
            return new System.Collections.ObjectModel.Collection<string>();
        }

        public ICollection<BoostedWord> GetUserWordsBoosts()
        {
            return new System.Collections.ObjectModel.Collection<BoostedWord>();
        }

        public void AddUserWordsBoost(ICollection<BoostedWord> userWordsBoosts)
        {
        }

        public ICollection<BoostedWord> GetActivatedWords()
        {
            return new System.Collections.ObjectModel.Collection<BoostedWord>();
        }

        public void AddActivatedWords(ICollection<BoostedWord> activatedWords)
        {
        }

        public ICollection<BoostedWordWithContext> GetActivatedBigrams()
        {
            return new System.Collections.ObjectModel.Collection<BoostedWordWithContext>();
        }

        public void AddActivatedBigrams(ICollection<BoostedWordWithContext> activatedBigrams)
        {
        }

        /// <summary>
        /// boostValue and its default are ignored, as are the arguments of every other activation
        /// method.
        /// </summary>
        public void ActivateBigram(string leftWordContext, string word, int boostValue = -1)
        {
        }

        public void ActivateWord(string word, int boostValue = -1)
        {
        }

        public void InitialiseActivatedWords(ICollection<BoostedWord> activatedWords)
        {
        }

        public void InitialiseActivatedBigrams(ICollection<BoostedWordWithContext> activatedBigrams)
        {
        }

        /// <summary>
        /// Stays false, because the private setter is never called.
        /// </summary>
        public bool SortingDynamicsIsEnabled { get; private set; }

        public void Dispose()
        {
        }

        /// <summary>
        /// Nothing is ever reported as a spelling error, whatever the text.
        /// </summary>
        public IEnumerable<ISpellingError> Check(string text)
        {
            return Enumerable.Empty<ISpellingError>();
        }

        public IOptionDescription GetOptionDescription(string optionId)
        {
            // Returns null rather than a description for every option id; GetOptionValue and
            // GetUserLanguageModelData also return null.
            return null;
        }

        public string GetOptionValue(string optionId)
        {
            return null;
        }

        public void SetOptionValue(string optionId, string value)
        {
        }

        public void SetOptionValues(IEnumerable<OptionValuePair> optionsWithValues)
        {
        }

        public void ActivateGroups(IEnumerable<string> groupNames)
        {
        }

        public void DeactivateGroups(IEnumerable<string> groupNames)
        {
        }

        public void DeactivateAllGroups()
        {
        }

        public void Ignore(string word)
        {
        }

        public void Ignore(IEnumerable<string> words)
        {
        }

        public void RemoveIgnoredWord(string word)
        {
        }

        public void RemoveAllIgnoredWords()
        {
        }

        public void Clear()
        {
        }

        public IEnumerable<Suggestion> GetSuggestions(string word, string leftContext = null, string rightContext = null)
        {
            // leftContext and rightContext are ignored, and an empty sequence is returned for
            // every word.
            return Enumerable.Empty<Suggestion>();
        }

        public Suggestions GetPredictions(string prefix, string leftContext, LMParagraphBoundary boundary)
        {
            // The prefix is passed through unchanged with an empty list; all six prediction
            // overloads build the same result, whatever the context or paragraph boundary.
            return new Suggestions(prefix, new List<Suggestion>());
        }

        public Suggestions GetPredictions(string prefix, string leftContext)
        {
            return new Suggestions(prefix, new List<Suggestion>());
        }

        public Suggestions GetLanguageModelPredictions(string prefix, string leftContext, LMParagraphBoundary boundary)
        {
            return new Suggestions(prefix, new List<Suggestion>());
        }

        public Suggestions GetLanguageModelPredictions(string prefix, string leftContext)
        {
            return new Suggestions(prefix, new List<Suggestion>());
        }

        public Suggestions GetWordListPredictions(string prefix, string leftContext, LMParagraphBoundary boundary)
        {
            return new Suggestions(prefix, new List<Suggestion>());
        }

        public Suggestions GetWordListPredictions(string prefix, string leftContext)
        {
            return new Suggestions(prefix, new List<Suggestion>());
        }

        public void RemoveAllUserWords()
        {
        }

        public void UpdateUserLanguageModel(string history, LMParagraphBoundary boundary)
        {
        }

        public void UpdateUserLanguageModel(string history)
        {
        }

        public void ClearUserLanguageModel()
        {
        }

        public IEnumerable<Ngram> GetUserNgramsForDebug()
        {
            return Enumerable.Empty<Ngram>();
        }

        public void SetUserLanguageModelData(UserLanguageModelData data)
        {
        }

        public UserLanguageModelData GetUserLanguageModelData()
        {
            return null;
        }

        /// <summary>
        /// The version values and the wordlist and model numbers stay at their types' defaults,
        /// because nothing assigns them.
        /// </summary>
        public SemanticVersion Version { get; private set; }
        public SemanticVersion SpellerDataVersion { get; private set; }
        public SemanticVersion LanguageModelVersion { get; private set; }
        public string UserNativeLanguage { get; } = "";
        public int MajorMainWordlistVersion { get; private set; }
        public int MinorMainWordlistVersion { get; private set; }
        public int MajorLanguageModelVersion { get; private set; }
        public int MinorLanguageModelVersion { get; private set; }
        public string LocalizedName { get; private set; }
        /// <summary>
        /// OptionIds and TopLevelGroups are never assigned and keep their default values.
        /// </summary>
        public IEnumerable<string> OptionIds { get; private set; }

        /// <summary>
        /// Stays at the default value of SpellerType.
        /// </summary>
        public SpellerType SpellerType
        {
            get;
            private set;
        }

        public IEnumerable<TopLevelGroup> TopLevelGroups { get; private set; }

        /// <summary>
        /// Subscribers may attach, but no member raises this event.
        /// </summary>
        public event EventHandler<UserDataEventArgs> UserDataChangedEvent;
    }
}
