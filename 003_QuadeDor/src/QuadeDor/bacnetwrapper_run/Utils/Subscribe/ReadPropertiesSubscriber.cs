/*
 * Polls one BACnet object at a fixed interval and reports only the properties whose values changed
 * since the previous poll. Subscribe starts a one-shot timer with a fresh cache. Each callback
 * reads every property, compares each one with the cache in _values, updates the cache and raises
 * ReceiveProperties with the differences. It then re-arms itself after _timeInterval whether or
 * not the read succeeded. Read outcomes reach Status only when they change, and Unsubscribe
 * disposes the timer and drops the cache, so a later Subscribe delivers every property again.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Threading;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    internal class ReadPropertiesSubscriber : ISubscriber
    {
        private BacnetClient _bacnetClient;
        private BacnetAddress _bacnetAddress;
        private BacnetObjectId _bacnetObjectId;
        /// <summary>
        /// Milliseconds between the end of one poll and the start of the next.
        /// </summary>
        private int _timeInterval;
        private volatile bool _isSubscribe;
        private Timer _readPropertiesTimer;
        /// <summary>
        /// Last value list seen for each property; null while not subscribed.
        /// </summary>
        private Dictionary<BacnetPropertyReference, IList<BacnetValue>> _values;
        private SubscribeStatusEventArgs.Errors _error;

        public event EventHandler<ReceivePropertiesEventArgs> ReceiveProperties;
        public event EventHandler<SubscribeStatusEventArgs> Status;

        public ReadPropertiesSubscriber(BacnetClient bacnetClient, BacnetAddress bacnetAddress,
            BacnetObjectId bacnetObjectId, int timeInterval)
        {
            if (bacnetClient == null)
            {
                throw new ArgumentNullException("bacnetClient");
            }
            if (bacnetAddress == null)
            {
                throw new ArgumentNullException("bacnetAddress");
            }

            _bacnetClient = bacnetClient;
            _bacnetAddress = bacnetAddress;
            _bacnetObjectId = bacnetObjectId;
            _timeInterval = timeInterval;

            _isSubscribe = false;
            _readPropertiesTimer = null;
            _values = null;
            // Starting at None means the first poll's outcome is always raised through Status.
            _error = SubscribeStatusEventArgs.Errors.None;
        }

        public void Subscribe()
        {
            if (_isSubscribe)
            {
                return;
            }

            _isSubscribe = true;
            _values = new Dictionary<BacnetPropertyReference, IList<BacnetValue>>();
            // A dueTime of 0 with an Infinite period makes the first poll run at once; every later
            // poll is scheduled from the callback's finally block.
            _readPropertiesTimer = new Timer(readPropertiesTimerCallback, null, 0, Timeout.Infinite);
        }

        private void readPropertiesTimerCallback(object obj)
        {
            try
            {
                IList<BacnetReadAccessResult> results = null;
                BacnetPropertyReference[] properties = new BacnetPropertyReference[]
                {
                    new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_ALL, uint.MaxValue)
                };

                if (!_bacnetClient.ReadPropertyMultipleRequest(_bacnetAddress, _bacnetObjectId, properties, out results, 0))
                {
                    throw new Exception(Properties.Resources.Timeout);
                }

                // Also rejects a reply naming a different object than the one requested.
                if (results.Count != 1 || !results[0].objectIdentifier.Equals(_bacnetObjectId))
                {
                    throw new Exception("Data is corrupt.");
                }

                var resultValues = new List<BacnetPropertyValue>();

                foreach (var item in results[0].values)
                {
                    IList<BacnetValue> values = null;

                    // A property is delivered if it is not yet cached or its value list differs
                    // element by element. Example: reading 21.5 twice delivers nothing the second
                    // time, while a following 22.0 is delivered and cached.
                    if (!_values.TryGetValue(item.property, out values) || !item.value.SequenceEqual(values))
                    {
                        _values[item.property] = item.value;
                        resultValues.Add(item);
                    }
                }

                // No event is raised when nothing changed.
                if (resultValues.Count > 0)
                {
                    onReceiveProperties(resultValues);
                }

                onError(SubscribeStatusEventArgs.Errors.ReadPropertiesSuccess, string.Empty);
            }
            catch (Exception ex)
            {
                onError(SubscribeStatusEventArgs.Errors.ReadPropertiesFail, ex.Message);
            }
            finally
            {
                // Copies the timer field before use because Unsubscribe may dispose and clear it
                // meanwhile; a disposed timer is ignored.
                Timer timer = _readPropertiesTimer;
                if (_isSubscribe && timer != null)
                {
                    try
                    {
                        timer.Change(_timeInterval, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        public void Unsubscribe()
        {
            if (!_isSubscribe)
            {
                return;
            }

            _isSubscribe = false;
            _readPropertiesTimer.Dispose();
            _readPropertiesTimer = null;
            _values = null;
        }

        private void onReceiveProperties(ICollection<BacnetPropertyValue> values)
        {
            if (ReceiveProperties != null)
            {
                ReceiveProperties(this, new ReceivePropertiesEventArgs(values));
            }
        }

        private void onError(SubscribeStatusEventArgs.Errors error, string message)
        {
            if (_error == error)
            {
                return;
            }

            _error = error;

            if (Status != null)
            {
                Status(this, new SubscribeStatusEventArgs(error, message));
            }
        }
    }
}
