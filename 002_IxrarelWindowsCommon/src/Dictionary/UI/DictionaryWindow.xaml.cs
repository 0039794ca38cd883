/*
 * A WPF window in which the user types a word, picks from a popup of matching article names and
 * reads article HTML in a WebBrowser control. Typing queries AppDictionariesService for up to ten
 * names, and clicking a name hands the word to the DictionaryWindowModel. ShowResults loads HTML
 * into the browser and sets a one-shot flag so that load is not handled as a link click. Clicked
 * "insert:" links raise OnInsertWord and, once a word is inserted, close the window and refresh
 * prediction. Other links open externally and close the window. After each load the window is
 * sized to its content and kept on screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Ixrarel.Windows.Common.PredictionCorrection;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.UI.Toolbar;
using Ixrarel.Windows.Logger;
using Newtonsoft.Json;
using mshtml;

namespace Ixrarel.Windows.Common.Dictionary.UI
{
    /// <summary>
    /// Interaction logic for DictionaryWindow.xaml
    /// </summary>
    public partial class DictionaryWindow : Window, IDictionaryWindow
    {

        private static readonly ILogger Log = Logger.Logger.Current.Get(typeof(DictionaryWindow));


        public event EventHandler<InsertWordEventArgs> OnInsertWord;
        public event EventHandler CloseDictionaryWindowEvent;
        public IAppDictionariesService AppDictionariesService { get; set; }

        private string _productName = string.Empty;

        /// <summary>
        /// Reset to true after each page load and cleared after the first non-insert link. As a
        /// result, at most one external process is started per loaded page.
        /// </summary>
        private bool _urlMustClose = true;


        /// <summary>
        /// Set by ShowResults so the single Navigating event caused by NavigateToString is ignored
        /// rather than handled as a link.
        /// </summary>
        private bool _skipUrlChange;
        private InsertationMode _insertationMode;
        IApplicationRoutine _appContainer;

        public const int DeltaSize = 13;

        /// <summary>
        /// Expects the XAML to supply a DictionaryWindowModel as DataContext; any other type makes
        /// the casts below throw. The model receives this window, the config and the active
        /// profile's main culture.
        /// </summary>
        public DictionaryWindow(IApplicationRoutine appContainer, EventHandler closeEventHandler, IAppDictionariesService appDictionariesService, IIxrarelProductConfig config, InsertationMode insertationMode)
        {
            _insertationMode = insertationMode;
            _appContainer = appContainer;
            this.InitializeComponent();

            this.CloseDictionaryWindowEvent += closeEventHandler;
            this.AppDictionariesService = appDictionariesService;
            this._productName = config.ProductName;

            ((DictionaryWindowModel)DataContext).DictionaryWindow = this;
            ((DictionaryWindowModel)DataContext).SetConfig(config);
            ((DictionaryWindowModel)DataContext).MainCulture = _appContainer.ActiveLanguageProfile.MainCulture;

            // Losing focus in the search box closes the window only in the non-tool-window state
            // and while the suggestions popup is closed, so moving into the popup keeps it open.
            // ShowResults switches the window to ToolWindow, which disables this auto-close.
            WordSearchBox.LostKeyboardFocus += (a, b) =>
            {
                if (WindowStyle != WindowStyle.ToolWindow && !SuggestionsPopup.IsOpen)
                {
                    ((DictionaryWindowModel)DataContext).StartClosing(_appContainer);
                }
            };
        }


        /// <summary>
        /// Uses reflection on WebBrowser's private ActiveX field to set its Silent property, which
        /// suppresses script error dialogs. If the field is missing or still null, nothing happens.
        /// </summary>
        public void HideScriptErrors(WebBrowser wb, bool hide = true)
        {
            try
            {
                var fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fiComWebBrowser == null)
                {
                    return;
                }

                object objComWebBrowser = fiComWebBrowser.GetValue(wb);
                objComWebBrowser?.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser,
                    new object[] {hide});
            }
            catch (Exception e)
            {
                Log.Error("Exception when hiding scrip errors", e);
            }
        }

        /// <summary>
        /// Textpilot uses 30% of the main window area's width (1000 gives 300), and every other
        /// product uses the full width.
        /// </summary>
        public double GetWindowWidth()
        {
            if (_productName == "Textpilot")
            {
                return (_appContainer.MainViewModel.MainWindowArea.Width * 0.3);
            }
            return (_appContainer.MainViewModel.MainWindowArea.Width);
        }

        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            WebBrowser senderWebBrowser = (WebBrowser)sender;
            // scrollHeight is the full height of the rendered body, including the part that would
            // need scrolling.
            int fullHeight = ((mshtml.IHTMLElement2)((IHTMLDocument2)senderWebBrowser.Document).body).scrollHeight;

            // The content height is capped by the space below the window's top, then 50 is added.
            // For example, content 900, work area 1040 and Top 200 give min(900, 740) + 50 = 790.
            senderWebBrowser.Height = Math.Min(fullHeight,
                (int)(SystemParameters.WorkArea.Height) - 100 - this.Top) + 50;
            senderWebBrowser.Width = GetWindowWidth();

            this.SizeToContent = SizeToContent.WidthAndHeight;

            _urlMustClose = true;
            var dictionaryWindowModel = (DictionaryWindowModel)DataContext;
            dictionaryWindowModel.IsPopupVisible = false;

            // Except for Textpilot, the window is aligned with the main window area's left edge
            // and pulled back if it would pass the right edge. For example, Left 1500, Width 600
            // and screen width 1920 give Left 1320.
            if (_productName != "Textpilot")
            {
                this.Left = _appContainer.MainViewModel.MainWindowArea.Left;
                if (Left + (this.Width) > SystemParameters.VirtualScreenWidth)
                {
                    Left = SystemParameters.VirtualScreenWidth - (this.Width);
                }
            }

            // The same clamp applied vertically so the bottom edge stays within the virtual screen
            // height.
            if (Top + (this.Height) > SystemParameters.VirtualScreenHeight)
            {
                Top = SystemParameters.VirtualScreenHeight - (this.Height);
            }

        }

        /// <summary>
        /// Clears the plain-text fallback so a later ArticleText read cannot return text from a
        /// closed window.
        /// </summary>
        private void DictionaryWindow_OnClosed(object sender, EventArgs e)
        {
            _articleItemContent = string.Empty;
            OnCloseDictionaryWindowEvent();
        }

        /// <summary>
        /// Takes the URI's local path and re-appends a trailing "?". It then removes every {...}
        /// and &lt;...&gt; segment, so "ord{n}&lt;b&gt;" becomes "ord".
        /// </summary>
        private static string GetEncodedWord(NavigatingCancelEventArgs e)
        {
            var encodedWord = e.Uri.LocalPath;
            if (e.Uri.AbsoluteUri.EndsWith("?"))
            {
                encodedWord += "?";
            }
            encodedWord = Regex.Replace(encodedWord, "{[^}]+}", "", RegexOptions.IgnoreCase);
            return Regex.Replace(encodedWord, "<.*?>", string.Empty);
        }

        /// <summary>
        /// Order matters: the one-shot skip flag is checked first, then about:blank, which leaves
        /// the window open. Only after those come insert links and external links.
        /// </summary>
        private void WebBrowser_OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            if (this._skipUrlChange)
            {
                this._skipUrlChange = false;
                return;
            }

            if (e.Uri.AbsoluteUri.Equals($"about:blank"))
            {
                return;
            }
            if (e.Uri.OriginalString.StartsWith("insert:"))
            {
                var encodedWord = GetEncodedWord(e);
                var insertWordEventArgs = new InsertWordEventArgs() { Text = encodedWord, Mode = _insertationMode };
                Log.Debug($"Dictionary: Inserting from URL[{e.Uri.OriginalString}]; text=[{encodedWord}]; mode=[{_insertationMode}]");
                // The navigation is cancelled only when a listener exists. Without one, the insert
                // link falls through to Close at the end of the method.
                if (this.OnInsertWord != null)
                {
                    e.Cancel = true;
                    this.OnInsertWord.Invoke(this, insertWordEventArgs);
                    // If the listener reports that nothing was inserted, the window stays open.
                    if (insertWordEventArgs.WasWordInserted)
                    {
                        this.Close();
                        // After a 100 ms pause on a worker thread, the prediction update is
                        // marshalled back through the application container, so it runs after the
                        // window has closed.
                        Task.Run(() =>
                        {
                            Thread.Sleep(100);
                            _appContainer.Invoke(() => {
                                    _appContainer.UpdatePrediction(this, new PredictionEventArgs(false));
                                }
                            );
                        });
                    }

                    return;
                }
            }
            else
            {
                if (_urlMustClose)
                {
                    Process.Start(e.Uri.ToString());
                }
                _urlMustClose = false;
            }
            this.Close();
        }

        /// <summary>
        /// Plain-text version of the last shown result (word plus tag-stripped HTML). ArticleText
        /// falls back to it.
        /// </summary>
        private string _articleItemContent = string.Empty;

        /// <summary>
        /// Returns the browser's current text selection. If a selection range exists but its text
        /// is empty, the whole result text is returned instead. With no document or no range, or
        /// when reading throws, the result is an empty string.
        /// </summary>
        public string ArticleText
        {
            get
            {
                var retVal = string.Empty;
                
                try
                {
                    var doc = ArticleContentBrowser.Document as IHTMLDocument2;
                    if (doc != null)
                    {
                        var selectionRange = doc.selection
                            ?.createRange() as IHTMLTxtRange;
                        if (selectionRange != null)
                        {
                            retVal = selectionRange.text;
                            if (string.IsNullOrEmpty(retVal))
                            {
                                return _articleItemContent;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Warn("Problem when getting article text", e);
                }
                return retVal;
                
            }
        }


        /// <summary>
        /// Sets the window height and the font sizes of the search box and the article list. Any
        /// other enum value throws ArgumentOutOfRangeException.
        /// </summary>
        public ToolbarSizes ToolbarSize
        {
            set
            {
                switch (value)
                {
                    case ToolbarSizes.Large:
                        this.Height = 30;
                        WordSearchBox.FontSize = 16;
                        ArticleListView.FontSize = 16;
                        break;
                    case ToolbarSizes.Med:
                        this.Height = 27;
                        WordSearchBox.FontSize = 12;
                        ArticleListView.FontSize = 12;
                        break;
                    case ToolbarSizes.Small:
                        this.Height = 27;
                        WordSearchBox.FontSize = 10;
                        ArticleListView.FontSize = 10;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void ShowResults(string word, string html)
        {
            // The tag-stripping regex also matches tags that span line breaks. For example, word
            // "Hund" and html "<b>dog</b>" give "Hund dog".
            _articleItemContent = String.Format("{0} {1}", word, Regex.Replace(html ?? string.Empty, @"<(.|\n)*?>", ""));
            // The UI changes are marshalled through the application container, while the fallback
            // text above is computed on the calling thread.
            _appContainer.Invoke(() =>
            {
                WindowStyle = WindowStyle.ToolWindow;
                _skipUrlChange = true;
                WordSearchBox.Text = word;
                WordSearchBox.IsEnabled = true;
                if (string.IsNullOrEmpty(html))
                {
                    ArticleContentBrowser.NavigateToString("&nbsp;");
                }
                else
                {
                    var pageHtml = html;
                    // Fragments without a literal "<html>" tag are wrapped in a minimal UTF-8
                    // document. Pages built from DictionariesServiceBase.EmptyDocumentFormat
                    // already contain that tag and are loaded unchanged.
                    if (!pageHtml.Contains("<html>"))
                    {
                        pageHtml =
                            $"<!DOCTYPE html ><html><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'><head></head><body>{html}</body></html>";
                    }
                    ArticleContentBrowser.NavigateToString(pageHtml);
                }
            });
        }
        

        private string _selectedArticle;

        /// <summary>
        /// SelectedArticle is stored in the model before the search text is changed. The
        /// TextChanged handler then sees text equal to SelectedArticle and does not reopen the
        /// popup.
        /// </summary>
        private void ListView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null && lv.SelectedItem != null)
            {
                // A click without a selection is ignored.
                _selectedArticle = lv.SelectedItem.ToString();
                ((DictionaryWindowModel)DataContext).SelectedArticle = _selectedArticle;
                this.FindWord(_selectedArticle);
                WordSearchBox.Text = _selectedArticle;
            }
        }

        public void FindWord(string word)
        {
            ((DictionaryWindowModel)DataContext).OnFindWord(word);
        }

        protected virtual void OnCloseDictionaryWindowEvent()
        {
            this.CloseDictionaryWindowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// For a changed query, the model's list is cleared and its index reset at once. The lookup
        /// for up to ten names then runs through the application container, empty names are dropped
        /// and the popup shows only if names remain. Otherwise the list is cleared and the popup
        /// hidden.
        /// </summary>
        private void WordSearchBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            e.Handled = true;
            
            if (IsSearchInputChanged())
            {
                var dictionaryWindowModel = (DictionaryWindowModel)DataContext;
                dictionaryWindowModel.SearchWord = WordSearchBox.Text;
                dictionaryWindowModel.ArticleItems.Clear();
                dictionaryWindowModel.SelectedArticleIndex = 0;
                _appContainer.Invoke(() =>
                {
                    // A null from the service, meaning no provider or a failed lookup, is treated
                    // as no matches.
                    var articleItems = (AppDictionariesService
                        .ActiveDictionariesFindArticlesNames(WordSearchBox.Text, 10) ?? new string[0])
                        .Where(a => a.Length > 0).ToArray();

                    dictionaryWindowModel.ArticleItems.Clear();
                    foreach (var ar in articleItems)
                    {
                        dictionaryWindowModel.ArticleItems.Add(ar);
                    }

                    dictionaryWindowModel.IsPopupVisible = articleItems.Length > 0 ? true : false;
                });
            }
            else
            {
                var dictionaryWindowModel = (DictionaryWindowModel)DataContext;
                dictionaryWindowModel.ArticleItems.Clear();
                dictionaryWindowModel.IsPopupVisible = false;
            }
            
        
        }

        /// <summary>
        /// False for empty text, for text equal to the selected article, and for text containing
        /// the selected article in single quotes. For example, with "Hund" selected, the text
        /// "'Hund'" gives false.
        /// </summary>
        private bool IsSearchInputChanged()
        {
            var result = (WordSearchBox.Text.Length > 0 && WordSearchBox.Text != ((DictionaryWindowModel)DataContext).SelectedArticle);

            if (result)
            {
                if (WordSearchBox.Text.Contains("'" + ((DictionaryWindowModel)DataContext).SelectedArticle + "'"))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Script errors are suppressed again after every completed navigation of the article
        /// browser.
        /// </summary>
        private void ArticleContentBrowser_OnNavigated(object sender, NavigationEventArgs e)
        {
            HideScriptErrors(ArticleContentBrowser);
        }
    }
}
