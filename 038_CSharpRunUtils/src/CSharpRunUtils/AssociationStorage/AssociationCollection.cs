/*
 * Keeps associations in insertion order in a linked list, alongside one concurrent dictionary per
 * identifier that maps it to the list node holding the record. Add refuses any record whose
 * identifiers are already taken, so each identifier names at most one record and the same node is
 * stored in every index under that record's identifiers. Lookups go straight through an index.
 * Removal by one identifier takes the node from that index, unlinks it from the list and then
 * deletes the record's other identifiers from the remaining indexes. The static helpers build a
 * collection from any sequence through a projection.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;


namespace CSharpRunUtils.AssociationStorage
{
    static class AssociationCollection
    {
        /// <summary>
        /// Projects each source item in order and adds the result. If any projection's intellect or
        /// device identifier is already present, the whole call returns null instead of a partial
        /// collection; an empty source yields an empty collection.
        /// </summary>
        public static AssociationCollection<TIntellect, TDevice> ToAssociationCollection<T, TIntellect, TDevice> (this IEnumerable<T> source, Func<T, Association<TIntellect, TDevice>> func)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (func   == null) throw new ArgumentNullException("func");

            var collection = new AssociationCollection<TIntellect, TDevice>();

            foreach (var item in source)
            {
                var association = func(item);

                var success = collection.Add(association);
                // For items mapping to (1, "a") and (2, "a"), the second Add fails on device "a",
                // so the caller gets null.
                if (!success)
                    return null;
            }

            return collection;
        }


        /// <summary>
        /// Three-identifier version: a repeat of the intellect, first device or second device
        /// identifier makes the result null.
        /// </summary>
        public static AssociationCollection<TIntellect, TDevice1, TDevice2> ToAssociationCollection<T, TIntellect, TDevice1, TDevice2> (this IEnumerable<T> source, Func<T, Association<TIntellect, TDevice1, TDevice2>> func)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (func   == null) throw new ArgumentNullException("func");

            var collection = new AssociationCollection<TIntellect, TDevice1, TDevice2>();

            foreach (var item in source)
            {
                var association = func(item);

                var success = collection.Add(association);
                if (!success)
                    return null;
            }

            return collection;
        }
    }


    /// <summary>
    /// One-to-one map between intellect and device identifiers that remembers insertion order and
    /// lets either side find or remove the pairing.
    /// </summary>
    class AssociationCollection<TIntellect, TDevice> : IEnumerable<Association<TIntellect, TDevice>>
    {
        /// <summary>
        /// Owns the nodes and fixes iteration order; enumeration, ToString and the copy constructor
        /// all walk this list.
        /// </summary>
        private LinkedList<Association<TIntellect, TDevice>> _list;

        /// <summary>
        /// Both indexes hold the very node object stored in the list, so a record found from either
        /// side can be unlinked without searching the list.
        /// </summary>
        private ConcurrentDictionary<TIntellect, LinkedListNode<Association<TIntellect, TDevice>>> _idxIntellect;
        private ConcurrentDictionary<TDevice,    LinkedListNode<Association<TIntellect, TDevice>>> _idxDevice;


        public AssociationCollection()
        {
            _list = new LinkedList<Association<TIntellect, TDevice>>();
    
            _idxIntellect = new ConcurrentDictionary<TIntellect, LinkedListNode<Association<TIntellect, TDevice>>>();
            _idxDevice    = new ConcurrentDictionary<TDevice,    LinkedListNode<Association<TIntellect, TDevice>>>();
        }


        /// <summary>
        /// Copies the other collection's records in order into new nodes and dictionaries. The two
        /// then share association objects, but later adds, removals or updates in one leave the
        /// other unchanged. TryAdd results are ignored because the source's identifiers are already
        /// unique.
        /// </summary>
        public AssociationCollection(AssociationCollection<TIntellect, TDevice> other) : this()
        {
            if (other == null)
                throw new ArgumentNullException("other");

            foreach(var sample in other)
            {
                var node = _list.AddLast(sample);

                _idxIntellect.TryAdd(sample.IntellectId, node);
                _idxDevice   .TryAdd(sample.DeviceId,    node);
            }
        }


        /// <summary>
        /// Empties the list and both indexes together so no index keeps a node the list no longer
        /// holds.
        /// </summary>
        public void Clear()
        {
            _list.Clear();

            _idxIntellect.Clear();
            _idxDevice   .Clear();
        }


        /// <summary>
        /// Returns false and changes nothing when either identifier is already in use; both checks
        /// run before any write, so a rejected record never ends up in just one index.
        /// </summary>
        public bool Add(Association<TIntellect, TDevice> association)
        {
            if (association == null)
                throw new ArgumentNullException("association");

            // For class-typed identifiers, a null IntellectId or DeviceId makes ContainsKey throw
            // ArgumentNullException instead of returning false.
            if (_idxIntellect.ContainsKey(association.IntellectId))
                return false;

            if (_idxDevice.ContainsKey(association.DeviceId))
                return false;

            var node = _list.AddLast(association);

            // The same node goes into both indexes; the removal methods depend on this to reach
            // the record's other identifier through node.Value.
            _idxIntellect.TryAdd(association.IntellectId, node);
            _idxDevice   .TryAdd(association.DeviceId,    node);

            return true;
        }


        /// <summary>
        /// Update existing item.
        /// </summary>
        /// <param name="association">New item for update.</param>
        /// <returns>Old item, null if not found.</returns>
        public Association<TIntellect, TDevice> Update(Association<TIntellect, TDevice> association)
        {
            if (association == null)
                throw new ArgumentNullException("association");

            LinkedListNode<Association<TIntellect, TDevice>> node = null;

            if (!_idxIntellect.TryGetValue(association.IntellectId, out node))
                return null;

            // Only the name can change, because the device identifier must equal the stored one
            // and so no index key moves. With (1, "a", "x") stored, updating with (1, "a", "y")
            // returns the old record, while (1, "b", "y") returns null and changes nothing.
            if (!node.Value.DeviceId.Equals(association.DeviceId))
                return null;

            var oldAssociation = node.Value;
            // Replacing the value in place keeps the node, so both indexes and the list position
            // stay valid without reindexing.
            node.Value = association;

            return oldAssociation;
        }


        /// <summary>
        /// Returns the removed record, or null when the intellect identifier is not stored.
        /// </summary>
        public Association<TIntellect, TDevice> RemoveByIntellectId(TIntellect intellectId)
        {
            if (intellectId == null)
                throw new ArgumentNullException("intellectId");

            LinkedListNode<Association<TIntellect, TDevice>> node;

            if (!_idxIntellect.TryRemove(intellectId, out node))
                return null;

            // The node came from this collection's own index, so it belongs to this list and
            // unlinking it takes constant time.
            _list.Remove(node);

            // The out argument overwrites node with the device index's entry. Because Add stored
            // one node in both indexes, that entry is the same node, so node.Value still gives the
            // removed record.
            _idxDevice.TryRemove(node.Value.DeviceId, out node);

            return node.Value;
        }


        /// <summary>
        /// Mirror of RemoveByIntellectId, entering through the device index and then dropping the
        /// intellect key.
        /// </summary>
        public Association<TIntellect, TDevice> RemoveByDeviceId(TDevice deviceId)
        {
            if (deviceId == null)
                throw new ArgumentNullException("deviceId");

            LinkedListNode<Association<TIntellect, TDevice>> node;

            if (!_idxDevice.TryRemove(deviceId, out node))
                return null;

            _list.Remove(node);

            _idxIntellect.TryRemove(node.Value.IntellectId, out node);

            return node.Value;
        }


        /// <summary>
        /// Returns the stored record or null for an unknown identifier; a null argument throws
        /// rather than returning null.
        /// </summary>
        public Association<TIntellect, TDevice> FindByIntellectId(TIntellect intellectId)
        {
            if (intellectId == null)
                throw new ArgumentNullException("intellectId");

            LinkedListNode<Association<TIntellect, TDevice>> node = null;

            if (!_idxIntellect.TryGetValue(intellectId, out node))
                return null;

            return node.Value;
        }


        public Association<TIntellect, TDevice> FindByDeviceId(TDevice deviceId)
        {
            if (deviceId == null)
                throw new ArgumentNullException("deviceId");

            LinkedListNode<Association<TIntellect, TDevice>> node = null;

            if (!_idxDevice.TryGetValue(deviceId, out node))
                return null;

            return node.Value;
        }


        #region IEnumerable Members

        /// <summary>
        /// Iterates in insertion order; the list enumerator throws InvalidOperationException if the
        /// collection is added to, removed from or cleared during the loop.
        /// </summary>
        public IEnumerator<Association<TIntellect, TDevice>> GetEnumerator()
        {
            return _list.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion


        /// <summary>
        /// Prints records separated by single spaces inside brackets, such as [{IntellectId:1
        /// DeviceId:a Name:""} {IntellectId:2 DeviceId:b Name:""}], and [] when empty.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("[");

            foreach (var elem in _list)
            {
                builder.Append(elem);
                builder.Append(" ");
            }
            // Drops the space after the last record; the Count check keeps an empty collection
            // from losing its opening bracket.
            if (_list.Count > 0)
                builder.Remove(builder.Length - 1, 1);

            builder.Append("]");

            return builder.ToString();
        }
    }


    /// <summary>
    /// Three-way version: an intellect identifier and two device identifiers, each unique across
    /// the collection, with a lookup and a removal path for every one.
    /// </summary>
    class AssociationCollection<TIntellect, TDevice1, TDevice2> : IEnumerable<Association<TIntellect, TDevice1, TDevice2>>
    {
        private LinkedList<Association<TIntellect, TDevice1, TDevice2>> _list;

        /// <summary>
        /// Three indexes, each mapping its identifier to the single shared node of that record.
        /// </summary>
        private ConcurrentDictionary<TIntellect, LinkedListNode<Association<TIntellect, TDevice1, TDevice2>>> _idxIntellect;
        private ConcurrentDictionary<TDevice1,   LinkedListNode<Association<TIntellect, TDevice1, TDevice2>>> _idxDevice1;
        private ConcurrentDictionary<TDevice2,   LinkedListNode<Association<TIntellect, TDevice1, TDevice2>>> _idxDevice2;


        public AssociationCollection()
        {
            _list = new LinkedList<Association<TIntellect, TDevice1, TDevice2>>();
    
            _idxIntellect = new ConcurrentDictionary<TIntellect, LinkedListNode<Association<TIntellect, TDevice1, TDevice2>>>();
            _idxDevice1   = new ConcurrentDictionary<TDevice1,   LinkedListNode<Association<TIntellect, TDevice1, TDevice2>>>();
            _idxDevice2   = new ConcurrentDictionary<TDevice2,   LinkedListNode<Association<TIntellect, TDevice1, TDevice2>>>();
        }


        public AssociationCollection(AssociationCollection<TIntellect, TDevice1, TDevice2> other) : this()
        {
            if (other == null)
                throw new ArgumentNullException("other");

            foreach(var sample in other)
            {
                var node = _list.AddLast(sample);

                _idxIntellect.TryAdd(sample.IntellectId, node);
                _idxDevice1  .TryAdd(sample.DeviceId1, node);
                _idxDevice2  .TryAdd(sample.DeviceId2, node);
            }
        }


        public void Clear()
        {
            _list.Clear();

            _idxIntellect.Clear();
            _idxDevice1  .Clear();
            _idxDevice2  .Clear();
        }


        /// <summary>
        /// Rejects the record, leaving everything unchanged, if any one of its three identifiers is
        /// already taken. For example, with (1, "a", "p") stored, adding (2, "b", "p") returns
        /// false.
        /// </summary>
        public bool Add(Association<TIntellect, TDevice1, TDevice2> association)
        {
            if (association == null)
                throw new ArgumentNullException("association");

            if (_idxIntellect.ContainsKey(association.IntellectId))
                return false;

            if (_idxDevice1.ContainsKey(association.DeviceId1))
                return false;

            if (_idxDevice2.ContainsKey(association.DeviceId2))
                return false;

            var node = _list.AddLast(association);

            _idxIntellect.TryAdd(association.IntellectId, node);
            _idxDevice1  .TryAdd(association.DeviceId1,  node);
            _idxDevice2  .TryAdd(association.DeviceId2,  node);

            return true;
        }


        /// <summary>
        /// Update existing item.
        /// </summary>
        /// <param name="association">New item for update.</param>
        /// <returns>Old item, null if not found.</returns>
        public Association<TIntellect, TDevice1, TDevice2> Update(Association<TIntellect, TDevice1, TDevice2> association)
        {
            if (association == null)
                throw new ArgumentNullException("association");

            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node = null;

            if (!_idxIntellect.TryGetValue(association.IntellectId, out node))
                return null;

            // Both device identifiers must match the stored record, so again only the name can be
            // replaced.
            if (!node.Value.DeviceId1.Equals(association.DeviceId1))
                return null;

            if (!node.Value.DeviceId2.Equals(association.DeviceId2))
                return null;

            var oldAssociation = node.Value;
            node.Value = association;

            return oldAssociation;
        }


        public Association<TIntellect, TDevice1, TDevice2> RemoveByIntellectId(TIntellect intellectId)
        {
            if (intellectId == null)
                throw new ArgumentNullException("intellectId");

            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node;

            if (!_idxIntellect.TryRemove(intellectId, out node))
                return null;

            _list.Remove(node);

            // Each TryRemove rewrites node with the same shared node, so the next line can still
            // read DeviceId2 and the return gives the removed record.
            _idxDevice1.TryRemove(node.Value.DeviceId1, out node);
            _idxDevice2.TryRemove(node.Value.DeviceId2, out node);

            return node.Value;
        }


        public Association<TIntellect, TDevice1, TDevice2> RemoveByDeviceId1(TDevice1 deviceId1)
        {
            if (deviceId1 == null)
                throw new ArgumentNullException("deviceId1");

            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node;

            if (!_idxDevice1.TryRemove(deviceId1, out node))
                return null;

            _list.Remove(node);

            // Clears the record's remaining two keys; node stays the shared node through both
            // calls.
            _idxIntellect.TryRemove(node.Value.IntellectId, out node);            
            _idxDevice2.TryRemove(node.Value.DeviceId2, out node);

            return node.Value;
        }


        public Association<TIntellect, TDevice1, TDevice2> RemoveByDeviceId2(TDevice2 deviceId2)
        {
            if (deviceId2 == null)
                throw new ArgumentNullException("deviceId2");

            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node;

            if (!_idxDevice2.TryRemove(deviceId2, out node))
                return null;

            _list.Remove(node);

            _idxIntellect.TryRemove(node.Value.IntellectId, out node);            
            _idxDevice1.TryRemove(node.Value.DeviceId1, out node);

            return node.Value;
        }


        public Association<TIntellect, TDevice1, TDevice2> FindByIntellectId(TIntellect intellectId)
        {
            if (intellectId == null)
                throw new ArgumentNullException("intellectId");
            
            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node = null;

            if (!_idxIntellect.TryGetValue(intellectId, out node))
                return null;

            return node.Value;
        }


        public Association<TIntellect, TDevice1, TDevice2> FindByDeviceId1(TDevice1 deviceId1)
        {
            if (deviceId1 == null)
                throw new ArgumentNullException("deviceId1");

            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node = null;

            if (!_idxDevice1.TryGetValue(deviceId1, out node))
                return null;

            return node.Value;
        }


        public Association<TIntellect, TDevice1, TDevice2> FindByDeviceId2(TDevice2 deviceId2)
        {
            if (deviceId2 == null)
                throw new ArgumentNullException("deviceId2");

            LinkedListNode<Association<TIntellect, TDevice1, TDevice2>> node = null;

            if (!_idxDevice2.TryGetValue(deviceId2, out node))
                return null;
            
            return node.Value;
        }


        #region IEnumerable Members

        public IEnumerator<Association<TIntellect, TDevice1, TDevice2>> GetEnumerator()
        {
            return _list.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion


        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("[");

            foreach (var elem in _list)
            {
                builder.Append(elem);
                builder.Append(" ");
            }
            if (_list.Count > 0)
                builder.Remove(builder.Length - 1, 1);

            builder.Append("]");

            return builder.ToString();
        }
    }
}
