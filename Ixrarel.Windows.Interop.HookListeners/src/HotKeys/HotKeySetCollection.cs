using System.Collections.Generic;
using System.Linq;
using Ixrarel.Windows.Interop.HookListeners.Events;

namespace Ixrarel.Windows.Interop.HookListeners.HotKeys
{
    /// <summary>
    /// The hot key sets a listener watches, by name.
    /// </summary>
    public class HotKeySetCollection : Dictionary<string, HotKeySet>
    {
        /// <summary>
        /// True while the sets are being edited; keys are not matched meanwhile.
        /// </summary>
        public bool InitializeMode { get; set; }

        /// <summary>
        /// Feeds one key event to every set. Each set it completes fires: Reading and Global sets
        /// through the event processor, TelexAndHotKey sets at once with the set as sender.
        /// Returns true when the key is to be kept from the focused application: the key that fires
        /// a Global or TelexAndHotKey set, and its repeats while the set is held.
        /// </summary>
        internal bool ProcessKey(KeyEventArgsExt e)
        {
            if (InitializeMode)
                return false;
            bool handled = false;
            foreach (var set in Values.ToArray())
            {
                var match = set.ProcessKey(e.KeyCode, e.IsKeyDown);
                if (match == HotKeySet.KeyMatch.None)
                    continue;
                var keep = set.ProcessingMode != EventProcessingMode.Reading;
                handled |= keep;
                if (match == HotKeySet.KeyMatch.Held)
                    continue;
                if (set.ProcessingMode == EventProcessingMode.TelexAndHotKey)
                    set.Raise(set, e);
                else
                    EventProcessor.Raise(new HotKeySet.HotKeyHandler(set.Raise), set, e);
            }
            return handled;
        }
    }
}
