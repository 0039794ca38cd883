/*
 * Runs queued hook events one at a time, in FIFO order, on a single background task that the
 * constructor starts. Add enqueues an item and sets an AutoResetEvent. The worker wakes, drains
 * the whole queue and invokes each item's handler with the number of items still waiting and the
 * item's event args. Dispose cancels, wakes the worker and blocks until it exits.
 */
using Ixrarel.Windows.Interop.HookListeners.Events;

using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Ixrarel.Windows.Common.CommonHelpers;

public sealed class ConcurrentQueueProcessor : IDisposable
{
    private readonly ConcurrentQueue<EventData> concurrentQueue;
    private readonly Task executor;
    private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
    /// <summary>
    /// Several Sets made before the worker waits collapse into one wake-up, but the inner loop
    /// drains everything, so no item is skipped.
    /// </summary>
    private AutoResetEvent signal = new AutoResetEvent(false);
    /// <summary>
    /// True only while a handler call is in progress.
    /// </summary>
    public volatile bool IsRunning;

    public bool Enabled { get; set; } = true;


    public ConcurrentQueueProcessor()
    {
        this.concurrentQueue = new ConcurrentQueue<EventData>();

        this.executor = Task.Run(() => { this.Execute(this.concurrentQueue, this.cancellationTokenSource.Token); });
    }

    public bool IsEmpty
    {
        get
        {
            return this.concurrentQueue.Count == 0;
        }
    }

    public void Add(EventData item)
    {
        // While Enabled is false, or after cancellation, items are dropped silently rather than
        // kept.
        if (!this.Enabled)
        {
            return;
        }

        if (this.cancellationTokenSource.IsCancellationRequested)
        {
            return;
        }

        this.concurrentQueue.Enqueue(item);
        this.signal.Set();
    }

    private void Execute(ConcurrentQueue<EventData> queue, CancellationToken cancellationToken)
    {
        while (this.signal.WaitOne())
        {
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }

            while (queue.Count > 0)
            {
                if (queue.TryPeek(out EventData data))
                {
                    queue.TryDequeue(out data);

                    // After cancellation, items still in the queue are abandoned.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    this.IsRunning = true;
                    try
                    {
                        // The handler gets the count left after dequeuing: with three items
                        // queued, the first call gets 2. The handler must therefore accept an int
                        // and the event args.
                        data.Handler.DynamicInvoke(queue.Count, data.EventArgs);
                    }
                    catch (Exception)
                    {
                        // A failing handler does not stop the worker; later events still run.
                    }
                    finally
                    {
                        this.IsRunning = false;
                    }
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
            }
        }
    }
    public void Dispose()
    {
        this.cancellationTokenSource.Cancel();
        // Without this Set the worker would stay blocked in WaitOne, and executor.Wait would never
        // return.
        this.signal.Set();
        this.executor.Wait();
        this.cancellationTokenSource.Dispose();
    }
}
