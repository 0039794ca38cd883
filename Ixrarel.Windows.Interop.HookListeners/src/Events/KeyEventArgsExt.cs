using System.Windows.Forms;

namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// A key event with the character it types and the keyboard state it was typed with.
    /// </summary>
    public class KeyEventArgsExt : KeyEventArgs
    {
        public KeyEventArgsExt(Keys keyData) : base(keyData)
        {
            KbdStateBytes = new byte[256];
        }

        public KeyEventArgsExt(Keys keyData, bool isKeyDown, char unicodeChar, byte[] kbdStateBytes) : base(keyData)
        {
            IsKeyDown = isKeyDown;
            UnicodeChar = unicodeChar;
            KbdStateBytes = kbdStateBytes;
        }

        public bool IsKeyDown { get; private set; }

        /// <summary>
        /// The character the key types with the active layout, or '\0'.
        /// </summary>
        public char UnicodeChar { get; private set; }

        /// <summary>
        /// The 256 key states (GetKeyboardState) at the time of the key.
        /// </summary>
        public byte[] KbdStateBytes { get; private set; }
    }
}
