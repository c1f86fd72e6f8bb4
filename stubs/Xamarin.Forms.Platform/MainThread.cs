// Stand-in for the phone's main thread: async continuations and BeginInvokeOnMainThread come back to it, and it
// runs until the app is idle (no queued work and no async void method still running).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms.Platform
{
    /// <summary>
    /// Queues callbacks for RunUntilIdle instead of sending them to the thread pool, as the base
    /// SynchronizationContext does.
    /// </summary>
    sealed class MainThread : SynchronizationContext
    {
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        int running;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                Monitor.PulseAll(queue);
            }
        }

        public override void OperationStarted()
        {
            lock (queue)
                running++;
        }

        public override void OperationCompleted()
        {
            lock (queue)
            {
                running--;
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// Returns this same instance rather than a new base context, so every copy shares one
        /// queue and one count.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        public void RunUntilIdle(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                while (true)
                {
                    KeyValuePair<SendOrPostCallback, object> next;
                    lock (queue)
                    {
                        while (queue.Count == 0 && running > 0)
                            if (!Monitor.Wait(queue, TimeSpan.FromSeconds(30)))
                                throw new TimeoutException("The app did not become idle.");
                        if (queue.Count == 0)
                            return;
                        next = queue.Dequeue();
                    }
                    next.Key(next.Value);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
