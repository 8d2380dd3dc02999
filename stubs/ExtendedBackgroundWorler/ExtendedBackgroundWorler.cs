// Stand-in for AmazonerCS.ExtendedBackgroundWorler, an outside library that can't be had here:
// a BackgroundWorker that can also stop its DoWork thread at once. Only what UploadForm calls.
using System.ComponentModel;
using System.Threading;

namespace AmazonerCS
{
    public class ExtendedBackgroundWorler : BackgroundWorker
    {
        private readonly object sync = new object();
        private Thread worker; // The thread running DoWork, while it runs.

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            try
            {
                lock (sync) worker = Thread.CurrentThread;
                base.OnDoWork(e);
                lock (sync) worker = null;
            }
            catch (ThreadAbortException)
            {
                // Stopped by StopImmediately: RunWorkerCompleted follows with Cancelled = true.
                Thread.ResetAbort();
                e.Cancel = true;
            }
        }

        // Sets CancellationPending and aborts the running DoWork thread.
        public void StopImmediately()
        {
            CancelAsync();
            lock (sync)
            {
                if (worker != null) worker.Abort();
                worker = null;
            }
        }
    }
}
