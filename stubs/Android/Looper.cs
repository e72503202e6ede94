// Stand-in for Android's main thread: one thread runs every piece of the app's work, in the order posted. It counts
// the running async void methods and the app's HTTP requests, so that the phone knows when a tap has settled.
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Metrics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : SynchronizationContext, IDisposable
    {
        static int requests;
        static readonly MeterListener Http = new MeterListener();

        static Looper()
        {
            Http.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    listener.EnableMeasurementEvents(instrument);
            };
            Http.SetMeasurementEventCallback<long>((instrument, change, tags, state) => Interlocked.Add(ref requests, (int)change));
            Http.Start();
        }

        readonly BlockingCollection<(Action Work, bool OfApp)> queue = new BlockingCollection<(Action, bool)>();
        readonly Thread thread;
        int pending, operations;

        public Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>
        /// Called after each piece of work; the screen sends Appearing and Disappearing there.
        /// </summary>
        public Action AfterEach { get; set; }

        /// <summary>
        /// How many running async void methods only wait for an answer (the open alerts).
        /// </summary>
        public Func<int> Waiting { get; set; }

        /// <summary>
        /// Called with an exception that escaped the app; the app has then ended and runs nothing more.
        /// </summary>
        public Action<Exception> Crashed { get; set; }

        public bool Ended { get; private set; }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback work, object state)
        {
            Interlocked.Increment(ref pending);
            try
            {
                queue.Add((() => work(state), true));
            }
            catch (InvalidOperationException)
            {
                // The phone is off: nothing runs any more.
            }
        }

        public override void Send(SendOrPostCallback work, object state)
        {
            if (IsCurrent)
                work(state);
            else
                Invoke(() => { work(state); return 0; });
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>
        /// Runs the phone's work on the main thread, even after the app has ended, and waits for its result.
        /// </summary>
        public T Invoke<T>(Func<T> work)
        {
            T result = default;
            using (var done = new ManualResetEventSlim())
            {
                Interlocked.Increment(ref pending);
                queue.Add((() => { try { result = work(); } finally { done.Set(); } }, false));
                done.Wait();
            }
            return result;
        }

        /// <summary>
        /// Waits until no work is queued or running, no request is out and every running async void method only
        /// waits for an answer, for a short quiet spell; false when that has not come within the timeout.
        /// </summary>
        public bool Settle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < end)
            {
                var busy = !Ended && (Volatile.Read(ref pending) > 0 || Volatile.Read(ref requests) > 0
                    || Volatile.Read(ref operations) > (Waiting?.Invoke() ?? 0));
                if (busy)
                    quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(50))
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, ofApp) in queue.GetConsumingEnumerable())
            {
                try
                {
                    if (!Ended || !ofApp)
                        work();
                    if (!Ended)
                        AfterEach?.Invoke();
                }
                catch (Exception e)
                {
                    Ended = true;
                    Crashed?.Invoke(e);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }
    }
}
