using System.Windows.Forms;

namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// A mouse event of the low-level mouse hook, in screen coordinates.
    /// </summary>
    public class MouseEventExtArgs : MouseEventArgs
    {
        public MouseEventExtArgs(MouseButtons button, int clicks, int x, int y, int delta, bool isMouseButtonDown)
            : base(button, clicks, x, y, delta)
        {
            IsMouseButtonDown = isMouseButtonDown;
        }

        public bool IsMouseButtonDown { get; private set; }
    }
}
