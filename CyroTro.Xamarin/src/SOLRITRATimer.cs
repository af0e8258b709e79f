/*
 * A repeating timer that calls an action once straight away on a worker thread, then every
 * timespan through the Xamarin.Forms Device timer. Instances are added to
 * SOLRITRAApplication.listTimers on construction and removed by Stop. Stop cancels the token
 * source captured by the running loop and swaps in a fresh one. The loop therefore ends at its
 * next tick, and a later Start runs again with the new source.
 */
using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRATimer
    {
        private readonly TimeSpan timespan;
        private readonly Action callback;
        private System.Threading.CancellationTokenSource cancellation;

        public SOLRITRATimer(TimeSpan timespan, Action callback)
        {
            this.timespan = timespan;
            this.callback = callback;
            this.cancellation = new System.Threading.CancellationTokenSource();
            SOLRITRAApplication.listTimers.Add(this);
        }

        public void Start()
        {
            SOLRITRADebug.WriteLine(">>> SOLRITRATimer.Start()");
            // Captured so the loop keeps checking the source that was current at Start, which Stop
            // later cancels.
            var cts = this.cancellation; // safe copy
            System.Threading.Tasks.Task.Run(() => Callback());
            Device.StartTimer(this.timespan,
                         () =>
                         {
                             // Returning false ends the Device timer.
                             if (cts.IsCancellationRequested) return false;
                             Callback();
                             return true;
                         });
        }

        private void Callback()
        {
            SOLRITRADebug.WriteLine(">>> SOLRITRATimer.Callback()");
            this.callback();
        }

        public void Stop()
        {
            SOLRITRADebug.WriteLine(">>> SOLRITRATimer.Stop()");
            SOLRITRAApplication.listTimers.Remove(this);
            // Exchange swaps the source atomically, so exactly one caller receives the old source
            // to cancel.
            var cts = System.Threading.Interlocked.Exchange(ref this.cancellation,
                                               new System.Threading.CancellationTokenSource()); // safe
            cts.Cancel();
        }
    }
}
