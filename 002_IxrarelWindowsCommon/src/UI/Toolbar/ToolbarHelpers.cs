/*
 * Turns a WPF window into a shell appbar docked to one screen edge, and back into an ordinary
 * window. EnableToolbar registers the window with the shell once, hooks its window procedure to
 * hear position changes, and sizes it through SetToolbarPos; passing ToolbarEdge.None unregisters
 * it and restores the style, resize mode and bounds captured the first time the window was seen. A
 * static dictionary keyed by window keeps each window's state between calls. Sizes move between
 * device-independent units and device pixels through the window's composition transform, and final
 * bounds are applied at ApplicationIdle priority.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Ixrarel.Windows.Logger;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Common.UI.Toolbar
{
    public static class ToolbarHelpers
    {
        private static readonly ILogger Logger = Ixrarel.Windows.Logger.Logger.Current.Get(typeof(ToolbarHelpers));

        /// <summary>
        /// These are SHAppBarMessage message codes; the DWMWA values below are
        /// DwmSetWindowAttribute attribute ids.
        /// </summary>
        private const int ABM_NEW = 0;
        private const int ABM_REMOVE = 1;
        private const int ABM_QUERYPOS = 2;
        private const int ABM_SETPOS = 3;
        private const int DWMWA_DISALLOW_PEEK = 11;
        private const int DWMWA_EXCLUDED_FROM_PEEK = 12;

        /// <summary>
        /// Per-window appbar state; the Original values are captured once, when the entry is
        /// created.
        /// </summary>
        private class ToolbarRegisterInfo
        {
            public ToolbarEdge PreviousEdge { get; set; }
            public int CallbackId { get; set; }
            public bool IsRegistered { get; set; }
            public Window Window { get; set; }
            public ToolbarEdge Edge { get; set; }
            public WindowStyle OriginalStyle { get; set; }
            public Point OriginalPosition { get; set; }
            public Size OriginalSize { get; set; }
            public ResizeMode OriginalResizeMode { get; set; }
            public FrameworkElement ChildElement { get; set; }

            /// <summary>
            /// Re-applies the position on the current edge when the shell sends the registered
            /// callback with code 1; every other message passes through with handled left false.
            /// </summary>
            public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
            {
                if (msg == CallbackId && wParam.ToInt32() == 1) // ABN_POSCHANGED
                {
                    PreviousEdge = Edge;
                    SetToolbarPos(PreviousEdge, Window, ChildElement);
                    handled = true;
                }

                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Entries are only ever added, so the captured originals stay those from the window's
        /// first call.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<Window, ToolbarRegisterInfo>
            RegisteredWindowInfo = new System.Collections.Generic.Dictionary<Window, ToolbarRegisterInfo>();

        /// <summary>
        /// Creates the entry lazily with Edge Top and PreviousEdge None, recording the window's
        /// style, position, actual size and resize mode at that moment, before EnableToolbar
        /// changes any of them.
        /// </summary>
        private static ToolbarRegisterInfo GetRegisterInfo(Window appbarWindow)
        {
            Logger.Debug("GetRegisterInfo ToolbarRegisterInfo");
            ToolbarRegisterInfo registerInfo;
            if (RegisteredWindowInfo.ContainsKey(appbarWindow))
            {
                registerInfo = RegisteredWindowInfo[appbarWindow];
            }
            else
            {
                Logger.Debug("create new ToolbarRegisterInfo");
                registerInfo = new ToolbarRegisterInfo
                               {
                                   CallbackId = 0,
                                   Window = appbarWindow,
                                   IsRegistered = false,
                                   Edge = ToolbarEdge.Top,
                                   PreviousEdge = ToolbarEdge.None,
                                   OriginalStyle = appbarWindow.WindowStyle,
                                   OriginalPosition = new Point(appbarWindow.Left, appbarWindow.Top),
                                   OriginalSize = new Size(appbarWindow.ActualWidth, appbarWindow.ActualHeight),
                                   OriginalResizeMode = appbarWindow.ResizeMode
                               };

                RegisteredWindowInfo.Add(appbarWindow, registerInfo);
            }

            return registerInfo;
        }

        private static void RestoreWindow(Window appbarWindow)
        {
            Logger.Debug("RestoreWindow");
            ToolbarRegisterInfo registerInfo = GetRegisterInfo(appbarWindow);

            appbarWindow.WindowStyle = registerInfo.OriginalStyle;
            appbarWindow.ResizeMode = registerInfo.OriginalResizeMode;
            appbarWindow.Topmost = false;

            Rect restoreRect = new Rect(
                registerInfo.OriginalPosition.X,
                registerInfo.OriginalPosition.Y,
                registerInfo.OriginalSize.Width,
                registerInfo.OriginalSize.Height);

            // Applied later at ApplicationIdle rather than set here, through the same DoResize
            // path that docking uses.
            appbarWindow.Dispatcher.BeginInvoke(
                DispatcherPriority.ApplicationIdle,
                new ResizeDelegate(DoResize),
                appbarWindow,
                restoreRect);
        }

        /// <summary>
        /// The window must already have a native handle, since registration, the hook and the DWM
        /// calls all use it. Docking registers at most once per IsRegistered cycle; undocking sends
        /// ABM_REMOVE only when registered, then restores the window.
        /// </summary>
        public static void EnableToolbar(Window appbarWindow, ToolbarEdge edge, FrameworkElement childElement = null)
        {
            ToolbarRegisterInfo registerInfo = GetRegisterInfo(appbarWindow);

            registerInfo.Edge = edge;
            registerInfo.ChildElement = childElement;

            APPBARDATA abd = new APPBARDATA();
            abd.cbSize = Marshal.SizeOf(abd);
            abd.hWnd = new WindowInteropHelper(appbarWindow).Handle;
            Logger.Debug($"EnableToolbar edge {edge} IsRegistered {registerInfo.IsRegistered}");

            if (edge == ToolbarEdge.None)
            {
                if (registerInfo.IsRegistered)
                {
                    NativeMethods.SHAppBarMessage(ABM_REMOVE, ref abd);
                    registerInfo.IsRegistered = false;
                }

                RestoreWindow(appbarWindow);
                // Edge was just set to None, so PreviousEdge becomes None too.
                registerInfo.PreviousEdge = registerInfo.Edge;
                int value = 0;
                // Both peek attributes get the same value: 0 here and 2 when docking.
                NativeMethods.DwmSetWindowAttribute(abd.hWnd, DWMWA_EXCLUDED_FROM_PEEK, ref value, sizeof(int));
                NativeMethods.DwmSetWindowAttribute(abd.hWnd, DWMWA_DISALLOW_PEEK, ref value, sizeof(int));
            }
            else
            {
                if (!registerInfo.IsRegistered)
                {
                    registerInfo.IsRegistered = true;
                    // The shell uses this id as the callback message, and WndProc compares against
                    // it to recognise notifications.
                    registerInfo.CallbackId = NativeMethods.RegisterWindowMessage("AppBarMessage");
                    abd.uCallbackMessage = registerInfo.CallbackId;

                    NativeMethods.SHAppBarMessage(ABM_NEW, ref abd);
                    HwndSource.FromHwnd(abd.hWnd).AddHook(new HwndSourceHook(registerInfo.WndProc));
                }

                // Borderless, fixed-size and topmost while docked; RestoreWindow undoes all three.
                appbarWindow.WindowStyle = WindowStyle.None;
                appbarWindow.ResizeMode = ResizeMode.NoResize;
                appbarWindow.Topmost = true;

                int value = 2;
                NativeMethods.DwmSetWindowAttribute(abd.hWnd, DWMWA_EXCLUDED_FROM_PEEK, ref value, sizeof(int));
                NativeMethods.DwmSetWindowAttribute(abd.hWnd, DWMWA_DISALLOW_PEEK, ref value, sizeof(int));

                SetToolbarPos(registerInfo.Edge, appbarWindow, childElement);
            }

        }

        private delegate void ResizeDelegate(Window appbarWindow, Rect rect);

        /// <summary>
        /// Sets the size first and the position second.
        /// </summary>
        private static void DoResize(Window appbarWindow, Rect rect)
        {
            appbarWindow.Width = rect.Width;
            appbarWindow.Height = rect.Height;
            appbarWindow.Top = rect.Top;
            appbarWindow.Left = rect.Left;
        }

        /// <summary>
        /// Requests a strip in device pixels that spans the primary screen along the edge and is as
        /// thick as the child element, or the window when no child is given, then lets the shell
        /// adjust and reserve it and converts the result back. At 150% scaling, a 40-unit-tall
        /// child docked Top on a 1280×720-unit screen requests (0,0)–(1920,60) and, if nothing
        /// moves it, ends up 1280×40 units at (0,0).
        /// </summary>
        private static void SetToolbarPos(ToolbarEdge edge, Window appbarWindow, FrameworkElement childElement)
        {
            APPBARDATA abd = new APPBARDATA();
            abd.cbSize = Marshal.SizeOf(abd);
            abd.hWnd = new WindowInteropHelper(appbarWindow).Handle;
            // The ToolbarEdge value is passed to the shell as its edge code without translation.
            abd.uEdge = (int)edge;

            // TransformToDevice scales units to pixels and TransformFromDevice scales them back;
            // FromVisual needs a window that is already presented.
            Matrix matrix = PresentationSource.FromVisual(appbarWindow).CompositionTarget.TransformToDevice;
            Matrix matrixDevice = PresentationSource.FromVisual(appbarWindow).CompositionTarget.TransformFromDevice;

            Vector vector = childElement != null
                ? matrix.Transform(
                    new Vector(childElement.ActualWidth, childElement.ActualHeight))
                : matrix.Transform(
                    new Vector(appbarWindow.ActualWidth, appbarWindow.ActualHeight));

            // The strip is requested against the whole primary screen, and QUERYPOS below then
            // moves it clear of the taskbar and other appbars.
            Vector monitor = matrix.Transform(new Vector(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight));

            // Side edges span the full height and take their thickness from the width; top and
            // bottom span the full width and take it from the height.
            if (abd.uEdge == (int)ToolbarEdge.Left || abd.uEdge == (int)ToolbarEdge.Right)
            {
                abd.rc.top = 0;
                abd.rc.bottom = (int)monitor.Y;

                if (abd.uEdge == (int)ToolbarEdge.Left)
                {
                    abd.rc.left = 0;
                    abd.rc.right = (int)Math.Round(vector.X);
                }
                else
                {
                    abd.rc.right = (int)monitor.X;
                    abd.rc.left = abd.rc.right - (int)Math.Round(vector.X);
                }
            }
            else
            {
                abd.rc.left = 0;
                abd.rc.right = (int)monitor.X;

                if (abd.uEdge == (int)ToolbarEdge.Top)
                {
                    abd.rc.top = 0;
                    abd.rc.bottom = (int)Math.Round(vector.Y);
                }
                else
                {
                    abd.rc.bottom = (int)monitor.Y;
                    abd.rc.top = abd.rc.bottom - (int)Math.Round(vector.Y);
                }
            }

            // QUERYPOS may move the rectangle clear of the taskbar and other appbars; SETPOS then
            // reserves the adjusted area.
            NativeMethods.SHAppBarMessage(ABM_QUERYPOS, ref abd);
            NativeMethods.SHAppBarMessage(ABM_SETPOS, ref abd);

            Point pt = matrixDevice.Transform(new Point(abd.rc.left, abd.rc.top));
            // When the shell returns a zero-height rectangle, the top coordinate is used as the
            // height instead.
            Vector vectorDevice = matrixDevice.Transform(new Vector(
                                                                    abd.rc.right - abd.rc.left,
                                                                    abd.rc.bottom == abd.rc.top
                                                                        ? abd.rc.top
                                                                        : abd.rc.bottom - abd.rc.top
                                                                   ));
            // Clamped to zero because Size throws on negative values.
            vectorDevice.Y = vectorDevice.Y < 0 ? 0 : vectorDevice.Y;
            vectorDevice.X = vectorDevice.X < 0 ? 0 : vectorDevice.X;

            Rect toolbarRect = new Rect(pt, new Size(vectorDevice.X, vectorDevice.Y));

            // Resizing is deferred to ApplicationIdle instead of being done inside the current
            // call.
            appbarWindow.Dispatcher.BeginInvoke(
                                                DispatcherPriority.ApplicationIdle,
                                                new ResizeDelegate(DoResize),
                                                appbarWindow,
                                                toolbarRect);
        }
    }
}
