using log4net;
using Ralnotix.run.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ralnotix
{
    /// <summary>
    /// Concurency sync helper.
    /// </summary>
    internal class ResourceLocker : IDisposable
    {

        /// <summary>
        /// logger.
        /// </summary>
        private readonly ILog _log;
        /// <summary>
        /// resource id.
        /// </summary>
        private string _id;
        /// <summary>
        /// Dispose flag.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Semaphore for lockable object.
        /// </summary>
        private SemaphoreSlim _sem;

        /// <summary>
        /// Create resource lock helper.
        /// </summary>
        /// <param name="id">resource identifier</param>
        /// <param name="maxConcurrency">semaphore maximum concurrency</param>
        internal ResourceLocker(string id, int maxConcurrency = 1)
        {
            _id = id;
            _log = LogManager.GetLogger(GetType());
            // The semaphore starts full, so up to maxConcurrency callers may hold a handle at
            // once; with the default of 1 it acts as a mutual-exclusion lock.
            _sem = new SemaphoreSlim(maxConcurrency, maxConcurrency);
        }

        /// <summary>
        /// Lock resource.
        /// </summary>
        /// <typeparam name="T">Resource type</typeparam>
        /// <param name="resource">resource</param>
        /// <param name="token">Operation cancellation token</param>
        /// <param name="timeout">Timeout in milliseconds</param>
        /// <returns>Resource handle</returns>
        /// <exception cref="Exception">If operation timeout</exception>
        internal async Task<IResourceHandle<T>> LockAsync<T>(T resource, CancellationToken token, int timeout = 15000)
        {
            try
            {
                // WaitAsync returns false when the timeout elapses and throws
                // OperationCanceledException when the token is cancelled; both end up in the catch
                // below and are rethrown to the caller.
                var success = await _sem.WaitAsync(timeout, token);
                if(!success) {
                    // A timed-out wait never took a slot, so no Release is owed here.
                    throw new Exception(Resources.ErrorTimeout);
                }
                _log.DebugFormat("{0}:Lock taken", _id);
                // The slot stays taken until the returned handle is disposed; each successful lock
                // must be paired with exactly one Dispose, or the slot is never returned.
                return new ResourceHandle<T>(resource, processHandleDisposing);
            } 
            catch (Exception error)
            {
               _log.DebugFormat("{0}:Lock Error:{1}", _id, error.Message);
                // Rethrow keeps the original stack trace; logging here only records which resource
                // failed.
                throw;
            }
        }

        /// <summary>
        /// Releases the lock when a handle is disposed.
        /// </summary>
        private void processHandleDisposing()
        {
            _log.DebugFormat("{0}:Lock Release", _id);
            // Release throws SemaphoreFullException if called more times than slots were taken,
            // and ObjectDisposedException after the locker is disposed.
            _sem.Release();
        }

        /// <summary>
        /// Dispose signaled object.
        /// </summary>
        /// <param name="disposing">dispose active flag</param>
        protected virtual void dispose(bool disposing)
        {
            // Guarded so repeated Dispose calls dispose the semaphore only once.
            if(_isDisposed)
            {
                return;
            }
            _isDisposed = true;
            if(disposing) {
                // The semaphore is disposed only on the explicit path, not from a finalizer.
                _sem.Dispose();
            }
        }

        /// <see cref="IDisposable.Dispose()"/>
        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Resource handle.
        /// </summary>
        /// <typeparam name="T">Resource type</typeparam>
        private struct ResourceHandle<T> : IResourceHandle<T>
        {
            /// <summary>
            /// Dispose actino.
            /// </summary>
            private Action _disposeAction;

            /// <see cref="IResourceHandle{T}.Resource"/>
            public T Resource { get; private set; }

            /// <summary>
            /// Params.
            /// </summary>
            /// <param name="resource">locked resource</param>
            /// <param name="disposeAction">object dispose action</param>
            internal ResourceHandle(T resource, Action disposeAction) : this()
            {
                Resource = resource;
                _disposeAction = disposeAction;
            }

            /// <see cref="IDisposable.Dispose()"/>
            public void Dispose()
            {
                // The handle is a struct, so copies share the same dispose action; disposing two
                // copies releases the semaphore twice.
                GC.SuppressFinalize(this);
                // A default-constructed handle has no action and disposes as a no-op.
                if(_disposeAction!=null) {
                    _disposeAction();
                }
            }
        }
    }
}
