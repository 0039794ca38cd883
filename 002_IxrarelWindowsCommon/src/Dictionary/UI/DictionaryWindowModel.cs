/*
 * Serves as the view model for a dictionary lookup window. findWordCommand searches the selected
 * article if there is one, otherwise the search text, and runs the lookup on a thread-pool task.
 * FindWord first queries the active dictionaries through DictionaryWindow and turns green spans
 * into insert links. If the dictionaries return only the empty document, it falls back to a
 * Wikipedia snippet or a not-found message, then passes the HTML to DictionaryWindow.ShowResults.
 * StartClosing and FindWord share _closeWindow, so a lookup that starts during the close delay
 * cancels the pending close. DictionaryWindow, MainCulture and the config must be set before any
 * lookup.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixrarel.Windows.Common.CommonHelpers.Wikipedia;
using Ixrarel.Windows.Common.Localization;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Common.Dictionary.UI
{

    public class DictionaryWindowModel : INotifyPropertyChanged
    {
        private static readonly ILogger logger = Logger.Logger.Current.Get(typeof(DictionaryWindowModel));
        private string _searchWord;
        private IIxrarelProductConfig _config;

        private bool _closeWindow;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the property name when no argument is given. Copying the
        /// handler to a local keeps it from turning null between the check and the call.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public string SearchWord
        {
            get { return _searchWord; }
            set
            {
                _searchWord = value;
                OnPropertyChanged("SearchWord");
            }
        }

        public virtual IIxrarelProductConfig ProductConfig
        {
            get { return _config; }
        }

        /// <summary>
        /// This auto-property raises no notification itself; FindWord raises one explicitly after
        /// changing it.
        /// </summary>
        public bool SearchBoxEnabled
        {
            get;
            set;
        }

        public DelegateCommand findWordCommand { get; set; }
        public DelegateCommand selectPrevCommand { get; set; }
        public DelegateCommand selectNextCommand { get; set; }
        public IDictionaryWindow DictionaryWindow { get; set; }
        public CultureInfo MainCulture { get; set; }


        /// <summary>
        /// This constructor creates ArticleItems and all three commands but leaves DictionaryWindow
        /// and the config unset. They must be assigned through the DictionaryWindow property and
        /// SetConfig.
        /// </summary>
        public DictionaryWindowModel()
        {
            ArticleItems = new ObservableCollection<string>();
            findWordCommand = new DelegateCommand(OnFindWord);
            selectPrevCommand = new DelegateCommand(OnSelectPrev);
            selectNextCommand = new DelegateCommand(OnSelectNext);
        }

        /// <summary>
        /// This constructor creates only findWordCommand and leaves ArticleItems and the prev/next
        /// commands null.
        /// </summary>
        public DictionaryWindowModel(IDictionaryWindow dictionaryWindow, IIxrarelProductConfig config)
        {
            DictionaryWindow = dictionaryWindow;
            findWordCommand = new DelegateCommand(OnFindWord);
            _config = config;
        }

        public void SetConfig(IIxrarelProductConfig config)
        {
            _config = config;
        }

        private bool _isPopupVisible;
        public bool IsPopupVisible
        {
            get { return _isPopupVisible; }
            set
            {
                _isPopupVisible = value;
                OnPropertyChanged("IsPopupVisible");
            }
        }

        /// <summary>
        /// A non-empty SelectedArticle takes priority over the typed SearchWord. The lookup runs
        /// inside Task.Run, so the dictionary and Wikipedia calls happen off the calling thread.
        /// </summary>
        public async void OnFindWord()
        {

            if (!string.IsNullOrEmpty(SelectedArticle))
                await Task.Run(() => { FindWord(SelectedArticle); });
            else
                await Task.Run(() => { FindWord(SearchWord); });

        }

        public int SelectedArticleIndex { get; set; }


        private string _selectedArticle;
        public string SelectedArticle
        {
            get { return _selectedArticle; }
            set
            {
                _selectedArticle = value;
                OnPropertyChanged("SelectedArticle");
            }
        }


        /// <summary>
        /// The index is clamped at the last item. With 3 items at index 2, it rises to 3, fails the
        /// bound check, returns to 2, and the last item is reselected.
        /// </summary>
        public void OnSelectNext()
        {
            if (ArticleItems.Count > 0)
            {
                SelectedArticleIndex++;
                if (SelectedArticleIndex >= ArticleItems.Count)
                    SelectedArticleIndex--;
                SelectedArticle = ArticleItems[SelectedArticleIndex];
            }
        }

        /// <summary>
        /// At index 0 the index stays put and the first item is reselected.
        /// </summary>
        public void OnSelectPrev()
        {
            if (ArticleItems.Count > 0)
            {
                if (SelectedArticleIndex > 0)
                    SelectedArticleIndex--;
                SelectedArticle = ArticleItems[SelectedArticleIndex];
            }
        }


        /// <summary>
        /// Unlike the command handler, this overload runs FindWord on the caller's thread and
        /// returns the HTML that was shown.
        /// </summary>
        public async Task<String> OnFindWord(string word)
        {
            return await FindWord(word);
        }

        /// <summary>
        /// Every green span whose text does not already start with a link gets wrapped in an
        /// insert: link, and the lazy match stops at the first closing span. For example, a green
        /// span containing hus becomes a green span holding an anchor with class insert and href
        /// insert:hus around hus. MainCulture must be set before this runs.
        /// </summary>
        private string MarkInternalLinks(string html)
        {
            var sb = new System.Text.StringBuilder(html);
            var mainLCID = new CultureInfo("nn-NO").LCID;
            //Do not highlight internal links for nn-NO
            if (MainCulture.LCID != mainLCID)
            {
                sb = new System.Text.StringBuilder(
                System.Text.RegularExpressions.Regex.Replace(
                sb.ToString(),
                @"<span style=""color:green"">(?!<a)(.*?)</span>",
                @"<span style=""color:green""><a class=""insert"" href=""insert:$1"">$1</a></span>"));
            }
            return sb.ToString();
        }

        private Task<string> FindWord(string word)
        {
            // Setting _closeWindow here cancels a close that StartClosing is still waiting on.
            IsPopupVisible = false;
            _closeWindow = true;
            logger.Debug($"FindWord({word}) started");
            // A null word returns null and shows nothing, but the popup has already been hidden.
            if (word == null)
            {
                return Task.FromResult<string>(null);
            }
            word = word.Trim();

            // The search box is disabled and its text is replaced by a progress message. Both
            // changes are then announced explicitly.
            SearchBoxEnabled = false;
            SearchWord = string.Format("{0}: '{1}'", TranslationSource.Instance["FindWordMessage"], word);
            OnPropertyChanged("SearchBoxEnabled");
            OnPropertyChanged("SearchWord");

            var html = DictionaryWindow.AppDictionariesService.ActiveDictionariesFindArticlesFor(ProductConfig, word);
            html = MarkInternalLinks(html);
            // Any output other than the empty-document format filled with two empty strings counts
            // as a dictionary hit.
            if (html != string.Format(DictionariesServiceBase.EmptyDocumentFormat, string.Empty, string.Empty))
                return WriteHtmlToDictionary(word, html);

            var wikiLink = string.Empty;
            try
            {
                // Wikipedia failures are logged and swallowed, so the lookup falls through to the
                // not-found message.
                WikipediaService.Instance.Culture = MainCulture;
                var resultItem = WikipediaService.Instance.Search(word);
                // The snippet is inserted as returned, while the URL is HTML-encoded.
                if (resultItem != null)
                    wikiLink = string.Format("{0}<br><br><a href=\"{1}\">{2}</a>", resultItem.Snippet, System.Net.WebUtility.HtmlEncode(resultItem.Url.ToString()), TranslationSource.Instance["Dictionary_wikipediaLink"]);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                logger.Error("Exception in FindWord: ", ex);
            }
            if (string.IsNullOrEmpty(wikiLink))
                wikiLink = string.Format("<br><br><a>{0} {1}</a>", TranslationSource.Instance["Dictionary_WordNotFounMessage"], System.Net.WebUtility.HtmlEncode(word));

            return WriteHtmlToDictionary(word, wikiLink);
        }

        /// <summary>
        /// ShowResults runs on whichever thread called FindWord, which is a pool thread when the
        /// lookup comes from the command. The returned task is already completed.
        /// </summary>
        private async Task<String> WriteHtmlToDictionary(string word, string html)
        {
            DictionaryWindow.ShowResults(word, html);
            return await Task.FromResult(html);
        }

        public ObservableCollection<string> ArticleItems { get; set; }

        /// <summary>
        /// Clears _closeWindow, waits 200 ms on a pool thread, then closes the window through
        /// appConteiner.Invoke unless FindWord ran in the meantime. A TaskCanceledException from
        /// that call is ignored.
        /// </summary>
        public void StartClosing(IApplicationRoutine appConteiner)
        {
            _closeWindow = false;
            Task.Run(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(200);
                    appConteiner.Invoke(() =>
                    {
                        if (!_closeWindow)
                            DictionaryWindow.Close();
                    });
                }
                catch (System.Threading.Tasks.TaskCanceledException) { }
            });
        }
    }

    /// <summary>
    /// Carries the text to insert, its InsertationMode, and a settable WasWordInserted flag.
    /// </summary>
    public class InsertWordEventArgs : EventArgs
    {
        public String Text { get; set; }
        public InsertationMode Mode { get; set; }
        public Boolean WasWordInserted { get; set; }
    }
}
