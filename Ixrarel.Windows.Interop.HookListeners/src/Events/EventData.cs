using System;

namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// A handler and the arguments to call it with, queued for later.
    /// </summary>
    public class EventData
    {
        public EventData(Delegate handler, EventArgs eventArgs)
        {
            Handler = handler;
            EventArgs = eventArgs;
        }

        public Delegate Handler { get; private set; }

        public EventArgs EventArgs { get; private set; }
    }
}
