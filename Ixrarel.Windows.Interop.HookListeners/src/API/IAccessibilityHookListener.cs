using System;
using Ixrarel.Windows.Interop.HookListeners.Events;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    /// <summary>
    /// Focus changes and caret moves in any window (accessibility events).
    /// </summary>
    public interface IAccessibilityHookListener
    {
        bool Enabled { get; set; }

        event EventHandler<AccessibleEventArgs> FocusChanged;

        event EventHandler<AccessibleEventArgs> CaretMoved;
    }
}
