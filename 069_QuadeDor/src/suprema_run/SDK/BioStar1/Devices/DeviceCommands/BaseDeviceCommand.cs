/*
 * Supplies the shared layer of every BioStar1 device command. Each command is bound to one device
 * type and id and turns each call into an ApiAdapter call that carries that pair. Scanning, clock,
 * door and relay operations are implemented once here. User, schedule, access-group, bulk-write
 * and enable/disable operations are left to each model, and the two intermediate classes choose
 * between the plain and the Ex family of event-log reads. The BioentryPlus and XPass commands
 * derive from the plain event class, and XStation derives from the Ex one.
 */
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.Base;
using System;

namespace QuadeDor.suprema_run.SDK.BioStar1.Devices.DeviceCommands 
{
    internal abstract class BaseDeviceCommand: IDeviceCommand
    {
        /// <summary>
        /// Type and id are fixed at construction and passed with every adapter call, so each
        /// command addresses exactly one device.
        /// </summary>
        protected BSDeviceType _deviceType;
        protected uint _deviceId;
        protected ApiAdapter _apiAdapter;

        public BaseDeviceCommand(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter)
        {
            _deviceType = deviceType;
            _deviceId = deviceId;
            _apiAdapter = apiAdapter;
        }

        public BSError ScanTemplate(out byte[] result)
        {
            return _apiAdapter.ScanTemplate(_deviceType, _deviceId, out result);
        }

        public BSError ScanCard(out uint cardNumber, out int facility)
        {
            return _apiAdapter.ScanCard(_deviceType, _deviceId, out cardNumber, out facility);
        }

        public BSError SetTime(DateTime time)
        {
            return _apiAdapter.SetTime(_deviceType, _deviceId, time);
        }

        public BSError DoorControl(BSDoorId door, bool onoff)
        {
            return _apiAdapter.DoorControl(_deviceType, _deviceId, door, onoff);
        }

        /// <summary>
        /// This overload also passes a reader id to the adapter; the two-argument form leaves the
        /// reader out.
        /// </summary>
        public BSError DoorControl(BSDoorId door, uint readerId, bool onoff)
        {
            return _apiAdapter.DoorControl(_deviceType, _deviceId, door, readerId, onoff);
        }

        /// <summary>
        /// Both the command's own type and id and the caller's BSDeviceId go to RelayControlEx; the
        /// caller's value is passed unchanged.
        /// </summary>
        public BSError RelayControl(BSDeviceId deviceId, BSRelayId relayId, bool onoff)
        {
            return _apiAdapter.RelayControlEx(_deviceType, _deviceId, deviceId, relayId, onoff);
        }

        public abstract BSError AddTimeSchedule(BSTimeScheduleEx timeSchedule);
        public abstract BSError UpdateTimeSchedule(BSTimeScheduleEx timeSchedule);
        public abstract BSError DeleteTimeSchedule(int timeScheduleId);

        public abstract BSError AddAccessGroup(BSAccessGroupEx accessGroup);
        public abstract BSError UpdateAccessGroup(BSAccessGroupEx accessGroup);
        public abstract BSError DeleteAccessGroup(int accessGroupId);
    
        public abstract BSError AddUser(UserData user);
        public abstract BSError UpdateUser(UserData userData);
        public abstract BSError DeleteUser(uint userId);

        /// <summary>
        /// Bulk write of schedules, access groups and users. Each model's implementation fills the
        /// four out counts, and XStation leaves fingerprintCount at zero.
        /// </summary>
        public abstract BSError WriteAll(
            List<BSTimeScheduleEx> timeSchedules, 
            List<BSAccessGroupEx> accessGroups, 
            List<UserData> users,
            out int timeScheduleCount,
            out int accessGroupCount,
            out int userCount,
            out int fingerprintCount);

        /// <summary>
        /// The startTime and endTime bounds are forwarded untouched, so their units are whatever
        /// the adapter expects.
        /// </summary>
        public abstract BSError ReadCustomEvents(int startTime, int endTime, out List<LogRecordData> result);
        public abstract BSError ReadAllEvents(int startTime, out List<LogRecordData> result);
        public abstract BSError ReadCacheEvents(out List<LogRecordData> result);

        public abstract BSError Disable(int timeout);
        public abstract BSError Enable();
    }

    /// <summary>
    /// Event reads go through the adapter's plain ReadCustomEvents, ReadAllEvents and
    /// ReadCacheEvents calls.
    /// </summary>
    internal abstract class BaseEventDeviceCommand : BaseDeviceCommand
    {
        public BaseEventDeviceCommand(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter) : 
            base(deviceType, deviceId, apiAdapter)
        {
        }

        public override BSError ReadCustomEvents(int startTime, int endTime, out List<LogRecordData> result)
        {
            return _apiAdapter.ReadCustomEvents(_deviceType, _deviceId, startTime, endTime, out result);
        }

        public override BSError ReadAllEvents(int startTime, out List<LogRecordData> result)
        {
            return _apiAdapter.ReadAllEvents(_deviceType, _deviceId, startTime, out result);
        }

        /// <summary>
        /// This read takes no time range; it returns whatever the adapter reads from the device's
        /// cache.
        /// </summary>
        public override BSError ReadCacheEvents(out List<LogRecordData> result)
        {
            return _apiAdapter.ReadCacheEvents(_deviceType, _deviceId, out result);
        }
    }

    /// <summary>
    /// The same three reads are routed to the adapter's Ex variants instead; choosing this base is
    /// the only change a model needs to switch to the Ex calls.
    /// </summary>
    internal abstract class BaseEvenExDeviceCommand : BaseDeviceCommand
    {
        public BaseEvenExDeviceCommand(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter) :
            base(deviceType, deviceId, apiAdapter)
        {
        }

        public override BSError ReadCustomEvents(int startTime, int endTime, out List<LogRecordData> result)
        {
            return _apiAdapter.ReadCustomEventsEx(_deviceType, _deviceId, startTime, endTime, out result);
        }

        public override BSError ReadAllEvents(int startTime, out List<LogRecordData> result)
        {
            return _apiAdapter.ReadAllEventsEx(_deviceType, _deviceId, startTime, out result);
        }

        public override BSError ReadCacheEvents(out List<LogRecordData> result)
        {
            return _apiAdapter.ReadCacheEventsEx(_deviceType, _deviceId, out result);
        }
    }
}
