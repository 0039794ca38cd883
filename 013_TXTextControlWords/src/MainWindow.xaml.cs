using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;
using Ixrarel.Windows.TXControls;
using Microsoft.Win32;
using TXTextControl;

namespace TX_Text_Control_Words
{
    /// <summary>
    /// The word processor window: the text control under a ribbon with the tools, table layout,
    /// shape formatting and mailings tabs. The application drives the text through the members
    /// below; they may be called from any thread.
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly Regex WordPattern = new Regex(@"\w+(?:['’-]\w+)*");
        private static readonly char[] SentenceEnds = { '.', '!', '?' };
        private static readonly char[] SentenceBreaks = { '.', '!', '?', '\r', '\n' };

        private bool _spellCheckingEnabled = true;

        public MainWindow()
        {
            InitializeComponent();
            Title = ProductName;
            _tableLayoutTab.TextControlInstance = _textControl;
            _shapeFormattingTab.TextControlInstance = _textControl;
            _mailingsTab.TextControlInstance = _textControl;
            _tableLayoutTab.Update(_textControl.Tables.GetItem());
            InitializeMailings();
        }

        #region Statics

        /// <summary>
        /// The stand-in engine is the standard edition, so mail merge fields stay blocked.
        /// </summary>
        public static bool IsStandardVersion => true;

        public static string StdVerExcMessage => "Merge fields are not available in the standard version.";

        public static string ProductName => AssemblyAttributes.AssemblyProduct;

        #endregion

        #region Events and properties

        public event EventHandler CloseEditorWindowEvent;

        /// <summary>
        /// Raised for each word while spell checking is on; the handler marks misspelled words.
        /// </summary>
        public event EventHandler<SpellCheckWordEventArgs> SpellCheckWord;

        /// <summary>
        /// Raised when the caret moves.
        /// </summary>
        public event EventHandler AccessibleCaretEvent;

        public Func<string, MessageBoxButton, MessageBoxImage, MessageBoxResult> ExternalMessageBoxExFunc { get; set; }

        public Func<string, MessageBoxButton, MessageBoxResult> ExternalMessageBoxFunc { get; set; }

        /// <summary>
        /// Height of the application's toolbar; the editor opens below it.
        /// </summary>
        public int ToolbarSizeY { get; set; }

        public IntPtr EditorWindowHandle => OnUi(() => new WindowInteropHelper(this).Handle);

        public string Text
        {
            get { return OnUi(() => _textControl.Text); }
            set { OnUi(() => _textControl.Text = value); }
        }

        #endregion

        #region Editor

