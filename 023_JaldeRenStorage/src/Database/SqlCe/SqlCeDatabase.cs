/*
 * Holds the location of a SQL CE database together with one table registry and one reader-writer
 * lock, and passes both to every connection it creates. Because of this, a table registered
 * through one connection can be fetched through another. Create makes the database file and
 * accepts a file that already exists.
 */
using System;
using System.Data.SqlServerCe;
using System.Threading;
using JaldeRen.Storage.Database.SqlCe.Info;
using JaldeRen.Storage.Threading;

namespace JaldeRen.Storage.Database.SqlCe
{
    public class SqlCeDatabase : IDatabase
    {
        /// <summary>
        /// Native error code for an existing database file; Create treats it as success.
        /// </summary>
        private const int SSCE_M_FILEALREADYEXISTS = 25114;

        private string _connectionString;
        private SqlCeDatabaseInfo _sqlCeDatabaseInfo;
        private ReaderWriterLockSlim _readerWriterLock;
        private bool _disposed;

        public SqlCeDatabase(string connectionString)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            _connectionString = connectionString;
            _sqlCeDatabaseInfo = new SqlCeDatabaseInfo();

            _readerWriterLock = new ReaderWriterLockSlim();

            _disposed = false;
        }

        public void Create()
        {
            using (_readerWriterLock.Write())
            {
                try
                {
                    using (var engine = new SqlCeEngine(_connectionString))
                    {
                        engine.CreateDatabase();
                    }
                }
                catch (SqlCeException ex)
                {
                    // Only a single error with exactly this code is swallowed, which lets Create
                    // run again on the same file; anything else is wrapped.
                    if (ex.Errors.Count != 1 || ex.Errors[0].NativeError != SSCE_M_FILEALREADYEXISTS)
                    {
                        throw new SqlCeInnerException(ex);
                    }
                }
                catch (Exception ex)
                {
                    throw new SqlCeInnerException(ex);
                }
            }
        }

        public IDatabaseConnection CreateConnection()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            return new SqlCeConnection(_connectionString, _sqlCeDatabaseInfo, _readerWriterLock);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Connections from CreateConnection share this lock, so they should be finished
                // before disposal; taking the lock afterwards throws ObjectDisposedException.
                _readerWriterLock.Dispose();
            }

            _disposed = true;
        }
    }
}
