/*
 * Carries out model-specific device work for XStation units. Every user, schedule, access-group
 * and bulk write runs through execute, which disables the device with a timeout of 300, runs the
 * adapter call and then enables the device again. Disable and Enable are also exposed directly for
 * callers that bracket work themselves. Event reads use the Ex adapter calls inherited from
 * BaseEvenExDeviceCommand.
 */
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.Base;
using System;

namespace QuadeDor.suprema_run.SDK.BioStar1.Devices.DeviceCommands 
{
    internal class XStationDeviceCommand: BaseEvenExDeviceCommand
    {
        /// <summary>
        /// This timeout is passed to the adapter's Disable for every wrapped write; an explicit
        /// Disable(timeout) call uses the caller's value instead.
        /// </summary>
        const int DISABLE_TIMEOUT = 300;

        public XStationDeviceCommand(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter) : 
            base(deviceType, deviceId, apiAdapter)
        {
        }

        public override BSError WriteAll(
            List<BSTimeScheduleEx> timeSchedules, 
            List<BSAccessGroupEx> accessGroups, 
            List<UserData> users,
            out int timeScheduleCount,
            out int accessGroupCount,
            out int userCount,
            out int fingerprintCount)
        {
            // C# does not let a lambda capture out parameters, so the counts are collected into
            // locals inside execute and copied out afterwards.
            int tempTimeScheduleCount = 0;
            int tempAccessGroupCount = 0;
            int tempUserCount = 0;
            // No adapter call fills this local, so fingerprintCount is always reported as 0 for
            // XStation.
            int tempFingerprintCount = 0;
            BSError e = execute(() => {
                return _apiAdapter.WriteAllUsersXStation(_deviceType, _deviceId, timeSchedules, accessGroups, users, out tempTimeScheduleCount, out tempAccessGroupCount, out tempUserCount);
            });
            // If Disable fails, the lambda never runs, so these keep their starting values of 0
            // while the Disable error is returned.
            timeScheduleCount = tempTimeScheduleCount;
            accessGroupCount = tempAccessGroupCount;
            userCount = tempUserCount;
            fingerprintCount = tempFingerprintCount;
            return e;
        }

        public override BSError AddUser(UserData userData)
        {
            return execute(() => {
                return _apiAdapter.WriteUserXStation(_deviceType, _deviceId, userData);
            });
        }

        public override BSError UpdateUser(UserData userData)
        {
            return execute(() => {
                // Update goes through the same XStation user write as AddUser.
                return _apiAdapter.WriteUserXStation(_deviceType, _deviceId, userData);
            });
        }

        public override BSError DeleteUser(uint userId)
        {
            return execute(() => {
                return _apiAdapter.DeleteUser(_deviceType, _deviceId, userId);
            });
        }

        public override BSError AddTimeSchedule(BSTimeScheduleEx timeSchedule)
        {
            return execute(() => {
                return _apiAdapter.AddTimeSchedule(_deviceType, _deviceId, timeSchedule);
            });
        }

        public override BSError UpdateTimeSchedule(BSTimeScheduleEx timeSchedule)
        {
            return execute(() => {
                return _apiAdapter.UpdateTimeSchedule(_deviceType, _deviceId, timeSchedule);
            });
        }

        public override BSError DeleteTimeSchedule(int timeScheduleId)
        {
            return execute(() => {
                return _apiAdapter.DeleteTimeSchedule(_deviceType, _deviceId, timeScheduleId);
            });
        }

        public override BSError AddAccessGroup(BSAccessGroupEx accessGroup)
        {
            return execute(() => {
                return _apiAdapter.AddAccessGroup(_deviceType, _deviceId, accessGroup);
            });
        }

        public override BSError UpdateAccessGroup(BSAccessGroupEx accessGroup)
        {
            return execute(() => {
                return _apiAdapter.UpdateAccessGroup(_deviceType, _deviceId, accessGroup);
            });
        }

        public override BSError DeleteAccessGroup(int accessGroupId)
        {
            return execute(() => {
                return _apiAdapter.DeleteAccessGroup(_deviceType, _deviceId, accessGroupId);
            });
        }

        /// <summary>
        /// These are direct passthroughs that execute does not wrap, so they use the caller's
        /// timeout.
        /// </summary>
        public override BSError Disable(int timeout)
        {
            return _apiAdapter.Disable(_deviceType, _deviceId, timeout);
        }

        public override BSError Enable()
        {
            return _apiAdapter.Enable(_deviceType, _deviceId);
        }

        /// <summary>
        /// The order of steps matters. A failed Disable returns its error at once, without running
        /// func or calling Enable. Otherwise Enable runs after func, whatever func returned, and
        /// the caller receives func's result, not Enable's.
        /// </summary>
        private BSError execute(System.Func<BSError> func)
        {
            BSError e = _apiAdapter.Disable(_deviceType, _deviceId, DISABLE_TIMEOUT);
            if (e != BSError.OK)
                return e;
            e = func.Invoke();
            _apiAdapter.Enable(_deviceType, _deviceId);
            return e;
        }        

    }
}
