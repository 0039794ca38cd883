using Ixrarel.Windows.Interop.HookListeners.HotKeys;

namespace Ixrarel.Windows.Interop.HookListeners.API
{
    /// <summary>
    /// Watches the keyboard for the hot key sets of its collection and hands on the other keys.
    /// </summary>
    public interface IHotKeySetsListener
    {
        bool Enabled { get; set; }

        HotKeySetCollection HotKeyCollection { get; }

        /// <summary>
        /// A key pressed that no hot key set kept from the focused application.
        /// </summary>
        event System.Windows.Forms.KeyEventHandler KeyDown;
    }
}
