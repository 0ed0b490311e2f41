// Stand-in for Android.OS.Looper (Mono.Android). The main looper is the SynchronizationContext of
// the app's one thread: it queues posted work (SynchronizationContext.Post, await continuations)
// and counts the async-void operations in flight.
//
//   Looper.MainLooper.RunUntilIdle(TimeSpan timeout) -> bool
//     runs posted work on the calling thread (which becomes the app's thread while it runs) until
//     the queue is empty and no async operation is outstanding; an operation that waits for the
//     user (an open dialog, a pending permission or picker request) does not keep it busy once
//     the queue has been quiet for QuietPeriod. Returns false when the timeout passed first.
//   Exceptions thrown by posted work go to UnhandledException (the host records them).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private int outstanding;

        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>Async operations (async void) started and not yet completed.</summary>
        public int OutstandingOperations => Volatile.Read(ref outstanding);

        /// <summary>How long the queue must stay quiet before a wait for the user counts as idle.</summary>
        public TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>Set by the host: true while the app waits for the user (dialog, permission, picker).</summary>
        public Func<bool> IsWaitingForUser { get; set; }

        /// <summary>Called with each exception that posted work throws.</summary>
        public Action<Exception> UnhandledException { get; set; }

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue((d, state));
            }
            signal.Set();
        }

        public override void OperationStarted() => Interlocked.Increment(ref outstanding);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            signal.Set();
        }

        public void Post(Action action) => Post(_ => action(), null);

        /// <summary>Runs posted work until idle (see the file's head); false when the timeout passed first.</summary>
        public bool RunUntilIdle(TimeSpan timeout)
        {
            bool idle = false;
            Run(() => idle = Pump(timeout));
            return idle;
        }

        /// <summary>Runs an action as app code, with this looper as the current context.</summary>
        public void Run(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        private bool Pump(TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (true)
            {
                if (DrainOnce())
                {
                    quiet.Restart();
                    continue;
                }
                if (OutstandingOperations <= 0 || IsWaitingForUser != null && IsWaitingForUser() && quiet.Elapsed >= QuietPeriod)
                {
                    return true;
                }
                if (watch.Elapsed >= timeout)
                {
                    return false;
                }
                signal.WaitOne(50);
            }
        }

        /// <summary>Runs the work queued now; true if anything ran.</summary>
        private bool DrainOnce()
        {
            var batch = new List<(SendOrPostCallback callback, object state)>();
            lock (queue)
            {
                while (queue.Count > 0)
                {
                    batch.Add(queue.Dequeue());
                }
            }
            foreach (var (callback, state) in batch)
            {
                try
                {
                    callback(state);
                }
                catch (Exception e) when (UnhandledException != null)
                {
                    UnhandledException(e);
                }
            }
            return batch.Count > 0;
        }

        /// <summary>Drops all queued work and forgets outstanding operations (host restart).</summary>
        public void Reset()
        {
            lock (queue)
            {
                queue.Clear();
            }
            Interlocked.Exchange(ref outstanding, 0);
        }
    }
}
