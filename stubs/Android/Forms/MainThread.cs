// Stands in for Android's main thread: its looper, its handler's delayed messages (on the device's clock) and its synchronization context.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace StandIn
{
    /// <summary>
    /// The app's main (UI) thread: one looper running posted work in order, and the timers of
    /// Device.StartTimer, due on the device's clock. <see cref="Advance"/> runs that clock ahead.
    /// </summary>
    public static class MainThread
    {
        private static readonly object gate = new object();
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static readonly List<(TimeSpan Due, Action Run)> timers = new List<(TimeSpan, Action)>();
        private static readonly Stopwatch uptime = Stopwatch.StartNew();
        private static TimeSpan ahead;
        private static Thread thread;
        private static bool running;
        private static int operations;

        /// <summary>
        /// Runs after each piece of work, as Android lays out and draws after each message.
        /// </summary>
        internal static event Action Idle;

        /// <summary>
        /// The device's clock for timers: time since start, plus what <see cref="Advance"/> added.
        /// </summary>
        public static TimeSpan Now
        {
            get
            {
                lock (gate)
                {
                    return uptime.Elapsed + ahead;
                }
            }
        }

        public static bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>
        /// Starts the looper thread.
        /// </summary>
        public static void Start()
        {
            thread = new Thread(Loop) { Name = "main", IsBackground = true };
            thread.Start();
        }

        public static void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs the action once the device's clock has gone on by the delay.
        /// </summary>
        public static void PostDelayed(Action action, TimeSpan delay)
        {
            lock (gate)
            {
                timers.Add((uptime.Elapsed + ahead + delay, action));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs the function on the main thread and waits for its result.
        /// </summary>
        public static T Invoke<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        /// <summary>
        /// Runs the device's clock ahead by the span, running each timer that falls due on the way
        /// in turn, with the work it starts.
        /// </summary>
        public static void Advance(TimeSpan span, TimeSpan cap)
        {
            TimeSpan target = Now + span;
            while (true)
            {
                lock (gate)
                {
                    if (timers.Count == 0)
                    {
                        break;
                    }
                    TimeSpan next = timers[0].Due;
                    foreach (var timer in timers)
                    {
                        next = timer.Due < next ? timer.Due : next;
                    }
                    if (next > target)
                    {
                        break;
                    }
                    TimeSpan now = uptime.Elapsed + ahead;
                    if (next > now)
                    {
                        ahead += next - now;
                    }
                    Monitor.PulseAll(gate);
                }
                WaitForIdle(TimeSpan.Zero, cap);
            }
            lock (gate)
            {
                TimeSpan now = uptime.Elapsed + ahead;
                if (target > now)
                {
                    ahead += target - now;
                }
            }
        }

        /// <summary>
        /// Waits until the app is idle for the settle time: no work queued or running, no timer due,
        /// no async handler of the main thread unfinished (unless the screen waits for an answer)
        /// and no HTTP request in flight; at most for the cap.
        /// </summary>
        public static bool WaitForIdle(TimeSpan settle, TimeSpan cap)
        {
            var clock = Stopwatch.StartNew();
            TimeSpan quietSince = TimeSpan.Zero;
            bool quiet = false;
            while (clock.Elapsed < cap)
            {
                bool idle;
                lock (gate)
                {
                    TimeSpan now = uptime.Elapsed + ahead;
                    idle = queue.Count == 0 && !running && !timers.Exists(t => t.Due <= now) && HttpWatch.InFlight == 0;
                }
                idle = idle && (Volatile.Read(ref operations) == 0 || Screen.Question != null);
                if (idle && !quiet)
                {
                    quietSince = clock.Elapsed;
                }
                quiet = idle;
                if (quiet && clock.Elapsed - quietSince >= settle)
                {
                    return true;
                }
                Thread.Sleep(1);
            }
            return false;
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            HttpWatch.Start();
            while (true)
            {
                Action action;
                lock (gate)
                {
                    while (true)
                    {
                        TimeSpan now = uptime.Elapsed + ahead;
                        int due = -1;
                        for (int i = 0; i < timers.Count; i++)
                        {
                            due = timers[i].Due <= now && (due < 0 || timers[i].Due < timers[due].Due) ? i : due;
                        }
                        if (due >= 0)
                        {
                            action = timers[due].Run;
                            timers.RemoveAt(due);
                            break;
                        }
                        if (queue.Count > 0)
                        {
                            action = queue.Dequeue();
                            break;
                        }
                        TimeSpan wait = TimeSpan.FromMilliseconds(500);
                        foreach (var timer in timers)
                        {
                            wait = timer.Due - now < wait ? timer.Due - now : wait;
                        }
                        Monitor.Wait(gate, wait);
                    }
                    running = true;
                }
                // An exception here is unhandled, as on Android's main thread: the app dies.
                action();
                Idle?.Invoke();
                lock (gate)
                {
                    running = false;
                }
            }
        }

        /// <summary>
        /// The main thread's synchronization context: awaits on the main thread come back to it, and
        /// its async handlers are counted until they end.
        /// </summary>
        private class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsCurrent)
                {
                    d(state);
                }
                else
                {
                    Invoke(() =>
                    {
                        d(state);
                        return true;
                    });
                }
            }

            public override void OperationStarted() => Interlocked.Increment(ref operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref operations);

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
