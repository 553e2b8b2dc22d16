/*
 * Stores records of one type in insertion order in a linked list and keeps unique hash indexes
 * over that list. Create gathers the properties marked as columns. CreateIndex compiles a function
 * that builds an index-type key from a record, then fills a hash table that maps each key to a
 * list node. Add and UpdateByIndex check every index for clashes before changing anything,
 * RemoveByIndex clears the record from the list and from every index, and FindByIndex is a single
 * hash lookup. Instances come only from Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using JaldeRen.Storage.Collections;

namespace JaldeRen.Storage.Memory
{
    internal class MemoryTable<TRecord> : ITable<TRecord>
        where TRecord : class
    {
        /// <summary>
        /// Maps column name to property and is filled by Create; index types bind to columns by
        /// these names.
        /// </summary>
        private HashTable<string, PropertyInfo> _columnCollection;
        /// <summary>
        /// Records in insertion order; index entries point at its nodes, so a record can be
        /// unlinked directly once it is found.
        /// </summary>
        private LinkedList<TRecord> _recordLinkedList;
        /// <summary>
        /// For each index type: the key-to-node table and the compiled function that builds that
        /// key from a record.
        /// </summary>
        private HashTable<Type, Tuple<HashTable<object, LinkedListNode<TRecord>>, Func<TRecord, object>>> _indexHashTable;


        private MemoryTable()
        {
            
        }

        public void CreateIndex<TIndex>() where TIndex : class, new()
        {
            if (typeof(TIndex).GetCustomAttribute<IndexAttribute>() == null)
            {
                throw new ArgumentException("Attribute \"Index\" not found.", nameof(TIndex));
            }

            if (_indexHashTable.ContainsKey(typeof(TIndex)))
            {
                throw new ArgumentException($"Index \"{typeof(TIndex).FullName}\" already exists.", nameof(TIndex));
            }

            // Builds r => new TIndex { P = r.Column, ... } with one assignment for each property
            // marked with an indexing-column attribute; unmarked properties keep their defaults.
            var hashTableIndex = new HashTable<object, LinkedListNode<TRecord>>();
            var parExp = Expression.Parameter(typeof(TRecord));
            var bindingHashTable = new HashTable<string, MemberAssignment>();
            
            foreach (var prop in typeof(TIndex).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var indexingAttr = prop.GetCustomAttribute<IndexingColumnAttribute>();
                if (indexingAttr == null)
                {
                    continue;
                }

                PropertyInfo columnProperty = null;
                if (!_columnCollection.TryGetValue(indexingAttr.Name, out columnProperty))
                {
                    throw new ArgumentException($"Column \"{indexingAttr.Name}\" not found.", nameof(TIndex));
                }

                var bind = Expression.Bind(
                    prop.DeclaringType.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetMethod, 
                    Expression.Property(parExp, columnProperty.DeclaringType.GetProperty(columnProperty.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetMethod));

                // The table is keyed by column name, so two index properties naming the same
                // column are rejected.
                if (!bindingHashTable.TryAdd(indexingAttr.Name, bind))
                {
                    throw new ArgumentException($"Column \"{indexingAttr.Name}\" is duplicated.", nameof(TIndex));
                }
            }

            var newExp = Expression.New(typeof(TIndex).GetConstructor(new Type[0]));
            var bindings = bindingHashTable.Select(x => x.Value).ToArray();
            // The lambda is compiled once and reused by Add, update and removal; e.g. with index
            // property Key marked for column "Id", a record with Id 7 yields new TIndex { Key = 7
            // }.
            var funcIndex = Expression.Lambda<Func<TRecord, object>>(Expression.MemberInit(newExp, bindings), parExp).Compile();

            // Existing records are indexed now; a duplicate key aborts before the index is
            // registered, which leaves the table unchanged.
            LinkedListNode<TRecord> node = _recordLinkedList.First;
            while (node != null)
            {
                if (!hashTableIndex.TryAdd(funcIndex(node.Value), node))
                {
                    throw new IndexValueDuplicateException(typeof(TIndex));
                }

                node = node.Next;
            }

            _indexHashTable.TryAdd(typeof(TIndex), Tuple.Create(hashTableIndex, funcIndex));
        }

        public List<TRecord> GetAll()
        {
            // Returns a copy in insertion order, so callers may change the list without touching
            // the table.
            return _recordLinkedList.ToList();
        }

        public void RemoveAll()
        {
            // Indexes stay registered but are emptied, so later Adds are still checked against
            // them.
            _recordLinkedList.Clear();

            foreach (var x in _indexHashTable)
            {
                x.Value.Item1.Clear();
            }
        }

        public bool Add(TRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Every index is checked first, so a clash returns false with nothing added; with no
            // indexes, any record is accepted, even the same instance twice.
            foreach (var x in _indexHashTable)
            {
                if (x.Value.Item1.ContainsKey(x.Value.Item2(record)))
                {
                    return false;
                }
            }

            var node = _recordLinkedList.AddLast(record);
            foreach (var x in _indexHashTable)
            {
                x.Value.Item1.TryAdd(x.Value.Item2(record), node);
            }

            return true;
        }

        public TRecord UpdateByIndex<TIndex>(TIndex indexValue, Func<TRecord, TRecord> updateFunc) where TIndex : class, new()
        {
            if (indexValue == null)
            {
                throw new ArgumentNullException(nameof(indexValue));                
            }

            Tuple<HashTable<object, LinkedListNode<TRecord>>, Func<TRecord, object>> index = null;
            if (!_indexHashTable.TryGetValue(typeof(TIndex), out index))
            {
                throw new ArgumentException($"Index \"{typeof(TIndex).FullName}\" not found.", nameof(TIndex));                  
            }

            // A key that is not in the index gives null without calling updateFunc.
            LinkedListNode<TRecord> node = null;
            if (!index.Item1.TryGetValue(indexValue, out node))
            {
                return null;
            }

            var oldEntity = node.Value;
            // Old keys are captured before updateFunc runs, because it may change the record in
            // place and return the same instance.
            var oldIndexes = _indexHashTable.ToDictionary(x => x.Key, x => x.Value.Item2(oldEntity));
            var newEntity = updateFunc(oldEntity);

            var changeHashTableList = new List<Tuple<HashTable<object, LinkedListNode<TRecord>>, object, object>>(_indexHashTable.Count);

            // Keys are compared with Equals, so an index type without value equality treats every
            // update as a key change. A changed key that is already present throws before the node
            // or any index is touched, though any in-place change made by updateFunc has already
            // happened.
            foreach (var item in _indexHashTable)
            {
                object oldIndex = oldIndexes[item.Key];
                object newIndex = item.Value.Item2(newEntity);

                if (!oldIndex.Equals(newIndex))
                {
                    if (item.Value.Item1.ContainsKey(newIndex))
                    {
                        throw new IndexValueDuplicateException(item.Key);
                    }

                    changeHashTableList.Add(Tuple.Create(item.Value.Item1, oldIndex, newIndex));
                }
            }

            // The node keeps its place in the list; only the changed indexes move the entry from
            // the old key to the new one.
            node.Value = newEntity;
            foreach (var item in changeHashTableList)
            {
                item.Item1.TryRemove(item.Item2, out node);
                item.Item1.TryAdd(item.Item3, node);
            }

            // Returns the record as it was found, which is the updated one if updateFunc changed
            // it in place.
            return oldEntity;
        }

        public TRecord RemoveByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            if (indexValue == null)
            {
                throw new ArgumentNullException(nameof(indexValue));
            }

            Tuple<HashTable<object, LinkedListNode<TRecord>>, Func<TRecord, object>> index = null;
            if (!_indexHashTable.TryGetValue(typeof(TIndex), out index))
            {
                throw new ArgumentException($"Index \"{typeof(TIndex).FullName}\" not found.", nameof(TIndex));
            }

            LinkedListNode<TRecord> node = null;
            // Removing from the queried index also yields the node; each other index is cleaned by
            // recomputing its key from the record.
            if (index.Item1.TryRemove(indexValue, out node))
            {
                _recordLinkedList.Remove(node);
                foreach (var x in _indexHashTable)
                {
                    if (x.Value.Item1 != index.Item1)
                    {
                        x.Value.Item1.TryRemove(x.Value.Item2(node.Value), out node);
                    }
                }

                return node.Value;
            }

            return null;
        }

        public TRecord FindByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            if (indexValue == null)
            {
                throw new ArgumentNullException(nameof(indexValue));
            }

            var type = typeof(TIndex);

            Tuple<HashTable<object, LinkedListNode<TRecord>>, Func<TRecord, object>> index = null;
            if (!_indexHashTable.TryGetValue(type, out index))
            {
                throw new ArgumentException($"Index \"{type.FullName}\" not found.", nameof(TIndex));
            }

            LinkedListNode<TRecord> node = null;
            if (!index.Item1.TryGetValue(indexValue, out node))
            {
                return null;
            }            

            return node.Value;
        }

        public static MemoryTable<TRecord> Create()
        {
            var memoryTable = new MemoryTable<TRecord>();

            memoryTable._columnCollection = new HashTable<string, PropertyInfo>();
            // Both public and non-public properties count, and subclasses of ColumnAttribute such
            // as DatabaseColumnAttribute also match.
            foreach (var prop in typeof(TRecord).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var columnAttr = prop.GetCustomAttribute<ColumnAttribute>(true);
                if (columnAttr == null)
                {
                    continue;
                }

                if (!memoryTable._columnCollection.TryAdd(columnAttr.Name, prop))
                {
                    throw new ArgumentException($"Column \"{columnAttr.Name}\" is duplicated.", nameof(TRecord));
                }
            }

            memoryTable._recordLinkedList = new LinkedList<TRecord>();
            memoryTable._indexHashTable = new HashTable<Type, Tuple<HashTable<object, LinkedListNode<TRecord>>, Func<TRecord, object>>>();

            // The check runs after the fields are set, but a table with no columns is never
            // returned.
            if (memoryTable._columnCollection.Count == 0)
            {
                throw new ArgumentException($"Not found columns(public properties with \"ColumnAttribute\") for type \"{typeof(TRecord).FullName}\".", nameof(TRecord));
            }

            return memoryTable;
        }
    }
}
