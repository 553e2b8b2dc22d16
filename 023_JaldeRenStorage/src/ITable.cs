using System;
using System.Collections.Generic;

namespace JaldeRen.Storage
{
    /// <summary>
    /// Represents table.
    /// </summary>
    public interface ITable<TRecord> where TRecord : class
    {
        /// <summary>
        /// Creates index.
        /// </summary>
        void CreateIndex<TIndex>() where TIndex : class, new();

        /// <summary>
        /// Returns all records.
        /// </summary>
        List<TRecord> GetAll();

        /// <summary>
        /// Removes all records.
        /// </summary>
        void RemoveAll();

        /// <summary>
        /// Adds record.
        /// </summary>
        bool Add(TRecord record);

        /// <summary>
        /// Updates a record with specified index value in a function.
        /// </summary>
        TRecord UpdateByIndex<TIndex>(TIndex indexValue, Func<TRecord, TRecord> updateFunc) where TIndex : class, new();

        /// <summary>
        /// Removes a record with specified index value.
        /// </summary>
        TRecord RemoveByIndex<TIndex>(TIndex indexValue) where TIndex : class, new();

        /// <summary>
        /// Finds a record with specified index value.
        /// </summary>
        TRecord FindByIndex<TIndex>(TIndex indexValue) where TIndex : class, new();
    }
}
