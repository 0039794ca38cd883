using System;
using System.Diagnostics;
using System.Text;
using Ixrarel.Windows.Interop.Documents.WinAPI;
using Ixrarel.WindowsAPI;

namespace Parts.Tests.Documents
{
    /// <summary>
    /// Answers the edit-control messages for one window of this process, over a text with CR LF
    /// line breaks, so the documents layer runs without Windows.
    /// </summary>
    internal class FakeEditControl : IDocumentWinapiMethods
    {
        public static readonly IntPtr EditHwnd = new IntPtr(100);
        public string Text;
        public int SelStart;
        public int SelEnd;
        public string FocusedClass = "Edit";

        public FakeEditControl(string text, int caret)
        {
            Text = text;
            SelStart = SelEnd = caret;
        }

        private string[] Lines => Text.Split(new[] { "\r\n" }, StringSplitOptions.None);

        private int LineFromChar(int index)
        {
            int line = 0;
            for (int start = 0; ; line++)
            {
                start += Lines[line].Length + 2;
                if (index < start || line == Lines.Length - 1)
                {
                    return line;
                }
            }
        }

        private int LineIndex(int line)
        {
            int start = 0;
            for (int i = 0; i < line; i++)
            {
                start += Lines[i].Length + 2;
            }
            return start;
        }

        public IntPtr GetForegroundWindow() => EditHwnd;

        public uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId)
        {
            lpdwProcessId = Process.GetCurrentProcess().Id;
            return 1;
        }

        public void GetGUIThreadInfo(int idThread, out GuiThreadInfo lpgui)
        {
            lpgui = new GuiThreadInfo { hwndFocus = EditHwnd, hwndCaret = EditHwnd, rcCaret = new RECT { top = 0, bottom = 16 } };
        }

        public bool IsWindow(IntPtr hWnd) => true;

        public void GetClassName(IntPtr hWnd, StringBuilder className, int nMaxCount)
        {
            className.Append(hWnd == EditHwnd ? FocusedClass : "Static");
        }

        public void ClientToScreen(IntPtr hWnd, ref POINT pt)
        {
        }

        public void SetCursorPos(int x, int y)
        {
        }

        public IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case 176: // EM_GETSEL
                    return new IntPtr((SelEnd << 16) | SelStart);
                case 214: // EM_POSFROMCHAR: 8 pixels a character, 16 a line
                    int index = wParam.ToInt32();
                    int line = LineFromChar(index);
                    return new IntPtr(((line * 16) << 16) | ((index - LineIndex(line)) * 8));
            }
            return IntPtr.Zero;
        }

        public int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam)
        {
            switch (msg)
            {
                case 177: // EM_SETSEL
                    SelStart = wParam;
                    SelEnd = lParam;
                    return 0;
                case 186: // EM_GETLINECOUNT
                    return Lines.Length;
                case 187: // EM_LINEINDEX
                    return LineIndex(wParam);
                case 193: // EM_LINELENGTH
                    return Lines[LineFromChar(wParam)].Length;
                case 201: // EM_LINEFROMCHAR
                    return LineFromChar(wParam);
            }
            return 0;
        }

        public IntPtr SendMessage(IntPtr hWnd, uint msg, ref int wParam, ref int lParam)
        {
            wParam = SelStart;
            lParam = SelEnd;
            return IntPtr.Zero;
        }

        public int SendMessage(IntPtr hWnd, uint msg, int wParam, StringBuilder lParam)
        {
            lParam.Length = 0;
            lParam.Append(Lines[wParam]);
            return lParam.Length;
        }

        public int SendMessage(IntPtr hWnd, uint msg, int wParam, ref POINT lParam) => 0;

        public void EditControl_SetSel(IntPtr hwnd, uint wMsg, int wparam, int lparam)
        {
            SelStart = wparam;
            SelEnd = lparam;
        }

        public void EditControl_ReplaceSel(IntPtr hwnd, uint wMsg, bool wparam, string lparam)
        {
            Text = Text.Substring(0, SelStart) + lparam + Text.Substring(SelEnd);
            SelStart = SelEnd = SelStart + lparam.Length;
        }
    }
}
