using System;
using System.Collections.Concurrent;
using System.Threading;
using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.SDK.BioStar1
{
    /// <summary>
    /// Counts the link errors that tasks on one connection returned; the host's reconnect timer
    /// reads and resets it.
    /// </summary>
    internal class ErrorCounter
    {
        private int _count;

        internal int Count { get { return _count; } }
        internal bool HasError { get { return _count > 0; } }

        internal void Increment()
        {
            Interlocked.Increment(ref _count);
        }

        internal void Reset()
        {
            Interlocked.Exchange(ref _count, 0);
        }
    }

    /// <summary>
    /// The task queue of one connection: every connection and device call runs here, one after
    /// another in the order added, on one worker thread, because the SDK's socket handle serves one
    /// call at a time. A task that returns a link error counts in ErrorCounter.
    /// </summary>
    internal class ConnectionTaskManager
    {
        private readonly BlockingCollection<Func<BSError>> _tasks = new BlockingCollection<Func<BSError>>();

        public ConnectionTaskManager()
        {
            ErrorCounter = new ErrorCounter();
            var thread = new Thread(run) { IsBackground = true, Name = "ConnectionTaskManager" };
            thread.Start();
        }

        internal ErrorCounter ErrorCounter { get; private set; }

        internal void Add(Func<BSError> task)
        {
            _tasks.Add(task);
        }

        /// <summary>
        /// Channel and socket errors (-100 ... -203) tell of a broken link.
        /// </summary>
        internal static bool IsConnectionError(BSError error)
        {
            return error <= BSError.NoAvailableChannel && error >= BSError.SocketClosed;
        }

        private void run()
        {
            foreach (var task in _tasks.GetConsumingEnumerable())
            {
                try
                {
                    if (IsConnectionError(task()))
                        ErrorCounter.Increment();
                }
                catch (Exception ex)
                {
                    CSharpRunUtils.Logging.Error("connection task failed: {0}", ex);
                }
            }
        }
    }
}
