using System;
using Ixrarel.Windows.Interop.HookListeners.Events;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    /// <summary>
    /// Owns the system-wide hooks and raises their raw events on the thread that installed them.
    /// A key or mouse event whose Handled is set by a handler is kept from the other applications.
    /// </summary>
    public interface IHooksService
    {
        event EventHandler<KeyEventArgsExt> KeyEvent;

        event EventHandler<MouseEventExtArgs> MouseEvent;

        event EventHandler<AccessibleEventArgs> AccessibleEvent;

        void InstallKeyboardHook();

        void InstallMouseHook();

        void InstallAccessibilityHook();
    }
}
