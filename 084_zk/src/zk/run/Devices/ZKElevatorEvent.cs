/*
 * Merges several elevator card events into one event that copies the fields of the first event and
 * keeps a set of door numbers. GetInfoString lists every collected floor for valid card access and
 * returns an empty string for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Proto;

namespace zk.run.Devices
{
    class ZKElevatorEvent : ZKDeviceEvent
    {
        HashSet<int> _doors;

        internal ZKElevatorEvent(ZKDeviceEvent firstEvent)
            : base(
            firstEvent.EventType, firstEvent.CardData, 
            firstEvent.Employee, firstEvent.DoorNumber,
            firstEvent.EntryExit, firstEvent.VFMode, firstEvent.Time, firstEvent.IsArchive)
        {
            // The set starts with the first event's door, so the list is never empty.
            _doors = new HashSet<int>() { firstEvent.DoorNumber };
        }

        internal void PushDoor(int doorNumber)
        {
            _doors.Add(doorNumber);
        }

        internal override string GetInfoString()
        {
            if(EventType == ZKEventType.ValidPassCardAccess)
            {
                // For doors 3 and 5, this gives the FLOOR_ACCESS_ALLOWED text followed by "3, 5. "
                // with the numbers joined in the set's enumeration order.
                return string.Format("{0} {1}. ", Properties.Resources.FLOOR_ACCESS_ALLOWED, string.Join(", ", _doors.ToArray()));
            }

            return String.Empty;
        }
    }
}
