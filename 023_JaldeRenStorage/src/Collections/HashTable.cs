/*
 * Maps keys to values with separate chaining kept in two parallel arrays: _buckets holds the head
 * entry index of each bucket and _entries holds the records, each linking by index to the next one
 * in its chain, with -1 ending a chain. Every lookup, add and remove masks the key's hash to a
 * non-negative value and takes it modulo the current capacity to pick a bucket, then walks that
 * chain comparing stored hash and key. Removed slots are marked with hash -1 and pushed on a free
 * list, which later adds use up before taking fresh slots at _freeIndex. When fresh slots run out,
 * or a chain passed during an add is longer than 100 steps, resize moves to the next size in the
 * capacity table and rebuilds every chain.
 */
using System;
using System.Collections.Generic;

namespace JaldeRen.Storage.Collections
{
    /// <summary>
    /// Represents a hash table that can be modified.
    /// </summary>
    internal class HashTable<TKey, TValue> : IHashTable<TKey, TValue>
    {
        /// <summary>
        /// One slot in _entries; slots are addressed by index, so chain links stay valid when the
        /// array is copied.
        /// </summary>
        private struct Entry
        {
            /// <summary>
            /// Key hash masked to non-negative, or -1 once the slot is removed; enumeration and
            /// resize skip slots holding -1.
            /// </summary>
            internal int hashCode;

            internal TKey key;

            internal TValue value;

            /// <summary>
            /// Index of the next entry in the same bucket chain, or in the free list once removed;
            /// -1 ends either list.
            /// </summary>
            internal int next;

            public override string ToString()
            {
                return $"({hashCode}, {key}, {value}, {next})";
            }
        }

        /// <summary>
        /// Bucket and entry array sizes, each a little over double the one before; _indexCapacity
        /// selects the current size and resize stops at the last one.
        /// </summary>
        private static int[] _capacities = new int[] { 3, 7, 17, 37, 79, 163, 331, 670, 1346, 2693, 5387, 10780, 21562, 43126, 86257, 172517, 345038, 690079, 1380163, 2760337, 5520677, 11041367, 22082738, 44165479, 88330973, 176661949, 353323903, 706647817, 1413295643 };
        private int _indexCapacity;
        private int _capacity;
        /// <summary>
        /// Head entry index of each bucket's chain, -1 for an empty bucket; always the same length
        /// as _entries.
        /// </summary>
        private int[] _buckets;
        private Entry[] _entries;
        /// <summary>
        /// Head of the chain of removed slots, linked through Entry.next; -1 when there are none.
        /// </summary>
        private int _freeList;
        /// <summary>
        /// Number of slots handed out since construction or Clear; slots at or above it hold no
        /// data, so loops stop here.
        /// </summary>
        private int _freeIndex;

        /// <summary>
        /// Gets the number of records.
        /// </summary>
        public int Count
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HashTable{TKey, TValue}"/> class.
        /// </summary>
        public HashTable()
        {
            // Starts at the smallest size, 3, with every bucket empty.
            _indexCapacity = 0;
            _capacity = _capacities[_indexCapacity];
            _buckets = new int[_capacity];

            for (int i = 0; i < _capacity; i++)
            {
                _buckets[i] = -1;
            }

            _entries = new Entry[_capacity];

            Count = 0;
            _freeList = -1;
            _freeIndex = 0;
        }

        /// <summary>
        /// Clears table.
        /// </summary>
        public void Clear()
        {
            // Only the buckets and counters are reset; old entry slots stay in place and, since
            // _freeIndex returns to 0, are skipped by enumeration and overwritten by later adds.
            for (int i = 0; i < _capacity; i++)
            {
                _buckets[i] = -1;
            }

            Count = 0;
            _freeList = -1;
            _freeIndex = 0;
        }

        /// <summary>
        /// Determines whether the table contains a specified key.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            var index = findEntryIndex(key);

            return !(index == -1);
        }

