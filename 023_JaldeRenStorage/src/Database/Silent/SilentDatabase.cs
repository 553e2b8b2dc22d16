using System;

namespace JaldeRen.Storage.Database.Silent
{
    /// <summary>
    /// Represents database that catches exceptions.
    /// </summary>
    public class SilentDatabase : IDatabase
    {
        /// <summary>
        /// Every call on this object is routed through one shared catcher, so connections and
        /// tables created from it raise the same Exception event.
        /// </summary>
        private IDatabase _database;
        private bool _owner;
        private ExceptionCatcher _exceptionCatcher;
        private bool _disposed;

        /// <summary>
        /// Occurs when exception is thrown.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> Exception
        {
            add
            {
                // Subscribing here attaches to the shared catcher, so handlers also receive
                // failures from connections and tables already handed out.
                _exceptionCatcher.Exception += value;
            }
            remove
            {
                _exceptionCatcher.Exception -= value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SilentDatabase"/> class.
        /// </summary>
        public SilentDatabase(
            IDatabase database,
            bool owner = true)
        {
            if (database == null)
            {
                throw new ArgumentNullException($"{nameof(database)}");
            }

            _database = database;
            _owner = owner;
            _exceptionCatcher = new ExceptionCatcher();
            _disposed = false;
        }

        /// <summary>
        /// Creates database.
        /// </summary>
        public void Create()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException($"{GetType().FullName}");
            }

            // A failure inside Create is reported through the event, and Create returns normally.
            _exceptionCatcher.InvokeAction(() =>
            {
                _database.Create();
            });
        }

        /// <summary>
        /// Create connection to database.
        /// </summary>
        public IDatabaseConnection CreateConnection()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException($"{GetType().FullName}");
            }

            // When the inner call fails, the connection wraps null. Its Open and Close then do
            // nothing, but its CreateTable and GetTable report a NullReferenceException through
            // the event.
            return new SilentDatabaseConnection(_exceptionCatcher, _exceptionCatcher.InvokeFunc(() =>
            {
                return _database.CreateConnection();
            }, default(IDatabaseConnection)));
        }

        /// <summary>
        /// Releases all resources used by this <see cref="SilentDatabase"/> instance.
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

            // The inner database is disposed only when this wrapper owns it. Repeated calls are
            // ignored.
            if (disposing && _owner)
            {
                _database.Dispose();
            }

            _disposed = true;
        }
    }
}
