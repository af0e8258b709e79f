// Stand-in for Android's main looper (Android.OS.Looper.MainLooper): the device's one UI thread.
// Not part of Mono.Android's surface used by the app; the device side (Android.StandIn) drives it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.StandIn
{
    /// <summary>The UI thread: runs posted actions in order (delayed ones when due) under its own SynchronizationContext.</summary>
    public sealed class Looper
    {
        sealed class Item { public long Due; public long Seq; public Action Action; }

        readonly object gate = new object();
        readonly List<Item> queue = new List<Item>();
        readonly Thread thread;
        long seq;
        bool quit, running;

        public Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        /// <summary>Raised on the UI thread when a posted action throws (an app crash on a real device).</summary>
        public event Action<Exception> Crashed;

        public Thread Thread => thread;
        public bool IsCurrentThread => Thread.CurrentThread == thread;
        static long Now => Environment.TickCount64;

        public void Post(Action action) => PostDelayed(action, 0);

        public void PostDelayed(Action action, long delayMillis)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (gate)
            {
                if (quit) return;
                var item = new Item { Due = Now + Math.Max(0, delayMillis), Seq = ++seq, Action = action };
                int i = queue.Count;
                while (i > 0 && (queue[i - 1].Due > item.Due)) i--;
                queue.Insert(i, item);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>True when nothing runs and nothing is due within <paramref name="horizonMillis"/>.</summary>
        public bool IsIdle(long horizonMillis = 0)
        {
            lock (gate)
                return !running && (queue.Count == 0 || queue[0].Due > Now + horizonMillis);
        }

        /// <summary>Runs the function on the UI thread and waits for its result (inline when already there).</summary>
        public T Invoke<T>(Func<T> func, int timeoutMillis = 30000)
        {
            if (IsCurrentThread) return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(timeoutMillis)) throw new TimeoutException("the UI thread did not answer in time");
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public void Invoke(Action action, int timeoutMillis = 30000) => Invoke<object>(() => { action(); return null; }, timeoutMillis);

        public void Quit()
        {
            lock (gate) { quit = true; queue.Clear(); Monitor.PulseAll(gate); }
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            // The runtime on a device starts with the device's language as the thread culture (e.g. pt-BR).
            try
            {
                var culture = new System.Globalization.CultureInfo(DeviceHost.Locale.Replace('_', '-'));
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
            catch (System.Globalization.CultureNotFoundException) { }
            while (true)
            {
                Action action;
                lock (gate)
                {
                    while (true)
                    {
                        if (quit) return;
                        if (queue.Count > 0)
                        {
                            var wait = queue[0].Due - Now;
                            if (wait <= 0) break;
                            Monitor.Wait(gate, (int)Math.Min(wait, int.MaxValue));
                        }
                        else Monitor.Wait(gate);
                    }
                    action = queue[0].Action;
                    queue.RemoveAt(0);
                    running = true;
                }
                try { action(); }
                catch (Exception e)
                {
                    try { Crashed?.Invoke(e); } catch { }
                }
                finally { lock (gate) running = false; }
            }
        }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;
        public LooperSynchronizationContext(Looper looper) => this.looper = looper;
        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => looper.Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }
}
