using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using QuadeDor.Base.Utils;

namespace QuadeDor.Base.Tasks
{
    /// <summary>
    /// Runs queued tasks one at a time on its own thread: of the tasks whose time has come, the one
    /// with the highest priority, then the oldest. Tasks added while stopped wait for Start.
    /// </summary>
    internal class TaskManager
    {
        private readonly List<ITask> _tasks = new List<ITask>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private long _lastTick;
        private Thread _thread;
        private bool _run;

        public void AddTask(ITask task)
        {
            lock (_tasks)
            {
                _tasks.Add(task);
                Monitor.PulseAll(_tasks);
            }
        }

        public void Start()
        {
            lock (_tasks)
            {
                if (_run)
                    return;
                _run = true;
                _lastTick = _clock.ElapsedMilliseconds;
                _thread = new Thread(work) { IsBackground = true, Name = "TaskManager" };
                _thread.Start();
            }
        }

        /// <summary>
        /// Waits up to waitMs for the running task to end, then drops the queue (with what that
        /// task queued).
        /// </summary>
        public void Stop(int waitMs)
        {
            Thread thread;
            lock (_tasks)
            {
                _run = false;
                thread = _thread;
                _thread = null;
                Monitor.PulseAll(_tasks);
            }
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join(waitMs);
            lock (_tasks)
                _tasks.Clear();
        }

        /// <summary>
        /// Stop without blocking the caller.
        /// </summary>
        public void AsynchStop(int waitMs)
        {
            new Thread(() => Stop(waitMs)) { IsBackground = true }.Start();
        }

        private void work()
        {
            Thread self = Thread.CurrentThread;
            while (true)
            {
                ITask next = null;
                lock (_tasks)
                {
                    while (next == null)
                    {
                        if (!_run || _thread != self)
                            return;
                        long now = _clock.ElapsedMilliseconds;
                        int passed = (int)(now - _lastTick);
                        _lastTick = now;
                        int wait = Timeout.Infinite;
                        foreach (ITask task in _tasks)
                        {
                            task.TimeLeft -= passed;
                            if (task.TimeLeft <= 0)
                            {
                                if (next == null || task.Priority > next.Priority)
                                    next = task;
                            }
                            else if (wait == Timeout.Infinite || task.TimeLeft < wait)
                                wait = task.TimeLeft;
                        }
                        if (next != null)
                            _tasks.Remove(next);
                        else
                            Monitor.Wait(_tasks, wait);
                    }
                }
                try
                {
                    next.Function(next.Args);
                }
                catch (Exception exc)
                {
                    Logging.Log.ErrorFormat("task {0}: {1}", next.Function.Method.Name, exc);
                }
            }
        }
    }
}
