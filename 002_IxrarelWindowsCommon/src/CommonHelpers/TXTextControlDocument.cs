/*
 * Connects one shared editor window to the application's document-handling interface. Static
 * members create, refill, show and close that single window and route its events into application
 * services: word spell checks, caret moves and language-profile changes. Instance members find
 * words, contexts and selections by reading the current line and caret position from the window,
 * locating word bounds with the word finder from `_editDocHandlerManager`, and returning screen
 * rectangles as `WordInfo`. The fields `_lastRangeStart`, `_lastRangeEnd` and `_lastCompoundStart`
 * are written by the word lookups and then read by `ReplaceLastActiveWord` and
 * `SelectLastActiveWord`. `GetNextWord` must first be called with `startFromBeginning` true to fix
 * the bounds it walks; later calls continue from `_lastRangeEnd`.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autofac;
using Ixrarel.Windows.Common.LanguageProfiles;
using Ixrarel.Windows.Common.Reading;
using Ixrarel.Windows.Common.Spellcheck;
using Ixrarel.Windows.Common.UI.Helpers;
using Ixrarel.Windows.Interop.Documents;
using Ixrarel.Windows.Interop.Documents.BehaviourRules;
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.Windows.Interop.EditDocHandler;
using Ixrarel.Windows.Interop.HookListeners.Events;
using Ixrarel.Windows.Interop.HookListeners.WinAPI;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using Ixrarel.SpellCheckProvider.API;
using Point = Ixrarel.WindowsAPI.POINT;
using MessageBox = System.Windows.MessageBox;
using Ixrarel.Windows.Interop.Documents.DocumentHelpers;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls;
using Ixrarel.Windows.Common.Helpers;
using Ixrarel.Windows.Common.Wordlists;
using System.Windows;
using Ixrarel.Windows.Common.Dialogs;
using Application = System.Windows.Application;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Window = System.Windows.Window;
using Clipboard = System.Windows.Clipboard;
using Line = TXTextControl.Line;
using TX_Text_Control_Words;
using Ixrarel.Windows.TXControls;
using SpellCheckWordEventArgs = Ixrarel.Windows.TXControls.SpellCheckWordEventArgs;

namespace Ixrarel.Windows.Common.CommonHelpers;

/// <summary>
/// Handler whose instances all operate on the one static editor window, whatever window handle they
/// were built with; only `Hwnd` and the range fields are per instance.
/// </summary>
public class TXTextControlDocument : BaseDocumentHandler, IDocumentOperations
{
    /// <summary>
    /// The single editor shared by every instance and static member. It is null until `Show`
    /// creates it and is set back to null by the close-event handler or by `ForceClose`.
    /// </summary>
    private static MainWindow _editorWindow = null;
    /// <summary>
    /// Word finder used by `GetWordAtCursor`, `GetNextWord` and `GetActiveDocumentCurrentLine`; the
    /// constructor creates it with a null argument.
    /// </summary>
    private EditDocHandlerManager _editDocHandlerManager;
    /// <summary>
    /// Document offset of the first character of the last word found. Together with `_lastRangeEnd`
    /// (start plus word length) it is the target of the "last active word" replace and select
    /// operations.
    /// </summary>
    private int _lastRangeStart;
    /// <summary>
    /// End of the last word found. `GetNextWord` also resumes its scan from this offset, so the
    /// field doubles as the walk's cursor.
    /// </summary>
    private int _lastRangeEnd;
    /// <summary>
    /// Exclusive upper bound of the `GetNextWord` walk: the end of the selection, or the text
    /// length when nothing was selected.
    /// </summary>
    private int _selectionEnd;
    /// <summary>
    /// Lower bound of the `GetNextWord` walk; progress is reported as the distance from this
    /// offset.
    /// </summary>
    private int _selectionStart;
    /// <summary>
    /// Window class name compared by `DocumentDetect`. The constructor stores it as returned, while
    /// `Show` stores the editor's class name in lower case; whichever ran last wins for all
    /// instances.
    /// </summary>
    private static string _handleClass;
    /// <summary>
    /// Backing field for `SpellerService`; resolved once and then reused.
    /// </summary>
    private static IAppSpellerService _spellerService;
    /// <summary>
    /// Start of the first part of a compound, meaning a word paired with the word that follows it.
    /// `ReplaceLastActiveWord` and `SelectLastActiveWord` use it instead of `_lastRangeStart` when
    /// asked to cover the compound.
    /// </summary>
    private int _lastCompoundStart;
    /// <summary>
    /// Line number seen on the previous `GetNextWord` call; when the current line differs,
    /// `_isLineChanged` is set for that call.
    /// </summary>
    private int _lastLineCharactersCounterIndex;
    private int _lastNextWordSearchLine;
    private bool _isLineChanged;
    private static readonly ILogger logger = Logger.Logger.Current.Get(typeof(TXTextControlDocument));
    /// <summary>
    /// Caret position recorded at the end of a successful `GetWordAtCursor`. The next call polls
    /// until the caret is exactly one character away from it; -1 means no call has recorded one
    /// yet.
    /// </summary>
    private static int _lastPressedCharIndex = -1;
    /// <summary>
    /// Static runner shared by all instances. The caret handler passes its screen-position
    /// calculation to it rather than running that calculation inline.
    /// </summary>
    private static SelfCancelRestartTask selectionManager = new SelfCancelRestartTask();

    /// <summary>
    /// Marks the handler as valid and records the class name of the given window. `GetClassName`
    /// returns 0 on failure, in which case `_handleClass` keeps its previous value.
    /// </summary>
    public TXTextControlDocument(IntPtr hwnd, IDocumentWinapiMethods docWinapiMethods)
        : base(hwnd, docWinapiMethods)
    {
        DocumentType = DocumentHandlerType.TXTextControl;

        StringBuilder className = new StringBuilder(512);
        if (NativeMethods.GetClassName(Hwnd, className, className.Capacity) != 0)
        {
            _handleClass = className.ToString();
        }

        _editDocHandlerManager = new EditDocHandlerManager(null);
        IsValid = true;
    }

    /// <summary>
    /// Resolved from the application container on first use and cached statically, so every later
    /// spell check reuses the same service.
    /// </summary>
    private static IAppSpellerService SpellerService => _spellerService ?? (_spellerService =
                                                            BaseApplication.AppComponentContainer.Resolve<IAppSpellerService>());

    /// <summary>
    /// Undoes every subscription made when `Show` created the window, including the
    /// application-wide language-profile event. Without this, the next window `Show` creates would
    /// be served twice. Clearing the field makes the next `Show` build a fresh window.
    /// </summary>
    private static void _editorWindow_CloseEditorWindowEvent(object sender, EventArgs e)
    {
        logger.Info("CloseEditorWindowEvent");
        if (_editorWindow != null)
        {
            _editorWindow.SpellCheckWord -= _editorWindow_SpellCheckWord;
            _editorWindow.AccessibleCaretEvent -= _editorWindow_AccessibleCaretEvent;
            _editorWindow.CloseEditorWindowEvent -= _editorWindow_CloseEditorWindowEvent;
            BaseApplication.AppComponentContainer.Resolve<IAppLanguageProfileService>().LanguageProfileChangedEvent -= TXTextControlDocument_LanguageProfileChangedEvent;
            _editorWindow = null;
        }
        logger.Info("CloseEditorWindowEvent End");
    }

    /// <summary>
    /// The editor as a plain `Window`, or null when none is open.
    /// </summary>
    public static Window MainWindow
    {
        get { return _editorWindow; }
    }

    /// <summary>
    /// Force close the editor without showing "Save changes" dialog
    /// </summary>
    public static void ForceClose()
    {
        // Spell checking is turned off before the window is closed. If `Close` throws, the
        // exception is only logged and `_editorWindow` keeps the old reference.
        if (_editorWindow != null)
        {
            try
            {
                _editorWindow.SpellCheckingEnabled(false);
                _editorWindow.Close();
                _editorWindow = null;
            }
            catch (Exception ex)
            {
                logger.Error("ForceClose", ex);
            }
        }
    }

    public static IntPtr EditorWindowHandle
    {
        // Zero when no editor exists, so callers can test the handle without checking the window.
        get { return _editorWindow?.EditorWindowHandle ?? IntPtr.Zero; }
    }

    public static Rect WindowRect
    {
        // Needs an open editor: with `_editorWindow` null the property access throws.
        get { return new Rect(_editorWindow.Left, _editorWindow.Top, _editorWindow.Width, _editorWindow.Height); }
    }

    /// <summary>
    /// Opens the editor or brings text into it, along one of three paths. With no window, it
    /// creates one, wires events and toolbars, shows it, records its lower-cased class name,
    /// registers it in editor support mode and then fills it. With a hidden window, it discards
    /// that window and restarts. With a visible window and `skipClipboard` false, it pastes on the
    /// UI thread and returns early. The remaining cases restore, focus, and then insert `text` or
    /// paste the clipboard.
    /// </summary>
    public static void Show(string text, bool skipClipboard)
    {
        logger.InfoFormat("Show: Editor is null = {0}", _editorWindow == null);
        if (_editorWindow == null)
        {
            _editorWindow = new MainWindow();
            _editorWindow.ToolbarSizeY = ((BaseApplication)Application.Current).ToolbarHeight;

            _editorWindow.CloseEditorWindowEvent += _editorWindow_CloseEditorWindowEvent;
            _editorWindow.SpellCheckWord += _editorWindow_SpellCheckWord;
            _editorWindow.AccessibleCaretEvent += _editorWindow_AccessibleCaretEvent;
            BaseApplication.AppComponentContainer.Resolve<IAppLanguageProfileService>().LanguageProfileChangedEvent += TXTextControlDocument_LanguageProfileChangedEvent;
            _editorWindow.InitializeToolbars(
                saveToMP3Event,
                scanImageFileEvent,
                scanEvent);
            _editorWindow.ExternalMessageBoxExFunc = (s, b, i) => MessageDialogWithCheckbox.Show(s, BaseApplication.AppComponentContainer.Resolve<IIxrarelProductConfig>(), b, i);
            _editorWindow.ExternalMessageBoxFunc = (s, b) => MessageDialogWithCheckbox.Show(s, BaseApplication.AppComponentContainer.Resolve<IIxrarelProductConfig>(), b, MessageBoxImage.Information);

            _editorWindow.Show();
            StringBuilder className = new StringBuilder(512);
            WindowInteropHelper wih = new WindowInteropHelper(_editorWindow);
            if (NativeMethods.GetClassName(wih.Handle, className, className.Capacity) != 0)
            {
                _handleClass = className.ToString().ToLower();
            }
            
            // Registers the new window's handle with the behaviour rules as an editor, so the rest
            // of the application treats it as the built-in editor.
            BaseApplication.InteropComponentContainer.Resolve<IBehaviourRulesManager>().SetWindowSupportMode(_editorWindow.EditorWindowHandle, DocumentSupportMode.Editor, string.Empty, string.Empty, true);
        }
        else
        {
            // A window that exists but is not visible is closed and dropped. The recursive call
            // then takes the creation path with the same arguments.
            if (!_editorWindow.IsVisible)
            {
                _editorWindow.Close();
                _editorWindow = null;
                Show(text, skipClipboard);
                InvokeAddEditorReference();
                return;
            }
            if (!skipClipboard)
            {
                // `Dispatcher.Invoke` runs the paste synchronously on the editor's UI thread.
                // Spell checking is off during the paste and turned back on afterwards. This path
                // returns before the minimized-state restore and the `StateChanged` subscription
                // below.
                _editorWindow.Dispatcher.Invoke(() =>
                {
                    _editorWindow.SpellCheckingEnabled(false);
                    _editorWindow.DoFocus();
                    _editorWindow.Paste();
                    _editorWindow.SpellCheckingEnabled(true);
                    InvokeAddEditorReference();
                });
                return;
            }
        }   
        
        if (_editorWindow.WindowState == WindowState.Minimized)
        {
            _editorWindow.WindowState = WindowState.Normal;
        }

        _editorWindow.DoFocus();
        // With `skipClipboard` set, `text` is inserted at the caret. Otherwise the clipboard is
        // used and `text` is only the last fallback.
        if (skipClipboard)
        {
            _editorWindow.InsertText(text);
        }
        else
        {
            _editorWindow.SpellCheckingEnabled(false);
            // When the editor's own clipboard is empty or `Paste` reports failure, the system
            // clipboard is read instead. Plain text is tried first, then Unicode text, and the
            // argument is used last; assigning `Text` replaces the whole document rather than
            // inserting.
            if (_editorWindow.IsTXClipboardIsEmpty() || !_editorWindow.Paste())
            {
                IDataObject dataObj = Clipboard.GetDataObject();
                dataObj.GetFormats();
                if (dataObj.GetDataPresent(DataFormats.Text))
                {
                    _editorWindow.Text = dataObj.GetData(DataFormats.Text).ToString();
                }
                else if (dataObj.GetDataPresent(DataFormats.UnicodeText))
                {
                    _editorWindow.Text = dataObj.GetData(DataFormats.UnicodeText).ToString();
                }
                else
                {
                    _editorWindow.Text = text;
                }
            }
            _editorWindow.SpellCheckingEnabled(true);
        }

        // Minimizing or restoring the editor will hide any open suggestion form.
        _editorWindow.StateChanged += _editorWindow_StateChanged;
        InvokeAddEditorReference();
    }

    
    /// <summary>
    /// Waits about 200 ms on a pool task, then on the UI thread activates the editor and passes its
    /// handle to `DocumentsManager.ManageDocumentHandlersProxy` with false. The continuation reads
    /// `_editorWindow` when it runs, so the window must still exist after the delay.
    /// </summary>
    private static void InvokeAddEditorReference()
    {
        Task.Factory.StartNew(() => Thread.Sleep(200)).ContinueWith(t =>
        {
            _editorWindow.Dispatcher.Invoke(() =>
            {
                _editorWindow.Activate();
                BaseApplication.InteropComponentContainer.Resolve<Interop.Documents.DocumentsManager>().ManageDocumentHandlersProxy(_editorWindow.EditorWindowHandle, false);
            });
        });
    }

    /// <summary>
    /// Reads the mouse position in screen pixels, converts it to editor coordinates with
    /// `PointFromScreen`, and returns the text of any `TextBlock` found there. It returns an empty
    /// string when there is none and needs an open editor.
    /// </summary>
    public static string GetTextUnderCursorPoint()
    {
        string result = string.Empty;
        Point point = new Point(0, 0);
        NativeMethods.GetCursorPos(ref point);//get screenPositions
        //getUI elements under mouse position
        Point p = new Point(point.x, point.y);//here you need the mouse position			
        System.Windows.Point formsPoint = new System.Windows.Point(p.x, p.y);//here you need the mouse position	
        var point2 = _editorWindow.PointFromScreen(formsPoint);
        var textBlock = TreeHelper.TryFindFromPoint<System.Windows.Controls.TextBlock>(_editorWindow, point2);
        if (textBlock != null)
        {
            result = textBlock.Text;
        }
        return result;
    }

    public void Copy()
    {
        _editorWindow?.Copy();
    }

    private static void _editorWindow_StateChanged(object sender, EventArgs e)
    {
        BaseApplication.AppComponentContainer.Resolve<IApplicationRoutine>().HideSuggestionForm("_editorWindow_StateChanged");
    }

    /// <summary>
    /// A profile change triggers a full recheck, so error marks follow the newly active language.
    /// </summary>
    private static void TXTextControlDocument_LanguageProfileChangedEvent(object sender, EventArgs e)
    {
        _editorWindow?.RecheckDocument();
    }

    /// <summary>
    /// Keeps the application's caret tracking on the editor. It does nothing without a visible
    /// editor. If another handler is active, it asks the documents manager to switch to the
    /// editor's handle and ends a document-wide check that is still in progress. It then builds the
    /// caret rectangle and raises the application's caret event.
    /// </summary>
    private static void _editorWindow_AccessibleCaretEvent(object sender, EventArgs e)
    {
        if (_editorWindow == null)
        {
            return;
        }

        IntPtr handle = EditorWindowHandle;
        if (handle == IntPtr.Zero || _editorWindow.Visibility != Visibility.Visible)
        {
            return;
        }

        DocumentsManager documentsManager = BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>();
        if (!(documentsManager.ActiveDocumentHandler is TXTextControlDocument))
        {
            BaseApplication.InteropComponentContainer.Resolve<DocumentsManager>().ManageDocumentHandlersProxy(handle, true);
            if (BaseApplication.AppComponentContainer.Resolve<SuggestionsViewModel>().IsCheckDocumentMode)
            {
                logger.Debug("SpellCheckDocumentFinished: AccessibleCaretEvent of Editor");
                ((BaseApplication)Application.Current).SpellCheckDocumentFinished(true, false);
            }
        }

        // The caret offset is read here, on the thread that raised the event, before the work is
        // handed to `selectionManager`.
        int position = _editorWindow.GetCurrentPosition();

        _ = selectionManager.Run(() =>
         {
             // `GetPointFromWordPosition` yields a point at the bottom of the character and the
             // line height in `ret`. The rectangle therefore starts `ret` above that point, with
             // zero width. For example, point (100, 220) with ret 18 gives a rectangle at (100,
             // 202) of size 0 x 18.
             System.Windows.Point? point = _editorWindow.GetPointFromWordPosition(handle, position, out int ret);
             if (point == null)
                 return;

             documentsManager.CaretPosition = new System.Drawing.Rectangle(
                 new System.Drawing.Point((int)point.Value.X, (int)point.Value.Y - ret),
                 new System.Drawing.Size(0, ret));

             ((BaseApplication)Application.Current).AccessibleCaretEvent(
                 null,
                 AccessibleEventArgs.FromData(handle, HookObjectType.OBJID_WINDOW, 0));
         }).ConfigureAwait(false);
    }

    /// <summary>
    /// Sends the current selection to the reading service to be written to a file in the active
    /// profile's main culture. The text is null when no editor exists.
    /// </summary>
    public static void saveToMP3Event(object sender, EventArgs e)
    {
        string textToSave = _editorWindow?.GetSelectedText().Text;

        BaseApplication.AppComponentContainer.Resolve<IReadingService>().ReadToFile(((BaseApplication)Application.Current).ActiveLanguageProfile.MainCulture, textToSave);
    }

    /// <summary>
    /// `async void` toolbar handler. After recognition it inserts the recognized text into the
    /// editor at the caret (`skipClipboard` true) and closes the splash screen.
    /// </summary>
    public static async void scanImageFileEvent(object sender, EventArgs e)
    {
        Show(await ((BaseApplication)Application.Current).ChoiceAndRecognizeImage(), true);
        SplashScreenHelper.Instance.CloseSplashScreenWindow();
    }

    /// <summary>
    /// Minimizes the editor and blocks the calling thread for 500 ms before scanning. It then
    /// inserts the scanned text and restores the window; an open editor is required at both ends.
    /// </summary>
    public static async void scanEvent(object sender, EventArgs e)
    {
        _editorWindow.WindowState = WindowState.Minimized;
        Thread.Sleep(500);
        Show(await ((BaseApplication)Application.Current).GetScannedTextAsync(), true);
        SplashScreenHelper.Instance.CloseSplashScreenWindow();
        _editorWindow.WindowState = WindowState.Normal;
    }

    /// <summary>
    /// A word counts as an error when the active provider's `Check` returns at least one item for
    /// it.
    /// </summary>
    static void _editorWindow_SpellCheckWord(object sender, SpellCheckWordEventArgs e)
    {
        e.IsError = SpellerService.ActiveSpellCheckProvider.Check(e.Word).Any();
    }

    /// <summary>
    /// Claims a window only when a class name has been recorded, the given class name matches it
    /// exactly (case-sensitive, and `Show` stores lower case), and the process name equals the
    /// current process's name ignoring case. Otherwise it returns null so other handlers can be
    /// tried.
    /// </summary>
    public static Type DocumentDetect(string className, string processName)
    {
        if (_handleClass != null && className == _handleClass
            && Process.GetCurrentProcess().ProcessName.ToUpper() == processName.ToUpper())
        {
            return typeof(TXTextControlDocument);
        }
        return null;
    }

    /// <summary>
    /// The out flag is always false. The method returns the selected text, or an empty string when
    /// there is no selection or no editor.
    /// </summary>
    public string GetSelectedText(out bool isNotUpplyClipboard)
    {
        isNotUpplyClipboard = false;
        if (_editorWindow?.GetSelectedText().Length > 0)
        {
            return _editorWindow?.GetSelectedText().Text;
        }
        return string.Empty;
    }

    /// <summary>
    /// Runs on the editor's UI thread so the selection and focus change happen on the thread that
    /// owns the window; it does nothing without an editor.
    /// </summary>
    public void SetSelectedText(int position, int length)
    {
        _editorWindow?.Dispatcher.Invoke(() =>
         {
             _editorWindow?.SetSelection(position, length);
             _editorWindow?.Focus();

             logger.Debug($"SetSelectedText actual position={position} length= {length}");
         });
    }

    /// <summary>
    /// Builds the XML payload for the selection, or for the text from the caret's word onward when
    /// nothing is selected. The start attribute is the offset of that text in the document.
    /// </summary>
    public string GetSelectedTextWithMetaData()
    {
        CultureInfo cultureInfo = ((BaseApplication)Application.Current).ActiveLanguageProfile.MainCulture;
        if (_editorWindow == null)
        {
            return string.Empty;
        }
        var selection = _editorWindow?.GetSelectedText();
        string result;
        int documentStartIndex;
        if (selection.Length > 0)
        {
            result = selection.Text;
            documentStartIndex = selection.Start;
        }
        else
        {
            // With no selection, the whole text is used with CRLF folded to LF. If only spaces and
            // newlines follow the caret, the whole text is kept with start 0.
            result = _editorWindow?.GetText().Replace("\r\n", "\n");
            if (result.Substring(selection.Start).Replace("\n", "").Replace(" ", "").Length == 0)
            {
                documentStartIndex = 0;
            }
            else
            {
                // Otherwise the text is cut just after the last space or newline before the caret.
                // For "one two three" with the caret at 6, the last space is at 3, so the start is
                // 4 and the text is "two three"; with no separator before the caret the start is
                // 0.
                documentStartIndex = result.Substring(0, selection.Start).LastIndexOfAny(new char[] { ' ', '\n' });
                if (documentStartIndex == -1)
                {
                    documentStartIndex = 0;
                }
                else
                {
                    documentStartIndex++;
                }
                if (documentStartIndex > 0)
                {
                    result = result.Substring(documentStartIndex);
                }
            }
        }
        // The root holds the text element and a language element. The language element carries the
        // culture's LCID and the start offset as attributes and repeats the text as its value.
        XElement root = new XElement(BaseDocumentHandler.TWMRootName);
        root.Add(
            new XElement(BaseDocumentHandler.TWMTextElementName,
                result),
            new XElement(BaseDocumentHandler.TWMLangItemName,
                new XAttribute(BaseDocumentHandler.TWMLangIdAttributeName, cultureInfo.LCID),
                new XAttribute(BaseDocumentHandler.TWMStartPositionAttributeName, documentStartIndex)
                ) { Value = result });
        return root.ToString();
    }

    /// <summary>
    /// Returns in `leftContext` the part of the caret's line before the caret. The whole line is
    /// returned when the caret is at or past its end, and both outputs are empty without an editor
    /// or caret.
    /// </summary>
    public void GetTextAtCursor(out string leftContext, out string rightContext)
    {
        leftContext = string.Empty;
        rightContext = string.Empty;

        if (_editorWindow == null)
        {
            return;
        }
        Line line = _editorWindow.GetCurrentLine();
        int position = _editorWindow.GetCurrentPosition();
        if (position == -1)
        {
            return;
        }

        // `Line.Start` is treated as one-based, so subtracting 1 gives the zero-based offset used
        // by caret positions. For example, Start 11 with the caret at 14 gives `charIndex` 4, so
        // the first four characters are returned.
        int linePosition = line.Start - 1;
        int charIndex = position - linePosition;
        string text = line.Text;
        leftContext = charIndex >= text.Length ? text : text.Substring(0, charIndex);
    }

    /// <summary>
    /// Returns a WordInfo containing the word under the cursor (and second one if it is a compound)
    /// leftWord (if it is not null or empty) contains the preceding word to the FIRST word of the compound (not the second)
    /// </summary>
    public WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText)
    {
        previousText = string.Empty;
        try
        {
            string lineText;
            int charIndex = 0;
            int position;
            int satrtCharIndexLine;

            leftWord = null;

            if (_editorWindow == null)
            {
                return null;
            }

            position = _editorWindow.GetCurrentPosition();
            int tryCount = 0;
            // Polls up to five times, 30 ms apart, until the caret is exactly one character from
            // the position recorded by the previous call; after that the last reading is used as
            // is. For example, recorded 41 and read 41, then read 42 after a sleep, stops the
            // loop.
            while ((Math.Abs(_lastPressedCharIndex - position) != 1) && tryCount < 5)
            {
                Thread.Sleep(30);
                position = _editorWindow.GetCurrentPosition();
                tryCount++;
            }
            // For Enter, the caret is moved one character back so the word before the line break
            // is examined. Every exit below, except the exception path, moves it forward again
            // with `position + 1`.
            if (charPressed == '\r')
            {
                position--;
                _editorWindow.SetSelection(position, 0);
            }

            logger.Debug($"GetWordAtCursor tryCount == {tryCount} are  _lastPressedCharIndex {_lastPressedCharIndex} indexes equal {_lastPressedCharIndex == position}");
            Line line =  _editorWindow.GetCurrentLine();
            if (line == null || position == -1)
            {
                if (charPressed == '\r')
                {
                    _editorWindow.SetSelection(position + 1, 0);
                }
                return null;
            }

            lineText = null;
            satrtCharIndexLine = 0;


            // The line's text and start are read on the UI thread that owns the control.
            _editorWindow.Dispatcher.Invoke(() =>
            {
                lineText = line.Text;
                satrtCharIndexLine = line.Start - 1;
            });

            // After Enter, trailing whitespace and break characters are dropped so they do not
            // count as part of the line.
            if (charPressed == '\r')
            {
                lineText = lineText.TrimEnd();
            }

            charIndex = position - satrtCharIndexLine;
            // For Backspace, `position` is lowered after `charIndex` was computed, so only the
            // offset given to the word finder and the range checks changes.
            if (charPressed == (char)(VirtualKeys.VK_BACK))
            {
                position--;
            }

            // A caret outside the line's text yields no word, with `leftWord` set to an empty
            // string.
            if (lineText.Length < charIndex || charIndex < 0)
            {
                if (charPressed == '\r')
                {
                    _editorWindow.SetSelection(position + 1, 0);
                }

                leftWord = string.Empty;
                return null;
            }

            if (lineText.Length > 0 && charIndex > 2 &&
       SeparatorSymbols.Contains(lineText[charIndex - 1]) &&
       SeparatorSymbols.Contains(lineText[charIndex - 2]))
            {
                leftWord = string.Empty;
            }
            char nextChar = '\0';
            int activeWordStart;
            int activeWordEnd;

            // Finds the word around the caret in the line and returns its start and end through
            // the out parameters; an empty word or start -1 means no word.
            string activeWord = _editDocHandlerManager.FindActiveWord(lineText, charPressed, position, satrtCharIndexLine, out activeWordStart, out activeWordEnd, SeparatorSymbols);

            if (string.IsNullOrEmpty(activeWord) || activeWordStart == -1)
            {
                if (charPressed == '\r')
                {
                    _editorWindow.SetSelection(position + 1, 0);
                }

                leftWord = string.Empty;
                return null;
            }

            // When `activeWordEnd` lies past the line start, the word bounds are taken as document
            // offsets and `nextChar` is read at the end offset relative to the line. For example,
            // a line start of 100 and the word "cat" at 104..107 give range 104..107 and
            // `nextChar` `lineText[7]`. Otherwise the range is placed at the line start with the
            // word's length, and `activeWordEnd` is read as a line index.
            if ((activeWordEnd - satrtCharIndexLine) > 0)
            {
                _lastRangeStart = activeWordStart;
                _lastRangeEnd = activeWordStart + activeWord.Length;
                if (lineText.Length > 0)
                {
                    nextChar = ((activeWordEnd - satrtCharIndexLine) < lineText.Length) ? lineText[activeWordEnd - satrtCharIndexLine] : '\0';
                }
            }
            else
            {
                if (lineText.Length > 0)
                {
                    nextChar = activeWordEnd < lineText.Length ? lineText[activeWordEnd] : '\0';
                }

                _lastRangeStart = satrtCharIndexLine;
                _lastRangeEnd = satrtCharIndexLine + activeWord.Length;
            }
            // Both ends count as on the word, and `CursorIndex` is the caret's distance from the
            // word start. For example, range 104..107 with the caret at 106 gives true and index
            // 2.
            bool isCursorOnWord = position >= _lastRangeStart && position <= _lastRangeEnd;

            int index = position - _lastRangeStart;

            leftWord = EditDocHandlerManager.GetPreviousWord(lineText, activeWordStart - satrtCharIndexLine, activeWord.Length, SeparatorSymbols, activeWordStart);

            previousText = EditDocHandlerManager.GetPreviousText(lineText, activeWordStart - satrtCharIndexLine, SeparatorSymbols, isCursorOnWord);

            logger.Debug($"GetWordAtCursor word {activeWord} _lastRangeStart = {_lastRangeStart} _lastRangeEnd = {_lastRangeEnd} ");

            int ret;
            // Screen points of the word's start and end; `ret` is the line height, so Top is the
            // point's Y minus `ret` and Bottom is the point's Y. For example, Y 300 and height 20
            // give Top 280.
            var point = Utilities.ToPoint(_editorWindow.GetPointFromWordPosition(Hwnd, _lastRangeStart, out ret));
            var point2 = Utilities.ToPoint(_editorWindow.GetPointFromWordPosition(Hwnd, _lastRangeEnd, out ret));
            if (string.IsNullOrEmpty(leftWord))
            {
                leftWord = null;
            }
            // Records the caret after the lookup, for the polling loop of the next call.
            _lastPressedCharIndex = _editorWindow.GetCurrentPosition();
            logger.Debug($"_lastPressedCharIndex {_lastPressedCharIndex}");
            if (charPressed == '\r')
            {
                _editorWindow.SetSelection(position + 1, 0);
            }
            return new WordInfo()
            {
                Left = point != null ? point.Value.X : 0,
                Top = point != null ? point.Value.Y - ret : 0,
                Height = ret,
                Right = point2 != null ? point2.Value.X : 0,
                Bottom = point != null ? point.Value.Y : 0,
                Text = activeWord,
                NextChar = nextChar,
                IsCursorOnWord = isCursorOnWord,
                CursorIndex = index
            };
        }
        catch (Exception ex)
        {
            logger.Error("GetWordAtCursor", ex);
            leftWord = null;
            return null;
        }
    }

    public string GetSentenceAtCursor()
    {
        return _editorWindow?.GetSentenceAtCursor();
    }

    public void InsertText(string text)
    {
        _editorWindow?.InsertText(text);
    }

    /// <summary>
    /// Replaces the active word over any form or mark-up
    /// </summary>
    public void ReplaceWordAtCursor(string replacement)
    {
        string originalWord;
        int activeWordStart, activeWordEnd, lineStart;
        char nextChar;
        if (GetActiveDocumentCurrentLine(out originalWord, out activeWordStart, out activeWordEnd, out lineStart, out nextChar, SeparatorSymbols) == null)
        {
            return;
        }
        _editorWindow?.Replace(replacement, activeWordStart, activeWordEnd);
    }

    /// <summary>
    /// Calling with six arguments selects this overload, which forwards -1 as the position.
    /// </summary>
    private string GetActiveDocumentCurrentLine(out string activeWord, out int activeWordStart, out int activeWordEnd, out int lineStart, out char nextChar, string separatorSymbols)
    {
        return GetActiveDocumentCurrentLine(out activeWord, out activeWordStart, out activeWordEnd, out lineStart, out nextChar, separatorSymbols, -1);
    }

    /// <summary>
    /// Shared lookup for caret and point replacements. It fetches the line containing `position`
    /// through the window, which fills in the position and line bounds by reference. It returns
    /// null when the resulting index lies past the line's text; otherwise it returns the line text
    /// with the word bounds and the character after the word.
    /// </summary>
    private string GetActiveDocumentCurrentLine(out string activeWord, out int activeWordStart, out int activeWordEnd, out int lineStart, out char nextChar, string separatorSymbols, int position = -1)
    {
        nextChar = '\0';
        activeWord = string.Empty;
        lineStart = 0;
        activeWordStart = activeWordEnd = 0;
        int charPosition = position;

        if (_editorWindow == null)
        {
            return null;
        }

        int lineEnd = 0;
        Line line = null;
        string lineText = _editorWindow.GetCurrentLine(ref charPosition, ref lineEnd, ref lineStart, ref line);
        int charIndex = charPosition - lineStart;
        if (lineText.Length < charIndex)
        {
            return null;
        }

        // A space is passed as the pressed character, so the lookup behaves as if no special key
        // (Enter, Backspace) was typed.
        activeWord = _editDocHandlerManager.FindActiveWord(lineText, ' ', charPosition, lineStart, out activeWordStart, out activeWordEnd, separatorSymbols);
        nextChar = activeWordEnd < lineText.Length ? lineText[activeWordEnd] : '\0';
        return lineText;
    }

    public void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars)
    {
        _editorWindow?.ReplaceTextAtCursor(replacement, leftChars, rightChars);
    }

    /// <summary>
    /// Replaces the last selected word position (or compoud) if the last recorded selection is on it
    /// </summary>
    public void ReplaceLastActiveWord(string replacement, string compaundWord)
    {
        if (_editorWindow != null)
        {
            if (string.IsNullOrEmpty(compaundWord))
            {
                _editorWindow.Replace(replacement, _lastRangeStart, _lastRangeEnd);
                _lastRangeEnd = _lastRangeStart + replacement.Length;
            }
            else
            {
                _editorWindow.Replace(replacement, _lastCompoundStart, _lastRangeEnd);
                _lastRangeEnd = _lastCompoundStart + replacement.Length;
            }
        }
    }

    public void SelectLastActiveSentence()
    {
        _editorWindow?.SelectSentenceAtCursor();
    }

    /// <summary>
    /// Get the next word in the document. This function records the start position and updates it to the next position where the next word begins in subsequent calls.
    /// </summary>
    public WordInfo GetNextWord(CancellationToken token, Action<double, double?> updateStatusFn, bool isCheckGrammar, ref string previousWord, out string previousText, bool startFromBeginning = false)
    {
        _isLineChanged = false;
        previousText = string.Empty;
        string lineText;
        int satrtCharIndexLine = 0;
        Line line = null;
        string s;
        int activeWordStart = 0, currentPosition = 0, endCharIndexLine = 0;
        char nextChar = '\0';

        try
        {
            string text = string.Empty;
            int docLength = 0;



            // Resets the walk. With a selection, the bounds come from its start converted to
            // zero-based, so Start 21 with length 10 gives `_selectionStart` 20 and
            // `_selectionEnd` 30. Without one, they are 0 and the text length.
            if (startFromBeginning)
            {
                _lastNextWordSearchLine = 0;
                _lastRangeStart = 0;
                _lastRangeEnd = 0;
                previousWord = null;

                if (string.IsNullOrEmpty(text))
                {
                    var Selection = _editorWindow.GetSelectedText();
                    logger.Debug($"GetNextWord started selection {Selection.Length}");
                    if (Selection.Length > 0)
                    {
                        text = Selection.Text;
                        _selectionStart = docLength = _lastRangeStart = _lastRangeEnd = Selection.Start == 0 ? 0 : Selection.Start - 1;
                        _selectionEnd = _lastRangeStart + Selection.Length;
                    }
                    else
                    {
                        text = _editorWindow.GetText();
                        _selectionStart = docLength = _lastRangeStart = 0;
                        _selectionEnd = _lastRangeStart + text.Length;
                    }

                    // Progress is reported as (done, total) relative to `_selectionStart`; on the
                    // first call done is 0.
                    updateStatusFn.Invoke((docLength - _selectionStart), _selectionEnd - _selectionStart);
                    logger.Debug($"GetNextWord startSelection {_selectionStart} _selectionEnd {_selectionEnd}");
                }
            }

            // The caret is put at the resume offset before reading the line. The offset is passed
            // by reference, so the window may change `_lastRangeEnd`.
            _editorWindow.SetSelection(_lastRangeEnd, 0);
            _editorWindow.GetCurrentLine(ref _lastRangeEnd, ref endCharIndexLine, ref satrtCharIndexLine, ref line);

            if (_lastLineCharactersCounterIndex != line.Number)
            {
                _lastLineCharactersCounterIndex = line.Number;
                _lastNextWordSearchLine = line.Number;
                _isLineChanged = true;
            }

            // Cancellation returns an interrupt marker instead of null, so callers can tell it
            // from the end of the walk.
            if (token.IsCancellationRequested)
            {
                return new WordInfo() { IsInterrupt = true };
            }

            lineText = line.Text;

            // On the first call with a selection, the start may fall inside a word.
            // `FindWordBeginingByIndex` moves the line-relative index back to that word's
            // beginning. For example, offset 25 on a line starting at 20 gives index 5, which may
            // move back to 3 and so to range 23.
            if (!string.IsNullOrEmpty(text) & startFromBeginning)
            {
                int leftIndex = docLength - satrtCharIndexLine;
                DocumentHelpers.StringHelper.FindWordBeginingByIndex(lineText, ref leftIndex);
                _lastRangeStart = leftIndex + satrtCharIndexLine;
                _lastRangeEnd = leftIndex + satrtCharIndexLine;
            }

            // The resume offset has reached the selection end: the indexes are cleared and the
            // walk ends.
            if (_lastRangeEnd >= _selectionEnd)
            {
                RestoreLastDocumentIndexes();
                previousWord = null;

                _lastCompoundStart = 0;
                return null;
            }

            // Never scans from before the current line's start.
            if (_lastRangeEnd < satrtCharIndexLine)
            {
                _lastRangeEnd = satrtCharIndexLine;
            }
            // Looks for the next word from the line-relative offset. It returns null when the line
            // has no more words; otherwise it gives the word's line-relative start, the scan
            // position after it, and the following character.
            s = _editDocHandlerManager.FindNextWord(lineText, _lastRangeEnd - satrtCharIndexLine,
                                                  out activeWordStart, out currentPosition, out nextChar);

            updateStatusFn.Invoke((_lastRangeEnd - _selectionStart), _selectionEnd - _selectionStart);

            // The line is used up. On the last line the walk ends. Otherwise, if only spaces
            // follow the last word, that word is kept as `previousWord` with its compound start.
            // The scan then jumps to the next line's start and recurses, and a next-line start of
            // -1 ends the walk without clearing the indexes.
            if (s == null)
            {

                if (_editorWindow.GetTotalLines() < line.Number + 1)
                {
                    RestoreLastDocumentIndexes();
                    previousWord = null;
                    _lastCompoundStart = 0;
                    return null;
                }

                if (_lastRangeStart != _lastRangeEnd)
                {
                    if (lineText.Substring(_lastRangeEnd - satrtCharIndexLine).All(d => d == ' '))//if line in end is spaces we should change in the startPosition
                    {
                        _lastCompoundStart = _lastRangeStart;

                        if (_lastRangeStart - satrtCharIndexLine >= 0 && _lastRangeEnd - _lastRangeStart >= 0)
                        {
                            try
                            {
                                previousText = lineText.Substring(0, _lastRangeEnd - satrtCharIndexLine);
                            }
                            catch (Exception)
                            {

                            }
                            var word = lineText.Substring(_lastRangeStart - satrtCharIndexLine, _lastRangeEnd - _lastRangeStart);
                            previousWord = word;
                        }
                    }
                }
                _lastRangeEnd = _editorWindow.GetNextLineStartPosition(line.Number);

                if (_lastRangeEnd == -1)
                {
                    return null;
                }

                // The recursive call does not reset the walk, so each consecutive line with no
                // further words adds one level.
                return GetNextWord(token, updateStatusFn, isCheckGrammar, ref previousWord, out previousText);
            }

            // A word that would extend past the selection end is not returned; the walk ends
            // instead.
            if (_lastRangeEnd + s.Length > _selectionEnd)
            {
                RestoreLastDocumentIndexes();
                previousWord = null;

                _lastCompoundStart = 0;
                return null;
            }

            // Without a pending `previousWord`, the previous word and text are taken from this
            // line and the compound start is set to the clamped range start. A pending word from
            // the line above is kept only when nothing but spaces precede this word on its line.
            if (string.IsNullOrEmpty(previousWord))
            {
                bool isCursorOnWord = activeWordStart >= _lastRangeStart && activeWordStart <= _lastRangeEnd;
                previousWord = EditDocHandlerManager.GetPreviousWord(lineText, activeWordStart, s.Length, SeparatorSymbols, activeWordStart);
                previousText = EditDocHandlerManager.GetPreviousText(lineText, activeWordStart, SeparatorSymbols, isCursorOnWord);
                string leftTempWordNew = lineText.Substring(_lastRangeEnd - satrtCharIndexLine, activeWordStart - (_lastRangeEnd - satrtCharIndexLine));
                if (_lastRangeStart < satrtCharIndexLine)
                {
                    _lastRangeStart = satrtCharIndexLine;
                }

                _lastCompoundStart = _lastRangeStart;
            }
            else if (!lineText.Substring(0, activeWordStart).All(d => d == ' '))
            {
                _lastCompoundStart = 0;
                previousWord = null;
            }
            // Converts the start to a document offset and trims trailing separators so the range
            // covers only the word. For example, "word," at line index 7 on a line starting at 100
            // gives range 107..111.
            activeWordStart += satrtCharIndexLine;
            s = s.TrimEnd(SeparatorSymbols.ToCharArray());
            _lastRangeStart = activeWordStart;
            _lastRangeEnd = activeWordStart + s.Length;

            var point = Utilities.ToPoint(_editorWindow.GetPointFromWordPosition(Hwnd, _lastRangeStart, out int ret));
            var point2 = Utilities.ToPoint(_editorWindow.GetPointFromWordPosition(Hwnd, _lastRangeEnd, out ret));
            // Empty strings become null, so callers see null whenever there is no previous word or
            // text.
            previousText = string.IsNullOrEmpty(previousText) ? null : previousText;
            previousWord = string.IsNullOrEmpty(previousWord) ? null : previousWord;
            return new WordInfo()
            {
                Left = point != null ? point.Value.X : 0,
                Top = point != null ? point.Value.Y - ret : 0,
                Height = ret,
                Right = point2 != null ? point2.Value.X : 0,
                Bottom = point != null ? point.Value.Y : 0,
                Text = s,
                NextChar = nextChar
            };
        }
        catch (Exception ex)
        {            
            logger.Error("GetNextWord", ex);
            return null;
        }
    }

    /// <summary>
    /// Clears the recorded range and the walk bounds. `_lastCompoundStart` and the line counters
    /// are not touched; callers that end the walk zero the compound start themselves.
    /// </summary>
    private void RestoreLastDocumentIndexes()
    {
        _lastRangeStart = 0;
        _lastRangeEnd = 0;
        _selectionEnd = 0;
        _selectionStart = 0;
    }

    public void RecheckDocument()
    {
        _editorWindow?.RecheckDocument();
    }

    public void EnableDocumentSpellcheck(bool enabled = true)
    {
    }

    /// <summary>
    /// Maps the screen point to a character index, with -1 meaning nothing under the point. It then
    /// replaces the word containing that index on its line.
    /// </summary>
    public void ReplaceWordUnderPoint(string replacement, System.Drawing.Point coordinates)
    {
        int charIndex = _editorWindow.GetCharIndexUnderPoint(Hwnd, coordinates);

        if (charIndex == -1)
        {
            return;
        }

        string currentLineText;
        int activeWordStart, activeWordEnd, lineStart;
        char nextChar;
        currentLineText = GetActiveDocumentCurrentLine(out _, out activeWordStart, out activeWordEnd, out lineStart, out nextChar, SeparatorSymbols, charIndex);
        if (currentLineText == null)
        {
            return;
        }
        _editorWindow?.Replace(replacement, activeWordStart, activeWordEnd);
    }

    /// <summary>
    /// Builds the same XML shape as `GetSelectedTextWithMetaData`, using the editor's whole text
    /// with CRLF folded to LF and a start offset of 0.
    /// </summary>
    public string GetTextWithMetadataUnderPoint(System.Drawing.Point screenCoordinates, bool returnAllDocumenttext)
    {
        CultureInfo cultureInfo = ((BaseApplication)Application.Current).ActiveLanguageProfile.MainCulture;

        string text = _editorWindow?.GetText().Replace("\r\n", "\n");

        XElement root = new XElement(BaseDocumentHandler.TWMRootName);
        root.Add(
            new XElement(BaseDocumentHandler.TWMTextElementName,
                text),
            new XElement(BaseDocumentHandler.TWMLangItemName,
                new XAttribute(BaseDocumentHandler.TWMLangIdAttributeName, cultureInfo.LCID),
                new XAttribute(BaseDocumentHandler.TWMStartPositionAttributeName, 0)
                ) { Value = text });
        return root.ToString();
    }

    /// <summary>
    /// AppHook use on test environment for getting the index of zero word 
    /// </summary>
    public WordInfo TestWordUnderPoint(System.Drawing.Point screenCoordinates)
    {
        if (_editorWindow == null)
        {
            return null;
        }

        try
        {
            int charIndex = _editorWindow.GetCharIndexUnderPoint(Hwnd, screenCoordinates);
            if (charIndex == -1)
            {
                return null;
            }

            string currentLineText;
            int activeWordStart, activeWordEnd, lineStart;
            char nextChar;
            currentLineText = GetActiveDocumentCurrentLine(out var originalWord, out activeWordStart, out activeWordEnd, out lineStart, out nextChar, SeparatorSymbols, charIndex);

            if (string.IsNullOrEmpty(originalWord))
            {
                return null;
            }

            int ret = 0;

            var point = Utilities.ToPoint(_editorWindow?.GetPointFromWordPosition(Hwnd, _lastRangeStart = activeWordStart, out ret));
            var point2 = Utilities.ToPoint(_editorWindow?.GetPointFromWordPosition(Hwnd, _lastRangeEnd = activeWordEnd, out ret));

            return new WordInfo()
            {
                Left = point != null ? point.Value.X : 0,
                Top = point != null ? point.Value.Y - ret : 0,
                Height = ret,
                Right = point2 != null ? point2.Value.X : 0,
                Bottom = point2 != null ? point2.Value.Y : 0,
                Text = originalWord,
                NextChar = nextChar
            };
        }
        catch (Exception ex)
        {
            logger.Error("TestWordUnderPoint", ex);
            return null;
        }
    }

    /// <summary>
    /// AppHook use on test environment for getting the index for clicked cord 
    /// </summary>
    public int GetPositionFromPoint(IntPtr hwnd, Point screenPos)
    {
        if (!_editorWindow.Dispatcher.Invoke(() => new System.Drawing.Rectangle((int)_editorWindow?.Left, (int)_editorWindow?.Top, (int)_editorWindow?.Width, (int)_editorWindow?.Height)).Contains((System.Drawing.Point)screenPos))
        {
            return -1;
        }

        KeyboardNativeMethods.SendMouseClick(MouseButtons.Left, screenPos);
        return _editorWindow?.GetCurrentPosition() ?? -1;

    }

    /// <summary>
    /// AppHook use on test environment for getting the information about pointed AWORD
    /// </summary>
    public WordInfo GetWordUnderPoint(System.Drawing.Point screenCoordinates)
    {
        try
        {
            int charIndex = _editorWindow.GetCharIndexUnderPoint(Hwnd, screenCoordinates);
            if (charIndex == -1)
            {
                return null;
            }

            string currentLineText;
            int activeWordStart, activeWordEnd, lineStart;
            char nextChar;
            currentLineText = GetActiveDocumentCurrentLine(out var originalWord, out activeWordStart, out activeWordEnd, out lineStart, out nextChar, SeparatorSymbols, charIndex);
            int ret = 0;

            var point = Utilities.ToPoint(_editorWindow?.GetPointFromWordPosition(Hwnd, _lastRangeStart = activeWordStart, out ret));
            var point2 = Utilities.ToPoint(_editorWindow?.GetPointFromWordPosition(Hwnd, _lastRangeEnd = activeWordEnd, out ret));

            return new WordInfo()
            {
                Left = point != null ? point.Value.X : 0,
                Top = point.Value.Y - ret,
                Height = ret,
                Right = point2 != null ? point2.Value.X : 0,
                Bottom = point2 != null ? point2.Value.Y : 0,
                Text = originalWord,
                LanguageId = ((BaseApplication)Application.Current).ActiveLanguageProfile.MainCulture.LCID,
                NextChar = nextChar
            };
        }
        catch (Exception ex)
        {
            logger.Error("GetWordUnderPoint", ex);
            return null;
        }
    }

    /// <summary>
    /// Scrolls to and selects the recorded range. With `withCompound` set, the selection starts at
    /// the compound start, so compound start 50 with range 55..60 selects 10 characters from 50.
    /// </summary>
    public void SelectLastActiveWord(bool withCompound = false)
    {
        _editorWindow.ScrollToTextPosition(withCompound ? _lastCompoundStart : _lastRangeStart);
        SetSelectedText(withCompound ? _lastCompoundStart : _lastRangeStart, _lastRangeEnd - (withCompound ? _lastCompoundStart : _lastRangeStart));
    }

    /// <summary>
    /// The open editor window, or null when there is none.
    /// </summary>
    internal System.Windows.Window ActiveSource() => _editorWindow;
}
