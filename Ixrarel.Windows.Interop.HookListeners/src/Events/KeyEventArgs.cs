using System.Windows.Forms;

namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// A key event of the keyboard hook; setting Handled keeps the key from the focused application.
    /// </summary>
    public class KeyEventArgs : System.Windows.Forms.KeyEventArgs
    {
        public KeyEventArgs(Keys keyData) : base(keyData)
        {
        }
    }
}
