/*
 * Wraps a table so each operation runs through the shared ExceptionCatcher: a thrown exception is
 * reported through its Exception event and replaced by a neutral result. The wrapped table may be
 * null when creating or getting it failed; every method then skips the call without raising the
 * event and returns the same neutral result. Neutral results are an empty list for GetAll, false
 * for Add and the default record for the index operations, so callers cannot tell a failure from
 * an empty or missing result without subscribing to the event.
 */
using JaldeRen.Storage.Collections;
using System;
using System.Collections.Generic;

namespace JaldeRen.Storage.Database.Silent
{
    /// <summary>
    /// Represents a database table that catches exceptions.
    /// </summary>
    internal class SilentDatabaseTable<TRecord> : ITable<TRecord> where TRecord : class
    {
        /// <summary>
        /// Same catcher as the connection and database above this table.
        /// </summary>
        private ExceptionCatcher _exceptionCatcher;
        /// <summary>
        /// Null when the table could not be created or fetched.
        /// </summary>
        private ITable<TRecord> _databaseTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="SilentDatabaseTable{TRecord}"/> class.
        /// </summary>
        public SilentDatabaseTable(
            ExceptionCatcher exceptionCatcher,
            ITable<TRecord> databaseTable)
        {
            if (exceptionCatcher == null)
            {
                throw new ArgumentNullException($"{nameof(exceptionCatcher)}");
            }

            _exceptionCatcher = exceptionCatcher;
            _databaseTable = databaseTable;
        }

        /// <summary>
        /// Creates index.
        /// </summary>
        public void CreateIndex<TIndex>() where TIndex : class, new()
        {
            // With no table, creating an index does nothing.
            if (_databaseTable != null)
            {
                _exceptionCatcher.InvokeAction(() =>
                {
                    _databaseTable.CreateIndex<TIndex>();
                });
            }
        }

        /// <summary>
        /// Returns all records.
        /// </summary>
        public List<TRecord> GetAll()
        {
            if (_databaseTable == null)
            {
                // A new empty list is returned on each call, so callers may change it without
                // affecting later calls.
                return new List<TRecord>();
            }

            // The fallback list is built before the call runs, even when the call succeeds.
            return _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseTable.GetAll();
            }, new List<TRecord>());
        }

        /// <summary>
        /// Removes all records.
        /// </summary>
        public void RemoveAll()
        {
            if (_databaseTable != null)
            {
                _exceptionCatcher.InvokeAction(() =>
                {
                    _databaseTable.RemoveAll();
                });
            }
        }

        /// <summary>
        /// Adds record.
        /// </summary>
        public bool Add(TRecord record)
        {
            if (_databaseTable == null)
            {
                // False here matches the result of an add that threw, so the two cases look alike
                // to the caller.
                return false;
            }

            return _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseTable.Add(record);
            }, false);
        }

        /// <summary>
        /// Updates a record with specified index value in a function.
        /// </summary>
        public TRecord UpdateByIndex<TIndex>(TIndex indexValue, Func<TRecord, TRecord> updateFunc) where TIndex : class, new()
        {
            if (_databaseTable == null)
            {
                return default(TRecord);
            }

            // Returns null, the default for a class record, both when the table is missing and
            // when the call throws.
            return _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseTable.UpdateByIndex(indexValue, updateFunc);
            }, default(TRecord));
        }

        /// <summary>
        /// Removes a record with specified index value.
        /// </summary>
        public TRecord RemoveByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            if (_databaseTable == null)
            {
                return default(TRecord);
            }

            // Same fallback as UpdateByIndex: null on a missing table or a thrown exception.
            return _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseTable.RemoveByIndex(indexValue);
            }, default(TRecord));
        }

        /// <summary>
        /// Finds a record with specified index value.
        /// </summary>
        public TRecord FindByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            if (_databaseTable == null)
            {
                return default(TRecord);
            }

            // A null here can mean no match, no table or a caught exception; only the Exception
            // event tells the last case apart.
            return _exceptionCatcher.InvokeFunc(() =>
            {
                return _databaseTable.FindByIndex(indexValue);
            }, default(TRecord));
        }
    }
}
