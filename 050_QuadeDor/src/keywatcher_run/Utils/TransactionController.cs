/*
 * Tracks one pending transaction at a time. Start stores the user, stamps an id from the current
 * time and arms a one-shot timer of TimeoutCancel milliseconds (30 s by default). Stop, or the
 * timer firing, clears the id and user and raises Cancel with the reason Normal or Timeout.
 * Callers check the id they were given with IsValid.
 */
using System;
using System.Threading;

namespace QuadeDor.keywatcher_run.Utils
{
    internal class CancelEventArgs : EventArgs
    {
        internal enum ReasonCancel { Timeout, Normal }

        internal CancelEventArgs.ReasonCancel Reason { get; private set; }

        public CancelEventArgs(CancelEventArgs.ReasonCancel reason)
        {
            Reason = reason;
        }
    }

    internal class TransactionController
    {
        private Timer _timer;
        
        internal string Id { get; private set; }
        internal string User { get; private set; }
        /// <summary>
        /// Read by Start when it arms the timer, so a change affects only the transactions started
        /// after it.
        /// </summary>
        internal int TimeoutCancel { get; set; }   
        internal bool IsRun { get { return !string.IsNullOrEmpty(Id); } }
        internal event EventHandler<CancelEventArgs> Cancel;

        public TransactionController()
        {
            // The timer is created disarmed; Start arms it for a single shot because its period is
            // Infinite.
            _timer = new Timer(_timerCallBack, null, Timeout.Infinite, Timeout.Infinite);
            Id = string.Empty;
            User = string.Empty;
            TimeoutCancel = 30 * 1000;
        }

        public bool IsValid(string id)
        {
            // An empty or null id never matches, even when no transaction is running.
            return !string.IsNullOrEmpty(Id) && Id == id;
        }

        public void Start(string param)
        {
            User = param;
            // The id is a millisecond timestamp. Calling Start while a transaction is running
            // replaces the id and user and restarts the timeout.
            Id = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            _timer.Change(TimeoutCancel, Timeout.Infinite);
        }

        public void Stop()
        {
            User = string.Empty;
            Id = string.Empty;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            // Cancel is raised with Normal even if no transaction was running.
            cancel(new CancelEventArgs(CancelEventArgs.ReasonCancel.Normal));
        }

        /// <summary>
        /// This runs on a thread-pool thread, so Cancel handlers for a timeout run there and not on
        /// the thread that called Start.
        /// </summary>
        private void _timerCallBack(object o)
        {
            User = string.Empty;
            Id = string.Empty;
            cancel(new CancelEventArgs(CancelEventArgs.ReasonCancel.Timeout));
        }

        private void cancel(CancelEventArgs args)
        {
            if (Cancel != null)
                Cancel(this, args);
        }
    }
}
