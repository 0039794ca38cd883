using System;
using Ixrarel.Windows.Interop.HookListeners.Events;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    /// <summary>
    /// Mouse buttons pressed and released anywhere on the desktop.
    /// </summary>
    public interface IMouseHookListener
    {
        bool Enabled { get; set; }

        event EventHandler<MouseEventExtArgs> MouseDown;

        event EventHandler<MouseEventExtArgs> MouseUp;
    }
}
