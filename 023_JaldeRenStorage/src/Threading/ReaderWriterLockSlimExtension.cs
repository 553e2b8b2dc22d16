/*
 * Turns taking and releasing a ReaderWriterLockSlim into a using block. Read and Write build a
 * disposable object whose constructor blocks until it holds the read or write lock, and whose
 * Dispose exits that lock, so the lock is released even when the guarded code throws.
 */
using System;
using System.Threading;

namespace JaldeRen.Storage.Threading
{
    internal static class ReaderWriterLockSlimExtension
    {
        public static IDisposable Read(this ReaderWriterLockSlim source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new ReadLockObject(source);
        }

        public static IDisposable Write(this ReaderWriterLockSlim source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new WriteLockObject(source);
        }


        private sealed class ReadLockObject : IDisposable
        {
            private ReaderWriterLockSlim _readerWriterLockSlim;

            public ReadLockObject(ReaderWriterLockSlim readerWriterLockSlim)
            {
                _readerWriterLockSlim = readerWriterLockSlim;

                _readerWriterLockSlim.EnterReadLock();
            }

            public void Dispose()
            {
                if (_readerWriterLockSlim == null)
                {
                    return;
                }

                _readerWriterLockSlim.ExitReadLock();
                // Clearing the field makes a second Dispose a no-op instead of exiting a lock this
                // object no longer holds.
                _readerWriterLockSlim = null;
            }
        }

        private sealed class WriteLockObject : IDisposable
        {
            private ReaderWriterLockSlim _readerWriterLockSlim;

            public WriteLockObject(ReaderWriterLockSlim readerWriterLockSlim)
            {
                _readerWriterLockSlim = readerWriterLockSlim;

                // SqlCeDatabase builds its lock without recursion support, so this throws if the
                // thread already holds that lock for reading or writing.
                _readerWriterLockSlim.EnterWriteLock();
            }

            public void Dispose()
            {
                if (_readerWriterLockSlim == null)
                {
                    return;
                }

                _readerWriterLockSlim.ExitWriteLock();
                _readerWriterLockSlim = null;
            }
        }
    }
}
