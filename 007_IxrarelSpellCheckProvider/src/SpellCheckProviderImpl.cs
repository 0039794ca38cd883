/*
 * Wraps a core speller for one culture and speller type, offering text checking, suggestions,
 * predictions, option access and user data. User words and rules live in local sets, and the whole
 * set is pushed to the core after each change. Ignored words stay local and only filter Check
 * results. Core user-data change events are re-raised with this provider as sender. Check splits
 * text into words, verifies each one with the core, and reports the position and length of words
 * that need suggestions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.SpellCheckProvider.Configuration;
using Ixrarel.SpellCheckProvider.Core;
using Ixrarel.SpellCheckProvider.Extensions;
using Ixrarel.SpellCheckProvider.Interfaces;
using Ixrarel.SpellCheckProvider.Options.Values;
using Ixrarel.SpellCheckProvider.Utilities;
using Ixrarel.SpellCheckProvider.Verification;

namespace Ixrarel.SpellCheckProvider
{
    public partial class SpellCheckProviderImpl : ISpellCheckProvider, IUserRuleHandler, IUserWordHandler, IDisposable, IUserLanguageModelHandler
    {
        /// <summary>
        /// Owned by this provider: Dispose disposes it.
        /// </summary>
        private readonly ISpellerCore coreSpellChecker;
        /// <summary>
        /// Used for case-insensitive membership tests on userWords; the set itself compares with
        /// the default, case-sensitive comparer.
        /// </summary>
        private readonly StringCaseInsensitiveComparer stringCaseInsensitiveComparer = new StringCaseInsensitiveComparer();
        private readonly CoreSpellCheckerOptionValues coreSpellCheckerOptionValues;
        /// <summary>
        /// Deduplicated by UserRule's own equality; the whole set is sent to the core after each
        /// change.
        /// </summary>
        private readonly HashSet<UserRule> userRules = new HashSet<UserRule>();
        /// <summary>
        /// Kept free of case variants by the checks in the add methods, so the core receives one
        /// spelling per word.
        /// </summary>
        private readonly HashSet<string> userWords = new HashSet<string>();
        /// <summary>
        /// A list rather than a set, so duplicates are allowed; RemoveIgnoredWord replaces it with
        /// a filtered copy.
        /// </summary>
        private List<string> ignoredWords = new List<string>();
        private bool disposed;


        /// <summary>
        /// The event forwarder is attached first, and option values are handled through a wrapper
        /// around the same core instance.
        /// </summary>
        public SpellCheckProviderImpl(ISpellerCore coreSpellChecker, SpellCheckerConfigurationKey spellCheckerConfigurationKey)
        {
            this.coreSpellChecker = coreSpellChecker;
            SetUserDataChangedEventHandler();
            LanguageTag = spellCheckerConfigurationKey.CultureId;
            LocalizedName = LocalizedNameCollection.GetNameFor(spellCheckerConfigurationKey.CultureId);
            coreSpellCheckerOptionValues = new CoreSpellCheckerOptionValues(coreSpellChecker);

            SpellerType = spellCheckerConfigurationKey.SpellerType;
            UserNativeLanguage = spellCheckerConfigurationKey.UserNativeLanguage;
        }

        /// <summary>
        /// Converts a space-separated context into tokens, with a paragraph-begin token first only
        /// when boundary is Before. Splitting is on ' ' alone with empty entries dropped, so "the
        /// cat" with Before gives [begin, "the", "cat"], while tabs or newlines stay inside tokens.
        /// </summary>
        private List<LMToken> ConvertContextStringAndBoundaryToLMTokens(string contextString, LMParagraphBoundary boundary)
        {
            var tokens = new List<LMToken>();
            if (boundary == LMParagraphBoundary.Before)
            {
                tokens.Add(LMToken.CreateParagraphBeginToken());
            }

            foreach (var word in contextString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                tokens.Add(LMToken.CreateTextToken(word));
            }
            return tokens;
        }

        private void SetUserDataChangedEventHandler()
        {
            // Re-raises each core event with this provider as sender and the core's arguments
            // unchanged; nothing is raised when no handler is attached.
            coreSpellChecker.UserDataChangedEvent += (sender, e) => UserDataChangedEvent?.Invoke(this, e);
        }

        public event EventHandler<UserDataEventArgs> UserDataChangedEvent;

        public SemanticVersion Version
        {
            get
            {
                // Read from the assembly file's version resource on every access, using its
                // product major, minor and build parts.
                var fileInfo = FileVersionInfo.GetVersionInfo(Assembly.GetAssembly(typeof(SpellCheckProviderImpl)).Location);
                return new SemanticVersion((uint)fileInfo.ProductMajorPart, (uint)fileInfo.ProductMinorPart, (uint)fileInfo.ProductBuildPart);
            }
        }

        public int MajorMainWordlistVersion
        {
            get { return coreSpellChecker.MajorMainWordlistVersion; }
        }

        public int MinorMainWordlistVersion
        {
            get { return coreSpellChecker.MinorMainWordlistVersion; }
        }

        public SemanticVersion SpellerDataVersion
        {
            get { return coreSpellChecker.SpellerDataVersion; }
        }

        public SemanticVersion LanguageModelVersion
        {
            get { return coreSpellChecker.LanguageModelVersion; }
        }

        public string LanguageTag { get; }
        public string UserNativeLanguage { get; }
        public string LocalizedName { get; }

        public IEnumerable<string> OptionIds
        {
            get { return coreSpellCheckerOptionValues.OptionIds; }
        }

        public SpellerType SpellerType { get; }

        /// <summary>
        /// Adds the word only when no case variant is present, and pushes the full set to the core
        /// only in that case.
        /// </summary>
        public void AddUserWord(string userWord)
        {
            if (UserWordHasNotBeenAdded(userWord))
            {
                userWords.Add(userWord);
                ResetUserWordsOnCoreSpellChecker();
            }
        }

        /// <summary>
        /// Adds each word not yet present, then pushes the full set once, even when nothing was
        /// added.
        /// </summary>
        public void AddUserWords(ICollection<string> values)
        {
            foreach (var value in values)
            {
                if (UserWordHasNotBeenAdded(value))
                {
                    userWords.Add(value);
                }
            }

            ResetUserWordsOnCoreSpellChecker();
        }

        private bool UserRuleHasBeenAdded(UserRule userRule)
        {
            return userRules.Contains(userRule);
        }

        /// <summary>
        /// Sends a fresh list of all user words, so the core's list is replaced rather than
        /// extended.
        /// </summary>
        private void ResetUserWordsOnCoreSpellChecker()
        {
            coreSpellChecker.SetUserWords(userWords.ToList());
        }

        /// <summary>
        /// Sends the complete rule set to the core in one call.
        /// </summary>
        private void ResetUserRulesOnCoreSpellChecker()
        {
            coreSpellChecker.SetUserRules(userRules);
        }

        private bool UserWordHasNotBeenAdded(string userWord)
        {
            return !userWords.Contains(userWord, stringCaseInsensitiveComparer);
        }

        /// <summary>
        /// Removes every case variant, so removing "paris" also drops "Paris", then pushes the
        /// remaining set.
        /// </summary>
        public void RemoveUserWord(string userWord)
        {
            userWords.RemoveWhere(w => w.ToLowerInvariant().Equals(userWord.ToLowerInvariant()));
            ResetUserWordsOnCoreSpellChecker();
        }

        /// <summary>
        /// Returns the stored set itself rather than a copy.
        /// </summary>
        public ICollection<string> GetUserWords()
        {
            return userWords;
        }

        /// <summary>
        /// Returns a lazy query: each enumeration splits the text again, calls VerifyWord for every
        /// word and reads the ignore list as it stands at that moment. For "Teh cat" with "Teh" not
        /// found, it yields one Replace error with length 3 at index 0. Words made only of
        /// punctuation have an empty Word and length 0.
        /// </summary>
        public IEnumerable<ISpellingError> Check(string text)
        {
            var words = SentenceSplitter.SplitSentence(text);
            var inputWordAndVerification = words.Select(inputWord => 
                            new {inputWord, verification = coreSpellChecker.VerifyWord(inputWord.Word)});
            var errorsWithPositions = inputWordAndVerification.Where(c => c.verification.NeedsSuggestions() && WordIsNotIgnored(c.inputWord.Word));
            return errorsWithPositions.Select(c => 
                            SpellingError.Create(GetActionForVerificationError(c.verification), c.inputWord.Length, c.inputWord.Position));
        }

        /// <summary>
        /// From Check, only NotFound and ForbiddenSpelling reach this switch, and they map to
        /// Replace and Remove.
        /// </summary>
        private CorrectiveAction GetActionForVerificationError(VerificationState verificationState)
        {
            switch (verificationState)
            {
                case VerificationState.NotFound:
                    return CorrectiveAction.Replace;
                case VerificationState.ForbiddenSpelling:
                    return CorrectiveAction.Remove;
                default:
                    return CorrectiveAction.None;
            }
        }

        /// <summary>
        /// The test is case-insensitive, so ignoring "Foo" also hides "foo".
        /// </summary>
        private bool WordIsNotIgnored(string word)
        {
            return !ignoredWords.ContainsWord(word);
        }

        public IOptionDescription GetOptionDescription(string optionId)
        {
            return coreSpellCheckerOptionValues.GetOptionDescription(optionId);
        }

        public string GetOptionValue(string optionId)
        {
            return coreSpellCheckerOptionValues.GetOptionValue(optionId);
        }

        public void SetOptionValue(string optionId, string value)
        {
            coreSpellCheckerOptionValues.SetOptionValue(optionId, value);
        }

        /// <summary>
        /// Values are applied one by one in order, so a failure partway leaves the earlier values
        /// set.
        /// </summary>
        public void SetOptionValues(IEnumerable<OptionValuePair> optionsWithValues)
        {
            foreach (var optionsWithValue in optionsWithValues)
            {
                SetOptionValue(optionsWithValue.Option, optionsWithValue.Value);
            }
        }

        /// <summary>
        /// A rule equal to one already held is skipped without touching the core.
        /// </summary>
        public void AddUserRule(UserRule userRule)
        {
            if(!UserRuleHasBeenAdded(userRule))
            {
                userRules.Add(userRule);
                ResetUserRulesOnCoreSpellChecker();
            }
        }

        /// <summary>
        /// Each new rule triggers its own push to the core, so adding n new rules makes n calls.
        /// </summary>
        public void AddUserRules(ICollection<UserRule> userRuleCollection)
        {
            foreach (var userRule in userRuleCollection)
            {
                AddUserRule(userRule);
            }
        }

        /// <summary>
        /// Pushes the set to the core even when the rule was not present.
        /// </summary>
        public void RemoveUserRule(UserRule userRule)
        {
            userRules.Remove(userRule);
            ResetUserRulesOnCoreSpellChecker();
        }

        public ICollection<UserRule> GetUserRules()
        {
            return userRules;
        }

        public void RemoveAllUserRules()
        {
            userRules.Clear();
            ResetUserRulesOnCoreSpellChecker();
        }

        public void RemoveAllUserWords()
        {
            userWords.Clear();
            ResetUserWordsOnCoreSpellChecker();
        }

        public void ActivateGroups(IEnumerable<string> groupNames)
        {
            // Group names are turned into a list before they are passed to the core.
            coreSpellChecker.ActivateGroups(groupNames.ToList()); 
        }

        public void DeactivateGroups(IEnumerable<string> groupNames)
        {
            coreSpellChecker.DeactivateGroups(groupNames.ToList());
        }

        public void DeactivateAllGroups()
        {
            coreSpellChecker.DeactivateAllGroups();
        }

        /// <summary>
        /// No duplicate or case check is made, so the same word can be added repeatedly.
        /// </summary>
        public void Ignore(string word)
        {
            ignoredWords.Add(word);
        }

        public void Ignore(IEnumerable<string> words)
        {
            foreach (var word in words)
            {
                Ignore(word);
            }
        }

        /// <summary>
        /// Drops all case variants, so one call undoes any number of Ignore calls for that word.
        /// </summary>
        public void RemoveIgnoredWord(string word)
        {
            ignoredWords = ignoredWords.RemoveWord(word);
        }

        public void RemoveAllIgnoredWords()
        {
            ignoredWords.Clear();
        }

        /// <summary>
        /// Clears rules, words and ignored words, then pushes the empty rule and word sets to the
        /// core. Ignored words exist only here, so they need no push.
        /// </summary>
        public void Clear()
        {
            userRules.Clear();
            userWords.Clear();
            RemoveAllIgnoredWords();
            ResetUserRulesOnCoreSpellChecker();
            ResetUserWordsOnCoreSpellChecker();
        }

        /// <summary>
        /// Null contexts reach the core as empty strings, while SortByActivation receives
        /// leftContext as given, which may be null.
        /// </summary>
        public IEnumerable<Suggestion> GetSuggestions(string word, string leftContext = null, string rightContext = null)
        {
            return SortByActivation(coreSpellChecker.SpellCheck(word 
                                               ,leftContext ?? ""
                                               ,rightContext ?? ""), leftContext);
        }

        public Suggestions GetLanguageModelPredictions(IList<LMToken> history, LMPrefixToken prefix)
        {
            return coreSpellChecker.PredictFromLanguageModel(history, prefix);
        }

        /// <summary>
        /// Builds the history from leftContext and boundary. The prefix token gets an empty first
        /// argument and the typed prefix as its second.
        /// </summary>
        public Suggestions GetLanguageModelPredictions(string prefix, string leftContext, LMParagraphBoundary boundary)
        {
            var context = ConvertContextStringAndBoundaryToLMTokens(leftContext, boundary);
            return coreSpellChecker.PredictFromLanguageModel(context, new LMPrefixToken("", prefix));
        }

        /// <summary>
        /// Same as the three-argument form with no paragraph boundary, so no begin token is added.
        /// </summary>
        public Suggestions GetLanguageModelPredictions(string prefix, string leftContext)
        {
            return GetLanguageModelPredictions(prefix, leftContext, LMParagraphBoundary.None);
        }

        public Suggestions GetWordListPredictions(IList<LMToken> history, LMPrefixToken prefix)
        {
            return coreSpellChecker.PredictFromWordLists(history, prefix);
        }

        /// <summary>
        /// Same token building as the language-model overload, but the core answers from its word
        /// lists.
        /// </summary>
        public Suggestions GetWordListPredictions(string prefix, string leftContext, LMParagraphBoundary boundary)
        {
            var context = ConvertContextStringAndBoundaryToLMTokens(leftContext, boundary);
            return coreSpellChecker.PredictFromWordLists(context, new LMPrefixToken("", prefix));
        }

        public Suggestions GetWordListPredictions(string prefix, string leftContext)
        {
            return GetWordListPredictions(prefix, leftContext, LMParagraphBoundary.None);
        }

        /// <summary>
        /// Same token building again, passed to the core's general Predict.
        /// </summary>
        public Suggestions GetPredictions(string prefix, string leftContext, LMParagraphBoundary boundary)
        {
            var context = ConvertContextStringAndBoundaryToLMTokens(leftContext, boundary);
            return coreSpellChecker.Predict(context, new LMPrefixToken("", prefix));
        }

        public Suggestions GetPredictions(string prefix, string leftContext)
        {
            return GetPredictions(prefix, leftContext, LMParagraphBoundary.None);
        }

        public IEnumerable<TopLevelGroup> TopLevelGroups
        {
            get { return coreSpellChecker.TopLevelGroups; }
        }

        private WordEntryCategory FindWordEntryCategory(string word)
        {
            return userWords.Contains(word) ? WordEntryCategory.UserWord : WordEntryCategory.WordlistWord;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag keeps a second Dispose(true) from disposing the core again. The flag
        /// is set only on the disposing path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                coreSpellChecker?.Dispose();
                disposed = true;
            }
        }


        public void TrainUserLanguageModel(String text)
        {
            this.coreSpellChecker.TrainUserLanguageModel(text);
        }

        public void UpdateUserLanguageModel(IList<LMToken> history)
        {
            coreSpellChecker.UpdateUserLanguageModel(history);
        }

        /// <summary>
        /// Converts the history text into tokens exactly as the prediction methods do, then updates
        /// the user model with them.
        /// </summary>
        public void UpdateUserLanguageModel(string history, LMParagraphBoundary boundary)
        {
            var context = ConvertContextStringAndBoundaryToLMTokens(history, boundary);
            coreSpellChecker.UpdateUserLanguageModel(context);
        }

        public void UpdateUserLanguageModel(string history)
        {

            UpdateUserLanguageModel(history, LMParagraphBoundary.None);
        }

        public void ClearUserLanguageModel()
        {
            coreSpellChecker.ClearUserLanguageModel();
        }

        public IEnumerable<Ngram> GetUserNgramsForDebug()
        {
            return coreSpellChecker.UserNgrams();
        }

        /// <summary>
        /// Passes the byte data straight to the core's user-model initialisation.
        /// </summary>
        public void SetUserLanguageModelData(UserLanguageModelData data)
        {
            coreSpellChecker.InitialiseUserLanguageModel(data.ByteData);

        }

        /// <summary>
        /// Wraps the core's current user-model bytes in a new data object.
        /// </summary>
        public UserLanguageModelData GetUserLanguageModelData()
        {
            return new UserLanguageModelData() { ByteData = coreSpellChecker.UserLanguageModelByteData() };
        }
    }
}
