using System;
using System.Runtime.InteropServices;
using System.Text;
using Jalnetro.Components.WindowsAPI;

namespace RalveVex
{
    /// <summary>
    /// The Win32 functions beside the enums of NativeUtilities.cs.
    /// </summary>
    public static class NativeMethods
    {
        public const int WM_WININICHANGE = 0x001A;

        [DllImport("user32")]
        public static extern IntPtr SetWinEventHook(WinEvent eventMin, WinEvent eventMax, IntPtr hmodWinEventProc, WinEventDelegate lpfnWinEventProc, uint idProcess, uint idThread, WinEventFlags dwFlags);

        [DllImport("user32")]
        public static extern bool UnhookWinEvent(IntPtr hWinEventHook);

        [DllImport("user32")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32")]
        public static extern bool GetWindowRect(IntPtr hWnd, out Win32Rect lpRect);

        [DllImport("user32")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32")]
        public static extern bool GetGUIThreadInfo(int idThread, ref GuiThreadInfo lpgui);

        [DllImport("user32")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32")]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        [DllImport("user32")]
        public static extern int GetWindowLong(IntPtr hWnd, WindowLong nIndex);

        [DllImport("user32")]
        public static extern int SetWindowLong(IntPtr hWnd, WindowLong nIndex, int dwNewLong);

        [DllImport("user32")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32")]
        public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

        [DllImport("shell32")]
        public static extern UIntPtr SHAppBarMessage(ABMsg dwMessage, in AppBarData pData);

        [DllImport("msi", CharSet = CharSet.Unicode)]
        public static extern int MsiGetProductInfo(string product, string property, StringBuilder valueBuf, ref int len);
    }

    public enum ABMsg : uint
    {
        ABM_NEW = 0,
        ABM_REMOVE = 1,
        ABM_QUERYPOS = 2,
        ABM_SETPOS = 3
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AppBarRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int X { get { return Left; } }
        public int Y { get { return Top; } }
        public int Width { get { return Right - Left; } }
        public int Height { get { return Bottom - Top; } }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct AppBarData
    {
        public int cbSize;
        public IntPtr hWnd;
        public uint CallbackMessage;
        public AppBarEdge Edge;
        public AppBarRect Rect;
        public IntPtr lParam;

        public AppBarData(IntPtr handle)
        {
            cbSize = Marshal.SizeOf(typeof(AppBarData));
            hWnd = handle;
            CallbackMessage = 0;
            Edge = AppBarEdge.None;
            Rect = new AppBarRect();
            lParam = IntPtr.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct GuiThreadInfo
    {
        public int cbSize;
        public uint flags;
        public IntPtr hwndActive;
        public IntPtr hwndFocus;
        public IntPtr hwndCapture;
        public IntPtr hwndMenuOwner;
        public IntPtr hwndMoveSize;
        public IntPtr hwndCaret;
        public Win32Rect rcCaret;
    }
}
