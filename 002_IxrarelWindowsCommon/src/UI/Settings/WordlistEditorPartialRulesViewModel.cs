/*
 * Provides the view model for editing user word lists, the words in each list and the replacement
 * rules (attribute/value pairs) tied to those words, all backed by the word-list service. The
 * Words, Rules and ActiveWordLists collections are built lazily from the service and cached.
 * Clearing a cache and raising PropertyChanged makes the bound view read the getter again, which
 * rebuilds it. Each wrapper in those collections has its PropertyChanged wired to a handler that
 * writes the edit back to the service and then invalidates the caches. Setting WordlistId reloads
 * rules and words, and typed search text is applied through a polling timer once input has been
 * idle for half a second.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using Ixrarel.SpellCheckProvider.API;
using Ixrarel.Windows.Common.Dialogs;
using Ixrarel.Windows.Common.Licensing;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Common.UI.Settings.DescriptionWrappers;
using Ixrarel.Windows.Common.Wordlists;
using MahApps.Metro.Controls;
using TX_Text_Control_Words;
using Ixrarel.Windows.Logger;
using Ixrarel.Windows.Common.Settings;

namespace Ixrarel.Windows.Common.UI.Settings
{
    public class WordlistEditorPartialRulesViewModel : INotifyPropertyChanged
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(WordlistEditorPartialRulesViewModel));
        private int _wordlistId;
        private AttributeValueDescriptionWrapper _activeWord;
        private readonly IAppLanguageProfileService _appLanguageProfileService;
        private readonly ICommonReplacementsHelper _commonReplacementsHelper;
        private readonly IAppSpellerService _spellerService;
        private readonly IAppWordlistService _appWordlistService;
        private readonly IUserSettings _userSettings;
        private readonly ILicensingHelper _licensingHelper;
        private System.Timers.Timer _searchWordTimer;
        private DateTime _timeSince;
        private string _searchTextWordFilter;
        private string _searchTextRuleFilter;
        private ObservableCollection<NameDescriptionWrapper> _activeWordLists;

        /// <summary>
        /// Holds other lists that contain words matching the current search filter; both the Words
        /// and Rules getters overwrite it, so whichever rebuilt last decides its contents, and it
        /// starts empty so OtherWordlistItemsExists is false before any rebuild.
        /// </summary>
        private CommandItem[] _otherWordlistItems = new CommandItem[0];

        private SortOption _activeSortOrder = SortOption.Ascending;

        private ObservableCollection<NameDescriptionWrapper> _words;

        private ObservableCollection<AttributeValueDescriptionWrapper> _rules;
        private readonly IIxrarelProductConfig _ixrarelProductConfig;
        public MetroWindow MainWindow { get; set; }

        public IIxrarelProductConfig IxrarelProductConfig => _ixrarelProductConfig;

        public bool ReplacementsEnabled => _licensingHelper.ReplacementsEnabled;

        public bool IsAddreplacementButtonVisible => _licensingHelper.IsAddreplacementButtonAvaliable;

        public DelegateCommand addWordListCommand { get; set; }
        public DelegateCommand removeWordListCommand { get; set; }
        public DelegateCommand addWordCommand { get; set; }
        public DelegateCommand removeWordCommand { get; set; }
        public DelegateCommand removeReplacementCommand { get; set; }

        public DelegateCommand searchCommand { get; set; }

        public DelegateCommand WordListCommand { get; set; }

        /// <summary>
        /// Builds new items with freshly translated names on every read, which is why
        /// LanguageChanged raises "MenuItems" to pick up a new UI language.
        /// </summary>
        public MenuListItem[] MenuItems =>
            new[]
            {
                new MenuListItem {Id = 0, Command = addWordListCommand, Name = TranslationSource.Instance["WordlistEditorUC_AddEmptyWordList"]},
                new MenuListItem {Id = 1, Command = createDocumentCommand, Name = TranslationSource.Instance["WordlistEditorUC_AddWordListFromDocument"]},
                new MenuListItem {Id = 2, Command = importDocumentCommand, Name = TranslationSource.Instance["WordlistEditorUC_ImportWordList"]}
            };

        public DelegateCommand importDocumentCommand { get; set; }
        public DelegateCommand createDocumentCommand { get; set; }

        /// <summary>
        /// Creates a list named after obj, which AddWordList also makes the current list, then
        /// opens a document in a hidden window and adds each token the active spell checker reports
        /// problems for. For example, the text "Hello, world!" splits into "Hello" and "world", and
        /// only those the checker flags are stored.
        /// </summary>
        private void CreateDocument(object obj)
        {
            AddWordList(obj);
            var words = new MainWindow();
            Func<string, MessageBoxButton, MessageBoxResult> action = (message, buttons) => MessageDialogWithCheckbox.Show(message, IxrarelProductConfig, buttons);
            words.Show();
            words.Hide();
            words.OpenDocument(action);
            var seps = new[] { ",", ".", "!", "?", " " };
            // Line breaks become spaces before splitting, and empty entries are dropped, so runs
            // of separators yield no blank tokens.
            string[] phrases = words.Text.Replace("\r\n", " ").Split(seps, StringSplitOptions.RemoveEmptyEntries);

            foreach (string phrase in phrases)
            {
                // Quote marks and the bell character are stripped from both ends, and tokens of
                // one character or less are skipped.
                var correctedPhrase = phrase.Trim(new[] { '\'', '"', '‘', '’', '»', '\u0093', '\u0094', '«', '\a' });
                if (correctedPhrase.Length <= 1)
                    continue;
                if (_spellerService.ActiveSpellCheckProvider.Check(correctedPhrase).Any())
                {
                    // A current id of 0 is redirected to list 1, the same mapping AddWord and
                    // AddRule use, so nothing is created under id 0.
                    _appWordlistService.CreateWord(null, correctedPhrase, WordlistId == 0 ? 1 : WordlistId);
                }
            }

            words.Close();
            // The window is closed once its text has been read; UpdateWords then drops the word
            // cache so the new entries appear.
            UpdateWords();
        }

        private void ImportDocument(object obj)
        {
            // The chosen word-list file (the format of the service's own files) fills a new list
            // with its words and rules; a cancelled dialog creates no list.
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Wordlist (*.crxml)|*.crxml" };
            if (dialog.ShowDialog() != true)
                return;
            // The new list becomes WordlistId before the import, so the imported content lands in
            // it; UpdateRules then refreshes both rules and words.
            AddWordList(obj);
            _appWordlistService.ImportWordList(null, dialog.FileName, WordlistId);
            UpdateRules();
        }

        private void WordListCommandExecute(object obj)
        {
            // Asks for a list name first; a cancelled dialog or an empty name stops here, before
            // any list is created.
            if (InputDialog.Show(MainWindow, TranslationSource.Instance["WordlistEditorUC_AddWordList_Message"], TranslationSource.Instance["WordlistEditorUC_AddWordList_Title"], IxrarelProductConfig, out var result) == MessageBoxResult.Cancel)
                return;

            if (string.IsNullOrEmpty(result))
                return;

            // The argument is the chosen menu entry, and its command receives the typed name;
            // without an entry the plain add-empty-list command is used.
            var menu = (MenuListItem)obj;
            if (menu == null)
            {
                addWordListCommand.Execute(result);
            }
            else
            {
                menu.Command.Execute(result);
            }
        }

        /// <summary>
        /// Only drops the rule cache without raising PropertyChanged, so service-side changes show
        /// up the next time the view reads Rules.
        /// </summary>
        private void AppWordlistService_RulessCollectionChanged(object sender, EventArgs e)
        {
            _rules = null;
        }

        /// <summary>
        /// Only drops the word cache; the view sees the change on its next read of Words.
        /// </summary>
        private void AppWordlistService_WordsCollectionChanged(object sender, EventArgs e)
        {
            _words = null;
        }
        /// <summary>
        /// Runs when the UI translation changes; re-raises every property whose text is localized
        /// and drops the list cache so list names are rebuilt.
        /// </summary>
        private void LanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("LanguageProfiles");
            OnPropertyChanged("SelectedCulture");
            _activeWordLists = null;
            OnPropertyChanged("ActiveWordLists");
            OnPropertyChanged("WordlistId");
            OnPropertyChanged("SortOrders");
            OnPropertyChanged("ActiveSortOrder");
            OnPropertyChanged("MenuItems");
        }
        /// <summary>
        /// On a language profile switch, both caches are cleared and list 1 is selected, which
        /// through the WordlistId setter reloads rules and words. The search filters are reset
        /// through their properties so the search boxes empty too.
        /// </summary>
        private void AppOnLanguageProfileChangedEvent(object sender, EventArgs eventArgs)
        {
            _activeWordLists = null;
            _words = null;

            OnPropertyChanged("ActiveLanguageProfile");
            OnPropertyChanged("ActiveWordLists");
            WordlistId = 1;

            SearchTextWordFilter = null;
            SearchTextRuleFilter = null;

            OnPropertyChanged("SelectedCulture");
        }

        /// <summary>
        /// Runs when a list wrapper in ActiveWordLists is edited and writes the new name to the
        /// service. WordlistId is read before the list cache is rebuilt and assigned again
        /// afterwards, which re-runs the setter's refresh; this is skipped for the wrapper with id
        /// 0.
        /// </summary>
        private void wordLists_CollectionChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var nameWrapper = (NameDescriptionWrapper)sender;
            _appWordlistService.UpdateWordlist(null, new WordList(nameWrapper.Id, nameWrapper.Name));

            _activeWordLists = null;
            var wordlistId = WordlistId;
            OnPropertyChanged("ActiveWordLists");
            if (nameWrapper.Id != 0)
                WordlistId = wordlistId;
        }
        /// <summary>
        /// Target of the CommandItems in _otherWordlistItems; the command parameter must be a boxed
        /// list id.
        /// </summary>
        private void OnWordlistChange(object sender)
        {
            WordlistId = (int)sender;
        }


        public void UpdateWords()
        {
            _words = null;
            OnPropertyChanged("Words");
        }

        /// <summary>
        /// Words also depends on rules, because each word carries the rules whose Value equals it,
        /// so refreshing rules refreshes words as well.
        /// </summary>
        public void UpdateRules()
        {
            _rules = null;
            OnPropertyChanged("Rules");
            OnPropertyChanged("SelectedRuleId");
            UpdateWords();
        }

        /// <summary>
        /// Handles an edit to a word's name. The word is looked up by id across list 0. If another
        /// word already has the same text (case-insensitive), the edited entry and its rules are
        /// removed, and the other word's rules are copied from its first list into the current list
        /// together with the word itself. For example, renaming "foo" to "Bar" while "bar" exists
        /// removes "foo" and adds "bar" plus its rules here. Otherwise the word is renamed and its
        /// list membership is set to the current list only.
        /// </summary>
        private void words_CollectionChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (!(sender is NameDescriptionWrapper wrapper))
                return;
            if (string.IsNullOrEmpty(wrapper.Name))
                return;
            var word = _appWordlistService.GetUserWordsEx(null, 0).FirstOrDefault(i => i.Id == wrapper.Id);
            if (word == null)
                return;
            var existingWord = _appWordlistService.GetUserWordsEx(null, 0).FirstOrDefault(i => i.Id != word.Id && i.Word.ToLower() == wrapper.Name.ToLower());
            if (existingWord!= null)
            {
                CancelAddWord(wrapper.Id);
                foreach (var rule in _appWordlistService.GetUserRules(null, existingWord.WordLists.First()).Where(i=>i.Value == existingWord.Word))
                {
                    _appWordlistService.CreateRule(null, rule.Attribute, rule.Value, WordlistId);
                }
                _appWordlistService.CreateWord(null, existingWord.Word, WordlistId);
            }
            else
            {
                _appWordlistService.UpdateUserWord(null, new BoostedWordEx(wrapper.Name) { Id = wrapper.Id, WordLists = new List<int> { WordlistId } });
            }

            UpdateWords();
        }

        /// <summary>
        /// Handles an edit to a rule row. A saved rule (Id not 0) that has an attribute gets the
        /// new value stored, and the previous value is read first across list 0. The helper's
        /// result then decides what happens: Cancel or No puts the old value back, if there was
        /// one. A failed update returns without a refresh.
        /// </summary>
        private void rules_CollectionChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var wrapper = sender as AttributeValueDescriptionWrapper;
            if (wrapper == null)
                return;

            if (wrapper.Id != 0)
            {
                var existingRule = _appWordlistService.GetUserRules(null, WordlistId)
                    .Where(i => i.Id == wrapper.Id).Select(i => new UserRule(i.Attribute, i.Value)).FirstOrDefault();
                if (!string.IsNullOrEmpty(wrapper.Attribute))
                {
                    var oldValue = _appWordlistService.GetUserRules(null, 0, string.Empty)
                        .Where(i => i.Id == wrapper.Id).Select(i => i.Value).FirstOrDefault();
                    if (!_appWordlistService.UpdateUserRule(null, new UserRuleExt(wrapper.Id, wrapper.Attribute, wrapper.Value)))
                        return;

                    var result = _commonReplacementsHelper.AddReplacement(wrapper.Attribute, wrapper.Value, WordlistId);
                    if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
                    {
                        if (!string.IsNullOrEmpty(oldValue))
                            _appWordlistService.UpdateUserRule(null, new UserRuleExt(wrapper.Id, wrapper.Attribute, oldValue));
                        UpdateRules();
                        return;
                    }
                }

            }
            else
            {
                // A new row (Id 0) goes through the helper first, and it is added directly with
                // AddRule only when the helper returns No.
                var result = _commonReplacementsHelper.AddReplacement(wrapper.Attribute, wrapper.Value, WordlistId);
                if (result == MessageBoxResult.No)
                    AddRule(wrapper.Attribute, wrapper.Value);
            }


            UpdateRules();
        }

        /// <summary>
        /// Contains no await, so it completes synchronously. A null rule returns true and changes
        /// nothing, and false is returned only when the user declines the prompt. The rule is
        /// removed from the current list only.
        /// </summary>
        public async Task<bool> RemoveRule(UserRuleExt rule, bool showAlert = true)
        {
            if (rule != null)
            {
                if (showAlert && !ShowMessageDialog(TranslationSource.Instance["WordsEditorViewModel_RemoveRule_Caption"] + ". " + TranslationSource.Instance["WordsEditorViewModel_RemoveRule_Confirm"]))
                    return false;
                _appWordlistService.RemoveRule(null, rule.Id, WordlistId);
                UpdateRules();
            }
            return true;
        }

        /// <summary>
        /// Removes the rules listed in the word's Replacements (rules whose Value equals the word)
        /// without prompting, then removes the word from the current list. Words is read here and
        /// may be rebuilt in the process.
        /// </summary>
        public async void CancelAddWord(int id)
        {
            var word = Words.FirstOrDefault(i => i.Id == id);
            var rules = _appWordlistService.GetUserRules(null, WordlistId)
                .Where(i => word.Replacements.Any(j => j.Id == i.Id));
            foreach (var rule in rules)
            {
                await RemoveRule(rule, false);
            }

            if (word != null)
                _appWordlistService.RemoveWord(null, word.Id, WordlistId);

            UpdateRules();
        }

        /// <summary>
        /// The parameter must be the new list's name as a string; the created list becomes current
        /// through the WordlistId setter, which reloads its contents.
        /// </summary>
        public void AddWordList(object parameter)
        {
            var result = _appWordlistService.CreateWordList(null, (string)parameter);
            _activeWordLists = null;
            OnPropertyChanged("ActiveWordLists");
            WordlistId = result.Id;
        }

        public async void RemoveWordList(object sender)
        {
            var id = (int)sender;
            // Lists 0 and 1 can never be removed.
            if (id == 0 || id == 1)
                return;

            if (!ShowMessageDialog(TranslationSource.Instance["WordsEditorViewModel_RemoveWordList_Caption"] + ". " + TranslationSource.Instance["WordsEditorViewModel_RemoveRule_Confirm"]))
                return;

            _appWordlistService.RemoveWordList(null, id, out _, out _);
            _activeWordLists = null;
            OnPropertyChanged("ActiveWordLists");

            // The backing field is set directly, so the setter's notifications for the
            // OtherWordlistItems properties are not raised; UpdateRules then reloads list 1's
            // content.
            _wordlistId = 1;
            OnPropertyChanged("WordlistId");

            UpdateRules();
        }

        public void AddWord(object parameter)
        {
            string word = (string)parameter;
            // The Words getter sets SelectedWordId to null whenever it rebuilds, so the selection
            // set here lasts only until the next rebuild.
            var wordItem = _appWordlistService.CreateWord(null, word, WordlistId == 0 ? 1 : WordlistId);
            SelectedWordId = wordItem.Id;
            UpdateWords();
            OnPropertyChanged("SelectedWordId");
        }

        /// <summary>
        /// Asks for confirmation once, then removes the word's replacement rules without further
        /// prompts and the word itself from the current list. An item with id 0 has no stored word,
        /// so only its rules are removed.
        /// </summary>
        public async void RemoveActiveWord(object sender)
        {
            if (!ShowMessageDialog(TranslationSource.Instance["WordsEditorViewModel_RemoveWord_Caption"] + ". " + TranslationSource.Instance["WordsEditorViewModel_RemoveRule_Confirm"]))
                return;


            var item = (NameDescriptionWrapper)sender;
            var word = item.Id == 0 ? null : _appWordlistService.GetUserWordsEx(null, 0).FirstOrDefault(i => i.Id == item.Id);
            var rules = _appWordlistService.GetUserRules(null, WordlistId)
                .Where(i => item.Replacements.Any(j => j.Id == i.Id));
            foreach (var rule in rules)
            {
                await RemoveRule(rule, false);
            }
            if (word != null)
            {
                _appWordlistService.RemoveWord(null, word.Id, WordlistId);
            }

            SelectedWordId = null;
            UpdateWords();
        }

        private void removeReplacement(object obj)
        {
            // Removes with a confirmation prompt, unlike the silent removals done while deleting a
            // word.
            ReplacementRemove(((AttributeValueDescriptionWrapper)obj).Id, true);
        }

        /// <summary>
        /// The setter reloads rules and words even when the value is unchanged.
        /// </summary>
        public int WordlistId
        {
            get => _wordlistId;
            set
            {
                _wordlistId = value;
                UpdateRules();
                OnPropertyChanged("WordlistId");
                OnPropertyChanged("OtherWordlistItems");
                OnPropertyChanged("OtherWordlistItemsExists");
            }
        }


        public string SearchTextWordFilter
        {
            get => _searchTextWordFilter;
            set
            {
                _searchTextWordFilter = value;
                OnPropertyChanged("SearchTextWordFilter");
            }
        }

        public string SearchTextRuleFilter
        {
            get => _searchTextRuleFilter;
            set
            {
                _searchTextRuleFilter = value;
                OnPropertyChanged("SearchTextRuleFilter");
            }
        }

        /// <summary>
        /// Built on first read after being cleared; the wordLists_CollectionChanged handler is
        /// passed along so that list renames made in the view reach the service.
        /// </summary>
        public ObservableCollection<NameDescriptionWrapper> ActiveWordLists
        {
            get
            {
                if (_activeWordLists == null)
                {
                    _activeWordLists = NameDescriptionWrapper.GetCombinedList(_appWordlistService.Wordlists, wordLists_CollectionChanged);
                }
                return _activeWordLists;
            }
        }

        /// <summary>
        /// Changing the order drops both caches so both lists are rebuilt in the new direction.
        /// </summary>
        public SortOption ActiveSortOrder
        {
            get => _activeSortOrder;
            set
            {
                _activeSortOrder = value;
                _words = null;
                _rules = null;
                OnPropertyChanged("Words");
                OnPropertyChanged("Rules");
            }
        }

        public ObservableCollection<EnumWrapper> SortOrders => new ObservableCollection<EnumWrapper>(EnumWrapper.GetItems(typeof(SortOption)));

        /// <summary>
        /// Rebuilds from the current list, keeping words that start with the lowercased filter (or
        /// all words when the filter is empty), sorted by word text. Each word's Replacements are
        /// the current list's rules whose Value equals the word exactly (case-sensitive), and each
        /// wrapper is hooked to words_CollectionChanged.
        /// </summary>
        public ObservableCollection<NameDescriptionWrapper> Words
        {
            get
            {
                if (_words == null)
                {
                    SelectedWordId = null;
                    var filter = SearchTextWordFilter?.ToLower() ?? string.Empty;

                    var words = _appWordlistService.GetUserWordsEx(null, WordlistId).Where(i => string.IsNullOrEmpty(filter) || (i.Word.ToLower().StartsWith(filter))).ToArray();
                    var rules = _appWordlistService.GetUserRules(null, WordlistId).ToArray();

                    var list = new List<NameDescriptionWrapper>();
                    foreach (var item in ActiveSortOrder == SortOption.Ascending ? words.OrderBy(w => w.Word) : words.OrderByDescending(w => w.Word))
                    {
                        var nameWrapper = new NameDescriptionWrapper((int)item.Id, item.Word);

                        var rule = rules.Where(r => r.Value == item.Word);
                        nameWrapper.Replacements =
                            new ObservableCollection<AttributeValueDescriptionWrapper>(rule.Select(i => new AttributeValueDescriptionWrapper((int)i.Id, i.Attribute, i.Value)).ToArray());

                        list.Add(nameWrapper);
                        nameWrapper.PropertyChanged += words_CollectionChanged;
                    }
                    _words = new ObservableCollection<NameDescriptionWrapper>(list);

                    // With a filter, this collects the ids of every other list that holds a
                    // matching word. For example, filter "ca" with "cat" in lists 1 and 4 while
                    // list 1 is current yields one entry, for list 4, whose command switches to
                    // that list.
                    IEnumerable<int> globalWords = string.IsNullOrEmpty(filter) ? Enumerable.Empty<int>() : _appWordlistService.GetUserWordsEx(null, 0).Where(i => (i.Word.ToLower().StartsWith(filter))).SelectMany(i => i.WordLists).Where(w => w != WordlistId);
                    var wordlists = globalWords.ToLookup(k => k);

                    _otherWordlistItems =
                        string.IsNullOrEmpty(filter) ? new CommandItem[0] : _appWordlistService.Wordlists.Where(w => wordlists.Contains(w.Id)).Select(w => new CommandItem(w.Id, w.Name, new DelegateCommand(OnWordlistChange))).ToArray();
                }
                return _words;
            }
        }

        /// <summary>
        /// Keeps rules whose value or attribute starts with the filter, sorted by attribute, and
        /// hooks each wrapper to rules_CollectionChanged. The other-list entries are still computed
        /// from words matching the filter, not from rules.
        /// </summary>
        public ObservableCollection<AttributeValueDescriptionWrapper> Rules
        {
            get
            {
                if (_rules == null)
                {
                    SelectedRuleId = null;
                    var filter = SearchTextRuleFilter?.ToLower() ?? string.Empty;

                    var rules = _appWordlistService.GetUserRules(null, WordlistId).Where(i => string.IsNullOrEmpty(filter) || (i.Value.ToLower().StartsWith(filter) || i.Attribute.ToLower().StartsWith(filter))).ToArray();
                    var list = new List<AttributeValueDescriptionWrapper>();
                    foreach (var item in ActiveSortOrder == SortOption.Ascending ? rules.OrderBy(w => w.Attribute) : rules.OrderByDescending(w => w.Attribute))
                    {
                        var nameWrapper = new AttributeValueDescriptionWrapper((int)item.Id, item.Attribute, item.Value);

                        list.Add(nameWrapper);
                        nameWrapper.PropertyChanged += rules_CollectionChanged;
                    }
                    _rules = new ObservableCollection<AttributeValueDescriptionWrapper>(list);

                    IEnumerable<int> globalWords = string.IsNullOrEmpty(filter) ? Enumerable.Empty<int>() : _appWordlistService.GetUserWordsEx(null, 0).Where(i => (i.Word.ToLower().StartsWith(filter))).SelectMany(i => i.WordLists).Where(w => w != WordlistId);
                    var wordlists = globalWords.ToLookup(k => k);

                    _otherWordlistItems =
                        string.IsNullOrEmpty(filter) ? new CommandItem[0] : _appWordlistService.Wordlists.Where(w => wordlists.Contains(w.Id)).Select(w => new CommandItem(w.Id, w.Name, new DelegateCommand(OnWordlistChange))).ToArray();
                }
                return _rules;
            }
        }

        public int? SelectedWordId { get; set; }

        public int? SelectedRuleId { get; set; }

        public string Attribute { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// First throws when the selected id is not among the current Words.
        /// </summary>
        public string SelectedWord => SelectedWordId == null ? string.Empty : Words.First(i => i.Id == SelectedWordId.Value).Name;

        /// <summary>
        /// Copies the array into a new collection on each read; the WordlistId setter and
        /// FilterByText raise its notification.
        /// </summary>
        public ObservableCollection<CommandItem> OtherWordlistItems => new ObservableCollection<CommandItem>(_otherWordlistItems);

        public bool OtherWordlistItemsExists => _otherWordlistItems.Any();

        public LanguageProfile ActiveLanguageProfile
        {
            get { return _appLanguageProfileService.ActiveLanguageProfile; }
            set { _appLanguageProfileService.ActiveLanguageProfile = value; }
        }
        public ObservableCollection<LanguageProfile> LanguageProfiles => new ObservableCollection<LanguageProfile>(_appLanguageProfileService.LanguageProfiles);

        public CultureInfo SelectedCulture
        {
            get { return ActiveLanguageProfile.MainCulture; }
        }

        /// <summary>
        /// Commands, service events and the translation event are wired here. The search timer is
        /// created with a 100 ms interval but is not started; SearchTextBoxChanged starts it.
        /// </summary>
        public WordlistEditorPartialRulesViewModel(IAppLanguageProfileService appLanguageProfileService, IAppWordlistService appWordlistService, IUserSettings userSettings, IAppSpellerService spellerService, ILicensingHelper licensingHelper, ICommonReplacementsHelper commonReplacementsHelper, IIxrarelProductConfig ixrarelProductConfig)
        {
            _appLanguageProfileService = appLanguageProfileService;
            _appWordlistService = appWordlistService;
            _userSettings = userSettings;
            _spellerService = spellerService;
            _licensingHelper = licensingHelper;
            _commonReplacementsHelper = commonReplacementsHelper;
            _ixrarelProductConfig = ixrarelProductConfig;
            removeWordListCommand = new DelegateCommand(RemoveWordList);
            addWordCommand = new DelegateCommand(AddWord);
            removeWordCommand = new DelegateCommand(RemoveActiveWord);
            removeReplacementCommand = new DelegateCommand(removeReplacement);

            searchCommand = new DelegateCommand(SearchCommand);
            WordListCommand = new DelegateCommand(WordListCommandExecute);

            addWordListCommand = new DelegateCommand(AddWordList);
            importDocumentCommand = new DelegateCommand(ImportDocument);
            createDocumentCommand = new DelegateCommand(CreateDocument);

            _appWordlistService.WordsCollectionChanged += AppWordlistService_WordsCollectionChanged;
            _appWordlistService.RulessCollectionChanged += AppWordlistService_RulessCollectionChanged;
            _appLanguageProfileService.LanguageProfileChangedEvent += AppOnLanguageProfileChangedEvent;

            TranslationSource.Instance.PropertyChanged += LanguageChanged;
            _timeSince = DateTime.Now;
            _searchWordTimer = new System.Timers.Timer()
            {
                Interval = 100f //ms
            };
            _searchWordTimer.Elapsed += SearchWordTime_Elapsed;
        }

		#region INotifyPropertyChanged implementation
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion INotifyPropertyChanged implementation

		/// <summary>
		/// Without a MainWindow there is no prompt and the action counts as confirmed. Otherwise a
		/// topmost modal dialog is shown, and only an OK result confirms.
		/// </summary>
		private bool ShowMessageDialog(string text)
        {
            if (MainWindow == null)
                return true;

            var dialog = new MessageDialogWithCheckbox(_ixrarelProductConfig, text)
            {
                Topmost = true
            };
            dialog.ShowDialog();
            return dialog.Result == MessageBoxResult.OK;
        }

        /// <summary>
        /// An empty value is ignored, but an empty attribute is passed on. Id 0 maps to list 1, as
        /// in AddWord.
        /// </summary>
        public void AddRule(string attribute, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;


            var newRule = _appWordlistService.CreateRule(null, attribute, value, WordlistId == 0 ? 1 : WordlistId);

            UpdateRules();
        }

        /// <summary>
        /// The rule must be visible in the current, possibly filtered, Rules collection, or nothing
        /// happens. It is then fetched from the current list and removed with the optional prompt.
        /// </summary>
        private async void ReplacementRemove(int ruleId, bool showAlert)
        {
            var replacement = Rules.FirstOrDefault(r => r.Id == ruleId);
            if (replacement == null)
                return;
            var rule = _appWordlistService.GetUserRules(null, WordlistId).FirstOrDefault(i => i.Id == replacement.Id);
            await RemoveRule(rule, showAlert);
            UpdateRules();
        }

        /// <summary>
        /// Stops when the dialog returns nothing or when either field is empty; the helper's result
        /// is not checked before the refresh.
        /// </summary>
        public void AddNewReplacement(System.Windows.Window parentWindow, string word = "")
        {
            var replacement = Dialogs.AddReplacementDialog.Show(_ixrarelProductConfig, parentWindow,  word);
            if (replacement == null)
                return;

            if (string.IsNullOrEmpty(replacement.Value) || string.IsNullOrEmpty(replacement.Attribute))
                return;

            _commonReplacementsHelper.AddReplacement(replacement.Attribute, replacement.Value, WordlistId);

            UpdateRules();
        }

        #region STUDIO-290

        /// <summary>
        /// Returns the lists that do not contain the word with this id, or an empty array when no
        /// list holds that id.
        /// </summary>
        public WordList[] GetWordlistsWithoutWord(int wordId)
        {
            var words = _appWordlistService.GetUserWordsEx(null, 0);
            var word = words.FirstOrDefault(w => w.Id == wordId);
            if (word == null)
                return new WordList[0];

            return _appWordlistService.Wordlists.Where(w => !word.WordLists.Contains(w.Id)).ToArray();

        }
        /// <summary>
        /// Looks the word up by exact, case-sensitive text. When the spell checker reports nothing
        /// for it, every list except the current one is returned. Otherwise an unknown word gives
        /// an empty array, and a known word gives the lists that lack it.
        /// </summary>
        public WordList[] GetWordlistsWithoutWord(string word)
        {
            var words = _appWordlistService.GetUserWordsEx(null, 0);
            var wordItem = words.FirstOrDefault(w => w.Word == word);
            if (!_spellerService.ActiveSpellCheckProvider.Check(word).Any())
                return _appWordlistService.Wordlists.Where(w => w.Id != WordlistId).ToArray();
            if (wordItem == null)
                return new WordList[0];

            return _appWordlistService.Wordlists.Where(w => !wordItem.WordLists.Contains(w.Id)).ToArray();

        }

        /// <summary>
        /// The rules tied to the word (Value equals the word text) are selected from the current
        /// list, then the word is copied or moved and each rule is transferred after it. Each
        /// TransferRule call refreshes the view, and the final UpdateRules does so again.
        /// </summary>
        public void TransferWord(bool isCopy, int wordId, int targetWordlistId)
        {
            var oldWord = _appWordlistService.GetUserWordsEx(null, WordlistId).FirstOrDefault(w => w.Id == wordId);
            var oldRules = _appWordlistService.GetUserRules(null, WordlistId).Where(r => r.Value == oldWord.Word);
            if (isCopy)
            {
                _appWordlistService.CopyWord(null, wordId, targetWordlistId);
            }
            else
            {
                _appWordlistService.MoveWord(null, wordId, WordlistId, targetWordlistId);
            }

            foreach (var rule in oldRules)
            {
                TransferRule(isCopy, rule.Id, targetWordlistId);
            }
            UpdateRules();
        }

        /// <summary>
        /// Finds the current-list word whose text equals the rule's value and copies it into the
        /// target in both modes, so a move still leaves the word in the source list. Only the rule
        /// itself is moved or copied as requested.
        /// </summary>
        public void TransferRule(bool isCopy, int ruleId, int targetWordlistId)
        {
            var userRule = _appWordlistService.GetUserRules(null, WordlistId).FirstOrDefault(r => r.Id == ruleId);
            var word = _appWordlistService.GetUserWordsEx(null, WordlistId).FirstOrDefault(w => w.Word == userRule.Value);

            

            if (isCopy)
            {
                if (word != null)
                    _appWordlistService.CopyWord(null, word.Id, targetWordlistId);
                _appWordlistService.CopyRule(null, ruleId, targetWordlistId);
            }
            else
            {
                if (word != null)
                    _appWordlistService.CopyWord(null, word.Id, targetWordlistId);
                _appWordlistService.MoveRule(null, ruleId, WordlistId, targetWordlistId);
            }
            UpdateRules();
        }

        #endregion

        /// <summary>
        /// UpdateRules also calls UpdateWords, so words are invalidated twice; the other-list
        /// notifications follow so the view re-reads the array built by the last rebuild.
        /// </summary>
        public void FilterByText()
        {
            UpdateWords();
            UpdateRules();
            OnPropertyChanged("OtherWordlistItems");
            OnPropertyChanged("OtherWordlistItemsExists");
        }
        /// <summary>
        /// Applies the filter at once and stops any pending timer-driven filter.
        /// </summary>
        private void SearchCommand(object obj)
        {
            _searchWordTimer.Stop();
            FilterByText();
        }

        /// <summary>
        /// A null flag sets both filters and true or false sets one of them, writing the backing
        /// fields so the caches are not touched yet. Each call stamps the time of the last
        /// keystroke and starts the timer if it is idle.
        /// </summary>
        public void SearchTextBoxChanged(bool? isWords, string text)
        {
            if (isWords != null)
            {
                if ((bool)isWords) _searchTextWordFilter = text;
                else _searchTextRuleFilter = text;
            }
            else
            {
                _searchTextWordFilter = text;
                _searchTextRuleFilter = text;
            }
            OnPropertyChanged("SearchTextWordFilter");
            OnPropertyChanged("SearchTextRuleFilter");
            if (!_searchWordTimer.Enabled)
            {
                _searchWordTimer.Enabled = true;
                _searchWordTimer.Start();
            }

            _timeSince = DateTime.Now;
        }

        /// <summary>
        /// Fires every 100 ms and filters only once more than 0.5 s has passed since the last
        /// keystroke. For example, keys at 0, 0.3 and 0.4 s lead to filtering on the first tick
        /// after 0.9 s. No SynchronizingObject is set, so System.Timers.Timer raises this on a
        /// thread-pool thread.
        /// </summary>
        private void SearchWordTime_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if ((DateTime.Now - _timeSince).TotalSeconds > 0.5)
            {
                _searchWordTimer.Stop();
                FilterByText();
            }
        }
    }
}
