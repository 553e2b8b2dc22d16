/*
 * Runs every task queued to it on one dedicated background thread in the STA apartment, one at a
 * time in queue order. Dispose stops accepting tasks, waits for the thread to finish the queued
 * ones and exit, and then frees the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen.ACE
{
    public sealed class StaTaskScheduler : TaskScheduler, IDisposable
    {
        private bool _isDisposed;
        private readonly BlockingCollection<Task> _tasks;
        private readonly Thread _thread;

        public StaTaskScheduler()
        {
            _tasks = new BlockingCollection<Task>();
            _thread = new Thread(proc);
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void proc()
        {
            // Blocks while the queue is empty, and ends only after CompleteAdding has been called
            // and the queue has been drained.
            foreach (var t in _tasks.GetConsumingEnumerable())
            {
                TryExecuteTask(t);
            }
        }

        protected override IEnumerable<Task> GetScheduledTasks() { return _tasks.ToArray(); }

        protected override void QueueTask(Task task)
        {
            _tasks.Add(task);
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // A task runs inline only when the caller is already on the scheduler's thread and the
            // task was never queued, so every task still runs on that one thread.
            return !taskWasPreviouslyQueued
                   && Thread.CurrentThread.ManagedThreadId == _thread.ManagedThreadId
                   && TryExecuteTask(task);
        }

        private void dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            _isDisposed = true;

            if (disposing)
            {
                // After this call, Add in QueueTask throws InvalidOperationException. Join then
                // waits until the tasks already queued have run.
                _tasks.CompleteAdding();
                _thread.Join();
                _tasks.Dispose();
            }
        }

        public void Dispose() { dispose(true); GC.SuppressFinalize(this); }
    }
}
