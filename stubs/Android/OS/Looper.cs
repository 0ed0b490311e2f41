// Stand-in for Android.OS.Looper and Android.OS.Handler (Mono.Android). The main looper is the
// SynchronizationContext of the app's one thread: it queues posted work (Handler.Post,
// Activity.RunOnUiThread, SynchronizationContext.Post, await continuations) and counts the
// async-void operations and tracked tasks in flight. The host runs it with RunUntilIdle.
//
//   Looper.MainLooper.RunUntilIdle(TimeSpan timeout) -> bool
//     runs posted work on the calling thread (which becomes the app's thread while it runs) until
//     the queue is empty, no delayed post is due within the timeout, and no async operation is
//     outstanding; an operation that waits for the user (an open dialog, a pending permission or
//     picker request) does not keep it busy once the queue has been quiet for QuietPeriod.
//     Returns false when the timeout passed first.
//   Looper.MainLooper.Track(Task) counts a fire-and-forget task as outstanding until it ends.
//   Exceptions thrown by posted work are recorded in AndroidHost.Errors (a phone would crash).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext
    {
        private readonly object gate = new object();
        private readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        private readonly List<(DateTime due, long seq, SendOrPostCallback callback, object state, object token)> delayed = new List<(DateTime, long, SendOrPostCallback, object, object)>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private int outstanding;
        private long sequence;
        private int runningThread;

        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        public static Looper MyLooper() => MainLooper;

        public static void Prepare()
        {
        }

        /// <summary>The thread that is running the looper now (or last ran it).</summary>
        public Java.Lang.Thread Thread => new Java.Lang.Thread(runningThread);

        /// <summary>True on the thread that runs the looper's work now.</summary>
        public bool IsCurrentThread => runningThread == System.Environment.CurrentManagedThreadId;

        /// <summary>Async operations (async void, tracked tasks) started and not yet completed.</summary>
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
            lock (gate)
            {
                queue.Enqueue((d, state));
            }
            signal.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (runningThread == System.Environment.CurrentManagedThreadId)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim(false))
            {
                Exception error = null;
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
                if (error != null)
                {
                    throw error;
                }
            }
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref outstanding);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            signal.Set();
        }

        /// <summary>Counts a fire-and-forget task as outstanding until it completes.</summary>
        public void Track(Task task)
        {
            if (task == null || task.IsCompleted)
            {
                return;
            }
            OperationStarted();
            task.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    var e = t.Exception.InnerExceptions.Count == 1 ? t.Exception.InnerException : t.Exception;
                    Post(_ => throw new AggregateException("A tracked task failed", e), null);
                }
                OperationCompleted();
            }, TaskScheduler.Default);
        }

        public void Post(Action action) => Post(_ => action(), null);

        public void PostDelayed(Action action, TimeSpan delay, object token = null)
        {
            lock (gate)
            {
                delayed.Add((DateTime.UtcNow + delay, ++sequence, _ => action(), null, token));
            }
            signal.Set();
        }

        public void RemoveDelayed(object token)
        {
            lock (gate)
            {
                delayed.RemoveAll(d => token == null || ReferenceEquals(d.token, token));
            }
        }

        /// <summary>Runs everything queued now (not delayed posts that are not due), on the calling thread.</summary>
        public void RunPending()
        {
            Run(() => DrainOnce());
        }

        /// <summary>
        /// Runs posted work until idle (see the file's head). Returns true when idle, false when
        /// the timeout passed first.
        /// </summary>
        public bool RunUntilIdle(TimeSpan timeout)
        {
            bool idle = false;
            Run(() => idle = Pump(timeout));
            return idle;
        }

        /// <summary>Runs an action as app code: on this thread, with this looper as the current context.</summary>
        public void Run(Action action)
        {
            var previousContext = Current;
            var previousThread = runningThread;
            runningThread = System.Environment.CurrentManagedThreadId;
            SetSynchronizationContext(this);
            try
            {
                action();
            }
            finally
            {
                SetSynchronizationContext(previousContext);
                runningThread = previousThread;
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
                var remaining = timeout - watch.Elapsed;
                TimeSpan? nextDue = null;
                lock (gate)
                {
                    foreach (var d in delayed)
                    {
                        var wait = d.due - DateTime.UtcNow;
                        if (nextDue == null || wait < nextDue)
                        {
                            nextDue = wait;
                        }
                    }
                }
                bool delayedBlocks = nextDue != null && nextDue < remaining;
                if (!delayedBlocks)
                {
                    if (OutstandingOperations <= 0)
                    {
                        return true;
                    }
                    if (IsWaitingForUser != null && IsWaitingForUser() && quiet.Elapsed >= QuietPeriod)
                    {
                        return true;
                    }
                }
                if (remaining <= TimeSpan.Zero)
                {
                    return false;
                }
                var waitFor = TimeSpan.FromMilliseconds(50);
                if (nextDue != null && nextDue < waitFor)
                {
                    waitFor = nextDue.Value < TimeSpan.Zero ? TimeSpan.Zero : nextDue.Value;
                }
                signal.WaitOne(waitFor);
            }
        }

        /// <summary>Runs the work queued now and the delayed work that is due; true if anything ran.</summary>
        private bool DrainOnce()
        {
            var batch = new List<(SendOrPostCallback, object)>();
            lock (gate)
            {
                var now = DateTime.UtcNow;
                delayed.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
                while (delayed.Count > 0 && delayed[0].due <= now)
                {
                    queue.Enqueue((delayed[0].callback, delayed[0].state));
                    delayed.RemoveAt(0);
                }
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
                catch (Exception e)
                {
                    if (UnhandledException != null)
                    {
                        UnhandledException(e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return batch.Count > 0;
        }

        /// <summary>Drops all queued and delayed work and forgets outstanding operations (host restart).</summary>
        public void Reset()
        {
            lock (gate)
            {
                queue.Clear();
                delayed.Clear();
            }
            Interlocked.Exchange(ref outstanding, 0);
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        public Handler() : this(Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            this.looper = looper ?? Looper.MainLooper;
        }

        public Looper Looper => looper;

        public bool Post(Action action)
        {
            looper.PostDelayed(action, TimeSpan.Zero, this);
            return true;
        }

        public bool Post(Java.Lang.IRunnable runnable) => Post(runnable.Run);

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.PostDelayed(action, TimeSpan.FromMilliseconds(Math.Max(0, delayMillis)), this);
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(runnable.Run, delayMillis);

        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            looper.RemoveDelayed(this);
        }
    }
}

namespace Java.Lang
{
    public sealed class Thread : Object
    {
        internal Thread(int managedId)
        {
            ManagedId = managedId;
        }

        public int ManagedId { get; }

        public static Thread CurrentThread() => new Thread(System.Environment.CurrentManagedThreadId);

        public override bool Equals(object obj) => obj is Thread t && t.ManagedId == ManagedId;

        public override int GetHashCode() => ManagedId;
    }
}
