/*
 * Keeps one in-memory table per record type in a hash table keyed by that type. CreateTable must
 * run before GetTable for a type; it requires TableAttribute or a subtype on the record class and
 * refuses a second table for the same type.
 */
using System;
using System.Reflection;
using JaldeRen.Storage.Collections;

namespace JaldeRen.Storage.Memory
{
    public class MemoryDatabase : IDataProvider
    {
        /// <summary>
        /// Each value is the MemoryTable&lt;T&gt; for its key type T, stored as object so that
        /// tables of different record types can share one map.
        /// </summary>
        private HashTable<Type, object> _tableHashTable;

        public MemoryDatabase()
        {
            _tableHashTable = new HashTable<Type, object>();
        }

        public ITable<TRecord> CreateTable<TRecord>() where TRecord : class, new()
        {
            if (typeof(TRecord).GetCustomAttribute<TableAttribute>() == null)
            {
                throw new ArgumentException("Attribute \"Table\" not found.", nameof(TRecord));
            }

            if (_tableHashTable.ContainsKey(typeof(TRecord)))
            {
                throw new ArgumentException($"Table \"{typeof(TRecord).FullName}\" already exists.", nameof(TRecord));
            }

            var table = MemoryTable<TRecord>.Create();
            _tableHashTable.TryAdd(typeof(TRecord), table);

            return table;
        }

        public ITable<TRecord> GetTable<TRecord>() where TRecord : class, new()
        {
            object table = null;
            if (!_tableHashTable.TryGetValue(typeof(TRecord), out table))
            {
                throw new ArgumentException($"Table \"{typeof(TRecord).FullName}\" not found.", nameof(TRecord));
            }

            return (MemoryTable<TRecord>) table;
        }
    }
}
