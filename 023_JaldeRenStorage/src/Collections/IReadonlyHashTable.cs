using System.Collections.Generic;

namespace JaldeRen.Storage.Collections
{
    /// <summary>
    /// Represents a hash table that cannot be modified.
    /// </summary>
    internal interface IReadonlyHashTable<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Gets the number of records.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Determines whether the table contains a specified key.
        /// </summary>
        bool ContainsKey(TKey key);

        /// <summary>
        /// Gets the value associated with a specified key.
        /// </summary>
        bool TryGetValue(TKey key, out TValue value, TValue defaultValue = default(TValue));
    }
}
