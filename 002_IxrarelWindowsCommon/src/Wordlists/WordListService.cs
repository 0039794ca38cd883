/*
 * Keeps per-language word lists, user words, replacement rules and activated words in memory. Each
 * language is loaded lazily from its own file in the app data folder and cached under its culture
 * name. Methods given a null language tag use the main culture of the active language profile. A
 * word or rule is stored once per language and records the ids of the lists it belongs to, while
 * each list records the ids of its members, so creating or copying an item updates both sides.
 * InitializeSpellCheckProvider feeds the words and rules of active lists to a spell-check
 * provider; Save reads boosts and activations back, writes the file and evicts the cached entry.
 */
namespace Ixrarel.Windows.Common.Wordlists
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using Ixrarel.SpellCheckProvider.API;
    using Ixrarel.Windows.Common.Dialogs;
    using Ixrarel.Windows.Common.LanguageProfiles;
    using Ixrarel.Windows.Common.Licensing;
    using Ixrarel.Windows.Common.Properties;
    using Ixrarel.Windows.Logger;
    using Ixrarel.Windows.Settings;

    /// <summary>
    /// App wordlist service is a singleton provinding common functionality for all wordlists. This service is expecting to have only managing of current active language profile.
    /// </summary>
    public class WordListService : IAppWordlistService, IDisposable
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILogger log = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(WordListService));         
        /// <summary>
        /// Supplies the default language tag, taken from the active profile's main culture,
        /// whenever a method gets a null tag.
        /// </summary>
        private IAppLanguageProfileService appLanguageProfileService;
        /// <summary>
        /// Read only in InitializeSpellCheckProvider, where ReplacementsEnabled decides whether
        /// user rules reach the provider.
        /// </summary>
        private ILicensingHelper shared;

        /// <summary>
        /// constant of default worlists Id
        /// </summary>
        public const int DefaultWordListId = 1;

        /// <summary>
        /// Passed only to the message dialog that UpdateUserRule shows when an attribute is already
        /// taken.
        /// </summary>
        private IIxrarelProductConfig cfg;

        #region ILanguageData interface implemantation

        /// <summary>
        /// Gets Wordlists after read from server/store/settings service.
        /// </summary>
        public List<WordList> Wordlists => this.ILanguageData().Wordlists;        
        
        /// <summary>
        /// Returns the cached data for a language and loads it on the first request. A null tag
        /// resolves to the active profile's main culture name, so callers that omit the tag always
        /// work on the active language.
        /// </summary>
        private ILanguageData ILanguageData(string languageTag = null)
        {
            ILanguageData result;

            if (languageTag == null)
            {
                languageTag = this.appLanguageProfileService.ActiveLanguageProfile.MainCulture.Name;
            }

            // The cache is keyed by CultureInfo.Name, as set in load, so a hit needs the tag to
            // match that name exactly.
            if (!this.languageData.ContainsKey(languageTag))
            {
                result = load(languageTag);
                return result;
            }
            
            return this.languageData[languageTag];
        }
        #endregion 

        /// <summary>
        /// Gets or sets the settings path.
        /// </summary>
        public string SettingsPath { get; set; }

        /// <summary>
        /// Copies each stored bigram into a new BoostedWordWithContext, so the returned list is
        /// separate from the stored one.
        /// </summary>
        public ICollection<BoostedWordWithContext> GetActivatedBigrams(string languageTag) =>
            this.ILanguageData(languageTag).ActivatedBigrams.Select(
                    a => new BoostedWordWithContext(
                        a.LeftSideContext,
                        a.Word,
                        a.Boost)).ToList();
        
        /// <summary>
        /// Replaces the stored bigrams with BoostedWordWithContextEx wrappers built from the
        /// provider's values, then assigns the list back through the setter.
        /// </summary>
        private void setActivatedBigrams(string languageTag, ICollection<BoostedWordWithContext> value) =>
            this.ILanguageData(languageTag).ActivatedBigrams = 
                value.Select(
                    a => new BoostedWordWithContextEx(a)).ToList();

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="languageTag">
        /// The language tag.
        /// </param>
        /// <returns>
        /// The <see cref="ILanguageData"/>.
        /// </returns>
        private ILanguageData load(string languageTag)
        {
            // Only load takes this lock; the other methods read and change the cached data without
            // it.
            lock (this.locker)
            {
                // An unknown or malformed tag makes the CultureInfo constructor throw before
                // anything is cached.
                CultureInfo culture = new CultureInfo(languageTag);
                // DefaultLanguageData supplies the initial values, used when the file holds no
                // data yet.
                ILanguageData result = SettingsAdapterFactory.New<ILanguageData>(this.GetWordlistStorage(culture), new DefaultLanguageData(), null);

                result.Culture = culture;

                // The entry must be cached before CreateWordList runs, because CreateWordList
                // calls ILanguageData again and would otherwise re-enter load.
                this.languageData[culture.Name]= result;

                // A language with no lists gets a "Standard" list, which takes DefaultWordListId
                // (1) because the list is empty.
                if (!result.Wordlists.Any())
                {
                    this.CreateWordList(languageTag, "Standard");
                }

                return result;
            }
        }
               

        // dictionary language.Name: LanguageData
        private Dictionary<string, ILanguageData> languageData = new Dictionary<string, ILanguageData>();

        /// <summary>
        /// Held for the whole of load, so one thread's check-and-create of the default list
        /// finishes before another load can start.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Initializes a new instance of the wordlist service class.
        /// </summary>
        /// <param name="appLanguageProfileService">
        /// The language profile service.
        /// </param>
        /// <param name="licensingHelper">
        /// The licensing helper.
        /// </param>
        /// <param name="config">
        /// The product configuration.
        /// </param>
        public WordListService(IAppLanguageProfileService appLanguageProfileService, ILicensingHelper licensingHelper, IIxrarelProductConfig config)
        {
            log.Debug("WordListService constructor.");
            // The profile service must be non-null, because the next line subscribes to its event
            // at once.
            this.appLanguageProfileService = appLanguageProfileService;
            this.appLanguageProfileService.LanguageProfileChangedEvent += this.AppLanguageProfileService_LanguageProfileChangedEvent;

            this.shared = licensingHelper;
            this.cfg = config;
        }

        private void AppLanguageProfileService_LanguageProfileChangedEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The get wordlist store.
        /// </summary>
        /// <param name="value">
        /// The culture.
        /// </param>
        /// <returns>
        /// The <see cref="ISettingsStore"/>.
        /// </returns>
        protected virtual ISettingsStore GetWordlistStorage(CultureInfo value)
        {
            // The executing assembly's version is handed to the file store along with the path.
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return new FileSettingsStore(this.GetFilePath(value), version);
        }
        protected virtual string GetFilePath(CultureInfo value)
        {
            // The file name comes from the culture's English name, so en-US gives "Wordlist
            // English (United States).crxml" under the folder SettingsPath names. Set SettingsPath
            // before the first language is loaded.
            return SettingsHelper.GetAppDataPath(this.SettingsPath, string.Format("Wordlist {0}.crxml", value.EnglishName));
        }
        
        /// <summary>
        /// Returns the first active list, or if none is active, the list with the lowest id. The
        /// result is null only when the language has no lists.
        /// </summary>
        public WordList GetDefaultWordlist(string languageTag = null)
        {
            var result = this.ILanguageData(languageTag).Wordlists.FirstOrDefault(a => a.Active);
            if (result == null)
            {
                result = this.ILanguageData(languageTag).Wordlists.OrderBy(a => a.Id).FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Names are unique per language: asking for an existing name returns that list unchanged
        /// and raises no event.
        /// </summary>
        public WordList CreateWordList(string languageTag, string name)
        {
            var data = this.ILanguageData(languageTag);

            var wordlists = data.Wordlists;

            var currentResult = wordlists.FirstOrDefault(a => a.Name == name);

            if (currentResult != null)
            {
                return currentResult;
            }

            // The new id is one past the largest existing id, so lists 1 and 3 give 4, and an
            // empty language gets DefaultWordListId.
            var result = new WordList(wordlists.Any() ? wordlists.Select(a => a.Id).Max() + 1 : DefaultWordListId, name);
            wordlists.Add(result);

            data.Wordlists = wordlists;

            // The collection events are raised with a null sender and null arguments.
            this.WordlistsCollectionChanged?.Invoke(null, null);

            return result;
        }
        
        /// <summary>
        /// Words are matched by exact, case-sensitive text. A word that already exists keeps its
        /// own boost, and the boost argument only applies to a newly created word.
        /// </summary>
        public BoostedWordEx CreateWord(string languageTag, string word, int wordListId, int boost = 0)
        {     
            var data = this.ILanguageData(languageTag);

            var userWords = data.UserWords;

            var currentResult = userWords.FirstOrDefault(b => b.Word == word);

            if (currentResult != null)
            {
                // Already in the target list: the word is returned with no change and no event.
                if (currentResult.WordLists.Contains(wordListId))
                {
                    return currentResult;
                }

                var wordLists = data.Wordlists;

                // Attaches the existing word to the extra list through the shared Copy helper,
                // which may change both collections, so both are passed by ref.
                BoostedWordEx.Copy(currentResult.Id, wordListId, ref wordLists, ref userWords);

                data.Wordlists = wordLists;
            }
            else
            {
                // New word ids are one past the highest existing word id, starting at 1.
                currentResult = new BoostedWordEx(userWords.Any() ? userWords.Select(a => a.Id).Max() + 1 : 1, word, boost, wordListId);
                userWords.Add(currentResult);
            
                var wordLists = data.Wordlists;
                var currentWordlist = wordLists.FirstOrDefault(a => a.Id == wordListId);

                // The list's membership is updated only if a list with that id exists. A word for
                // an unknown list is still stored with that id.
                if (currentWordlist != null && !currentWordlist.UserWords.Contains(currentResult.Id))
                {
                    currentWordlist.UserWords.Add(currentResult.Id);
                }

                data.Wordlists = wordLists;
            }
            
            // Subscribers are notified before UserWords is assigned back, so a handler that reads
            // UserWords at once gets the collection as it was read above.
            this.WordsCollectionChanged?.Invoke(null, null);            

            data.UserWords = userWords;

            return currentResult;           
        }

        /// <summary>
        /// Rules are matched on the attribute and value pair. A null wordListId means
        /// DefaultWordListId (1) throughout.
        /// </summary>
        public UserRuleExt CreateRule(string languageTag, string attribute, string value, int? wordListId = null)
        {
            var data = this.ILanguageData(languageTag);

            var userRules = data.UserRules;

            var currentResult = userRules.FirstOrDefault(b => b.Attribute == attribute && b.Value == value);

            if (currentResult != null)
            {
                if (currentResult.WordLists.Contains(wordListId ?? DefaultWordListId))
                {
                    return currentResult;
                }

                var wordLists = data.Wordlists;

                // Unlike CreateWord, this branch does not assign the list collection back to
                // data.Wordlists after the copy.
                UserRuleExt.Copy(currentResult.Id, wordListId ?? DefaultWordListId, ref wordLists, ref userRules);
            }
            else
            {
                // Rule ids are numbered the same way as word ids: the highest existing id plus
                // one, or 1 for the first rule.
                currentResult = new UserRuleExt(userRules.Any() ? userRules.Select(a => a.Id).Max() + 1 : 1, attribute, value, wordListId ?? DefaultWordListId);
                userRules.Add(currentResult);

                var wordLists = data.Wordlists;
                var currentWordlist = wordLists.FirstOrDefault(a => a.Id == (wordListId ?? DefaultWordListId));

                if (currentWordlist != null && !currentWordlist.UserRules.Contains(currentResult.Id))
                {
                    currentWordlist.UserRules.Add(currentResult.Id);
                }

                data.Wordlists = wordLists;
            }

            this.RulessCollectionChanged?.Invoke(null, null);
            
            data.UserRules = userRules;

            return currentResult;
        }

        public void RemoveWordList(string languageTag, int wordlistId, out List<BoostedWordEx> removedWords, out List<UserRuleExt> removedRules)
        {
            // The removed words and rules are handed back through the out lists, and only this
            // removal raises WordlistsCollectionChanged.
            WordList.Remove(this.ILanguageData(languageTag), wordlistId, out removedWords, out removedRules);

            if (this.WordlistsCollectionChanged != null)
            {
                this.WordlistsCollectionChanged(null, null);
            }
        }

        /// <summary>
        /// Neither RemoveWord, RemoveRule, MoveWord, MoveRule, CopyWord nor CopyRule raises a
        /// collection event, so callers refresh their own views.
        /// </summary>
        public void RemoveWord(string languageTag, int id, int wordlistId = 0)
        {
            BoostedWordEx.Remove(this.ILanguageData(languageTag), id, wordlistId);
        }

        public void RemoveRule(string languageTag, int id, int wordlistId)
        {
            UserRuleExt.Remove(this.ILanguageData(languageTag), id, wordlistId);
        }        

        public void MoveWord(string languageTag, int itemId, int wordlisFromtId, int wordlistToId)
        {
            BoostedWordEx.Move(this.ILanguageData(languageTag), itemId, wordlisFromtId, wordlistToId);
        }

        public void MoveRule(string languageTag, int itemId, int wordlisFromtId, int wordlistToId)
        {
            UserRuleExt.Move(this.ILanguageData(languageTag), itemId, wordlisFromtId, wordlistToId);
        }

        /// <summary>
        /// Copies a word into another list and then assigns both collections back, since Copy may
        /// replace or change either one.
        /// </summary>
        public void CopyWord(string languageTag, int itemId, int wordlistToId)
        {
            var data = this.ILanguageData(languageTag);
            var wordLists = data.Wordlists;
            var userWords = data.UserWords;

            BoostedWordEx.Copy(itemId, wordlistToId, ref wordLists, ref userWords);

            data.Wordlists = wordLists;
            data.UserWords = userWords;
        }

        public void CopyRule(string languageTag, int itemId, int wordlistToId)
        {
            var data = this.ILanguageData(languageTag);
            var wordLists = data.Wordlists;
            var userRules = data.UserRules;

            UserRuleExt.Copy(itemId, wordlistToId, ref wordLists, ref userRules);

            data.Wordlists = wordLists;
            data.UserRules = userRules;
        }
        
        /// <summary>
        /// Adds the words and rules of a word-list file, in the format of this service's own
        /// files, to a list. The file is only read.
        /// </summary>
        public void ImportWordList(string languageTag, string filePath, int wordListId)
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            // The imported file is read through its own store and the same defaults, without going
            // into the cache.
            var imported = SettingsAdapterFactory.New<ILanguageData>(new FileSettingsStore(filePath, version), new DefaultLanguageData(), null);

            foreach (var word in imported.UserWords)
            {
                this.CreateWord(languageTag, word.Word, wordListId, word.Boost);
            }

            foreach (var rule in imported.UserRules)
            {
                this.CreateRule(languageTag, rule.Attribute, rule.Value, wordListId);
            }
        }

        /// <summary>
        /// Only the name is copied from item. A list with item.Id must exist, or the rename
        /// dereferences null.
        /// </summary>
        public void UpdateWordlist(string languageTag, WordList item)
        {
            var data = this.ILanguageData(languageTag);
            var wordlists = data.Wordlists;

            var currentResult = wordlists.FirstOrDefault(b => b.Id == item.Id);
            currentResult.Name = item.Name;

            data.Wordlists = wordlists;

            if (this.WordlistsCollectionChanged != null)
            {
                this.WordlistsCollectionChanged(null, null);
            }
        }

        public void UpdateUserWord(string languageTag, BoostedWordEx item)
        {
            var data = this.ILanguageData(languageTag);

            // Holds just the edited word and any word that already has the new text, so at most
            // these take part in the merge below.
            var userWords = data.UserWords.Where(b => b.Id == item.Id || b.Word == item.Word).ToList();

            var currentResult = userWords.FirstOrDefault(b => b.Id == item.Id);
            if (currentResult != null)
            {
                // Merging happens only when the edited word is in more than one list. Example:
                // word 5 "colour" is in lists 1 and 2, the edit asks for "color" in list 2, and
                // word 7 already reads "color". Word 7 gains list 2, word 5 leaves list 2, and
                // word 5's text is then set to "color".
                if (currentResult.WordLists.Count > 1) 
                {
                    var anotherWord = userWords.FirstOrDefault(b => b.Id != item.Id);
                    // The first list id on the incoming item is taken as the list where the change
                    // applies.
                    var itemWordlistId = item.WordLists.First();

                    if (anotherWord != null)
                    {
                        anotherWord.WordLists.Add(itemWordlistId);

                        var targetLists = data.Wordlists;
                        BoostedWordEx.Copy(anotherWord.Id, itemWordlistId, ref targetLists, ref userWords);
                        data.Wordlists = targetLists;

                        this.RemoveWord(languageTag, item.Id, itemWordlistId);
                    }
                }

                // The unchanged lists and words are assigned back through their setters around the
                // rename.
                var wordLists = data.Wordlists;

                data.Wordlists = wordLists;
                currentResult.Word = item.Word;

                var storedWords = data.UserWords;
                data.UserWords = storedWords;
            }
        }

        /// <summary>
        /// Returns false when the id is unknown or the attribute is already used by another rule.
        /// Returns true after the attribute and value are copied over.
        /// </summary>
        public bool UpdateUserRule(string languageTag, UserRuleExt item)
        {
            var data = this.ILanguageData(languageTag);
            var userRules = data.UserRules;

            // Looks for a rule whose attribute equals the edited item's Item1; an empty Item1
            // never matches.
            var userWord = userRules.FirstOrDefault(b => b.Attribute == item.Item1 && item.Item1 != string.Empty);
            var currentResult = userRules.FirstOrDefault(b => b.Id == item.Id);

            if (currentResult == null)
            {
                return false;
            }

            if (userWord != null && userWord.Id != currentResult.Id)
            {
                // The clash is shown to the user, and rules with an empty attribute or value are
                // dropped from the stored list before returning.
                MessageDialogWithCheckbox.Show(string.Format(Resources.RuleAddMSG_Label, item.Item1), this.cfg);
                data.UserRules = userRules.Where(a => a.Attribute != string.Empty && a.Value != string.Empty).ToList();
                return false;
            }

            currentResult.Attribute = item.Attribute;
            currentResult.Value = item.Value;

            data.UserRules = userRules;
            return true;
        }
        
        /// <summary>
        /// Reads or sets the Active flag of a list in the active profile's language. An unknown id
        /// makes First throw InvalidOperationException.
        /// </summary>
        public bool this[int id]
        {
            get
            {
                return this.Wordlists.First(a => a.Id == id).Active;
            }

            set
            {
                var wordLists = this.Wordlists;
                wordLists.First(a => a.Id == id).Active = value;                
                this.ILanguageData().Wordlists = wordLists;
            }
        }

        public ICollection<string> GetUserWords(string languageTag)
        {
            return this.ILanguageData(languageTag).UserWords.Select(a => a.Word).ToList();
        }

        /// <summary>
        /// A word counts as active if any list it belongs to is active.
        /// </summary>
        public ICollection<string> GetActiveUserWords(string languageTag)
        {
            var wordlistsIds = this.ILanguageData(languageTag).Wordlists.Where(a => a.Active).Select(a => a.Id).ToArray();

            return this.ILanguageData(languageTag).UserWords.Where(a => a.WordLists.Any(b => wordlistsIds.Contains(b))).Select(a => a.Word).ToList();
        }

        private ICollection<UserRule> getActiveUserRules(string languageTag)
        {
            var wordlistsIds = this.ILanguageData(languageTag).Wordlists.Where(a => a.Active).Select(a => a.Id).ToArray();

            return this.ILanguageData(languageTag).UserRules.Where(a => a.WordLists.Any(b => wordlistsIds.Contains(b))).Select(a => new UserRule(a.Attribute, a.Value)).ToList();
        }

        /// <summary>
        /// A wordlistId of 0 returns words from every list. The query runs on enumeration, against
        /// the live collection.
        /// </summary>
        public IEnumerable<BoostedWordEx> GetUserWordsEx(string languageTag, int wordlistId = 0)
        {
            return this.ILanguageData(languageTag).UserWords.Where(a => wordlistId == 0 || a.WordLists.Contains(wordlistId));
        }

        /// <summary>
        /// A null or empty attribute matches every attribute, and a wordlistId of 0 matches every
        /// list.
        /// </summary>
        public IEnumerable<UserRuleExt> GetUserRules(string languageTag, int wordlistId, string attribute = null)
        {
            return this.ILanguageData(languageTag).UserRules.Where(a => (string.IsNullOrEmpty(attribute) || a.Attribute == attribute) && (wordlistId == 0 || a.WordLists.Contains(wordlistId)));
        }

        public ICollection<BoostedWord> GetBoostedWords(string languageTag)
        {
            return this.ILanguageData(languageTag).UserWords.Select(a => (BoostedWord)a).ToList();
        }

        public ICollection<UserRule> GetUserRules(string languageTag)
        {
            return this.ILanguageData(languageTag).UserRules.Select(a => new UserRule(a.Attribute, a.Value)).ToList();
        }

        /// <summary>
        /// Returns the stored collection as the data object gives it, without a copy, and
        /// InitializeSpellCheckProvider adds to it.
        /// </summary>
        public ICollection<BoostedWord> GetActivatedWords(string languageTag)
        {
            return this.ILanguageData(languageTag).ActivatedWords;
        }
                                
        #region IDisposable implementation

        /// <summary>
        /// Disposes each cached store but keeps the entries in the cache.
        /// </summary>
        public void Dispose()
        {
            foreach (ILanguageData data in this.languageData.Values)
            {
                data.SettingsStore.Dispose();
            }
        }

        #endregion IDisposable implementation


        public event EventHandler WordlistsCollectionChanged;
        public event EventHandler WordsCollectionChanged;
        public event EventHandler RulessCollectionChanged;

        /// <summary>
        /// Disposes the stores before deleting each language file and its ".bak" sibling, then
        /// empties the cache.
        /// </summary>
        public void Delete()
        {
            foreach (ILanguageData data in this.languageData.Values)
            {
                var filePath = this.GetFilePath(data.Culture);
                this.Dispose();

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                if (File.Exists(filePath + ".bak"))
                {
                    File.Delete(filePath + ".bak");
                }
            }

            this.languageData.Clear();
        }

        /// <summary>
        /// Only rules and words from active lists are sent. Replacement rules are sent only when
        /// the licensing helper enables them.
        /// </summary>
        public void InitializeSpellCheckProvider(ISpellCheckProvider provider)
        {
            if (shared.ReplacementsEnabled)
            {
                provider.AddUserRules(this.getActiveUserRules(provider.LanguageTag));
            }

            var activatedWords = this.GetActivatedWords(provider.LanguageTag);
            var activeUserWords = this.GetActiveUserWords(provider.LanguageTag);
            
            foreach (var boostedWord in activeUserWords)
            {
                // Active user words not yet activated join the activated set with boost 0, so
                // words already activated keep their stored boost.
                if (activatedWords.All(a => a.Word != boostedWord))
                {
                    activatedWords.Add(new BoostedWord(boostedWord, 0));
                }
            }
            
            provider.AddUserWords(activeUserWords.ToArray());
            provider.InitialiseActivatedWords(activatedWords);
            provider.InitialiseActivatedBigrams(this.GetActivatedBigrams(provider.LanguageTag));
        }

        /// <summary>
        /// Clears the provider first so re-adding words, rules and activations starts from an empty
        /// state.
        /// </summary>
        public void UpdateSpellCheckProvider(ISpellCheckProvider provider)
        {
            provider.Clear();
            this.InitializeSpellCheckProvider(provider);
        }

        /// <summary>
        /// Saves dictionary settings.
        /// </summary>
        /// <param name="provider">Spell check provider</param>
        public void Save(ISpellCheckProvider provider)
        {            
            // A null provider makes Save do nothing.
            if (provider != null)
            {
                var data = this.ILanguageData(provider.LanguageTag);

                var userWords = data.UserWords;
                foreach (var userWordsBoost in provider.GetUserWordsBoosts())
                {
                    // Boosts are copied back by exact word text; provider words that are not
                    // stored user words are ignored.
                    var wordToChange = userWords.FirstOrDefault(a => a.Word == userWordsBoost.Word);

                    if (wordToChange != null)
                    {
                        wordToChange.Boost = userWordsBoost.Boost;
                    }
                }

                data.ActivatedWords = provider.GetActivatedWords().ToList();
                this.setActivatedBigrams(provider.LanguageTag, provider.GetActivatedBigrams());

                // The file is written before the provider is rebuilt from the data just saved.
                data.SettingsStore.SaveNow();

                this.UpdateSpellCheckProvider(provider);

                // Evicting the entry makes the next access reload this language from the file; the
                // evicted store is not disposed here.
                if (this.languageData.ContainsKey(provider.LanguageTag))
                {
                    this.languageData.Remove(provider.LanguageTag);
                }
            }
        }
    }
}
