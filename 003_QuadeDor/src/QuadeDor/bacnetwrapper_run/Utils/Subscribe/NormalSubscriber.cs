/*
 * Keeps one BACnet object's properties current by combining a full read with change-of-value
 * notifications. Subscribe starts a one-shot timer that reads every property at once and delivers
 * them. A successful read fires the subscribe timer, which registers a COV subscription and renews
 * it every 25000 milliseconds. Notifications from the client are filtered by this instance's
 * process identifier and delivered through the same ReceiveProperties event. A read or subscribe
 * failure is reported through Status and restarts the cycle with a new read after 5000
 * milliseconds, and Unsubscribe stops both timers and sends a cancelling request.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Threading;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    internal class NormalSubscriber : ISubscriber
    {
        /// <summary>
        /// Delay in milliseconds between a successful subscribe and the next renewal request.
        /// </summary>
        private const int TIMER_RESUBSCRIBE_TIME = 25000;
        /// <summary>
        /// Passed as the lifetime argument of every non-cancelling subscribe request.
        /// </summary>
        private const int SUBSCRIBE_TIME = 30000;
        /// <summary>
        /// Delay in milliseconds before a new read after any read or subscribe failure.
        /// </summary>
        private const int TIMER_SUBSCRIBE_REPEAT_TIME = 5000;

        private BacnetClient _bacnetClient;
        private BacnetAddress _bacnetAddress;
        private BacnetObjectId _bacnetObjectId;
        private uint _subscribeId;
        /// <summary>
        /// Volatile because Subscribe and Unsubscribe write it while timer callbacks read it to
        /// decide whether to re-arm a timer.
        /// </summary>
        private volatile bool _isSubscribe;
        private Timer _readPropertiesTimer;
        private Timer _subscribeTimer;
        /// <summary>
        /// Last status raised through Status; onError compares against it, so a repeated identical
        /// status is raised once.
        /// </summary>
        private SubscribeStatusEventArgs.Errors _error;

        /// <summary>
        /// Static so it is shared by every instance, giving each subscriber its own process
        /// identifier for matching notifications.
        /// </summary>
        private static uint _globalSubscribeId;

        public event EventHandler<ReceivePropertiesEventArgs> ReceiveProperties;
        public event EventHandler<SubscribeStatusEventArgs> Status;

        public NormalSubscriber(BacnetClient bacnetClient, BacnetAddress bacnetAddress, BacnetObjectId bacnetObjectId)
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

            _subscribeId = generateSubscribeId();
            _isSubscribe = false;
            _readPropertiesTimer = null;
            _subscribeTimer = null;
        }

        public void Subscribe()
        {
            if (_isSubscribe)
            {
                return;
            }

            _isSubscribe = true;
            // The client's notification event can carry other subscriptions' notifications too;
            // the handler tells them apart by _subscribeId.
            _bacnetClient.OnCOVNotification += bacnetClientOnCOVNotification;

            // Both timers are one-shot because the period is Infinite. The read runs at once,
            // while the subscribe timer stays dormant until a successful read fires it.
            _readPropertiesTimer = new Timer(readPropertiesCallback, null, 0, Timeout.Infinite);
            _subscribeTimer = new Timer(subscribeCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void Unsubscribe()
        {
            if (!_isSubscribe)
            {
                return;
            }

            _isSubscribe = false;
            _bacnetClient.OnCOVNotification -= bacnetClientOnCOVNotification;

            // Timers are disposed and cleared before the cancel request; callbacks still running
            // check _isSubscribe before re-arming.
            _readPropertiesTimer.Dispose();
            _readPropertiesTimer = null;

            _subscribeTimer.Dispose();
            _subscribeTimer = null;

            try
            {
                // true is the cancel flag and the lifetime is 0. A false return becomes an
                // exception, so every failure ends in a single status report carrying the message.
                if (!_bacnetClient.SubscribeCOVRequest(_bacnetAddress, _bacnetObjectId, _subscribeId, true, false, 0, 0))
                {
                    throw new Exception(Properties.Resources.Timeout);
                }

                onError(SubscribeStatusEventArgs.Errors.UnsubscribeSuccess, string.Empty);
            }
            catch (Exception ex)
            {
                onError(SubscribeStatusEventArgs.Errors.SubscribeFail, ex.Message);
            }
        }

        /// <summary>
        /// Reads every property of the object in one ReadPropertyMultiple request (PROP_ALL with
        /// uint.MaxValue as array index) and delivers the whole list, not only changes.
        /// </summary>
        private void readPropertiesCallback(object obj)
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

                // Exactly one result is expected because exactly one object was requested.
                if (results.Count != 1)
                {
                    throw new Exception(Properties.Resources.InvalidData);
                }

                onReceiveProperties(results[0].values);

                // Starts the first subscribe immediately; this is skipped if Unsubscribe ran
                // during the read.
                if (_isSubscribe)
                {
                    _subscribeTimer.Change(0, Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                onError(SubscribeStatusEventArgs.Errors.ReadPropertiesFail, ex.Message);

                rearmReadTimer();
            }
        }

        /// <summary>
        /// Re-arms the read timer after a failure, through a local copy: Unsubscribe may dispose
        /// and clear it meanwhile.
        /// </summary>
        private void rearmReadTimer()
        {
            Timer timer = _readPropertiesTimer;
            if (_isSubscribe && timer != null)
            {
                try
                {
                    timer.Change(TIMER_SUBSCRIBE_REPEAT_TIME, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Sends or renews the COV subscription. On success it schedules itself again after
        /// TIMER_RESUBSCRIBE_TIME; on failure it hands control back to the read timer, so the
        /// object is read again before resubscribing.
        /// </summary>
        private void subscribeCallback(object obj)
        {
            try
            {
                if (!_bacnetClient.SubscribeCOVRequest(_bacnetAddress, _bacnetObjectId, _subscribeId, false, false,
                    SUBSCRIBE_TIME, 0))
                {
                    throw new Exception(Properties.Resources.Timeout);
                }

                // Success statuses go through the same path as errors, so onError raises
                // SubscribeSuccess once and suppresses it on later renewals until the status
                // changes.
                onError(SubscribeStatusEventArgs.Errors.SubscribeSuccess, string.Empty);

                if (_isSubscribe)
                {
                    _subscribeTimer.Change(TIMER_RESUBSCRIBE_TIME, Timeout.Infinite);
                }
            }
            catch (Exception ex)
            {
                onError(SubscribeStatusEventArgs.Errors.SubscribeFail, ex.Message);

                rearmReadTimer();
            }
        }

        /// <summary>
        /// Attached to the client's event, so it runs for every COV notification the client
        /// receives.
        /// </summary>
        private void bacnetClientOnCOVNotification(BacnetClient sender, BacnetAddress adr,
            byte invokeId, UInt32 subscriberProcessIdentifier, BacnetObjectId initiatingDeviceIdentifier,
            BacnetObjectId monitoredObjectIdentifier, UInt32 timeRemaining, bool needConfirm,
            ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments)
        {
            // Ignores notifications for other subscriptions on the same client.
            if (subscriberProcessIdentifier != _subscribeId)
            {
                return;
            }

            onReceiveProperties(values);
        }

        private void onReceiveProperties(ICollection<BacnetPropertyValue> values)
        {
            if (ReceiveProperties != null)
            {
                ReceiveProperties(this, new ReceivePropertiesEventArgs(values));
            }
        }

        /// <summary>
        /// Raises Status only when the status differs from the last one. Example: SubscribeSuccess
        /// after each 25000 ms renewal is raised only once, until a failure status is raised in
        /// between.
        /// </summary>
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

        /// <summary>
        /// Increments the shared counter and wraps from uint.MaxValue to 1, so the first id is 1
        /// and 0 is never handed out.
        /// </summary>
        private static uint generateSubscribeId()
        {
            if (_globalSubscribeId == uint.MaxValue)
            {
                _globalSubscribeId = 1;
            }
            else
            {
                ++_globalSubscribeId;
            }

            return _globalSubscribeId;
        }
    }
}
