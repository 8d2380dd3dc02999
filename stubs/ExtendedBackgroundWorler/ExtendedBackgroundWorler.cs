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
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            finally
            {
                // Stopped by StopImmediately: the abort ends here, also where DoWork's own handler
                // caught it and Mono kept it pending for this pooled thread's next work.
                lock (sync) worker = null;
                if ((Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) != 0) Thread.ResetAbort();
            }
            // After StopImmediately, RunWorkerCompleted follows with Cancelled = true.
            if (CancellationPending) e.Cancel = true;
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
