/*
 * Runs queued work items on a fixed set of worker threads. QueueWorkItem appends a callback and
 * message to a list and wakes a single scheduler thread, which hands items in queue order to
 * whichever worker is idle. Each worker reports itself idle through ThreadAvailable, waits on its
 * own event, and runs the callback it was given when Run signals it. Shutdown sets stop flags and
 * wakes the scheduler and every worker so their loops end.
 */
using System.Threading;
using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    internal class QueueItem
    {
        internal WaitCallback           Callback                { get; private set; }
        internal Cams3Message       Message                 { get; private set; }

        internal QueueItem(WaitCallback callback, Cams3Message message)
        {
            Callback = callback;
            Message = message;
        }
    }

    public class Cams3ThreadPool
    {
        /// <summary>
        /// Counts idle workers; guarded by syncObj, raised by ThreadAvailable and lowered by
        /// GetAvailableThread.
        /// </summary>
        private int                         availableThreadCount;
        private int                         maxThreads              = 10;
        private Thread                      schedulerThread;
        private bool                        stop;
        private Cams3ThreadPoolWorkerThread[]    workingThreads;
        private object                      syncObj                 = new object();
        private List<QueueItem>             queue                   = new List<QueueItem>();
        /// <summary>
        /// Set by new work, by a worker becoming idle when none were, and by Shutdown. Being
        /// auto-reset, several signals before one wait collapse into a single wake, so the
        /// scheduler drains as much of the queue as it can on each wake.
        /// </summary>
        private AutoResetEvent              resetEvent              = new AutoResetEvent(false);

        /// <summary>
        /// A maxThreads of 0 creates no workers, so queued items are never dispatched; a negative
        /// value makes the array allocation throw. All threads start before the constructor
        /// returns.
        /// </summary>
        public Cams3ThreadPool(int maxThreads)
        {
            this.maxThreads = maxThreads;
            workingThreads = new Cams3ThreadPoolWorkerThread[maxThreads];
            Start();
        }

        public void Start()
        {
            for (int i = 0; i < maxThreads; i++)
            {
                workingThreads[i] = new Cams3ThreadPoolWorkerThread(this);
            }

            // New threads are foreground threads by default, so the process stays alive until they
            // end.
            schedulerThread = new Thread(new ThreadStart(SchedulerThreadProc));
            schedulerThread.Name = "Scheduler thread.";
            schedulerThread.Start();
        }

        public void Shutdown()
        {
            stop = true;
            resetEvent.Set();           // wake up the scheduler thread so it knows to stop

            foreach (Cams3ThreadPoolWorkerThread tpwt in workingThreads)
            {
                tpwt.Shutdown();
            }
        }

        public void QueueWorkItem(WaitCallback callback, Cams3Message message)
        {
            lock (queue)
            {
                queue.Add(new QueueItem(callback, message));
            }
            resetEvent.Set();
        }

        internal void ThreadAvailable()
        {
            lock (syncObj)
            {
                availableThreadCount++;
                // Signals only when the count rises from zero, the state in which the scheduler
                // stops dispatching for lack of a worker.
                if (availableThreadCount == 1)
                {
                    resetEvent.Set();
                }
            }
        }

        private void SchedulerThreadProc()
        {
            // Wait on the async wait handle.
            // If signalled, more work items have been queued or 
            // one final signal to stop the thread. AS we cannot 'block' forever the client
            // must call Shutdown.
            QueueItem item = null;
            while (!stop)
            {
                resetEvent.WaitOne();
                while (true)
                {
                    lock (queue)
                    {
                        if (queue.Count == 0)
                        {
                            break;
                        }
                        // The head item is only read here and is removed after a worker has been
                        // obtained, so when every worker is busy it stays first and is retried on
                        // a later wake.
                        item = queue[0];
                    }
                    Cams3ThreadPoolWorkerThread tpwt = GetAvailableThread();
                    if (tpwt == null)
                    {
                        break;
                    }
                    lock (queue)
                    {
                        queue.Remove(item);
                    }
                    // Callback and Message are set before Run, so the worker reads them after its
                    // wait returns.
                    tpwt.Callback = item.Callback;
                    tpwt.Message = item.Message;
                    tpwt.Run();
                }
            }
        }

        private Cams3ThreadPoolWorkerThread GetAvailableThread()
        {
            lock (syncObj)
            {
                if (availableThreadCount == 0)
                {
                    return null;    // No threads available for work.
                }
                foreach (Cams3ThreadPoolWorkerThread tpwt in workingThreads)
                {
                    if (tpwt.Available)
                    {
                        // Claims the first idle worker found and counts it as busy; Run then
                        // clears that worker's Available flag.
                        availableThreadCount--;
                        return tpwt;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Owns one thread that alternates between reporting itself idle and running a single callback.
    /// </summary>
    class Cams3ThreadPoolWorkerThread
    {
        private int                         threadHandle            = CamsId.NotSet;
        private object                      syncObj                 = new object();
        internal WaitCallback               Callback                { get; set; }
        internal Cams3Message               Message                 { get; set; }
        internal bool                       Available               { get; private set; }

        private Cams3ThreadPool             cams3ThreadPool;
        private AutoResetEvent              resetEvent              = new AutoResetEvent(false);
        private bool                        stop;
        private Thread                      thread;

        internal Cams3ThreadPoolWorkerThread(Cams3ThreadPool cams3ThreadPool)
        {
            this.cams3ThreadPool = cams3ThreadPool;
            Available = false;
            thread = new Thread(new ThreadStart(ThreadProc));
            thread.Name = "CAMS 3 thread worker.";
            thread.Start();
        }

        internal void Run()
        {
            // Clearing Available under the same lock that ThreadProc uses keeps a worker from
            // being handed two items; calling Run on a busy worker does nothing.
            lock (syncObj)
            {
                if (!Available)
                {
                    return;
                }
                Available = false;
            }
            resetEvent.Set();
        }

        internal void Shutdown()
        {
            // A callback that is already running finishes first; the thread then exits at the loop
            // check without reporting itself idle again.
            stop = true;
            resetEvent.Set();
        }

        private void ThreadProc()
        {
            while (!stop)
            {
                // Each pass marks the worker idle and raises the pool's idle count before
                // blocking, including the first pass right after the thread starts.
                lock (syncObj)
                {
                    Available = true;
                    cams3ThreadPool.ThreadAvailable();
                }
                resetEvent.WaitOne();      // wait for more work
                // After Shutdown the wait returns and the loop exits without running the
                // previous callback again.
                if (stop)
                {
                    break;
                }
                if (Callback != null)
                {
                    Callback(Message);      // Do assigned work.
                }
            }
        }
    }
}
