/*
 * Manages COV subscriptions kept in a caller-owned dictionary that maps each monitored object to
 * its list of subscriptions. Every request first removes expired entries, then finds an existing
 * entry for the same client, address and property. A cancellation deletes that entry, removes the
 * object's key when its list becomes empty, sends a simple acknowledgement and returns null. Any
 * other request creates a new subscription or renews the existing one and returns it.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    static class UtilsCOV
    {
        internal static SubscriptionCOV HandleSubscriptionRequest(BacnetClient sender, BacnetAddress address, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier, uint propertyId, bool cancellationRequest, bool issueConfirmedNotifications, uint lifetime, float covIncrement, Dictionary<BacnetObjectId, List<SubscriptionCOV>> subscriptions)
        {
            // Pruning runs before the lookup, so an expired subscription is never renewed; a new
            // one is created in its place.
            removeOldSubscriptions(subscriptions);

            List<SubscriptionCOV> monitoredObjects = null;
            SubscriptionCOV monitoredObject = null;

            if (subscriptions.ContainsKey(monitoredObjectIdentifier))
            {
                monitoredObjects = subscriptions[monitoredObjectIdentifier];
                foreach (SubscriptionCOV objectCOV in monitoredObjects)
                {
                    // The subscriber process identifier is not compared. A renewal keeps the first
                    // process identifier and COV increment and updates only the fields set below.
                    if (objectCOV.Reciever.Equals(sender) && objectCOV.RecieverAddress.Equals(address))
                    {
                        if (objectCOV.MonitoredObjectIdentifier.Equals(monitoredObjectIdentifier) &&
                            objectCOV.MonitoredProperty.propertyIdentifier == propertyId)
                        {
                            monitoredObject = objectCOV;
                            break;
                        }
                    }
                }
            }

            // Cancelling a subscription that does not exist is acknowledged without creating one.
            if (cancellationRequest)
            {
                if (monitoredObject != null)
                    monitoredObjects.Remove(monitoredObject);
                // If the object had no list, monitoredObjects stays null and only the
                // acknowledgement is sent.
                if (monitoredObjects != null && monitoredObjects.Count == 0)
                {
                    subscriptions.Remove(monitoredObjectIdentifier);
                }
                sender.SimpleAckResponse(address, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId);
                return null;
            }

            if (monitoredObject == null)
            {
                // New subscriptions monitor the requested property; PROP_ALL stands for every
                // property.
                monitoredObject = new SubscriptionCOV(
                    sender,
                    address,
                    subscriberProcessIdentifier,
                    monitoredObjectIdentifier,
                    new BacnetPropertyReference(propertyId, uint.MaxValue),
                    issueConfirmedNotifications,
                    lifetime,
                    covIncrement
                );
                // The list is stored under the object identifier the first time that object is
                // subscribed, so later requests find it with ContainsKey.
                if (monitoredObjects == null)
                {
                    monitoredObjects = new List<SubscriptionCOV>();
                    subscriptions.Add(monitoredObject.MonitoredObjectIdentifier, monitoredObjects);
                }
                monitoredObjects.Add(monitoredObject);
            }

            // These fields are set for new and renewed subscriptions alike. Start is reset to the
            // current local time on every request.
            monitoredObject.IssueConfirmedNotifications = issueConfirmedNotifications;
            monitoredObject.Lifetime = lifetime;
            monitoredObject.Start = DateTime.Now;

            return monitoredObject;
        }

        /// <summary>
        /// Removes every subscription whose GetTimeRemaining is negative, then removes keys whose
        /// lists are left empty. The keys are collected first and deleted after the loop, because
        /// removing from a dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        private static void removeOldSubscriptions(Dictionary<BacnetObjectId, List<SubscriptionCOV>> subscriptions)
        {
            LinkedList<BacnetObjectId> toRemove = new LinkedList<BacnetObjectId>();
            foreach (KeyValuePair<BacnetObjectId, List<SubscriptionCOV>> monitoredObjects in subscriptions)
            {
                for (int i = 0; i < monitoredObjects.Value.Count; i++)
                {
                    if (monitoredObjects.Value[i].GetTimeRemaining() < 0)
                    {
                        monitoredObjects.Value.RemoveAt(i);
                        // After RemoveAt the next item moves into slot i, so the index steps back.
                        // With a, b expired and c live, a and b are both removed at index 0 and c
                        // is kept.
                        i--;
                    }
                }
                if (monitoredObjects.Value.Count == 0)
                {
                    toRemove.AddLast(monitoredObjects.Key);
                }
            }

            foreach (BacnetObjectId monitoredObjectId in toRemove)
            {
                subscriptions.Remove(monitoredObjectId);
            }
        }
    }
}
