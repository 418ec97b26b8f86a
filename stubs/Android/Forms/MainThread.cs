/*
 * Stand-in only: the phone's one UI thread, as Android's main looper. Work posted to it runs in
 * order on that thread; it is the thread's synchronization context, so async continuations come
 * back to it. It knows when the app is idle: nothing queued, no async handler running (unless it
 * waits for an open alert) and no HTTP request in flight.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace StandIn
{
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int queued, operations;
        static int requests;

        public static MainThread Current { get; private set; }

        /// <summary>Set while an alert or action sheet waits for the user: the handler awaiting it does not keep the app busy.</summary>
        public static Func<bool> WaitsForUser;

        public MainThread()
        {
            HttpWatch.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
            Current = this;
        }

        public bool IsMainThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Phone.Report("unhandled exception: " + ex);
                }
                finally
                {
                    Interlocked.Decrement(ref queued);
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref queued);
            queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        /// <summary>Runs the function on the UI thread and waits for it; its exception is thrown here.</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (IsMainThread)
                return f();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { result = f(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return result;
        }

        public void Invoke(Action a)
        {
            Invoke<object>(() => { a(); return null; });
        }

        bool Busy
        {
            get
            {
                var waiting = WaitsForUser != null && WaitsForUser();
                return Volatile.Read(ref queued) > 0 || Volatile.Read(ref requests) > 0 || (Volatile.Read(ref operations) > 0 && !waiting);
            }
        }

        /// <summary>Waits until the app has been idle for a moment, at most the given time; false when it never was.</summary>
        public bool WaitIdle(TimeSpan max)
        {
            var watch = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (watch.Elapsed < max)
            {
                if (Busy)
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= 40)
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        /// <summary>Counts HTTP requests in flight through the runtime's HTTP diagnostics.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static HttpWatch instance;

            public static void Start()
            {
                if (instance != null)
                    return;
                instance = new HttpWatch();
                DiagnosticListener.AllListeners.Subscribe(instance);
            }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, (name, a, b) => true);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref requests);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref requests);
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
