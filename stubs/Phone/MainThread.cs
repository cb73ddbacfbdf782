// Phone stand-in: the phone's main (UI) thread, a single thread with a work queue.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace PhoneStandIn
{
    /// <summary>
    /// A single-threaded SynchronizationContext: everything posted runs in order on one thread.
    /// "Settled" means the queue stayed empty for a quiet period and no outside work is pending.
    /// </summary>
    public sealed class MainThread : SynchronizationContext
    {
        readonly object _gate = new object();
        readonly Queue<(SendOrPostCallback Callback, object State)> _queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        bool _stopping;
        bool _busy;
        long _lastActivity;

        /// <summary>How long a call from another thread waits for the main thread to take it.</summary>
        public static TimeSpan BlockedAfter { get; set; } = TimeSpan.FromSeconds(60);

        /// <summary>Called with what a work item threw (the app would crash on a phone).</summary>
        public Action<Exception> Error { get; set; }

        /// <summary>Runs after each work item, on this thread (the "renderer" looks at the pages).</summary>
        public Action AfterWork { get; set; }

        /// <summary>Counts work outside the queue that will come back to it (HTTP requests, background tasks not yet started).</summary>
        public Func<int> PendingOutside { get; set; }

        readonly CultureInfo _culture;

        /// <summary>Starts the thread; the culture is the phone's language.</summary>
        public MainThread(CultureInfo culture)
        {
            _culture = culture;
            _thread = new Thread(Run) { IsBackground = true, Name = "phone main thread" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_gate)
            {
                if (_stopping)
                    return;
                _queue.Enqueue((d, state));
                _lastActivity = _clock.ElapsedMilliseconds;
                Monitor.Pulse(_gate);
            }
        }

        public void Post(Action action) => Post(_ => action(), null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                }, null);
                if (!done.Wait(BlockedAfter))
                    throw new TimeoutException("the phone's main thread is blocked");
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Runs the function on the main thread and returns its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            Send(_ => result = func(), null);
            return result;
        }

        public void Invoke(Action action) => Send(_ => action(), null);

        /// <summary>Waits until the queue has stayed empty for the quiet period (at most maxWait).</summary>
        public bool WaitSettled(TimeSpan quiet, TimeSpan maxWait)
        {
            var start = _clock.ElapsedMilliseconds;
            while (true)
            {
                lock (_gate)
                {
                    var now = _clock.ElapsedMilliseconds;
                    var outside = PendingOutside?.Invoke() ?? 0;
                    if (outside > 0)
                        _lastActivity = now;
                    else if (_queue.Count == 0 && !_busy && now - _lastActivity >= quiet.TotalMilliseconds)
                        return true;
                    if (now - start >= maxWait.TotalMilliseconds)
                        return false;
                }
                Thread.Sleep(10);
            }
        }

        public void Stop()
        {
            lock (_gate)
            {
                _stopping = true;
                _queue.Clear();
                Monitor.Pulse(_gate);
            }
            if (!IsCurrent)
                _thread.Join(2000);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            CultureInfo.CurrentCulture = _culture;
            CultureInfo.CurrentUICulture = _culture;
            while (true)
            {
                (SendOrPostCallback Callback, object State) item;
                lock (_gate)
                {
                    while (_queue.Count == 0 && !_stopping)
                        Monitor.Wait(_gate);
                    if (_stopping)
                        return;
                    item = _queue.Dequeue();
                    _busy = true;
                }
                try
                {
                    item.Callback(item.State);
                }
                catch (Exception ex)
                {
                    Error?.Invoke(ex);
                }
                try
                {
                    AfterWork?.Invoke();
                }
                catch (Exception ex)
                {
                    Error?.Invoke(ex);
                }
                lock (_gate)
                {
                    _busy = false;
                    _lastActivity = _clock.ElapsedMilliseconds;
                }
            }
        }
    }
}
