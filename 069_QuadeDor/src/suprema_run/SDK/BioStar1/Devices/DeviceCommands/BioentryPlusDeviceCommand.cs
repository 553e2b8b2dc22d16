/*
 * Carries out model-specific device work for BioEntry Plus units. Every method makes a single
 * ApiAdapter call with no disable/enable wrapping, unlike the XStation command. User writes and
 * the bulk write go through the BEPlus adapter routines, while deletes, schedules and access
 * groups use the shared adapter calls. Event reads come from BaseEventDeviceCommand.
 */
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.Base;

namespace QuadeDor.suprema_run.SDK.BioStar1.Devices.DeviceCommands 
{
    internal class BioentryPlusDeviceCommand : BaseEventDeviceCommand {

        public BioentryPlusDeviceCommand(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter) : 
            base(deviceType, deviceId, apiAdapter)
        {
            _apiAdapter = apiAdapter;   
        }

        /// <summary>
        /// The bulk write forwards the out counts directly from WriteAllUsersBEPlus, so all four,
        /// including fingerprintCount, come from the adapter.
        /// </summary>
        public override BSError WriteAll(
            List<BSTimeScheduleEx> timeSchedules, 
            List<BSAccessGroupEx> accessGroups, 
            List<UserData> users,
            out int timeScheduleCount,
            out int accessGroupCount,
            out int userCount,
            out int fingerprintCount)
        {
            return _apiAdapter.WriteAllUsersBEPlus(_deviceType, _deviceId, timeSchedules, accessGroups, users, out timeScheduleCount, out accessGroupCount, out userCount, out fingerprintCount);
        }

        public override BSError AddUser(UserData userData)
        {
            return _apiAdapter.WriteUserBEPlus(_deviceType, _deviceId, userData);
        }

        /// <summary>
        /// Update is the same WriteUserBEPlus call as AddUser; nothing here distinguishes a new
        /// user from an existing one.
        /// </summary>
        public override BSError UpdateUser(UserData userData)
        {
            return _apiAdapter.WriteUserBEPlus(_deviceType, _deviceId, userData);
        }

        public override BSError DeleteUser(uint userId)
        {
            return _apiAdapter.DeleteUser(_deviceType, _deviceId, userId);
        }

        /// <summary>
        /// Schedule and access-group calls pass their structs straight through, and deletes take
        /// plain int ids.
        /// </summary>
        public override BSError AddTimeSchedule(BSTimeScheduleEx timeSchedule)
        {
            return _apiAdapter.AddTimeSchedule(_deviceType, _deviceId, timeSchedule);
        }

        public override BSError UpdateTimeSchedule(BSTimeScheduleEx timeSchedule)
        {
            return _apiAdapter.UpdateTimeSchedule(_deviceType, _deviceId, timeSchedule);
        }

        public override BSError DeleteTimeSchedule(int timeScheduleId)
        {
            return _apiAdapter.DeleteTimeSchedule(_deviceType, _deviceId, timeScheduleId);
        }

        public override BSError AddAccessGroup(BSAccessGroupEx accessGroup)
        {
            return _apiAdapter.AddAccessGroup(_deviceType, _deviceId, accessGroup);
        }

        public override BSError UpdateAccessGroup(BSAccessGroupEx accessGroup)
        {
            return _apiAdapter.UpdateAccessGroup(_deviceType, _deviceId, accessGroup);
        }

        public override BSError DeleteAccessGroup(int accessGroupId)
        {
            return _apiAdapter.DeleteAccessGroup(_deviceType, _deviceId, accessGroupId);
        }

        /// <summary>
        /// Disable and Enable both return Unsupported without contacting the device, so this model
        /// cannot be held disabled around a write.
        /// </summary>
        public override BSError Disable(int timeout)
        {
            return BSError.Unsupported;
        }

        public override BSError Enable()
        {
            return BSError.Unsupported;
        }
    }
}
