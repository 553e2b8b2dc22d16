/*
 * Records one change-of-value subscription: the receiving client and address, the watched object
 * and property, the notification mode, the COV increment, and a lifetime counted from Start.
 */
using System;
using System.IO.BACnet;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    internal class SubscriptionCOV
    {
        public BacnetClient Reciever { get; private set; }
        public BacnetAddress RecieverAddress { get; private set; }
        public UInt32 SubscriberProcessIdentifier { get; private set; }
        public BacnetObjectId MonitoredObjectIdentifier { get; private set; }
        public BacnetPropertyReference MonitoredProperty { get; private set; }
        /// <summary>
        /// This flag, Lifetime and Start have public setters, unlike the identifying properties.
        /// </summary>
        public bool IssueConfirmedNotifications { get; set; }
        public UInt32 Lifetime { get; set; }
        public DateTime Start { get; set; }
        public float CovIncrement { get; private set; }

        public SubscriptionCOV(BacnetClient reciever, BacnetAddress recieverAddress,
            UInt32 subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier,
            BacnetPropertyReference property, bool issueConfirmedNotifications,
            UInt32 lifetime, float covIncrement)
        {
            Reciever = reciever;
            RecieverAddress = recieverAddress;
            SubscriberProcessIdentifier = subscriberProcessIdentifier;
            MonitoredObjectIdentifier = monitoredObjectIdentifier;
            MonitoredProperty = property;
            IssueConfirmedNotifications = issueConfirmedNotifications;
            Lifetime = lifetime;
            Start = DateTime.Now;
            CovIncrement = covIncrement;
        }

        /// <summary>
        /// Returns the whole seconds left, 0 when Lifetime is 0, or -1 once the lifetime has
        /// elapsed. Example: Lifetime 300 and 120.7 seconds since Start truncate to 120 passed, so
        /// it returns 180; at 300 seconds or later it returns -1.
        /// </summary>
        public int GetTimeRemaining()
        {
            if (Lifetime == 0)
            {
                return 0;
            }

            UInt32 passed = (UInt32)((DateTime.Now - Start).TotalSeconds);

            if (Lifetime > passed)
            {
                return (int)(Lifetime - passed);
            }
            else
            {
                return -1;
            }
        }
    }
}
