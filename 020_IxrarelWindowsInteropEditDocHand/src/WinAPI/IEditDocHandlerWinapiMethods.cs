/*
 * Lists the Win32 calls needed to reach another window's text. These include the foreground
 * window, its thread and GUI focus info, window checks, message sending, coordinate conversion,
 * cursor moves, edit-control selection and replacement, and class names.
 */
using System;
using System.Text;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Interop.EditDocHandler.WinAPI
{
    public interface IEditDocHandlerWinapiMethods
    {
        IntPtr GetForegroundWindow();
        uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
        void GetGUIThreadInfo(int idThread, out GuiThreadInfo lpgui);
        bool IsWindow(IntPtr hWnd);
        /// <summary>
        /// The five SendMessage overloads differ only in how wParam and lParam are marshalled: raw
        /// pointers, ints, a POINT or two ints by reference, or a writable StringBuilder.
        /// </summary>
        IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        int SendMessage(IntPtr hWnd, uint msg, int wParam, ref POINT lParam);
        void ClientToScreen(IntPtr hWnd, ref POINT pt);
        void SetCursorPos(int x, int y);
        void EditControl_SetSel(IntPtr hwnd, uint wMsg, int wparam, int lparam);
        void EditControl_ReplaceSel(IntPtr hwnd, uint wMsg, bool wparam, string lparam);
        int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);
        IntPtr SendMessage(IntPtr hWnd, uint msg, ref int wParam, ref int lParam);

        int SendMessage(IntPtr hWnd, uint msg, int wParam, StringBuilder lParam );

        void GetClassName(IntPtr hWnd, StringBuilder className, int nMaxCount);

    }
}
