using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Configuration.Enums;
using Ixrarel.SpellCheckProvider.Verification;
using System;
using System.Collections.Generic;

namespace Ixrarel.SpellCheckProvider.Core
{
    /// <summary>
    /// The engine interface that the provider wraps.
    /// </summary>
    public interface ISpellerCore : IDisposable
    {
        event EventHandler<UserDataEventArgs> UserDataChangedEvent;

        /// <summary>
        /// Generate spelling suggestions for the provided word.
        /// </summary>
        /// <param name="word">Word to be spelled.</param>
        List<Suggestion> SpellCheck(string word, string leftContext, string rightContext);

        // see also GetSuggestions in ISpellCheckProvider, which makes a call to SpellCheck. triggered when user holds top control key (ctrl command for mac) or right clicks word.


        /// <summary>
        /// Generate suggestions for for completing a user-typed prefix.
        /// </summary>
        /// <param name="prefix">Prefix for which to find completions.</param>
        /// <returns>Possible completions for the provided prefix</returns>
        Suggestions PredictFromLanguageModel(IList<LMToken> history, LMPrefixToken prefix);

        /// <summary>
        /// Makes predictions from word lists only.
        /// </summary>
        Suggestions PredictFromWordLists(IList<LMToken> history, LMPrefixToken prefix);

        /// <summary>
        /// Combines the sources according to PredictionStrategy.
        /// </summary>
        Suggestions Predict(IList<LMToken> history, LMPrefixToken prefix);

        /// <summary>
        /// Verifies the given word, including its capitalization.
        /// </summary>
        /// <param name="word">Word to check</param>
        /// <returns>One of the cases within VerificationState</returns>
        VerificationState VerifyWord(string word);

        /// <summary>
        /// Replaces the whole set of user words.
        /// </summary>
        void SetUserWords(ICollection<string> userWords);

        /// <summary>
        /// Replaces the whole set of user rules.
        /// </summary>
        void SetUserRules(ICollection<UserRule> userRules);

        void ActivateGroups(ICollection<string> groupNames);

        void DeactivateGroups(ICollection<string> groupNames);

        void DeactivateAllGroups();

        CompoundingStrategy CompoundingStrategy { get; set; }

        SpellerStrategy SpellerStrategy { get; set; }

        PredictionStrategy PredictionStrategy { get; set; }

        int FrequencyFloor { get; set; }

        WordClassification WordClassification { get; set; }

        bool LookupWordFirst { get; set; }

        int MaxSpellerSuggestionCount { get; set; }

        int MaxPredictionSuggestionCount { get; set; }

        int MajorMainWordlistVersion { get; }

        /// <summary>
        /// The minor version of the main word list.
        /// </summary>
        int MinorMainWordlistVersion { get; }

        SemanticVersion SpellerDataVersion { get; }

        /// <summary>
        /// The language model version.
        /// </summary>
        SemanticVersion LanguageModelVersion { get; }

        /// <summary>
        /// Train and build user Ngram structure.
        /// </summary>
        /// <param name="text">Text relevant for user extension</param>
        void TrainUserLanguageModel(string text);

        /// <summary>
        /// Updates the user model from a sequence of tokens.
        /// </summary>
        void UpdateUserLanguageModel(IList<LMToken> history);

        /// <summary>
        /// Erase all user Ngram data.
        /// </summary>
        void ClearUserLanguageModel();

        /// <summary>
        /// Initialize user language model from input source.
        /// </summary>
        /// <param name="ngramData">Ngram data source</param>
        void InitialiseUserLanguageModel(byte[] ngramData);

        /// <summary>
        /// Return user Ngrams for debug purposes.
        /// </summary>
        /// <returns>User Ngrams</returns>
        ICollection<Ngram> UserNgrams();

        /// <summary>
        /// Return user Ngram data in binary format.
        /// </summary>
        /// <returns>User Ngram data in binary format</returns>
        byte[] UserLanguageModelByteData();

        /// <summary>
        /// Save user generated Ngram data to file.
        /// </summary>
        /// <param name="filename">Path to save file</param>
        void SaveUserLanguageModelToFile(string filename);

        /// <summary>
        /// Load user Ngram data from local file to user extension.
        /// </summary>
        /// <param name="filename">File to load user Ngram data from</param>
        void LoadUserLanguageModelFromFile(string filename);

        bool UseUserLanguageModel { get; set; }

        /// <summary>
        /// Weight given to the user language model when predicting.
        /// </summary>
        float UserLanguageModelWeight { get; set; }

        float PredictionRelativeProbability { get; set; }

        bool FilterPredictionsOnInputCaseForLowerCasePrefix { get; set; }

        bool FilterPredictionsOnInputCaseForFrontCasePrefix { get; set; }

        bool TransformPredictionsToInputCaseForFrontCasePrefix { get; set; }

        bool UseCorrectivePrediction { get; set; }

        /// <summary>
        /// Shortest prefix for which corrective predictions are made.
        /// </summary>
        int CorrectivePredictionMinPrefixLength { get; set; }

        bool UseWildcardsInPrediction { get; set; }

        IEnumerable<TopLevelGroup> TopLevelGroups { get; }
    }
}
