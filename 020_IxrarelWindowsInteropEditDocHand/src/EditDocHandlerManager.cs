/*
 * Reads and edits text in the focused Win32 edit or rich edit control, usually one in another
 * process, by sending standard edit-control messages through the IEditDocHandlerWinapiMethods
 * wrapper passed to the constructor. Caret and line queries (GetCurrentPosition, GetCurrentLine,
 * GetLineByCharIndex, GetLine) supply the raw text. Word helpers (FindActiveWord, FindNextWord)
 * and sentence helpers then pick pieces out of it, and Replace and SetSelection write back. The
 * three "DLL" entry points share _hLastEditWnd. getInputFromDLL records the focused control there,
 * so it must run before insertFromDLLProxy or replaceFromDLL act on that control.
 */
using Ixrarel.Windows.Interop.EditDocHandler.WinAPI;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Ixrarel.Windows.Interop.EditDocHandler
{
    public class EditDocHandlerManager : ITPEditDocHandler, ILDEditDocHandler
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(EditDocHandlerManager));
        private static Version _OsVersion = GetOSVersion();

        /// <summary>
        /// Runs a WMI query on Win32_OperatingSystem and parses the first Version value it returns.
        /// A null value, or any exception from WMI or from parsing, yields the same fixed fallback
        /// version. The method runs once, when the type is initialized.
        /// </summary>
        private static Version GetOSVersion()
        {
            try
            {
                var version = (
                    from ManagementObject os in new ManagementObjectSearcher("SELECT Version FROM Win32_OperatingSystem").Get().Cast<ManagementObject>()
                    select os.GetPropertyValue("Version")).FirstOrDefault();
                return new Version((version != null) ? version.ToString() : "6.2.0.0");
            }
            catch (Exception)
            {
            }
            return new Version("6.2.0.0");
        }


        /// <summary>
        /// Marks where sentences end. It includes carriage return, so a line break also ends a
        /// sentence for every sentence routine below.
        /// </summary>
        public static char[] EndSentenceSymbols = new char[] { '.', '?', '!', (char)13 };
        /// <summary>
        /// Separators FindNextWord splits on when it scans forward through a line for the next
        /// word.
        /// </summary>
        public static char[] WordsSplitSymbols = " ,.-()=?!#%&/*\\^<>\t{}[]+~Ёґ%¤@Ј$Ђ_:;|£$€\r\n\"“”".ToCharArray();
        /// <summary>
        /// Apostrophe variants that FindNextWord accepts inside a word next to letters, so a word
        /// such as "don't" is not rejected.
        /// </summary>
        public static char[] ValidSymbols = new char[] { '\'', '’', '`' };
        private IEditDocHandlerWinapiMethods _editDocHandlerWinapiMethods;
        /// <summary>
        /// Handle of the control that the last getInputFromDLL call saw. insertFromDLLProxy and
        /// replaceFromDLL act on it without looking up the focus again.
        /// </summary>
        private nint _hLastEditWnd;
        [StructLayout(LayoutKind.Sequential)]
        public struct POINTL
        {
            public long x;
            public long y;
        }

        public EditDocHandlerManager(IEditDocHandlerWinapiMethods editDocHandlerWinapiMethods)
        {
            _editDocHandlerWinapiMethods = editDocHandlerWinapiMethods;
        }

        /// <summary>
        /// Finds the thread that owns the foreground window and asks that thread for its
        /// keyboard-focus window, so it can find a child control in another process. lpgui starts
        /// as default, so the result is zero when no focus handle is filled in.
        /// </summary>
        public nint getFocusedWindow()
        {
            IntPtr foregroundWindow = _editDocHandlerWinapiMethods.GetForegroundWindow();
            int lpdwProcessId = 0;
            var threadId = _editDocHandlerWinapiMethods.GetWindowThreadProcessId(foregroundWindow, out lpdwProcessId);
            GuiThreadInfo lpgui = default;
            lpgui.cbSize = Marshal.SizeOf(lpgui);
            _editDocHandlerWinapiMethods.GetGUIThreadInfo((int)threadId, out lpgui);
            return lpgui.hwndFocus;
        }
        /// <summary>
        /// Exact, case-sensitive class names that replaceFromDLL treats as rich edit.
        /// GetCurrentPosition uses a different test: a case-insensitive "richedit" substring.
        /// </summary>
        private static bool IsRichEditClass(string className)
        {
            return className == "TChatRichEdit" ||
                className == "richedit50w" ||
                className == "richedit20w" ||
                className == "RichEdit20WPT";
        }
        /// <summary>
        /// Clears _hLastEditWnd first, so a missing or invalid focus handle leaves it zero rather
        /// than pointing at an older control.
        /// </summary>
        private void SetFocusedWindow()
        {
            _hLastEditWnd = IntPtr.Zero;

            IntPtr hwnd = getFocusedWindow();
            if (hwnd == IntPtr.Zero)
                return;

            if (!_editDocHandlerWinapiMethods.IsWindow(hwnd))
                return;

            _hLastEditWnd = hwnd;
        }
        /// <summary>
        /// Sends WM_CLOSE to the window, which asks it to close rather than destroying it directly.
        /// </summary>
        public void Close(IntPtr hWnd)
        {
            _editDocHandlerWinapiMethods.SendMessage(hWnd, 16u, 0, 0);
        }

        /// <summary>
        /// Returns the word just before the word starting at currentWordPosition, but only when
        /// exactly a space precedes that position. Returns null for a missing or empty word.
        /// Example: text "hello world" at position 6 gives "hello".
        /// </summary>
        public static string GetPreviousWord(string text, int currentWordPosition, int wordLength, string separatorSymbols, int currentPosition)
        {
            string previousWord = null;
            // The index must be at least 2, so there is room for a word character and the space in
            // front of it.
            if (text.Length > currentWordPosition - 1 && currentWordPosition >= 2 && text[currentWordPosition - 1] == ' ')
            {
                string textBefore = text.Substring(0, currentWordPosition);
                // The pattern captures the last run of word characters followed only by whitespace
                // up to the end. For "hi, " the match is the empty run just before the final
                // space, so the result is null.
                GroupCollection groups = System.Text.RegularExpressions.Regex.Match(textBefore, "(\\w*)\\s*$").Groups;
                if (groups.Count > 0)
                {
                    previousWord = groups[1].Value;
                    // Drops the word when the character directly after it is a separator other
                    // than a plain space.
                    if (groups[1].Index + groups[1].Value.Length < textBefore.Length && textBefore[groups[1].Index + previousWord.Length] != ' ' && separatorSymbols.Contains(textBefore[groups[1].Index + previousWord.Length]))
                    {
                        previousWord = null;
                    }
                }
            }
            if (string.IsNullOrEmpty(previousWord))
            {
                return null;
            }
            return previousWord;
        }


        /// <summary>
        /// Returns the text on the caret's side of currentWordPosition with separator symbols
        /// stripped from its start. When the cursor is not on a word, the text is cut back to the
        /// last sentence end. Example: "Hi. How are" at its end gives ". How are", which trims to
        /// "How are" when the separators contain '.' and ' '.
        /// </summary>
        public static string GetPreviousText(string text, int currentWordPosition, string separatorSymbols, bool isCursorOnWord)
        {
            string previousText = string.Empty;
            if (text.Length > currentWordPosition - 1 && currentWordPosition >= 2)
            {
                string textBefore = text.Substring(0, currentWordPosition);
                // A line break just before the position means there is no previous text on this
                // line, so the method returns null, unlike the empty string returned for short
                // input.
                if ("\n\r".Contains(textBefore.Last()))
                {
                    return null;
                }
                // An empty trim array makes TrimEnd strip whitespace.
                string trimmedText = textBefore.TrimEnd(Array.Empty<char>());
                if (!isCursorOnWord)
                {
                    int sentenceEnd = trimmedText.LastIndexOfAny(EndSentenceSymbols);
                    // A sentence end at index 0, or none at all (-1), both keep the whole trimmed
                    // text.
                    sentenceEnd = ((sentenceEnd > 0) ? sentenceEnd : 0);
                    previousText = trimmedText.Substring(sentenceEnd);
                }
                else
                {
                    previousText = trimmedText;
                }
            }
            return previousText.TrimStart(separatorSymbols.ToCharArray());
        }
        /// <summary>
        /// Sends EM_POSFROMCHAR for the character index and converts the client point it returns to
        /// screen coordinates.
        /// </summary>
        public System.Drawing.Point GetPointFromWordPosition(IntPtr hwnd, int start)
        {
            IntPtr zero = _editDocHandlerWinapiMethods.SendMessage(hwnd, 214u, new IntPtr(start), new IntPtr(start));
            // The message gives -1 for an index past the last character, for example a caret at
            // the very end of the text. The index is then retried one character back.
            if (zero.ToInt32() == -1)
            {
                start--;
                zero = _editDocHandlerWinapiMethods.SendMessage(hwnd, 214u, new IntPtr(start), new IntPtr(start));
            }
            var pntl_new = WindowsAPI.POINT.GetPoint(zero);
            _editDocHandlerWinapiMethods.ClientToScreen(hwnd, ref pntl_new);
            return new System.Drawing.Point(pntl_new.x, pntl_new.y);
        }

        /// <summary>
        /// Maps a client point to a character index. Only plain "edit" classes get a direct answer.
        /// For other classes, a point inside the client area falls back to the caret position and
        /// sets the flag that tells the caller to clarify with a second call.
        /// </summary>
        public int GetPositionFromPoint(IntPtr hwnd, WindowsAPI.POINT clientWindowCursorPosition, WindowsAPI.POINT screenPos, out bool secondClarificationCallRequired)
        {
            secondClarificationCallRequired = false;
            IntPtr zero = IntPtr.Zero;
            StringBuilder stringBuilder = new StringBuilder(100);
            _editDocHandlerWinapiMethods.GetClassName(hwnd, stringBuilder, 100);
            if (stringBuilder.ToString().ToLower() == "edit")
            {
                // EM_CHARFROMPOS returns the character index in the low word and the line in the
                // high word. GetAndSelectWord keeps only the low 16 bits.
                zero = _editDocHandlerWinapiMethods.SendMessage(hwnd, 215u, IntPtr.Zero, new IntPtr(clientWindowCursorPosition.GetAslParam()));
            }
            else
            {
                WindowsAPI.RECT lpRect = default;
                WindowsAPI.NativeMethods.GetClientRect(hwnd, ref lpRect);
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(lpRect.left, lpRect.top, lpRect.right - lpRect.left, lpRect.bottom - lpRect.top);
                if (rect.Contains((System.Drawing.Point)clientWindowCursorPosition))
                {
                    secondClarificationCallRequired = true;
                    return GetCurrentPosition(hwnd, out int _);
                }
            }
            // For a non-edit class with the point outside the client rectangle, zero is still
            // IntPtr.Zero, so the method returns 0.
            return zero.ToInt32();
        }

        /// <summary>
        /// Returns the caret's line text. The out values give the word around the caret as absolute
        /// character indexes, the line's start index and the character just after the word. Returns
        /// null when the line is empty or the caret is past it. Returns the line with an empty word
        /// when the caret follows exit symbols.
        /// </summary>
        public string GetWordAtCursor(IntPtr hwnd, char charPressed, out string word, out int start, out int end, out int satrtCharIndexLine, out char charAfterWord, string exitSymbols)
        {
            charAfterWord = '\0';
            string currentLine = GetCurrentLine(hwnd, out int charIndex, out int endCharIndex, out satrtCharIndexLine, out int line);
            // After Enter, the caret sits on a new empty line, so the word just typed is looked
            // for on the line above.
            if (string.IsNullOrEmpty(currentLine) && charPressed == '\r')
            {
                currentLine = GetPreviousLine(hwnd, out charIndex, out endCharIndex, out satrtCharIndexLine, out line);
            }
            var charIndexInLine = charIndex - satrtCharIndexLine;
            charIndexInLine = charIndexInLine < 0 ? 0 : charIndexInLine;
            // For Backspace (char 8), only the absolute index passed to FindActiveWord moves back
            // one. charIndexInLine was computed before this and is left unchanged.
            if (charPressed == 8 && charIndex > 0)
            {
                charIndex--;
            }
            Logger.DebugFormat("text = {0},charIndex = {1}, endCharIndex ={2}, satrtCharIndexLine= {3}", currentLine, charIndex, endCharIndex, satrtCharIndexLine);
            // Covers both an empty line and a caret past the line's text, returning null with
            // zeroed positions.
            if (currentLine.Length < charIndexInLine || currentLine.Length == 0)
            {
                Logger.Debug($"text = {currentLine} charIndexInLine = {charIndexInLine}");
                word = string.Empty;
                start = end = 0;
                return null;
            }
            // When the caret is one before the last character and that character is a letter, the
            // caret is treated as standing at the line end so the last word counts as complete.
            if (currentLine.Length == charIndexInLine + 1 && char.IsLetter(currentLine[charIndexInLine]))
            {
                Logger.Warn($"charIndexInLine+1 is == text.Lenth = {charIndexInLine}");
                charIndexInLine = currentLine.Length;
            }
            // Needs more than two characters before the caret. It quits when two exit symbols
            // precede the caret, or when Space follows an exit symbol other than a space.
            if (currentLine.Length > 0 && charIndexInLine > 2 &&
                ((exitSymbols.Contains(currentLine[charIndexInLine - 1]) && exitSymbols.Contains(currentLine[charIndexInLine - 2])) ||
                (charPressed == ' ' && exitSymbols.Contains(currentLine[charIndexInLine - 1]) && currentLine[charIndexInLine - 1] != ' ')))
            {
                word = string.Empty;
                start = end = 0;
                return currentLine;
            }
            word = FindActiveWord(currentLine, charPressed, charIndex, satrtCharIndexLine, out start, out end, exitSymbols);
            Logger.DebugFormat("word = {0} start= {1} end = {2}", word, start, end);
            // end is absolute, so it is made line-relative before reading the following character.
            // If it is not positive, end is used as is.
            var relativeIndex = end - satrtCharIndexLine;
            if (relativeIndex > 0)
            {
                charAfterWord = (relativeIndex < currentLine.Length) ? currentLine[relativeIndex] : '\0';
                return currentLine;
            }
            charAfterWord = (end < currentLine.Length) ? currentLine[end] : '\0';
            return currentLine;
        }

        private string GetPreviousLine(IntPtr hwnd, out int charIndex, out int endCharIndex, out int satrtCharIndexLine, out int line)
        {
            charIndex = GetCurrentPosition(hwnd, out endCharIndex);
            charIndex--;
            line = _editDocHandlerWinapiMethods.SendMessage(hwnd, 201u, charIndex, 0);
            satrtCharIndexLine = _editDocHandlerWinapiMethods.SendMessage(hwnd, 187u, line, 0);
            int lineLength = _editDocHandlerWinapiMethods.SendMessage(hwnd, 193u, charIndex, 0);
            var text = GetLine(hwnd, line, lineLength);
            charIndex = endCharIndex = lineLength + satrtCharIndexLine;
            return text;
        }

        /// <summary>
        /// Finds the word under a screen point without leaving the caret moved. The return value is
        /// the clarification flag from GetPositionFromPoint, not a success flag.
        /// </summary>
        public bool GetAndSelectWord(IntPtr hwnd, WindowsAPI.POINT pos, out string word, string exitSymbols, out int start, out int end, out char charAfterWord)
        {
            charAfterWord = '\0';
            WindowsAPI.POINT lpPoint = new WindowsAPI.POINT(pos.x, pos.y);
            WindowsAPI.NativeMethods.ScreenToClient(hwnd, ref lpPoint);
            bool secondClarificationCallRequired = false;
            // A point above or to the left of the client area yields an empty word positioned at
            // the caret.
            if (lpPoint.x < 0 || lpPoint.y < 0)
            {
                word = string.Empty;
                start = end = GetCurrentPosition(hwnd, out int _);
                return secondClarificationCallRequired;
            }
            int positionFromPoint = GetPositionFromPoint(hwnd, lpPoint, pos, out secondClarificationCallRequired);
            if (positionFromPoint == -1)
            {
                word = string.Empty;
                start = end = 0;
                return secondClarificationCallRequired;
            }
            int caretPosition = GetCurrentPosition(hwnd, out int currentEnd);
            // Keeps only the low 16 bits: the character index that EM_CHARFROMPOS packs there. For
            // example, 0x00030015 becomes 21.
            short pointPosition = (short)positionFromPoint;
            if (pointPosition == -1)
            {
                word = string.Empty;
                start = end = caretPosition;
                return secondClarificationCallRequired;
            }
            int pointLine = _editDocHandlerWinapiMethods.SendMessage(hwnd, 201u, pointPosition, 0);
            var charIndex = _editDocHandlerWinapiMethods.SendMessage(hwnd, 193u, pointPosition, 0);
            var satrtCharIndexLine = WindowsAPI.NativeMethods.SendMessage(hwnd, 187u, pointLine, 0);
            // Despite its name, charIndex holds the line length here. A point at or beyond the end
            // of its line's text has no word under it.
            if (charIndex <= pointPosition - satrtCharIndexLine)
            {
                word = string.Empty;
                start = end = caretPosition;
                return secondClarificationCallRequired;
            }
            // Moves the caret temporarily so GetWordAtCursor reads the word under the mouse, then
            // restores the caret and selection saved in caretPosition and currentEnd.
            SetCurrentPosition(hwnd, pointPosition, pointPosition);
            GetWordAtCursor(hwnd, '\0', out word, out start, out end, out int _, out charAfterWord, exitSymbols);
            SetCurrentPosition(hwnd, caretPosition, currentEnd);
            return secondClarificationCallRequired;
        }

        /// <summary>
        /// Replaces start..end, or the current selection when either bound is null, with word.
        /// EM_GETSEL's low word gives the caret before the edit. If the caret lay after end, it is
        /// put back at the same distance after the new word.
        /// </summary>
        public void Replace(IntPtr hwnd, string word, int? start, int? end)
        {
            int caretPosition = (short)(int)_editDocHandlerWinapiMethods.SendMessage(hwnd, 176u, IntPtr.Zero, IntPtr.Zero);
            // Example: start 4, end 9, caret 12 gives offset 3. Replacing with "hi" then puts the
            // caret at 4 + 2 + 3 = 9, still three characters past the word.
            int? caretOffset = (!end.HasValue) ? ((int?)null) : new int?(caretPosition - end.Value);
            if (start.HasValue && end.HasValue)
            {
                _editDocHandlerWinapiMethods.EditControl_SetSel(hwnd, 177u, start.Value, end.Value);
            }
            _editDocHandlerWinapiMethods.EditControl_ReplaceSel(hwnd, 194u, true, word);
            // With a zero or negative offset the caret stays where EM_REPLACESEL leaves it, just
            // after the inserted text.
            if (caretOffset.HasValue && start.HasValue && caretOffset > 0)
            {
                int value = start.Value + word.Length + caretOffset.Value;
                _editDocHandlerWinapiMethods.EditControl_SetSel(hwnd, 177u, value, value);
            }
        }

        public void SetSelection(IntPtr hwnd, int start, int end)
        {
            _editDocHandlerWinapiMethods.SendMessage(hwnd, 177u, start, end);
        }

        /// <summary>
        /// Returns the selection start and gives the selection end through end. For rich edit
        /// classes, EM_EXGETSEL needs a CHARRANGE pointer that is valid in the owning process. The
        /// range is therefore allocated in that process, filled by the message, then read back and
        /// unmarshalled locally.
        /// </summary>
        public int GetCurrentPosition(IntPtr hwnd, out int end)
        {
            int result = end = 0;
            StringBuilder stringBuilder = new StringBuilder(512);
            _editDocHandlerWinapiMethods.GetClassName(hwnd, stringBuilder, stringBuilder.Capacity);
            if (stringBuilder.ToString().ToLower().Contains("richedit"))
            {
                CHARRANGE lpBuffer = default;
                int dwSize = Marshal.SizeOf(lpBuffer);
                IntPtr dest = Marshal.AllocCoTaskMem(dwSize);
                Marshal.StructureToPtr(lpBuffer, dest, fDeleteOld: true);
                NativeMethods.GetWindowThreadProcessId(hwnd, out int lpdwProcessId);
                // The handle needs VM read, write and operation rights for the remote allocation
                // and the read-back.
                IntPtr processHandle = NativeMethods.OpenProcess(ProcessAccessFlags.QueryInformation | ProcessAccessFlags.VMOperation | ProcessAccessFlags.VMWrite | ProcessAccessFlags.VMRead, false, lpdwProcessId);
                IntPtr remoteRange = NativeMethods.VirtualAllocEx(processHandle, IntPtr.Zero, dwSize, AllocationType.Commit, MemoryProtection.ExecuteReadWrite);
                _editDocHandlerWinapiMethods.SendMessage(hwnd, 1076u, IntPtr.Zero, remoteRange);
                byte[] rangeBytes = new byte[dwSize];
                NativeMethods.ReadProcessMemory(processHandle, remoteRange, rangeBytes, dwSize, out _);
                try
                {
                    IntPtr localRange = Marshal.AllocHGlobal(rangeBytes.Length);
                    Marshal.Copy(rangeBytes, 0, localRange, rangeBytes.Length);
                    var data = (CHARRANGE)Marshal.PtrToStructure(localRange, typeof(CHARRANGE));
                    Marshal.FreeHGlobal(localRange);
                    // A 0..0 range is not taken as an answer and falls through to EM_GETSEL. A
                    // caret at the start of the text therefore also goes the EM_GETSEL way.
                    if (data.cpMax != 0 || data.cpMin != 0)
                    {
                        result = data.cpMin;
                        end = data.cpMax;
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to get caret position.", ex);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(dest);
                    NativeMethods.VirtualFreeEx(processHandle, remoteRange, dwSize, FreeType.Release);
                    NativeMethods.CloseHandle(processHandle);
                }
            }
            // EM_GETSEL path for plain edit controls, and the fallback for rich edit. The wrapper
            // fills both ints through the references.
            _editDocHandlerWinapiMethods.SendMessage(hwnd, 176u, ref result, ref end);
            Logger.DebugFormat("start = {0}, end = {1}", result, end);
            return result;
        }

        /// <summary>
        /// Sets the selection with EM_SETSEL and returns start. Equal start and end just place the
        /// caret.
        /// </summary>
        public int SetCurrentPosition(IntPtr hwnd, int start, int end)
        {
            StringBuilder stringBuilder = new StringBuilder(512);
            _editDocHandlerWinapiMethods.GetClassName(hwnd, stringBuilder, stringBuilder.Capacity);
            _editDocHandlerWinapiMethods.SendMessage(hwnd, 177u, start, end);
            return start;
        }

        /// <summary>
        /// Uses the selection start to find the line. indexInLine receives the line's first
        /// absolute character index, not an offset within the line.
        /// </summary>
        public string GetCurrentLine(IntPtr hwnd, out int charIndex, out int end, out int indexInLine, out int line)
        {
            charIndex = GetCurrentPosition(hwnd, out end);
            line = _editDocHandlerWinapiMethods.SendMessage(hwnd, 201u, charIndex, 0);
            indexInLine = _editDocHandlerWinapiMethods.SendMessage(hwnd, 187u, line, 0);
            int lineLength = _editDocHandlerWinapiMethods.SendMessage(hwnd, 193u, charIndex, 0);
            return GetLine(hwnd, line, lineLength);
        }

        /// <summary>
        /// Returns the selected text. The parts of a multi-line selection are joined with single
        /// spaces instead of their line breaks.
        /// </summary>
        public string GetSelectedText(IntPtr hwnd, out int startRange, out int endRange)
        {
            string currentLine = GetCurrentLine(hwnd, out int charIndex, out int endCharIndex, out int satrtCharIndexLine, out int line);
            startRange = charIndex;
            endRange = endCharIndex;
            int endLine = _editDocHandlerWinapiMethods.SendMessage(hwnd, 201u, endCharIndex, 0);
            if (endLine == line)
            {
                int startInLine = charIndex - satrtCharIndexLine;
                // Example: line start 10 with text "hello world" and selection 16..21 gives
                // startInLine 6 and length 5, so the result is "world". The length is clipped to
                // the line text.
                int length = endCharIndex - satrtCharIndexLine - startInLine;
                if (currentLine.Length < length + startInLine)
                {
                    length = currentLine.Length - startInLine;
                }
                return currentLine.Substring(startInLine, length);
            }
            int firstLineStart = charIndex - satrtCharIndexLine;
            if (firstLineStart < 0)
            {
                firstLineStart = 0;
            }
            string selectedText = (currentLine.Length < firstLineStart) ? string.Empty : currentLine.Substring(firstLineStart);
            line++;
            // Assumes a two-character line break after each line when stepping to the next line's
            // first index.
            int nextLineStart = satrtCharIndexLine + currentLine.Length + 2;
            // Middle lines are appended whole. The loop also stops once the next line would start
            // at or after the selection end.
            while (line < endLine)
            {
                if (endCharIndex <= nextLineStart)
                {
                    break;
                }
                currentLine = GetLineByCharIndex(hwnd, nextLineStart, out int lineLength, out satrtCharIndexLine, out line);
                if (!string.IsNullOrEmpty(currentLine))
                {
                    selectedText = $"{selectedText} {currentLine}";
                }
                nextLineStart += lineLength + 2;
                line++;
            }
            currentLine = GetLineByCharIndex(hwnd, nextLineStart, out _, out satrtCharIndexLine, out line);
            // Takes the last line's characters up to the selection end, or the whole line when it
            // is shorter.
            int lastLineLength = (endCharIndex - satrtCharIndexLine > 0) ? (endCharIndex - satrtCharIndexLine) : 0;
            return selectedText + " " + ((currentLine.Length < lastLineLength) ? currentLine : currentLine.Substring(0, lastLineLength));
        }

        /// <summary>
        /// EM_GETLINECOUNT: the number of lines in the control.
        /// </summary>
        public int GetTotalLines(IntPtr hwnd)
        {
            return _editDocHandlerWinapiMethods.SendMessage(hwnd, 186u, 0, 0);
        }

        /// <summary>
        /// Resolves any character index to its line's length (EM_LINELENGTH), line number
        /// (EM_LINEFROMCHAR) and first index (EM_LINEINDEX), then fetches that line's text.
        /// </summary>
        public string GetLineByCharIndex(IntPtr hwnd, int index, out int length, out int lineStart, out int line)
        {
            length = _editDocHandlerWinapiMethods.SendMessage(hwnd, 193u, index, 0);
            line = _editDocHandlerWinapiMethods.SendMessage(hwnd, 201u, index, 0);
            lineStart = _editDocHandlerWinapiMethods.SendMessage(hwnd, 187u, line, 0);
            return GetLine(hwnd, line, length);
        }

        /// <summary>
        /// Goes the other way from GetLineByCharIndex: from a line number to its first index, then
        /// to that line's length.
        /// </summary>
        public int GetLineStartIndex(IntPtr hwnd, int line, out int length)
        {
            var indexInLine = _editDocHandlerWinapiMethods.SendMessage(hwnd, 187u, line, 0);
            length = _editDocHandlerWinapiMethods.SendMessage(hwnd, 193u, indexInLine, 0);
            return indexInLine;
        }

        public string GetLine(IntPtr hwnd, int line)
        {
            int lineLength;
            GetLineStartIndex(hwnd, line, out lineLength);

            return GetLine(hwnd, line, lineLength);
        }

        /// <summary>
        /// EM_GETLINE reads the buffer size from the buffer's first character, so the length is
        /// written there before sending. An empty line still gets a one-character buffer.
        /// </summary>
        public string GetLine(IntPtr hwnd, int line, int length)
        {
            var lBuffer = new StringBuilder(" ", length == 0 ? 1 : length);
            lBuffer[0] = (char)length;
            var _lineContent = _editDocHandlerWinapiMethods.SendMessage(hwnd, 196u, line, lBuffer);
            int tryCount = 4;
            int it = 0;
            // A result of zero or less is retried up to four more times. The builder's contents
            // are returned whatever the final count is.
            while (_lineContent <= 0 && it < tryCount)
            {
                _lineContent = _editDocHandlerWinapiMethods.SendMessage(hwnd, 196u, line, lBuffer);
                it++;
            }
            Logger.Debug($"get result :'{lBuffer.ToString()}' after {it} retries");
            return lBuffer.ToString();
        }

        /// <summary>
        /// Returns the sentence around the caret. It searches left for the previous sentence end
        /// and right for the next one. It follows the text into later lines when the current line
        /// has no end on the right, and into earlier lines when no start is found. Any exception is
        /// logged and rethrown.
        /// </summary>
        public string GetCurrentSentenceText(IntPtr hwnd)
        {
            Logger.Debug("GetCurrentSentenceText started");
            try
            {
                int currentPosition = GetCurrentPosition(hwnd, out int _);

                string line = GetLineByCharIndex(hwnd, currentPosition, out int _, out int startRange, out int lineNum);

                int posInLine = currentPosition - startRange;

                // Clamps the caret offset into 0..line length so the Substring calls below cannot
                // go out of range.
                if (posInLine > line.Length)
                {
                    posInLine = line.Length;
                }
                if (posInLine < 0)
                {
                    posInLine = 0;
                }

                string leftPart = line.Substring(0, posInLine);
                string rightPart = line.Substring(posInLine);

                int startPos = leftPart.LastIndexOfAny(EndSentenceSymbols);
                int endPos = rightPart.IndexOfAny(EndSentenceSymbols);
                bool isLastSymbolEndSentance = (leftPart.Length > 0 && EndSentenceSymbols.Contains(leftPart.Last()));
                Logger.Debug($"GetCurrentSentenceText left and right parts of current line startPos {startPos} endPos{endPos}");
                // Example: "Hi. How are you? Ok" with the caret at 9 gives "Hi. How a" and "re
                // you? Ok". The start moves from index 2 to the 'H' at 4, so the result is "How
                // are you?".
                if (endPos != -1 && startPos != -1 && endPos != startPos && !isLastSymbolEndSentance)
                {
                    startPos = GetFirstCharIndexFromPosition(leftPart, startPos, posInLine);
                    return leftPart.Substring(startPos) + rightPart.Substring(0, endPos + 1);
                }

                bool sentenceStartFound = false;
                // The branch runs when the caret does not sit right after a sentence end. It cuts
                // the right side at its first end symbol, or appends following lines until one has
                // an end symbol.
                if (!isLastSymbolEndSentance)
                {
                    Logger.Debug("Last symbol is end of sentance");
                    if (endPos != -1)
                        rightPart = rightPart.Substring(0, endPos + 1);
                    else
                    {
                        int lineCount = GetTotalLines(hwnd);
                        int currentLine = lineNum;

                        while ((++currentLine) < lineCount)
                        {
                            var nextLine = GetLine(hwnd, currentLine);
                            if (nextLine == null)
                                break;
                            int endPosInNxtLine = nextLine.IndexOfAny(EndSentenceSymbols);
                            if (endPosInNxtLine != -1)
                            {
                                rightPart += nextLine.Substring(0, endPosInNxtLine + 1);
                                break;
                            }
                            else
                            {
                                rightPart += nextLine;
                            }
                        }

                        // Nothing follows the caret in the sentence, so the left part starts just
                        // after the previous sentence end.
                        if (rightPart.Length == 0 && startPos != -1)
                            leftPart = leftPart.Substring(startPos + 1);
                    }
                }
                else
                    rightPart = string.Empty;

                if (startPos >= 1)
                {
                    // The found end symbol is the one just typed before the caret, so the search
                    // looks one end symbol further back for the true start.
                    if (startPos + 1 == posInLine)
                    {
                        startPos = leftPart.Substring(0, startPos).LastIndexOfAny(EndSentenceSymbols);
                    }
                    // Example: "Hi. Bye." with the caret at 8 gives startPos 2, and
                    // FindSentenceStart returns "Bye.".
                    leftPart = FindSentenceStart(leftPart, isLastSymbolEndSentance);
                    sentenceStartFound = (startPos != -1);
                }

                Logger.Debug("Add content from prev lines in case of multiline sentence.");
                // Prepends earlier lines, directly and with no separator, until one has a sentence
                // end. Only the text after that end is kept.
                while ((--lineNum) >= 0 && !sentenceStartFound)
                {
                    var prevLine = GetLine(hwnd, lineNum);
                    var endSentenceSymbolIndex = prevLine.LastIndexOfAny(EndSentenceSymbols);
                    leftPart = prevLine.Substring(endSentenceSymbolIndex + 1) + leftPart;

                    if (endSentenceSymbolIndex != -1)
                        break;
                }

                // An empty trim array trims whitespace from the outer ends only.
                return leftPart.TrimStart(Array.Empty<char>()) + rightPart.TrimEnd(Array.Empty<char>());
            }
            catch (Exception ex)
            {
                Logger.Error("failed to get sentance", ex);
                throw ex;
            }
        }


        /// <summary>
        /// Scans left from the end, skipping a final end symbol when there is one, and stops at the
        /// previous end symbol. It keeps the text from the leftmost letter in that span, or returns
        /// an empty string when the span has no letter.
        /// </summary>
        private string FindSentenceStart(string leftPart, bool isLastSymbolEndSentance)
        {
            int realSentanceStart = -1;
            int i = leftPart.Length - 1;
            if (isLastSymbolEndSentance)
                i--;
            while (i >= 0 && !EndSentenceSymbols.Contains(leftPart[i]))
            {
                if (char.IsLetter(leftPart[i]))
                    realSentanceStart = i;
                --i;
            }
            if (realSentanceStart >= 0)
                leftPart = leftPart.Substring(realSentanceStart);
            else
            {
                return string.Empty;
            }
            return leftPart;
        }

        /// <summary>
        /// Moves from startPos up to, but not past, rightLimit until it reaches a letter. It
        /// returns rightLimit when there is none.
        /// </summary>
        private static int GetFirstCharIndexFromPosition(string line, int startPos, int rightLimit)
        {
            for (; startPos < rightLimit; ++startPos)
            {
                if (char.IsLetter(line[startPos]))
                    break;
            }

            return startPos;
        }

        /// <summary>
        /// Selects the sentence around the caret in the control and reports the selection bounds
        /// through the out values. When the current line has no sentence start, earlier lines are
        /// searched.
        /// </summary>
        public void SelectLastActiveSentence(IntPtr hwnd, out int startInLine, out int endInLine)
        {
            startInLine = endInLine = 0;

            int currentPosition = GetCurrentPosition(hwnd, out int _);

            string line = GetLineByCharIndex(hwnd, currentPosition, out int _, out int satrtCharIndexLine, out int lineNum);

            int posInLine = currentPosition - satrtCharIndexLine;

            if (posInLine > line.Length)
            {
                posInLine = line.Length;
            }
            if (posInLine < 0)
            {
                posInLine = 0;
            }

            string leftPart = line.Substring(0, posInLine);
            string rightPart = line.Substring(posInLine);

            int startPos = leftPart.LastIndexOfAny(EndSentenceSymbols);
            int endPos = rightPart.IndexOfAny(EndSentenceSymbols);

            // Example: line start 0 with "Hi. How are you? Ok" and the caret at 9 gives endPos 15.
            // The increment below shifts both bounds by one, selecting 4..16, which is "How are
            // you?" with the question mark. startInLine and endInLine get 3 and 15.
            if (endPos != -1 && startPos != -1 && endPos != startPos)
            {
                endPos += leftPart.Length;
                satrtCharIndexLine++;
                SetSelection(hwnd, satrtCharIndexLine + startPos + 1, satrtCharIndexLine + endPos);
                startInLine = startPos + 1;
                endInLine = endPos;
                return;
            }
            else if (startPos == -1 && lineNum == 0)
                startPos = satrtCharIndexLine;
            else if (startPos != -1)
                startPos = GetFirstCharIndexFromPosition(line, startPos, line.Length) + satrtCharIndexLine;

            // With no end symbol on the right (endPos -1), this gives the caret's absolute
            // position. Otherwise it gives the index just after the end symbol.
            endPos = posInLine + endPos + satrtCharIndexLine + 1;
          
            // Walks earlier lines. satrtCharIndexLine follows the start of the line below the one
            // being checked, so a sentence end that closes a line makes the sentence start at the
            // next line.
            while (startPos == -1 && (--lineNum) >= 0)
            {
                var prevLine = GetLine(hwnd, lineNum);
                int prevLineStart = GetLineStartIndex(hwnd, lineNum, out int _);

                int endSentenceSymbol = prevLine.LastIndexOfAny(EndSentenceSymbols);
                if (endSentenceSymbol != -1)
                {
                    int realStartPos = GetFirstCharIndexFromPosition(prevLine, endSentenceSymbol, prevLine.Length);

                    if (prevLine.Length == realStartPos)
                        realStartPos = satrtCharIndexLine;
                    else
                        realStartPos = realStartPos + prevLineStart;

                    SetSelection(hwnd, realStartPos, endPos);
                    startInLine = realStartPos;
                    endInLine = endPos;
                    return;
                }
                else
                    satrtCharIndexLine = prevLineStart;
            }

            //select from start of the page
            if (startPos == -1)
                startPos = satrtCharIndexLine;
            // Reached when the current line yields a start, or when the walk back finds no
            // sentence end.
            SetSelection(hwnd, startPos, endPos);
            startInLine = startPos;
            endInLine = endPos;
        }

        /// <summary>
        /// Returns the first run from index made only of letters and ValidSymbols, skipping runs
        /// that contain other characters. current is the word's start and next is just past its
        /// separator, ready for the next call. Example: "ab1 cd" from 0 skips "ab1" and returns
        /// "cd" with current 4 and next 6.
        /// </summary>
        public string FindNextWord(string text, int index, out int current, out int next, out char charAfterWord)
        {
            charAfterWord = '\0';
            if (string.IsNullOrEmpty(text))
            {
                next = 0;
                current = 0;
                return null;
            }
            // An index at or past the end returns null with both positions set to that index.
            if (index >= text.Length)
            {
                current = next = index;
                return null;
            }
            int splitIndex = text.IndexOfAny(WordsSplitSymbols, index);
            // The last word has no separator after it, so next becomes the text length. On this
            // path charAfterWord is set to the word's first character.
            if (splitIndex == -1)
            {
                next = text.Length;
                current = index;
                if (index < text.Length)
                {
                    charAfterWord = text[index];
                    return text.Substring(index);
                }
                return null;
            }
            var start = index + (splitIndex - index);
            // Equals splitIndex, so this is the split symbol itself, not a character past the word.
            charAfterWord = (text.Length > start) ? text[start] : '\0';
            string candidate = text.Substring(index, splitIndex - index);
            // Each recursion moves past one rejected run or one separator, so the depth grows with
            // the number of such runs.
            if (candidate.Any(c => !char.IsLetter(c) && !ValidSymbols.Contains(c)))
            {
                return FindNextWord(text, index + candidate.Length, out current, out next, out charAfterWord);
            }
            if (string.IsNullOrEmpty(candidate))
            {
                return FindNextWord(text, index + 1, out current, out next, out charAfterWord);
            }
            next = splitIndex + 1;
            current = index;
            return candidate;
        }

        /// <summary>
        /// Finds the word containing, or just before, the caret within one line. The start and end
        /// indexes are returned as absolute values by adding the line's start. Returns null for
        /// empty text, for a word that contains exit symbols, or when Enter follows an exit symbol.
        /// </summary>
        public string FindActiveWord(string text, char charpressed, int charIndex, int sartCharIndexLine, out int startIndex, out int endIndex, string exitSymbols)
        {
            startIndex = 0;
            endIndex = 0;
            if (string.IsNullOrEmpty(text) )
            {
                return null;
            }
            // Example: "foo bar" with exit symbols " " and a line-relative caret of 5 ends with
            // wordEnd 7 and wordStart 4, so the result is "bar".
            var current = charIndex - sartCharIndexLine;
            current = getCurentIndexOnCursorPosition(text, current, exitSymbols);
            // A caret-relative offset past the text length would make IndexOfAny throw. The text
            // is assumed to be the caret's own line.
            int wordEnd = text.IndexOfAny(exitSymbols.ToCharArray(), current);
            if (wordEnd == -1)
            {
                // The caret is on the last character: the word runs from after the last space
                // before it to the end of the text.
                if (current == text.Length - 1)
                {
                    startIndex = text.Substring(0, current).LastIndexOf(' ');
                    if (startIndex != -1)
                    {
                        startIndex = startIndex + 1;
                        text = text.Substring(startIndex);
                        startIndex = startIndex + sartCharIndexLine;
                    }
                    else
                    {
                        startIndex = 0;
                        startIndex = sartCharIndexLine;
                    }
                    endIndex = startIndex + text.Length;
                    return text;
                }
                else if (current > 0)
                {
                    // Rescans from one before the caret for an exit symbol, ending at the text
                    // length when there is none.
                    int i = current - 1;
                    while (i < text.Length)
                    {
                        if (exitSymbols.Contains(text[i]))
                        {
                            break;
                        }
                        i++;
                    }
                    wordEnd = i;
                }
            }
            int wordStart = text.Substring(0, current).LastIndexOfAny(exitSymbols.ToCharArray());
            if (wordStart == -1)
            {
                wordStart = 0;
            }
            else
            {
                wordStart++;
            }
            // Covers a caret at 0 with no exit symbol (wordEnd stays -1). The rest of the text
            // from wordStart is then the word.
            if (wordStart >= wordEnd)
            {
                endIndex = sartCharIndexLine + text.Length;
                text = text.Substring(wordStart);
            }
            else
            {
                if (charpressed == '\0' && charIndex == text.Length)
                {
                    if (text[text.Length - 1] == ' ' || exitSymbols.Contains(text[text.Length - 1]))
                    {
                        if (charpressed != '\0')
                        {
                            return null;
                        }
                    }
                }
                // After Enter, a line ending in a space or exit symbol has no word to return.
                if (charpressed == '\r')
                {
                    //enter is also wordpart  => exit
                    if (text[text.Length - 1] == ' ' || exitSymbols.Contains(text[text.Length - 1]))
                    {
                        return null;
                    }
                }
                text = text.Substring(wordStart, wordEnd - wordStart);
                endIndex = wordEnd + sartCharIndexLine;
            }
            startIndex = wordStart + sartCharIndexLine;
            if (text.Any(x => exitSymbols.ToCharArray().Contains(x)))
            {
                return null;
            }
            return text;
        }

        /// <summary>
        /// A caret on an exit symbol, or at the end just after one, steps back one place so it
        /// belongs to the preceding word. -1 becomes 0, and the result is never negative.
        /// </summary>
        private int getCurentIndexOnCursorPosition(string text, int current, string exitSymbols)
        {
            if (current == -1)
            {
                current = 0;
            }else if (text.Length > current && exitSymbols.Contains(text[current]))
            {
                current--;
            }
            else if (text.Length == current && exitSymbols.Contains(text[current - 1]))
            {
                current--;
            }
            current = current < 0 ? 0 : current;
            return current;
        }

        /// <summary>
        /// EM_SCROLLCARET scrolls the caret into view.
        /// </summary>
        public void ScrollToCaret(IntPtr hwnd)
        {
            _editDocHandlerWinapiMethods.SendMessage(hwnd, 183u, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Passes a space as the pressed key, so FindActiveWord skips its Enter-specific exit.
        /// </summary>
        public string GetSelectedWord(IntPtr hwnd, out int startIndex, out int endIndex, string exitSymbols)
        {
            string currentLine = GetCurrentLine(hwnd, out int charIndex, out int endCharIndex, out int satrtCharIndexLine, out int line);
            return FindActiveWord(currentLine, ' ', charIndex, satrtCharIndexLine, out startIndex, out endIndex, exitSymbols);
        }

        /// <summary>
        ///new architecture
        /// </summary>
        /// <param name="lpLeft"> text that left of a cursor  </param>
        /// <param name="pLenLeft">lenght of the text in <paramref name="lpLeft" />  </param>
        /// <param name="lpRight">text that right of a cursor  </param>
        /// <param name="pLenRight">lenght of the text in <paramref name="lpRight" />  </param>
        /// <returns></returns>
        public int getInputFromDLL(StringBuilder lpLeft, ref int pLenLeft, StringBuilder lpRight, ref int pLenRight)
        {
            // Must run first: it sets _hLastEditWnd, which the insert and replace entry points
            // reuse.
            SetFocusedWindow();

            int end;
            int start = GetCurrentPosition(_hLastEditWnd, out end);

            // Returns 0 with the buffers untouched. An offset outside the caret's line returns -1.
            if (start == -1)
                return 0;

            string lineText = GetLineByCharIndex(_hLastEditWnd, start, out int lineLength, out int satrtCharIndexLine, out int line);
            int posInLine = start - satrtCharIndexLine;

            if (posInLine > lineText.Length)
                return -1;
            if (posInLine < 0)
                return -1;

            var tmp_lpLeft = lineText.Substring(0, posInLine);
            var tmp_lpRight = lineText.Substring(posInLine);

            // Starts at the first index after the current line's text, which lies inside that
            // line's break.
            int lineIndex = satrtCharIndexLine + lineLength;
            while (true)
            {
                int lineStart;
                int lineNumber = line;

                string lineContent;
                int counter = 0;
                // Steps one character at a time until the line number changes, to get past the
                // break characters. A fourth fetch that still finds the same line means there is
                // no later line, and the loop ends.
                do
                {
                    lineContent = GetLineByCharIndex(_hLastEditWnd, lineIndex, out lineLength, out lineStart, out lineNumber);
                    lineIndex++;
                    if (counter++ > 2)
                    {
                        lineContent = null;
                        break;
                    }
                }
                while (lineNumber == line && lineContent != null);

                line = lineNumber;
                // Jumps past the fetched line's text plus one character, so the inner loop needs
                // only a few steps through the next break.
                lineIndex = lineStart + lineLength + 1;

                if (lineContent == null) // It was last line
                    break;

                tmp_lpRight += $"{ Environment.NewLine }{ lineContent }";
            }
            lpRight.Append(tmp_lpRight);

            // Starts inside the previous line's break and walks upward. Each fetch moves lineIndex
            // to that line's first index minus one, so the loop ends after the line starting at 0.
            lineIndex = satrtCharIndexLine - 1;
            while (lineIndex > 0)
            {
                string lineContent = GetLineByCharIndex(_hLastEditWnd, lineIndex, out int _, out lineIndex, out line);
                lineIndex--;
                tmp_lpLeft = $"{lineContent}{Environment.NewLine}{tmp_lpLeft}";
            }
            lpLeft.Append(tmp_lpLeft);

            // The lengths count Environment.NewLine as two characters per joined line. Text is
            // appended to the builders the caller passes in.
            pLenLeft = tmp_lpLeft.Length;
            pLenRight = tmp_lpRight.Length;

            return 0; // Success
        }

        /// <summary>
        /// new architecture
        /// </summary>
        /// <param name="lpInsert"> insert text on cursor position  </param>
        /// <param name="iSize">lenght of the text in <paramref name="lpInsert" />  </param>
        /// <returns></returns>
        public int insertFromDLLProxy(string lpInsert, int iSize)
        {
            int end;
            int start = GetCurrentPosition(_hLastEditWnd, out end);

            // An insert is made only at a bare caret. Any selection returns -1 without changing
            // the text.
            if (start != end) // There is a selection
                return -1;

            // EM_REPLACESEL inserts at the caret of the control recorded by getInputFromDLL.
            _editDocHandlerWinapiMethods.EditControl_ReplaceSel(_hLastEditWnd, 194u, true, lpInsert);

            return 0; // Success
        }
        /// <summary>
        ///new architecture
        /// </summary>
        /// <param name="lpLeft"> new text that left of a cursor </param>
        /// <param name="iOldLenLeft">lenght of the text that was get from getInputFromDLL function </param>
        /// <param name="iNewLenLeft">lenght of the text in <paramref name="lpLeft" />  </param>
        /// <param name="lpRight"> new text that right of a cursor </param>
        /// <param name="iOldLenRight">lenght of the text that was get from getInputFromDLL function </param>
        /// <param name="iNewLenRight">lenght of the text in <paramref name="lpRight" />  </param>
        /// <returns></returns>
        public int replaceFromDLL(string lpLeft, int iOldLenLeft, int iNewLenLeft, string lpRight, int iOldLenRight, int iNewLenRight)
        {
            // Check input values are they really valid
            if (lpLeft == null || iOldLenLeft < 0 || iNewLenLeft < 0 ||
                lpRight == null || iOldLenRight < 0 || iNewLenRight < 0)
                return -1; // Invalid input

            int end;
            int start = GetCurrentPosition(_hLastEditWnd, out end);

            if (start != end) // There is a selection
                return -1;

            var lpNewText = lpLeft + lpRight;

            int countSymbols = 0;
            int countSymbolsRight = 0;

            var className = new StringBuilder(100);
            _editDocHandlerWinapiMethods.GetClassName(_hLastEditWnd, className, 100);
            if (IsRichEditClass(className.ToString()))
            {
                // RichEdit controls treat Carriage Return(CR, 0x0D, \r) as one character
                // But GetWindowText and GetDlgItemText functions return CRCR like ordinary edit controls.
                // So we calculate ammount of CR in old and new strings and
                // substitute them with old values iOldLenLeft and iOldLenRight
                int pos = lpLeft.IndexOf('\r');
                // Counts carriage returns in the new left and right text. The counts are
                // subtracted from both the old and the new lengths to match rich edit positions.
                // Example: "a\r\nb" has length 4 but spans 3 positions.
                while (pos >= 0 && pos < lpLeft.Length)
                {
                    if (pos >= 0)
                        countSymbols++;

                    pos = lpLeft.IndexOf('\r', pos += 1);
                }

                int posRight = lpRight.IndexOf('\r');
                while (posRight >= 0 && posRight < lpRight.Length)
                {
                    if (posRight >= 0)
                        countSymbolsRight++;

                    posRight = lpRight.IndexOf('\r', posRight += 1);
                }

                // A carriage return ending the right text is not counted.
                if (!string.IsNullOrEmpty(lpRight))
                {
                    if (lpRight.Last() == '\r')
                    {
                        countSymbolsRight--;
                    }
                }
            }

            // When both new strings are empty, the old text is left in place and 0 is still
            // returned.
            if (!string.IsNullOrEmpty(lpNewText))
            {
                // Selects the old text around the caret, oldLeft characters before it and oldRight
                // after it, before replacing it with the new text.
                SetSelection(_hLastEditWnd, start - (iOldLenLeft - countSymbols), end + (iOldLenRight - countSymbolsRight));

                _editDocHandlerWinapiMethods.EditControl_ReplaceSel(_hLastEditWnd, 194u, true, lpNewText);

                start = GetCurrentPosition(_hLastEditWnd, out end);
                // Puts the caret between the new left and right parts. Example: caret 10, old
                // lengths 4 and 3, new "abcd" and "xy": the range 6..13 is replaced, the text ends
                // at 12, and the caret goes to 10.
                SetSelection(_hLastEditWnd, end - (iNewLenRight - countSymbolsRight), end - (iNewLenRight - countSymbolsRight));
            }

            return 0; // Success
        }
    }
}
