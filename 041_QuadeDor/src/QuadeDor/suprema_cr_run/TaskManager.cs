/*
 * Runs queued actions one at a time, in the order added, each as a continuation of the previous
 * task.
 */
using System;
using System.Threading.Tasks;

namespace QuadeDor.suprema_cr_run
{
    class TaskManager
    {
        private volatile Task _lastTask;
        private object _lock;

        public TaskManager()
        {
            _lastTask = Task.Factory.StartNew(() => { });
            _lock = new object();
        }

        public void Add(Action action)
        {
            lock (_lock)
            {
                // The lock makes reading and replacing _lastTask atomic, so concurrent Adds never
                // chain onto the same task. ContinueWith also runs after a faulted predecessor.
                _lastTask = _lastTask.ContinueWith(previous => action.Invoke());
            }
        }
    }
}
