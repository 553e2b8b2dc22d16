/*
 * Keeps a memory table and a database table in step: each change is applied to memory first and
 * then to the database under the shared write lock, while reads are answered from the memory table
 * alone under the read lock. After each change that returns a result, the two results are compared
 * and a disagreement raises NoSyncException. By then the memory side has already applied its
 * change, so the two sides may hold different data afterwards.
 */
using JaldeRen.Storage.Collections;
using JaldeRen.Storage.Threading;
using System;
using System.Collections.Generic;
using System.Threading;

namespace JaldeRen.Storage.Database.Cashed
{
    /// <summary>
    /// Represents a database table with cash.
    /// </summary>
    internal class CachedDatabaseTable<TRecord> : ITable<TRecord> where TRecord : class, new()
    {
        /// <summary>
        /// Answers GetAll and FindByIndex; it needs the database's records loaded first, as
        /// CachedDatabaseConnection.CreateTable does.
        /// </summary>
        private ITable<TRecord> _memoryTable;
        private ITable<TRecord> _databaseTable;
        private ReaderWriterLockSlim _readerWriterLock;

        internal CachedDatabaseTable(
            ITable<TRecord> memoryTable,
            ITable<TRecord> databaseTable,
            ReaderWriterLockSlim readerWriterLock)
        {
            if (memoryTable == null)
            {
                throw new ArgumentNullException($"{nameof(memoryTable)}");
            }

            if (databaseTable == null)
            {
                throw new ArgumentNullException($"{nameof(databaseTable)}");
            }

            if (readerWriterLock == null)
            {
                throw new ArgumentNullException($"{nameof(readerWriterLock)}");
            }

            _memoryTable = memoryTable;
            _databaseTable = databaseTable;
            _readerWriterLock = readerWriterLock;
        }

        /// <summary>
        /// Creates index.
        /// </summary>
        public void CreateIndex<TIndex>() where TIndex : class, new()
        {
            // Both sides get the index so later index-based calls can work on either.
            using (_readerWriterLock.Write())
            {
                _memoryTable.CreateIndex<TIndex>();
                _databaseTable.CreateIndex<TIndex>();
            }
        }

        /// <summary>
        /// Returns all records.
        /// </summary>
        public List<TRecord> GetAll()
        {
            using (_readerWriterLock.Read())
            {
                // Served from memory only, so records written to the database by other means are
                // not seen here.
                return _memoryTable.GetAll();
            }
        }

        /// <summary>
        /// Removes all records.
        /// </summary>
        public void RemoveAll()
        {
            using (_readerWriterLock.Write())
            {
                // No result comes back from either side, so no sync check is made.
                _memoryTable.RemoveAll();
                _databaseTable.RemoveAll();
            }
        }

        /// <summary>
        /// Adds record.
        /// </summary>
        public bool Add(TRecord record)
        {
            using (_readerWriterLock.Write())
            {
                // Both calls run before the check; for example memory true and database false
                // throws NoSyncException with the record present in memory only.
                var memoryResult = _memoryTable.Add(record);
                var databaseResult = _databaseTable.Add(record);

                if (memoryResult != databaseResult)
                {
                    throw new NoSyncException();
                }

                // Equal to the database result once the check has passed.
                return memoryResult;
            }
        }

        /// <summary>
        /// Updates a record with specified index value in a function.
        /// </summary>
        public TRecord UpdateByIndex<TIndex>(TIndex indexValue, Func<TRecord, TRecord> updateFunc) where TIndex : class, new()
        {
            using (_readerWriterLock.Write())
            {
                // The same updateFunc is passed to each side, so it may run once for each.
                var oldRecord1 = _memoryTable.UpdateByIndex(indexValue, updateFunc);
                var newRecord2 = _databaseTable.UpdateByIndex(indexValue, updateFunc);

                // The record returned from memory is compared with the one returned from the
                // database by presence only, since both sides return distinct instances.
                if ((oldRecord1 == null) != (newRecord2 == null))
                {
                    throw new NoSyncException();
                }

                // The record from the memory side is the one returned.
                return oldRecord1;
            }
        }

        /// <summary>
        /// Removes a record with specified index value.
        /// </summary>
        public TRecord RemoveByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            using (_readerWriterLock.Write())
            {
                var oldRecord1 = _memoryTable.RemoveByIndex(indexValue);
                var oldRecord2 = _databaseTable.RemoveByIndex(indexValue);

                // Compared by presence, as in UpdateByIndex: a record removed from one side but
                // not found on the other throws NoSyncException.
                if ((oldRecord1 == null) != (oldRecord2 == null))
                {
                    throw new NoSyncException();
                }

                return oldRecord1;
            }
        }

        /// <summary>
        /// Finds a record with specified index value.
        /// </summary>
        public TRecord FindByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            using (_readerWriterLock.Read())
            {
                // Lookup uses memory only, under the read lock.
                return _memoryTable.FindByIndex(indexValue);
            }
        }
    }
}
