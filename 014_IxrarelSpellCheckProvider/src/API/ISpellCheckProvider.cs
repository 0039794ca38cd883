/*
 * Defines what a spell checker offers callers: checking text into spelling errors, word
 * suggestions, and predictions from the language model, the word lists or both. It also covers
 * reading and setting options by id, turning groups on and off, and ignoring words. Through its
 * base interfaces it handles user words, user rules, the user language model and sorting dynamics.
 * Changes to user data are reported through UserDataChangedEvent, whose arguments carry a
 * SpellCheckProviderEventType saying which kind changed. The provider is IDisposable, so whoever
 * creates it owns its lifetime.
 */
using System;
using System.Collections.Generic;
using Ixrarel.SpellCheckProvider.Configuration.Enums;
using Ixrarel.SpellCheckProvider.Utilities;

namespace Ixrarel.SpellCheckProvider.API
{
    public interface ISpellCheckProvider : IUserRuleHandler, IUserWordHandler, IDisposable, IUserLanguageModelHandler, ISortingDynamicsHandler
    {
        event EventHandler<UserDataEventArgs> UserDataChangedEvent;

        SemanticVersion Version { get; }

        [Obsolete("This property will be removed. Use SpellerDataVersion instead.")]
        int MajorMainWordlistVersion { get; }

        [Obsolete("This property will be removed. Use SpellerDataVersion instead.")]
        int MinorMainWordlistVersion { get; }

        SemanticVersion SpellerDataVersion { get; }

        SemanticVersion LanguageModelVersion { get; }

        string LanguageTag { get; }

        string UserNativeLanguage { get; }

        string LocalizedName { get; }

        IEnumerable<String> OptionIds { get; }

        SpellerType SpellerType { get; }

        /// <summary>
        /// Each result points at a span of the given text through StartIndex and Length, and
        /// carries a CorrectiveAction and a Replacement.
        /// </summary>
        IEnumerable<ISpellingError> Check(string text);

        IOptionDescription GetOptionDescription(string optionId);

        String GetOptionValue(string optionId);

        void SetOptionValue(string optionId, string value);

        /// <summary>
        /// Batch form of SetOptionValue, taking each option id and value as an OptionValuePair.
        /// </summary>
        void SetOptionValues(IEnumerable<OptionValuePair> optionsWithValues);

        void ActivateGroups(IEnumerable<string> groupNames);

        void DeactivateGroups(IEnumerable<string> groupNames);

        void DeactivateAllGroups();

        void Ignore(string word);

        void Ignore(IEnumerable<string> words);

        void RemoveIgnoredWord(string word);

        void RemoveAllIgnoredWords();

        void Clear();

        /// <summary>
        /// Both contexts default to null, so a bare word can be looked up without the text around
        /// it.
        /// </summary>
        IEnumerable<Suggestion> GetSuggestions(string word, string leftContext = null, string rightContext = null);

        /// <summary>
        /// The boundary says whether prefix opens a paragraph (Yes), follows other words in it
        /// (No), or may do either (Unknown).
        /// </summary>
        Suggestions GetLanguageModelPredictions(string prefix, string leftContext, LMParagraphBoundary boundary);
        [Obsolete("This method will be removed. Use GetLanguageModelPredictions(string,string, LMParagraphBoundary) instead.")]
        Suggestions GetLanguageModelPredictions(string prefix, string leftContext);

        Suggestions GetWordListPredictions(string prefix, string leftContext, LMParagraphBoundary boundary);
        [Obsolete("This method will be removed. Use GetWordListPredictions(string,string, LMParagraphBoundary) instead.")]
        Suggestions GetWordListPredictions(string prefix, string leftContext);

        /// <summary>
        /// This two-argument overload takes no boundary and, unlike the other prediction pairs, is
        /// not marked obsolete.
        /// </summary>
        Suggestions GetPredictions(string prefix, string leftContext, LMParagraphBoundary boundary);
        Suggestions GetPredictions(string prefix, string leftContext);

        IEnumerable<TopLevelGroup> TopLevelGroups { get; }
    }

    /// <summary>
    /// None is the default value 0; each other member names the kind of user data that a
    /// UserDataChangedEvent reports.
    /// </summary>
    public enum SpellCheckProviderEventType
    {
        None,
        UserWordsWereChanged,
        UserRuleWasChanged,
        UserLanguageModelWasChanged
    }
}
