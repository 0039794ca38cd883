using System;
using System.Windows;
using Ixrarel.Windows.Interop.EditDocHandler;
using Ixrarel.Windows.Interop.EditDocHandler.WinAPI;
using Ixrarel.WindowsAPI;

namespace Ixrarel.Windows.Common.CommonHelpers
{
    /// <summary>
    /// The edit control of the active document (e.g. Notepad): caret position and screen points.
    /// </summary>
    public class EditWindowHandle
    {
        private readonly IAutofacContainersBridge _containersBridge;
        private readonly EditDocHandlerManager _editDocHandlerManager = new EditDocHandlerManager(new EditDocHandlerWinapiMethods());

        public EditWindowHandle(IAutofacContainersBridge containersBridge)
        {
            _containersBridge = containersBridge;
        }

        private IntPtr Hwnd => _containersBridge.ActiveDocumentHandler.Hwnd;

        /// <summary>
        /// Character index of the caret.
        /// </summary>
        public int GetCursorPos()
        {
            return _editDocHandlerManager.GetCurrentPosition(Hwnd, out _);
        }

        /// <summary>
        /// Screen coordinates of a point given in the edit control's client coordinates.
        /// </summary>
        public Point GetElementScreenPosition(int x, int y)
        {
            var point = new POINT(x, y);
            NativeMethods.ClientToScreen(Hwnd, ref point);
            return new Point(point.x, point.y);
        }
    }
}
