using System;
using System.Collections.Generic;

namespace JaldeRen.Storage.Collections
{
    /// <summary>
    /// Represents a hash table that cannot be modified.
    /// </summary>
    internal class ReadonlyHashTable<TKey, TValue> : IReadonlyHashTable<TKey, TValue>
    {
        /// <summary>
        /// This is a read-only view over a live table, so writes made through the underlying table
        /// show up here.
        /// </summary>
        private HashTable<TKey, TValue> _hashTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadonlyHashTable{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="hashTable"></param>
        public ReadonlyHashTable(HashTable<TKey, TValue> hashTable)
        {
            if (hashTable == null)
            {
                throw new ArgumentNullException(nameof(hashTable));
            }

            _hashTable = hashTable;
        }

        /// <summary>
        /// Gets the number of records.
        /// </summary>
        public int Count
        {
            get
            {
                return _hashTable.Count;
            }
        }

        /// <summary>
        /// Determines whether the table contains a specified key.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            return _hashTable.ContainsKey(key);
        }

        /// <summary>
        /// Gets the value associated with a specified key.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value, TValue defaultValue = default(TValue))
        {
            return _hashTable.TryGetValue(key, out value, defaultValue);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _hashTable.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (_hashTable as System.Collections.IEnumerable).GetEnumerator();
        }
    }
}
