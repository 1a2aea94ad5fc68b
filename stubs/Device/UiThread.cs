// The phone's UI thread: one message loop with a SynchronizationContext. It is also Xamarin.Forms'
// IPlatformServices (BeginInvokeOnMainThread, StartTimer), and it tells when the app has gone quiet.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Stubs.Device
{
    sealed class UiThread : SynchronizationContext, IPlatformServices, IDisposable
    {
        const int QuietMs = 150;
        const int RecentMs = 10000;

        // The phone whose app started the running code: it flows with the code into its tasks, timers and connections.
        static readonly AsyncLocal<UiThread> process = new AsyncLocal<UiThread>();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly HashSet<Timer> timers = new HashSet<Timer>();
        readonly List<long> operations = new List<long>();
        readonly Thread thread;
        readonly Action<Exception> crashed;
        long lastWork = Now;
        volatile bool working;

        public UiThread(Action<Exception> crashed)
        {
            this.crashed = crashed;
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        static long Now => Environment.TickCount64;

        public bool IsInvokeRequired => Thread.CurrentThread != thread;

        void Loop()
        {
            SetSynchronizationContext(this);
            process.Value = this;
            foreach (var work in queue.GetConsumingEnumerable())
            {
                working = true;
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    crashed(ex);
                }
                finally
                {
                    working = false;
                    lastWork = Now;
                }
            }
        }

        // Work that an app posts goes to its own phone's UI thread, and is lost once that app is closed (its process
        // ended); code from outside any app (tests, a closed device's caller) runs at once, as Device does unset.
        void Enqueue(Action work)
        {
            var owner = process.Value;
            if (owner != null && owner != this)
            {
                owner.Enqueue(work);
                return;
            }
            if (owner == null && queue.IsAddingCompleted)
            {
                work();
                return;
            }
            lastWork = Now;
            try
            {
                queue.Add(work);
            }
            catch (InvalidOperationException)
            {
                // The phone is off.
            }
        }

        /// <summary>
        /// The base SynchronizationContext hands Post callbacks to the thread pool; here they go
        /// through Enqueue onto this UI loop (or the owning app's), and they are dropped once the
        /// queue is completed.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Enqueue(() => d(state));
        }

        /// <summary>
        /// The base SynchronizationContext runs a Send callback at once on the calling thread; here
        /// it runs on this UI thread through Invoke, the caller blocks until it finishes, and any
        /// exception is rethrown to the caller.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() =>
            {
                d(state);
                return 0;
            });
        }

        /// <summary>
        /// The base class returns a new SynchronizationContext here; returning this same instance
        /// keeps every captured copy posting to this UI loop.
        /// </summary>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // Running async void methods (event handlers, OnAppearing...) count as work for a while.
        public override void OperationStarted()
        {
            // The base class does nothing on OperationStarted; this records a start time that
            // IsIdle checks against its 10-second window, and OperationCompleted removes the last
            // recorded entry.
            lock (operations)
            {
                operations.Add(Now);
            }
        }

        public override void OperationCompleted()
        {
            lock (operations)
            {
                if (operations.Count > 0)
                {
                    operations.RemoveAt(operations.Count - 1);
                }
            }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            Enqueue(action);
        }

        // Like Device.StartTimer on Android: the callback runs on the UI thread and again while it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Enqueue(() =>
            {
                var again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    lock (timers)
                    {
                        if (again && timers.Contains(timer))
                        {
                            timer.Change(interval, Timeout.InfiniteTimeSpan);
                        }
                        else
                        {
                            timers.Remove(timer);
                            timer.Dispose();
                        }
                    }
                }
            }));
            lock (timers)
            {
                timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        public T Invoke<T>(Func<T> f)
        {
            if (!IsInvokeRequired)
            {
                return f();
            }
            if (queue.IsAddingCompleted)
            {
                throw new ObjectDisposedException("UI thread");
            }
            var result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try
                    {
                        result = f();
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        // Idle: nothing queued or running for a quiet moment, and (unless the app waits for the user)
        // no recent async handler or HTTP request still under way.
        public bool IsIdle(bool waitingForUser)
        {
            if (working || queue.Count > 0 || Now - lastWork < QuietMs)
            {
                return false;
            }
            if (waitingForUser)
            {
                return true;
            }
            lock (operations)
            {
                if (operations.Any(t => Now - t < RecentMs))
                {
                    return false;
                }
            }
            return !HttpWatch.Busy(RecentMs);
        }

        public void WaitIdle(Func<bool> waitingForUser, int capMs)
        {
            var end = Now + capMs;
            while (Now < end && !IsIdle(waitingForUser()))
            {
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            lock (timers)
            {
                foreach (var timer in timers)
                {
                    timer.Dispose();
                }
                timers.Clear();
            }
            queue.CompleteAdding();
            if (IsInvokeRequired)
            {
                thread.Join(2000);
            }
        }
    }

    // Counts HttpClient requests in flight, from the events of .NET's HTTP DiagnosticListener.
    static class HttpWatch
    {
        static readonly ConcurrentDictionary<object, long> inFlight = new ConcurrentDictionary<object, long>();
        static IDisposable subscription;

        public static void Start()
        {
            subscription ??= DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent));
                }
            }));
        }

        static void OnEvent(KeyValuePair<string, object> e)
        {
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value);
            if (request == null)
            {
                return;
            }
            if (e.Key.EndsWith(".Start"))
            {
                inFlight[request] = Environment.TickCount64;
            }
            else if (e.Key.EndsWith(".Stop"))
            {
                inFlight.TryRemove(request, out _);
            }
        }

        public static bool Busy(int recentMs)
        {
            var now = Environment.TickCount64;
            return inFlight.Values.Any(t => now - t < recentMs);
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnNext(T value)
            {
                next(value);
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
