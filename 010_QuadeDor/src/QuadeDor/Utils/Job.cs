/*
 * Wraps a function as a job whose outcome is exposed as a task. Execute runs the function with a
 * login handle and token and completes the task with the result, a cancellation, or the thrown
 * exception. Cancel and Fail complete it from outside. All three use TrySet, so the first
 * completion wins and later ones return false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.Utils
{
    internal class Job<T> : IJob<T>
    {
        private TaskCompletionSource<T> _completion;
        private JobFunc<T> _func;
        private string _name;

        Task IJob.Task => Task;
        public Task<T> Task => _completion.Task;
        public bool IsCompleted => _completion.Task.IsCompleted;
        public string Name => _name;

        internal Job(JobFunc<T> func, string name)
        {
            if (func == null)
                throw new ArgumentNullException("func");
            _completion = new TaskCompletionSource<T>();
            _func = func;
            _name = name ?? "Unknown";
        }

        public void Execute(IntPtr loginId, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                _completion.TrySetCanceled();
                return;
            }

            try
            {
                // The function still runs even if Cancel or Fail already completed the task; its
                // result is then discarded.
                _completion.TrySetResult(_func(loginId, cancellationToken));
            }
            catch (Exception ex)
            {
                _completion.TrySetException(ex);
                // Rethrows after recording the exception, so the caller of Execute sees the
                // failure as well as awaiters of Task.
                throw;
            }
        }

        public bool Cancel() => _completion.TrySetCanceled();

        public bool Fail(Exception ex) => _completion.TrySetException(ex);
    }

    internal class Job
    {
        internal static IJob<T> Create<T>(JobFunc<T> func, string jobName) => new Job<T>(func, jobName);
    }
}
