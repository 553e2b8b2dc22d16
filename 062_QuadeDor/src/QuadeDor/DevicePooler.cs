/*
 * Hands out the registered pollable devices one at a time, in the order they were added, and
 * cycles through them in passes. All three methods share one list and one enumerator under a
 * single lock. GetNextDevice returns null before any device is added and once at the end of each
 * pass. The call after that starts again from the first device.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor
{
    class DevicePooler
    {
        private List<IPollable> _poolMap = new List<IPollable>();
        private object _locker = new object();

        private IEnumerator<IPollable> _current;

        public IPollable GetNextDevice()
        {
            lock (_locker)
            {
                if (_current == null)
                {
                    return null;
                }

                // When MoveNext runs off the end, Reset rewinds the enumerator, so this null marks
                // the end of one pass.
                if (!_current.MoveNext())
                {
                    _current.Reset();
                    return null;
                }

                return _current.Current;

            }
        }
        public void AddDevice(IPollable device)
        {
            lock (_locker)
            {
                if (!_poolMap.Contains(device))
                {
                    _poolMap.Add(device);
                    // A fresh enumerator is needed after the list changes, because the old one
                    // would throw on its next MoveNext. It also restarts the current pass from the
                    // first device.
                    _current = _poolMap.GetEnumerator();
                }
            }
        }

        public void RemoveDevice(IPollable device)
        {
            lock (_locker)
            {
                if (_poolMap.Contains(device))
                {
                    _poolMap.Remove(device);
                    _current = _poolMap.GetEnumerator();
                }
            }
        }

    }
}
