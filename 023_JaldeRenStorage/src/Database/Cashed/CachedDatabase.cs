using JaldeRen.Storage.Memory;
using JaldeRen.Storage.Threading;
using System;
using System.Threading;

namespace JaldeRen.Storage.Database.Cashed
{
    /// <summary>
    /// Represents database with cash.
    /// </summary>
    public class CachedDatabase : IDatabase
    {
        /// <summary>
        /// One memory database is shared by every connection created here, so all of them see the
        /// same cached tables.
        /// </summary>
        private MemoryDatabase _memoryDataBase;
        private IDatabase _database;
        private bool _owner;
        /// <summary>
        /// One lock is shared with every connection and table created here. It serialises writes to
        /// the memory copy and the database against reads of the memory copy.
        /// </summary>
        private ReaderWriterLockSlim _readerWriterLock;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedDatabase"/> class.
        /// </summary>
        public CachedDatabase(
            IDatabase database,
            bool owner = true)
        {
            if (database == null)
            {
                throw new ArgumentNullException($"{nameof(database)}");
            }

            _memoryDataBase = new MemoryDatabase();
            _owner = owner;
            _database = database;
            _readerWriterLock = new ReaderWriterLockSlim();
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

            // The write lock keeps readers of the cache from running while the database is
            // created.
            using (_readerWriterLock.Write())
            {
                _database.Create();
            }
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

            // The memory database is never disposed here, and it outlives any connection.
            return new CachedDatabaseConnection(_memoryDataBase, _database.CreateConnection(), _readerWriterLock);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="CachedDatabase"/> instance.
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

            if (disposing && _owner)
            {
                _database.Dispose();
            }

            _disposed = true;
        }
    }
}
