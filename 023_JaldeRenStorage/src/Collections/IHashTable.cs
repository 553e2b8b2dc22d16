namespace JaldeRen.Storage.Collections
{
    /// <summary>
    /// Represents a hash table that can be modified.
    /// </summary>
    internal interface IHashTable<TKey, TValue> : IReadonlyHashTable<TKey, TValue>
    {
        /// <summary>
        /// Clears table.
        /// </summary>
        void Clear();

        /// <summary>
        /// Adds the specified key and value to the table.
        /// </summary>
        bool TryAdd(TKey key, TValue value);

        /// <summary>
        /// Adds the specified key and value to the table
        /// or changes the value if key exists.
        /// </summary>
        void AddOrUpdate(TKey key, TValue value);

        /// <summary>
        /// Updates the value associated with key.
        /// </summary>
        bool TryUpdate(TKey key, TValue value);

        /// <summary>
        /// Updates the value associated with key.
        /// </summary>
        bool TryUpdate(TKey key, TValue value, out TValue oldValue);

        /// <summary>
        /// Removes the specified key and value from the table.
        /// </summary>
        bool TryRemove(TKey key);

        /// <summary>
        /// Removes the specified key and value from the table.
        /// </summary>
        bool TryRemove(TKey key, out TValue oldValue);
    }
}
