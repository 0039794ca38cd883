/*
 * Contract for the user word-list store, keyed by language tag. It holds word lists, boosted user
 * words and user rules, supports create, update, move, copy, remove and file import, and syncs
 * with a spell-check provider through Initialize, Update and Save. Changes are announced through
 * separate events for lists, words and rules.
 */
using System;
using System.Collections.Generic;
using Ixrarel.SpellCheckProvider.API;

namespace Ixrarel.Windows.Common.Wordlists
{
    public interface IAppWordlistService
    {
        string SettingsPath { get; set; }

        List<WordList> Wordlists { get; }

        void Save(ISpellCheckProvider activeProfileSpellcheckProvider);

        void InitializeSpellCheckProvider(ISpellCheckProvider provider);

        void UpdateSpellCheckProvider(ISpellCheckProvider activeProfileSpellcheckProvider);

        WordList GetDefaultWordlist(string languageTag);
        /// <summary>
        /// wordListId is optional and nullable here, while the word methods use 0 as their default
        /// list id.
        /// </summary>
        UserRuleExt CreateRule(string languageTag, string attribute, string value, int? wordListId = null);
        ICollection<string> GetUserWords(string languageTag);
        BoostedWordEx CreateWord(string languageTag, string word, int wordListId, int boost = 0);
        IEnumerable<BoostedWordEx> GetUserWordsEx(string languageTag, int wordlistId = 0);

        IEnumerable<UserRuleExt> GetUserRules(string languageTag, int wordlistId, string attribute = null);
        void UpdateWordlist(string languageTag, WordList wordList);
        void UpdateUserWord(string languageTag, BoostedWordEx boostedWordEx);
        bool UpdateUserRule(string languageTag, UserRuleExt userRuleExt);
        WordList CreateWordList(string languageTag, string name);
        /// <summary>
        /// The out lists hand back the words and rules that were removed along with the list.
        /// </summary>
        void RemoveWordList(string languageTag, int wordlistId, out List<BoostedWordEx> removedWords, out List<UserRuleExt> removedRules);
        void RemoveRule(string languageTag, int id, int wordlistId);
        void RemoveWord(string languageTag, int id, int wordlistId = 0);
        void MoveWord(string languageTag, int itemId, int wordlisFromtId, int wordlistToId);
        void CopyWord(string languageTag, int itemId, int wordlistToId);
        void MoveRule(string languageTag, int itemId, int wordlisFromtId, int wordlistToId);
        void CopyRule(string languageTag, int itemId, int wordlistToId);
        void ImportWordList(string languageTag, string filePath, int wordListId);
        /// <summary>
        /// Dispose is declared directly rather than through IDisposable, so a variable of this
        /// interface type cannot be used in a using statement.
        /// </summary>
        void Dispose();

        event EventHandler WordlistsCollectionChanged;
        event EventHandler WordsCollectionChanged;
        event EventHandler RulessCollectionChanged;
    }
}
