/*
 * Forwards connection calls to a wrapped connection, routing each call through an ExceptionCatcher
 * so failures raise its Exception event instead of propagating. The wrapped connection may be
 * null, since SilentDatabase passes the default when creating it fails; Open, Close and Dispose
 * then do nothing. Tables come back wrapped in SilentDatabaseTable sharing the same catcher, so
 * every layer reports to the same subscribers. Use after disposal still throws
 * ObjectDisposedException.
 */
using System;

namespace JaldeRen.Storage.Database.Silent
{
    /// <summary>
    /// Represents database that catches exceptions.
    /// </summary>
    internal class SilentDatabaseConnection : IDatabaseConnection
    {
        /// <summary>
        /// Shared with the SilentDatabase that created this connection, so its Exception
        /// subscribers see failures from here too.
        /// </summary>
        private ExceptionCatcher _exceptionCatcher;
        /// <summary>
        /// Null when the wrapped database failed to create the connection.
        /// </summary>
        private IDatabaseConnection _databaseConnection;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="SilentDatabaseConnection"/> class.
        /// </summary>
        public SilentDatabaseConnection(
            ExceptionCatcher exceptionCatcher,
            IDatabaseConnection databaseConnection)
        {
            if (exceptionCatcher == null)
            {
                throw new ArgumentNullException($"{nameof(exceptionCatcher)}");
            }

            _exceptionCatcher = exceptionCatcher;
            _databaseConnection = databaseConnection;
            _disposed = false;
        }

        /// <summary>
        /// Opens database's connection.
        /// </summary>
        public void Open()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException($"{GetType().FullName}");
            }

            // A null connection makes Open a no-op with no event raised.
            if (_databaseConnection != null)
            {
                _exceptionCatcher.InvokeAction(() =>
                {
                    _databaseConnection.Open();
                });
            }
        }

        /// <summary>
        /// Closes database's connection.
        /// </summary>
        public void Close()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException($"{GetType().FullName}");
            }

            if (_databaseConnection != null)
            {
                _exceptionCatcher.InvokeAction(() =>
                {
                    _databaseConnection.Close();
                });
            }
        }

        /// <summary>
        /// Creates table.
        /// </summary>
        public ITable<TRecord> CreateTable<TRecord>() where TRecord : class, new()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException($"{GetType().FullName}");
            }

            // If the wrapped call throws, the catcher reports it and yields null, and the returned
            // wrapper then answers every call with empty or default results; with a null
            // connection the lambda itself throws NullReferenceException, which is also caught and
            // reported.
            return new SilentDatabaseTable<TRecord>(_exceptionCatcher, _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseConnection.CreateTable<TRecord>();
            }, default(ITable<TRecord>)));
        }

        /// <summary>
        /// Gets table if exists.
        /// </summary>
        public ITable<TRecord> GetTable<TRecord>() where TRecord : class, new()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException($"{GetType().FullName}");
            }

            // Same wrapping as CreateTable, so a missing or failing table still yields a non-null
            // wrapper.
            return new SilentDatabaseTable<TRecord>(_exceptionCatcher, _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseConnection.GetTable<TRecord>();
            }, default(ITable<TRecord>)));
        }

        /// <summary>
        /// Releases all resources used by this <see cref="SilentDatabaseConnection"/> instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and optionally managed resources used by this object.
        /// </summary>
        protected virtual void Dispose(
            bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Disposal is skipped for a null connection and is not routed through the catcher, so
            // its exceptions propagate.
            if (disposing && _databaseConnection != null)
            {
                _databaseConnection.Dispose();
            }

            _disposed = true;
        }
    }
}
