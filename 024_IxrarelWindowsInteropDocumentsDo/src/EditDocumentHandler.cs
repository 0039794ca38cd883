using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.Windows.Interop.EditDocHandler;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Interop.Documents
{
    /// <summary>
    /// A Win32 edit or RichEdit control, read and written through its messages by
    /// EditDocHandlerManager.
    /// </summary>
    public class EditDocumentHandler : BaseDocumentHandler, IDocumentOperations
    {
        private readonly EditDocHandlerManager _edit;
        private int _lastStart;
        private int _lastEnd;
        private int _nextWordIndex = -1;

        public EditDocumentHandler(IntPtr hwnd, IDocumentWinapiMethods docWinapiMethods)
            : base(hwnd, docWinapiMethods)
        {
            DocumentType = DocumentHandlerType.Native;
            _edit = new EditDocHandlerManager(docWinapiMethods);
        }

        public static Type DocumentDetect(string className, string processName)
        {
            var name = className?.ToLower() ?? string.Empty;
            return name == "edit" || name.Contains("richedit") ? typeof(EditDocumentHandler) : null;
        }

        private char[] EndSymbols => (EndSentenceSymbols ?? new string(EditDocHandlerManager.EndSentenceSymbols)).ToCharArray();

        public string GetSelectedText(out bool isNotUpplyClipboard)
        {
            isNotUpplyClipboard = false;
            int start = _edit.GetCurrentPosition(Hwnd, out int end);
            return start == end ? string.Empty : _edit.GetSelectedText(Hwnd, out _, out _);
        }

        public string GetSelectedTextWithMetaData()
        {
            int start = _edit.GetCurrentPosition(Hwnd, out int end);
            string text;
            if (start != end)
            {
                text = _edit.GetSelectedText(Hwnd, out _, out _);
            }
            else
            {
                // Without a selection: the caret's line from the start of the word at the caret.
                string line = _edit.GetCurrentLine(Hwnd, out int charIndex, out _, out int lineStart, out _);
                int index = Math.Max(0, Math.Min(line.Length, charIndex - lineStart));
                DocumentHelpers.DocumentHelpers.StringHelper.FindWordBeginingByIndex(line, ref index);
                text = line.Substring(index);
                start = lineStart + index;
            }
            return ToMetaData(text, start);
        }

        public string GetTextWithMetadataUnderPoint(Point screenCoordinates, bool returnAllDocumenttext)
        {
            if (returnAllDocumenttext)
            {
                return ToMetaData(GetAllText(), 0);
            }
            // EM_CHARFROMPOS takes client coordinates and answers with the index in its low word.
            var origin = new POINT(0, 0);
            D.ClientToScreen(Hwnd, ref origin);
            var clientPoint = new POINT(screenCoordinates.X - origin.x, screenCoordinates.Y - origin.y);
            int position = (short)_edit.GetPositionFromPoint(Hwnd, clientPoint, screenCoordinates, out _);
            if (position < 0)
            {
                return string.Empty;
            }
            string line = _edit.GetLineByCharIndex(Hwnd, position, out _, out int lineStart, out _);
            return ToMetaData(line, lineStart);
        }

        public void SetSelectedText(int position, int length)
        {
            _edit.SetSelection(Hwnd, position, position + length);
        }

        public void GetTextAtCursor(out string leftContext, out string rightContext)
        {
            string line = _edit.GetCurrentLine(Hwnd, out int charIndex, out _, out int lineStart, out _);
            int index = Math.Max(0, Math.Min(line.Length, charIndex - lineStart));
            leftContext = line.Substring(0, index);
            rightContext = line.Substring(index);
        }

        public WordInfo GetWordAtCursor(char charPressed, out string leftWord, out string previousText)
        {
            string separators = SeparatorSymbols ?? new string(EditDocHandlerManager.WordsSplitSymbols);
            string line = _edit.GetWordAtCursor(Hwnd, charPressed, out string word, out int start, out int end, out int lineStart, out char nextChar, separators);
            if (string.IsNullOrEmpty(word) || line == null)
            {
                leftWord = null;
                previousText = null;
                return null;
            }
            int position = _edit.GetCurrentPosition(Hwnd, out _);
            bool isCursorOnWord = position >= start && position <= end;
            leftWord = EditDocHandlerManager.GetPreviousWord(line, start - lineStart, word.Length, separators, start);
            previousText = EditDocHandlerManager.GetPreviousText(line, start - lineStart, separators, isCursorOnWord);
            _lastStart = start;
            _lastEnd = end;
            var wordInfo = CreateWordInfo(word, start, end, nextChar);
            wordInfo.IsCursorOnWord = isCursorOnWord;
            wordInfo.CursorIndex = position - start;
            return wordInfo;
        }

        public string GetSentenceAtCursor()
        {
            return _edit.GetCurrentSentenceText(Hwnd);
        }

        /// <summary>
        /// Walks the control's words one call at a time, line by line; null after the last word.
        /// </summary>
        public WordInfo GetNextWord(CancellationToken token, Action<double, double?> updateStatusFn, bool isCheckGrammar, ref string previousWord, out string previousText, bool startFromBeginning = false)
        {
            previousText = null;
            if (startFromBeginning || _nextWordIndex < 0)
            {
                _nextWordIndex = 0;
            }
            int lineCount = _edit.GetTotalLines(Hwnd);
            int total = _edit.GetLineStartIndex(Hwnd, Math.Max(0, lineCount - 1), out int lastLength) + lastLength;
            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    return new WordInfo { IsInterrupt = true };
                }
                string line = _edit.GetLineByCharIndex(Hwnd, _nextWordIndex, out _, out int lineStart, out int lineNumber);
                string word = _edit.FindNextWord(line, _nextWordIndex - lineStart, out int current, out int next, out char nextChar);
                if (word != null)
                {
                    _lastStart = lineStart + current;
                    _lastEnd = _lastStart + word.Length;
                    _nextWordIndex = lineStart + next;
                    previousWord = EditDocHandlerManager.GetPreviousWord(line, current, word.Length, SeparatorSymbols ?? string.Empty, _lastStart);
                    previousText = line.Substring(0, current);
                    updateStatusFn?.Invoke(_lastEnd, total);
                    return CreateWordInfo(word, _lastStart, _lastEnd, nextChar);
                }
                if (lineNumber + 1 >= lineCount)
                {
                    _nextWordIndex = -1;
                    previousWord = null;
                    return null;
                }
                _nextWordIndex = _edit.GetLineStartIndex(Hwnd, lineNumber + 1, out _);
            }
        }

        public void InsertText(string text)
        {
            _edit.Replace(Hwnd, text, null, null);
        }

        public void ReplaceWordAtCursor(string replacement)
        {
            _edit.GetWordAtCursor(Hwnd, '\0', out string word, out int start, out int end, out _, out _, SeparatorSymbols ?? new string(EditDocHandlerManager.WordsSplitSymbols));
            if (string.IsNullOrEmpty(word))
            {
                _edit.Replace(Hwnd, replacement, null, null);
                return;
            }
            _edit.Replace(Hwnd, replacement, start, end);
        }

        public void ReplaceTextAtCursor(string replacement, int leftChars, int rightChars)
        {
            int position = _edit.GetCurrentPosition(Hwnd, out _);
            _edit.Replace(Hwnd, replacement, position - leftChars, position + rightChars);
        }

        public void ReplaceLastActiveWord(string replacement, string compoundWord)
        {
            _edit.Replace(Hwnd, replacement, _lastStart, _lastEnd);
            _lastEnd = _lastStart + replacement.Length;
        }

        public void SelectLastActiveWord(bool withCompound = false)
        {
            _edit.SetSelection(Hwnd, _lastStart, _lastEnd);
        }

        /// <summary>
        /// Selects the sentence around the caret within its line.
        /// </summary>
        public void SelectLastActiveSentence()
        {
            string line = _edit.GetCurrentLine(Hwnd, out int charIndex, out _, out int lineStart, out _);
            int index = Math.Max(0, Math.Min(line.Length, charIndex - lineStart));
            int start = index > 0 ? line.LastIndexOfAny(EndSymbols, index - 1) + 1 : 0;
            while (start < line.Length && char.IsWhiteSpace(line[start]))
            {
                start++;
            }
            int end = line.IndexOfAny(EndSymbols, index);
            end = end == -1 ? line.Length : end + 1;
            _edit.SetSelection(Hwnd, lineStart + start, lineStart + end);
        }

        /// <summary>
        /// An edit control has no spell check of its own, so there is nothing to redo.
        /// </summary>
        public void RecheckDocument()
        {
        }

        /// <summary>
        /// An edit control has no spell check of its own to switch.
        /// </summary>
        public void EnableDocumentSpellcheck(bool enabled = true)
        {
        }

        private WordInfo CreateWordInfo(string word, int start, int end, char nextChar)
        {
            Point left = _edit.GetPointFromWordPosition(Hwnd, start);
            Point right = _edit.GetPointFromWordPosition(Hwnd, end);
            int height = GetCaretHeight();
            return new WordInfo
            {
                Text = word,
                Left = left.X,
                Top = left.Y,
                Right = right.X,
                Bottom = left.Y + height,
                Height = height,
                NextChar = nextChar
            };
        }

        private int GetCaretHeight()
        {
            uint threadId = D.GetWindowThreadProcessId(Hwnd, out _);
            D.GetGUIThreadInfo((int)threadId, out GuiThreadInfo info);
            return info.rcCaret.bottom - info.rcCaret.top;
        }

        private string GetAllText()
        {
            int lineCount = _edit.GetTotalLines(Hwnd);
            return string.Join("\n", Enumerable.Range(0, lineCount).Select(line => _edit.GetLine(Hwnd, line)));
        }

        private static string ToMetaData(string text, int start)
        {
            var root = new XElement(TWMRootName,
                new XElement(TWMTextElementName, text),
                new XElement(TWMLangItemName,
                    new XAttribute(TWMLangIdAttributeName, CultureInfo.CurrentCulture.LCID),
                    new XAttribute(TWMStartPositionAttributeName, start)) { Value = text });
            return root.ToString();
        }
    }
}
