/*
 * Implements the Win32 wrapper interface by passing each call to the matching NativeMethods
 * function with its arguments unchanged, and returning its result where the wrapper has one. Code
 * that holds only the interface can be given a different implementation in place of this one.
 * GetGUIThreadInfo is the only method that does more than forward: it prepares the structure
 * first.
 */
using System;
using System.Management;
using System.Text;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Interop.EditDocHandler.WinAPI
{
    public class EditDocHandlerWinapiMethods : IEditDocHandlerWinapiMethods
    {
        public IntPtr GetForegroundWindow()
        {
            return NativeMethods.GetForegroundWindow();
        }

        public uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId)
        {
            return NativeMethods.GetWindowThreadProcessId(hWnd, out lpdwProcessId);
        }

        public void GetGUIThreadInfo(int idThread, out GuiThreadInfo lpgui)
        {
            // Win32 reads cbSize to learn the structure layout, so it is set to the marshalled
            // size before the call. Creating the struct here also gives the out parameter a value,
            // which it needs before it can be passed by ref.
            lpgui = new GuiThreadInfo { cbSize = System.Runtime.InteropServices.Marshal.SizeOf<GuiThreadInfo>() };
            NativeMethods.GetGUIThreadInfo(idThread, ref lpgui);
        }

        public bool IsWindow(IntPtr hWnd)
        {
            return NativeMethods.IsWindow(hWnd);
        }

        public IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return NativeMethods.SendMessage(hWnd, msg, wParam, lParam);
        }

        public int SendMessage(IntPtr hWnd, uint msg, int wParam, ref POINT lParam)
        {
            return NativeMethods.SendMessage(hWnd, msg, wParam, ref lParam);
        }

        public void ClientToScreen(IntPtr hWnd, ref POINT pt)
        {
            NativeMethods.ClientToScreen(hWnd, ref pt);
        }

        public void SetCursorPos(int x, int y)
        {
            NativeMethods.SetCursorPos(x, y);
        }

        public void EditControl_SetSel(IntPtr hwnd, uint wMsg, int wparam, int lparam)
        {
            NativeMethods.EditControl_SetSel(hwnd, wMsg, wparam, lparam);
        }

        public void EditControl_ReplaceSel(IntPtr hwnd, uint wMsg, bool wparam, string lparam)
        {
            NativeMethods.EditControl_ReplaceSel(hwnd, wMsg, wparam, lparam);
        }

        public int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam)
        {
            return NativeMethods.SendMessage(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// The by-ref pair suits messages that write two integers back through their wParam and
        /// lParam pointers.
        /// </summary>
        public IntPtr SendMessage(IntPtr hWnd, uint msg, ref int wParam, ref int lParam)
        {
            return NativeMethods.SendMessage(hWnd, msg, ref wParam, ref lParam);
        }

        /// <summary>
        /// Marshalling a StringBuilder lets native code write text into a managed buffer, so its
        /// capacity must cover what the message writes.
        /// </summary>
        public int SendMessage(IntPtr hWnd, uint msg, int wParam, StringBuilder lParam)
        {
            return NativeMethods.SendMessage(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// nMaxCount gives the buffer capacity in characters, so it should match the capacity of
        /// className.
        /// </summary>
        public void GetClassName(IntPtr hWnd, StringBuilder className, int nMaxCount)
        {
            NativeMethods.GetClassName(hWnd, className, nMaxCount);
        }
    }
}
