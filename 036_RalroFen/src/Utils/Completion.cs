/*
 * Wraps a TaskCompletionSource whose Task ends in one of two ways: Complete sets a result, or
 * cancelling the token given to the constructor faults it with ObjectDisposedException carrying
 * the name. Because both paths use the TrySet methods, whichever happens first wins.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen.Utils
{
    /// <summary>
    /// Вспомогательный класс, представляет ожидание окончания некоторых событий, 
    /// используя TaskCompletionSource + CancellationToken.
    /// </summary>
    public class Completion : IDisposable
    {
        private readonly TaskCompletionSource<int> _completion;
        private readonly CancellationTokenRegistration _registration;

        public Task Task { get { return _completion.Task; } }

        public Completion(string name, CancellationToken token)
        {
            _completion = new TaskCompletionSource<int>();

            _registration = token.Register(() => _completion.TrySetException(new ObjectDisposedException(name)));
        }

        public void Complete()
        {
            _completion.TrySetResult(0);
            // Dropping the token registration after completion frees the callback; Dispose alone
            // never completes the task.
            Dispose();
        }

        #region IDisposable Members

        public void Dispose()
        {
            _registration.Dispose();
        }

        #endregion

    }
}