        public void InitializeToolbars(EventHandler saveToMP3, EventHandler scanImageFile, EventHandler scan)
        {
            _btnSaveToMP3.Click += (s, e) => saveToMP3?.Invoke(this, EventArgs.Empty);
            _btnScanImageFile.Click += (s, e) => scanImageFile?.Invoke(this, EventArgs.Empty);
            _btnScan.Click += (s, e) => scan?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads a text or RTF file chosen by the user; errors are shown through messageBox.
        /// </summary>
        public void OpenDocument(Func<string, MessageBoxButton, MessageBoxResult> messageBox)
        {
            var dialog = new OpenFileDialog { Filter = "Documents (*.txt;*.rtf)|*.txt;*.rtf|All files (*.*)|*.*" };
            if (dialog.ShowDialog() != true)
                return;
            try
            {
                if (Path.GetExtension(dialog.FileName).Equals(".rtf", StringComparison.OrdinalIgnoreCase))
                {
                    var document = new FlowDocument();
                    var range = new TextRange(document.ContentStart, document.ContentEnd);
                    using (var stream = File.OpenRead(dialog.FileName))
                        range.Load(stream, DataFormats.Rtf);
                    _textControl.Text = range.Text;
                }
                else
                {
                    _textControl.Text = File.ReadAllText(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                messageBox?.Invoke(ex.Message, MessageBoxButton.OK);
            }
        }

        public void SpellCheckingEnabled(bool enabled)
        {
            OnUi(() =>
            {
                _spellCheckingEnabled = enabled;
                if (enabled)
                    RecheckDocument();
                else
                    _spellingStatus.Text = string.Empty;
            });
        }

        /// <summary>
        /// Asks SpellCheckWord about every word and lists the misspelled ones in the status bar.
        /// </summary>
        public void RecheckDocument()
        {
            OnUi(() =>
            {
                var errors = new List<string>();
                if (_spellCheckingEnabled && SpellCheckWord != null)
                {
                    foreach (Match word in WordPattern.Matches(_textControl.Text))
                    {
                        var args = new SpellCheckWordEventArgs(word.Value);
                        SpellCheckWord(this, args);
                        if (args.IsError)
                            errors.Add(word.Value);
                    }
                }
                _spellingStatus.Text = string.Join(", ", errors.Distinct());
            });
        }

        public void DoFocus()
        {
            OnUi(() =>
            {
                Activate();
                _textControl.Focus();
            });
        }

        public bool IsTXClipboardIsEmpty()
        {
            return OnUi(() => !Clipboard.ContainsText());
        }

        /// <summary>
        /// Pastes the clipboard's text at the caret; false when it holds no text.
        /// </summary>
        public bool Paste()
        {
            return OnUi(() =>
            {
                if (!Clipboard.ContainsText())
                    return false;
                _textControl.Paste();
                return true;
            });
        }

        public void Copy()
        {
            OnUi(() => _textControl.Copy());
        }

        /// <summary>
        /// Replaces the selection with text and puts the caret after it.
        /// </summary>
        public void InsertText(string text)
        {
            OnUi(() =>
            {
                var start = _textControl.SelectionStart;
                _textControl.SelectedText = text;
                _textControl.Select(start + text.Length, 0);
            });
        }

        public string GetText()
        {
            return OnUi(() => _textControl.Text);
        }

        public Selection GetSelectedText()
        {
            return OnUi(() => _textControl.Selection);
        }

        public void SetSelection(int start, int length)
        {
            OnUi(() => _textControl.Select(start, length));
        }

        public int GetCurrentPosition()
        {
            return OnUi(() => _textControl.CaretIndex);
        }

        public int GetTotalLines()
        {
            return OnUi(() => _textControl.LineCount);
        }

        public Line GetCurrentLine()
        {
            return OnUi(() => LineAt(_textControl.CaretIndex));
        }

        /// <summary>
        /// Returns the text of the line holding charPosition, or of the caret's line when
        /// charPosition is -1 (then set to the caret position). lineStart and lineEnd are the
        /// document indexes (from 0) of the line's first character and of the end of its text.
        /// </summary>
        public string GetCurrentLine(ref int charPosition, ref int lineEnd, ref int lineStart, ref Line line)
        {
            if (charPosition == -1)
                charPosition = GetCurrentPosition();
            var position = charPosition;
            line = OnUi(() => LineAt(position));
            if (line == null)
                return string.Empty;
            lineStart = line.Start - 1;
            lineEnd = lineStart + line.Length;
            return line.Text;
        }

        /// <summary>
        /// The document index of the first character of the line after line number lineNumber
        /// (from 1), or -1 after the last line.
        /// </summary>
        public int GetNextLineStartPosition(int lineNumber)
        {
            return OnUi(() => lineNumber < _textControl.LineCount ? _textControl.GetCharacterIndexFromLineIndex(lineNumber) : -1);
        }

        /// <summary>
        /// The screen point at the bottom left of the character at position, with the line height;
        /// null when the position is not laid out.
        /// </summary>
        public Point? GetPointFromWordPosition(IntPtr handle, int position, out int lineHeight)
        {
            var result = OnUi(() =>
            {
                if (position < 0 || position > _textControl.Text.Length)
                    return Tuple.Create<Point?, int>(null, 0);
                var rect = _textControl.GetRectFromCharacterIndex(position);
                if (rect.IsEmpty || PresentationSource.FromVisual(_textControl) == null)
                    return Tuple.Create<Point?, int>(null, 0);
                return Tuple.Create<Point?, int>(_textControl.PointToScreen(rect.BottomLeft), (int)rect.Height);
            });
            lineHeight = result.Item2;
            return result.Item1;
        }

        /// <summary>
        /// The document index of the character under the screen point, or -1.
        /// </summary>
        public int GetCharIndexUnderPoint(IntPtr handle, System.Drawing.Point screenPoint)
        {
            return OnUi(() => PresentationSource.FromVisual(_textControl) == null ? -1
                : _textControl.GetCharacterIndexFromPoint(_textControl.PointFromScreen(new Point(screenPoint.X, screenPoint.Y)), false));
        }

        public void ScrollToTextPosition(int position)
        {
            OnUi(() =>
            {
                var line = _textControl.GetLineIndexFromCharacterIndex(position);
                if (line >= 0)
                    _textControl.ScrollToLine(line);
            });
        }

        /// <summary>
        /// Replaces the text from start up to end with replacement; the caret goes after it.
        /// </summary>
        public void Replace(string replacement, int start, int end)
        {
            OnUi(() =>
            {
                _textControl.Select(start, end - start);
                _textControl.SelectedText = replacement;
                _textControl.Select(start + replacement.Length, 0);
            });
        }

        /// <summary>
        /// Replaces leftChars characters before the caret and rightChars after it.
        /// </summary>
        public void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars)
        {
            OnUi(() =>
            {
                var caret = _textControl.CaretIndex;
                var start = Math.Max(0, caret - leftChars);
                var end = Math.Min(_textControl.Text.Length, caret + rightChars);
                Replace(replacement, start, end);
            });
        }

        public string GetSentenceAtCursor()
        {
            return OnUi(() =>
            {
                int start, end;
                SentenceAtCursor(out start, out end);
                return _textControl.Text.Substring(start, end - start);
            });
        }

        public void SelectSentenceAtCursor()
        {
            OnUi(() =>
            {
                int start, end;
                SentenceAtCursor(out start, out end);
                _textControl.Select(start, end - start);
            });
        }

        #endregion

        #region Helpers

        private T OnUi<T>(Func<T> func)
        {
            return Dispatcher.CheckAccess() ? func() : Dispatcher.Invoke(func);
        }

        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        private Line LineAt(int position)
        {
            var index = _textControl.GetLineIndexFromCharacterIndex(position);
            if (index < 0)
                return null;
            return new Line(index + 1, _textControl.GetCharacterIndexFromLineIndex(index) + 1, _textControl.GetLineText(index));
        }

        /// <summary>
        /// The sentence around the caret, ended by '.', '!' or '?' (included) or a line break,
        /// without leading blanks. A caret just after the end mark stays in that sentence.
        /// </summary>
        private void SentenceAtCursor(out int start, out int end)
        {
            var text = _textControl.Text;
            var probe = _textControl.CaretIndex;
            if (probe > 0 && SentenceEnds.Contains(text[probe - 1]))
                probe--;
            start = probe > 0 ? text.LastIndexOfAny(SentenceBreaks, probe - 1) + 1 : 0;
            end = text.IndexOfAny(SentenceBreaks, probe);
            if (end == -1)
                end = text.Length;
            else if (SentenceEnds.Contains(text[end]))
                end++;
            while (start < end && char.IsWhiteSpace(text[start]))
                start++;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Top < ToolbarSizeY)
                Top = ToolbarSizeY;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            CloseEditorWindowEvent?.Invoke(this, EventArgs.Empty);
        }

        private void TextControl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            _tableLayoutTab.Update(_textControl.Tables.GetItem());
            AccessibleCaretEvent?.Invoke(this, EventArgs.Empty);
        }

        private void TextControl_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (_spellCheckingEnabled)
                RecheckDocument();
        }

        #endregion
    }
}
