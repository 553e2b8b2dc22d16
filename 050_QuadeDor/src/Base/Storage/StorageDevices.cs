/*
 * List of devices kept in insertion order, with removal and lookup filtered by device subtype and
 * a predicate. Non-generic overloads forward to the generic ones with BaseDevice as the type, and
 * parameterless overloads pass a predicate that accepts everything. Every access to the list holds
 * the list's lock.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor.Base.Storage {
    internal class StorageDevices {
        List<BaseDevice> _list;

        public StorageDevices() {
            _list = new List<BaseDevice>();
        }

        public void Add(BaseDevice device) {
            lock(_list) {
                _list.Add(device);
            }
        }

        public void Remove(BaseDevice device) {
            lock(_list) {
                _list.Remove(device);
            }
        }

        /// <summary>
        /// A null predicate removes nothing here, while the parameterless overload below clears the
        /// whole list.
        /// </summary>
        public void RemoveAll(Predicate<BaseDevice> match = null) {
            if(match != null) {
                RemoveAll<BaseDevice>(match);
            }
        }

        public void RemoveAll() {
            RemoveAll(x => true);
        }

        public void RemoveAll<T>(Predicate<T> match) where T : BaseDevice {
            lock(_list) {
                // The type test runs first, so the predicate only sees devices of type T.
                _list.RemoveAll(x => x is T && match((T)x));
            }
        }

        public void RemoveAll<T>() where T : BaseDevice {
            RemoveAll<T>(x => true);
        }

        public BaseDevice FindFirst(Predicate<BaseDevice> match) {
            return FindFirst<BaseDevice>(match);
        }

        public T FindFirst<T>(Predicate<T> match) where T : BaseDevice {
            lock(_list) {
                // Returns null when no device matches, because Find then yields null and casting
                // null to T succeeds.
                return (T)_list.Find(x => x is T && match((T)x));
            }
        }

        public T FindFirst<T>() where T : BaseDevice {
            return FindFirst<T>(x => true);
        }

        public List<BaseDevice> FindAll(Predicate<BaseDevice> match) {
            return FindAll<BaseDevice>(match);
        }

        public List<T> FindAll<T>(Predicate<T> match) where T : BaseDevice {
            // Results go into a new list, so callers can change it without holding the lock,
            // though the devices in it are the shared ones.
            List<T> ret = new List<T>();
            lock(_list) {
                foreach(BaseDevice dev in _list) {
                    if(dev is T && match((T)dev)) {
                        ret.Add((T)dev);
                    }
                }
            }
            return ret;
        }

        public List<T> FindAll<T>() where T : BaseDevice {
            return FindAll<T>(x => true);
        }

        public int Count {
            get {
                lock(_list) {
                    return _list.Count;
                }
            }
        }
    }
}
