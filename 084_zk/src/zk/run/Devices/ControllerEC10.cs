/*
 * Runs an elevator controller that reports 58 doors, treated here as floors. DoorEc10 calls
 * CardReadSwitching on BEGIN_READ_CARD or END_READ_CARD to arm one door for card reading. While a
 * door is armed, CardReading sends each read as a CARD_READING message addressed to that door.
 * Device events pass through processEvent, which merges a valid card access with the following
 * events of the same employee and time into one ZKElevatorEvent before handing it to the base
 * Controller.
 */
#define TRACE

using System.Collections.Generic;
using Proto;
using JaldeRen;

namespace zk.run.Devices
{
    class ControllerEC10 : Controller
    {
        /// <summary>
        /// Holds the merged event that is still collecting floors, or null when nothing is pending.
        /// </summary>
        ZKElevatorEvent _elevatorCacheEvent = null;

        internal override byte DoorsCount { get { return 58; } }

        string _cardReadingDoorId = null;
        /// <summary>
        /// Works as a toggle: an empty or null slot takes doorId, and a filled slot is cleared
        /// whatever doorId is passed. For example, calls with A, then B, then B leave A, then "",
        /// then B.
        /// </summary>
        internal void CardReadSwitching(string doorId)
        {
            if (string.IsNullOrEmpty(_cardReadingDoorId))
                _cardReadingDoorId = doorId;
            else
                _cardReadingDoorId = string.Empty;
        }

        internal ControllerEC10(DRAREREX.Misc.Msg prms) : base(prms)
        {
            
        }

        protected override IReadOnlyDictionary<string, string> doorParamsSync
        {
            get;
        }

        internal override string DoorCoreType { get { return "ZK_DOOR_EC10"; } }
        internal override UserDatesType UserDatesType { get { return UserDatesType.YYYYMMDD; } }

        internal override void CardReading(string facility, string code)
        {
            // Card reads are only forwarded while some door is armed.
            if (!string.IsNullOrEmpty(_cardReadingDoorId))
            {
                DRAREREX.Misc.Msg read = new DRAREREX.Misc.Msg(DoorCoreType, _cardReadingDoorId, "CARD_READING");
                read.SetParam("facility_code", facility);
                read.SetParam("card", code);
                TreeBase.SendMessage(read);
            }
        }

        protected override void processEvent(ZKDeviceEvent deviceEvent)
        {
            // The first valid card access opens a cache. Later events with the same employee and
            // time only add their floor to it. The first event that does not match sends the
            // merged event on and is then handled as if no cache existed.
            if (_elevatorCacheEvent == null && deviceEvent.EventType == ZKEventType.ValidPassCardAccess)
            {
                _elevatorCacheEvent = new ZKElevatorEvent(deviceEvent);
            }
            else if (_elevatorCacheEvent != null && deviceEvent.Employee == _elevatorCacheEvent.Employee && deviceEvent.Time == _elevatorCacheEvent.Time)
            {
                _elevatorCacheEvent.PushDoor(deviceEvent.DoorNumber);
            }
            else if (_elevatorCacheEvent != null)
            {
                // The merged event is sent before the current one, so the base still sees events
                // in arrival order.
                base.processEvent(_elevatorCacheEvent);
                _elevatorCacheEvent = null;
                // With the cache now null, the current event either opens a new cache or goes
                // straight to the base. This keeps the recursion to one level.
                processEvent(deviceEvent);
            }
            else
                base.processEvent(deviceEvent);
        }

        /// <summary>
        /// Yields a single null element rather than an empty sequence; getConfigurationParameters
        /// below does the same.
        /// </summary>
        protected override IEnumerable<IEnumerable<KeyValuePair<string,string>>> getConfigurationData()
        {
            yield return null;
        }

        protected override IEnumerable<IEnumerable<string>> getConfigurationParameters()
        {
            yield return null;
        }
    }
}
