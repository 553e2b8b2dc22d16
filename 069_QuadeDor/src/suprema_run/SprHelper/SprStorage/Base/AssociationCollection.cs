/*
 * Keeps a set of associations in which each intellect id and each device id appears at most once.
 * Two dictionaries point straight at linked-list nodes, so lookup and removal by either id need no
 * scan of the list. The linked list holds the entries in insertion order and drives enumeration,
 * and both dictionaries must only point at nodes that are in that list. Add keeps the one-to-one
 * rule by evicting any entry that clashes, Remove and Find work through either index, and Clear
 * empties all three structures together.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.Base
{
    internal class AssociationCollection<TIntellect, TDevice>
        : IEnumerable<Association<TIntellect, TDevice>>
    {
        private LinkedList<Association<TIntellect, TDevice>> _list;
        private ConcurrentDictionary<TIntellect, LinkedListNode<Association<TIntellect, TDevice>>> _idxIntellect;
        private ConcurrentDictionary<TDevice, LinkedListNode<Association<TIntellect, TDevice>>> _idxDevice;

        public AssociationCollection()
        {
            _list = new LinkedList<Association<TIntellect, TDevice>>();
            _idxIntellect = new ConcurrentDictionary<TIntellect, LinkedListNode<Association<TIntellect, TDevice>>>();
            _idxDevice = new ConcurrentDictionary<TDevice, LinkedListNode<Association<TIntellect, TDevice>>>();
        }
        public AssociationCollection(AssociationCollection<TIntellect, TDevice> other)
            : this()
        {
            // The copy holds the same Association instances as the source, so a change to Info
            // made through one collection shows in the other; TryAdd skips a key that is already
            // indexed.
            foreach (var item in other)
            {
                var node = _list.AddLast(item);
                _idxIntellect.TryAdd(item.IntellectId, node);
                _idxDevice.TryAdd(item.DeviceId, node);
            }
        }

        public void Clear()
        {
            _list.Clear();
            _idxIntellect.Clear();
            _idxDevice.Clear();
        }

        /// <summary>
        /// Removes every existing entry that shares either id with the new one, then appends the
        /// new one at the end. Example: with {1,A} and {2,B} stored, adding {1,B} drops {1,A}
        /// through the intellect index and {2,B} through the device index, leaving only {1,B}.
        /// </summary>
        public void Add(Association<TIntellect, TDevice> association)
        {
            LinkedListNode<Association<TIntellect, TDevice>> node = null;
            LinkedListNode<Association<TIntellect, TDevice>> tempNode;

            // If no entry has this intellect id, node stays null, so the list removal below is
            // skipped.
            if (_idxIntellect.TryRemove(association.IntellectId, out node))
            {
                _idxDevice.TryRemove(node.Value.DeviceId, out tempNode);
            }
            if (node != null)
            {
                _list.Remove(node);
            }
            // An entry already evicted above is gone from the device index, so it is not found or
            // removed a second time.
            if (_idxDevice.TryRemove(association.DeviceId, out node))
            {
                _idxIntellect.TryRemove(node.Value.IntellectId, out tempNode);
            }
            if (node != null)
            {
                _list.Remove(node);
            }

            var newNode = _list.AddLast(association);
            _idxIntellect.TryAdd(association.IntellectId, newNode);
            _idxDevice.TryAdd(association.DeviceId, newNode);
        }
        public Association<TIntellect, TDevice> RemoveByIntellectId(TIntellect intellectId)
        {
            LinkedListNode<Association<TIntellect, TDevice>> node;

            if (_idxIntellect.TryRemove(intellectId, out node))
            {
                _list.Remove(node);
                _idxDevice.TryRemove(node.Value.DeviceId, out node);
                return node.Value;
            }
            return null;
        }
        public Association<TIntellect, TDevice> RemoveByDeviceId(TDevice deviceId)
        {
            LinkedListNode<Association<TIntellect, TDevice>> node;

            if (_idxDevice.TryRemove(deviceId, out node))
            {
                _list.Remove(node);
                _idxIntellect.TryRemove(node.Value.IntellectId, out node);
                return node.Value;
            }
            return null;
        }

        public Association<TIntellect, TDevice> FindByIntellectId(TIntellect intellectId)
        {
            LinkedListNode<Association<TIntellect, TDevice>> node = null;

            if (!_idxIntellect.TryGetValue(intellectId, out node))
            {
                return null;
            }
            return node.Value;
        }
        public Association<TIntellect, TDevice> FindByDeviceId(TDevice deviceId)
        {
            LinkedListNode<Association<TIntellect, TDevice>> node = null;

            if (!_idxDevice.TryGetValue(deviceId, out node))
            {
                return null;
            }
            return node.Value;
        }

        public IEnumerator<Association<TIntellect, TDevice>> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
