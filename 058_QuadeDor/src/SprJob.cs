/*
 * APIJob wraps a job delegate as a TaskCompletionSource, so callers can await its Task while a
 * worker calls Execute with the API and a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor
{
    internal delegate void APIJobFunc(IParadoxAPI api, CancellationToken token);
    internal class APIJob : TaskCompletionSource<int>
    {
        private readonly APIJobFunc _job;
        internal ParadoxTreeBase Source { get; private set; }
        internal string Name { get; private set; }

        internal APIJob(APIJobFunc job, ParadoxTreeBase source, string name)
        {
            _job = job;
            Source = source;
            Name = name;
        }

        internal void Execute(IParadoxAPI api, CancellationToken token)
        {
            // A task already completed elsewhere, e.g. cancelled or faulted, is not run again.
            if (Task.IsCompleted) return;
            try
            {
                token.ThrowIfCancellationRequested();
                _job(api, token);
                TrySetResult(0);
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation before the start, faults the task and is
                // also rethrown to the caller of Execute.
                TrySetException(ex);
                throw;
            }
        }
    }
}
