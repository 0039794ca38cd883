using System;
using System.Collections.Concurrent;
using System.Threading;
using Ixrarel.Windows.Logger;

namespace Ixrarel.Windows.Interop.HookListeners.Events
{
    /// <summary>
    /// Runs the handlers of hook events on its own thread, so that the hook callbacks return at
    /// once. Handlers get the processor as sender. The last processor started serves all
    /// listeners; before one is started, events are raised directly by their listener.
    /// </summary>
    public class EventProcessor : IDisposable
    {
        private static readonly ILogger logger = Logger.Logger.Current.Get(typeof(EventProcessor));
        private static EventProcessor current;

        private readonly BlockingCollection<EventData> queue = new BlockingCollection<EventData>();
        private Thread thread;

        public void Start()
        {
            if (thread != null)
                return;
            thread = new Thread(Run) { IsBackground = true, Name = nameof(EventProcessor) };
            thread.Start();
            current = this;
        }

        public void Add(EventData data)
        {
            queue.Add(data);
        }

        /// <summary>
        /// Queues the handler on the running processor, or calls it now with the given sender.
        /// </summary>
        internal static void Raise(Delegate handler, object sender, EventArgs e)
        {
            if (handler == null)
                return;
            var processor = current;
            if (processor != null && !processor.queue.IsAddingCompleted)
                processor.Add(new EventData(handler, e));
            else
                handler.DynamicInvoke(sender, e);
        }

        private void Run()
        {
            foreach (var data in queue.GetConsumingEnumerable())
            {
                try
                {
                    data.Handler.DynamicInvoke(this, data.EventArgs);
                }
                catch (Exception ex)
                {
                    logger.Error("Hook event handler failed", ex);
                }
            }
        }

        public void Dispose()
        {
            if (current == this)
                current = null;
            queue.CompleteAdding();
        }
    }
}
