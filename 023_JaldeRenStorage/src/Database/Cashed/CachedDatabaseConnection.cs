/*
 * Wraps an underlying database connection together with an in-memory database and a reader-writer
 * lock shared with the owning CachedDatabase, so every table it hands out pairs a memory table
 * with a database table. Open and Close pass straight to the underlying connection. CreateTable
 * loads all existing database records into the new memory table under the write lock, while
 * GetTable pairs the tables already present on both sides under the read lock. Disposing releases
 * the underlying connection but leaves the shared memory database and lock alone.
 */
using JaldeRen.Storage.Memory;
using JaldeRen.Storage.Threading;
using System;
using System.Threading;

namespace JaldeRen.Storage.Database.Cashed
{
    /// <summary>
    /// Represents database connection with cash.
    /// </summary>
    internal class CachedDatabaseConnection : IDatabaseConnection
    {
        /// <summary>
        /// Shared by all connections of the same CachedDatabase, so a table filled through one
        /// connection is visible through the others.
        /// </summary>
        private MemoryDatabase _memoryDataBase;
        private IDatabaseConnection _databaseConnection;
        /// <summary>
        /// Same lock instance as the owning CachedDatabase and every table created here, so reads
        /// and writes across them exclude each other.
        /// </summary>
        private ReaderWriterLockSlim _readerWriterLock;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CachedDatabaseConnection"/> class.
        /// </summary>
        public CachedDatabaseConnection(
            MemoryDatabase memoryDataBase,
            IDatabaseConnection databaseConnection,
            ReaderWriterLockSlim readerWriterLock)
        {
            if (memoryDataBase == null)
            {
                throw new ArgumentNullException($"{nameof(memoryDataBase)}");
            }

            if (databaseConnection == null)
            {
                throw new ArgumentNullException($"{nameof(databaseConnection)}");
            }

            if (readerWriterLock == null)
            {
                throw new ArgumentNullException($"{nameof(readerWriterLock)}");
            }

            _memoryDataBase = memoryDataBase;
            _databaseConnection = databaseConnection;
            _readerWriterLock = readerWriterLock;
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

            _databaseConnection.Open();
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

            _databaseConnection.Close();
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

            // The write lock keeps readers from seeing the memory table before it has been filled
            // from the database.
            using (_readerWriterLock.Write())
            {
                var memoryTable = _memoryDataBase.CreateTable<TRecord>();
                var databaseTable = _databaseConnection.CreateTable<TRecord>();

                // Copies the database records into memory so that later reads through the cached
                // table can be served from memory only.
                foreach (var record in databaseTable.GetAll())
                {
                    memoryTable.Add(record);
                }

                return new CachedDatabaseTable<TRecord>(memoryTable, databaseTable, _readerWriterLock);
            }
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

            // Pairs the tables already present on each side without reloading records, so only the
            // read lock is taken.
            using (_readerWriterLock.Read())
            {
                return new CachedDatabaseTable<TRecord>(_memoryDataBase.GetTable<TRecord>(), _databaseConnection.GetTable<TRecord>(), _readerWriterLock);
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="CachedDatabaseConnection"/> instance.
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

            if (disposing)
            {
                // Only the underlying connection is disposed; the memory database and lock are
                // shared with other connections.
                _databaseConnection.Dispose();
            }

            _disposed = true;
        }
    }
}