        /// <summary>
        /// Adds the specified key and value to the table.
        /// </summary>
        public bool TryAdd(TKey key, TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Masking off the sign bit keeps the hash non-negative, so the modulo gives a valid
            // bucket and -1 stays free as the removed marker; for example hash 20 at capacity 7
            // lands in bucket 6.
            int hashCode = key.GetHashCode() & 0x7FFFFFFF;
            int bucket = hashCode % _capacity;
            int collisions = 0;
            int entryIndex;

            // The stored hash is compared first so Equals runs only on likely matches; a matching
            // key returns false and leaves the existing value untouched.
            for (int i = _buckets[bucket]; i != -1; i = _entries[i].next)
            {
                if (_entries[i].hashCode == hashCode && _entries[i].key.Equals(key))
                {
                    return false;
                }

                // Counts chain steps passed; more than 100 triggers a resize after the insert.
                collisions++;
            }

            entryIndex = -1;

            // Reuses a removed slot before taking a fresh one, popping it off the free list.
            if (_freeList != -1)
            {
                entryIndex = _freeList;
                _freeList = _entries[_freeList].next;
            }
            else
            {
                // Fresh slots are exhausted, so grow first; the bucket must be recomputed because
                // the modulus changed, e.g. hash 20 moves from bucket 6 at capacity 7 to bucket 3
                // at capacity 17, and the old collision count no longer describes the new chain.
                if (_freeIndex >= _capacity)
                {
                    resize();
                    bucket = hashCode % _capacity;
                    collisions = 0;
                }

                entryIndex = _freeIndex;
                _freeIndex++;
            }

            _entries[entryIndex].hashCode = hashCode;
            _entries[entryIndex].key = key;
            _entries[entryIndex].value = value;
            // Inserts at the head of the chain, so the newest entry in a bucket is found first.
            _entries[entryIndex].next = _buckets[bucket];
            _buckets[bucket] = entryIndex;

            Count++;

            // A long chain means many keys share one bucket; growing spreads them over more
            // buckets.
            if (collisions > 100)
            {
                resize();
            }

            return true;
        }

        /// <summary>
        /// Adds the specified key and value to the table
        /// or changes the value if key exists.
        /// </summary>
        public void AddOrUpdate(TKey key, TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            int hashCode = key.GetHashCode() & 0x7FFFFFFF;
            int bucket = hashCode % _capacity;
            int collisions = 0;
            int entryIndex;

            for (int i = _buckets[bucket]; i != -1; i = _entries[i].next)
            {
                if (_entries[i].hashCode == hashCode && _entries[i].key.Equals(key))
                {
                    // An existing key keeps its slot and Count; only the value is replaced.
                    _entries[i].value = value;
                    return;
                }

                collisions++;
            }

            // From here the steps match TryAdd: free list first, then a fresh slot with resize,
            // head insertion and the collision check.
            entryIndex = -1;

            if (_freeList != -1)
            {
                entryIndex = _freeList;
                _freeList = _entries[_freeList].next;
            }
            else
            {
                if (_freeIndex >= _capacity)
                {
                    resize();
                    bucket = hashCode % _capacity;
                    collisions = 0;
                }

                entryIndex = _freeIndex;
                _freeIndex++;
            }

            _entries[entryIndex].hashCode = hashCode;
            _entries[entryIndex].key = key;
            _entries[entryIndex].value = value;
            _entries[entryIndex].next = _buckets[bucket];
            _buckets[bucket] = entryIndex;

            Count++;

            if (collisions > 100)
            {
                resize();
            }
        }

        /// <summary>
        /// Updates the value associated with key.
        /// </summary>
        public bool TryUpdate(TKey key, TValue value)
        {
            // The old value is discarded; both overloads share the lookup in findEntryIndex, which
            // throws on a null key.
            TValue oldValue = default(TValue);

            return TryUpdate(key, value, out oldValue);
        }

        /// <summary>
        /// Updates the value associated with key.
        /// </summary>
        public bool TryUpdate(TKey key, TValue value, out TValue oldValue)
        {
            // A missing key leaves the table unchanged and returns false with oldValue set to the
            // default.
            var index = findEntryIndex(key);

            if (index != -1)
            {
                oldValue = _entries[index].value;
                _entries[index].value = value;
                return true;
            }

            oldValue = default(TValue);

            return false;
        }

        /// <summary>
        /// Removes the specified key and value from the table.
        /// </summary>
        public bool TryRemove(TKey key)
        {
            TValue oldValue = default(TValue);

            return TryRemove(key, out oldValue);
        }

        /// <summary>
        /// Removes the specified key and value from the table.
        /// </summary>
        public bool TryRemove(TKey key, out TValue oldValue)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            int hashCode = key.GetHashCode() & 0x7FFFFFFF;
            int bucket = hashCode % _capacity;
            // Predecessor in the chain, needed to unlink the found entry; -1 means the entry is
            // the bucket head.
            int last = -1;

            for (int i = _buckets[bucket]; i != -1; i = _entries[i].next)
            {
                if (_entries[i].hashCode == hashCode && _entries[i].key.Equals(key))
                {
                    oldValue = _entries[i].value;

                    if (last == -1)
                    {
                        _buckets[bucket] = _entries[i].next;
                    }
                    else
                    {
                        _entries[last].next = _entries[i].next;
                    }

                    // Marks the slot removed so enumeration and resize skip it, then pushes it
                    // onto the free list by reusing next.
                    _entries[i].hashCode = -1;
                    _entries[i].next = _freeList;
                    _freeList = i;

                    Count--;

                    return true;
                }

                last = i;
            }

            oldValue = default(TValue);

            return false;
        }

        /// <summary>
        /// Gets the value associated with a specified key.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value, TValue defaultValue = default(TValue))
        {
            var index = findEntryIndex(key);

            if (index != -1)
            {
                value = _entries[index].value;
                return true;
            }

            // A missing key yields the caller's defaultValue rather than the type default.
            value = defaultValue;
            return false;
        }

        private int findEntryIndex(TKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Same bucket choice as TryAdd; returns the slot index or -1.
            int hashCode = key.GetHashCode() & 0x7FFFFFFF;
            int bucket = hashCode % _capacity;

            for (int i = _buckets[bucket]; i != -1; i = _entries[i].next)
            {
                if (_entries[i].hashCode == hashCode && _entries[i].key.Equals(key))
                {
                    return i;
                }
            }

            return -1;
        }

        private void resize()
        {
            // At the largest size the table stops growing and the call does nothing.
            if (_indexCapacity >= _capacities.Length - 1)
            {
                return;
            }

            _indexCapacity++;
            _capacity = _capacities[_indexCapacity];
            _buckets = new int[_capacity];

            for (int i = 0; i < _capacity; i++)
            {
                _buckets[i] = -1;
            }

            Entry[] oldEntries = _entries;

            _entries = new Entry[_capacity];
            // Only slots below _freeIndex were ever used, so only they are copied; indices stay
            // the same, so live slot positions and free list links keep their meaning.
            Array.Copy(oldEntries, _entries, _freeIndex);

            // Rebuilds each live chain against the new capacity from the stored hash, without
            // calling GetHashCode again; removed slots keep their next links, so the free list
            // stays intact.
            for (int i = 0; i < _freeIndex; i++)
            {
                if (_entries[i].hashCode != -1)
                {
                    int bucket = _entries[i].hashCode % _capacity;
                    _entries[i].next = _buckets[bucket];
                    _buckets[bucket] = i;
                }
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields live entries in slot order, which follows insertion order only until removed
            // slots are reused.
            for (int i = 0; i < _freeIndex; i++)
            {
                if (_entries[i].hashCode != -1)
                {
                    yield return new KeyValuePair<TKey, TValue>(_entries[i].key, _entries[i].value);
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
