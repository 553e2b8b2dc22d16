using System;
using System.Collections.Generic;
using QuadeDor.suprema_run.SDK.Base;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.BioStar1;
using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.SDK.Unsupported.Devices
{
    /// <summary>
    /// A terminal of a type this driver doesn't drive (Connection.GetDevice): its tasks run on the
    /// connection's queue like any other, and every command answers Unsupported.
    /// </summary>
    internal class UnsupportedDevice : IDevice
    {
        private readonly ConnectionTaskManager _taskManager;

        public UnsupportedDevice(ConnectionTaskManager taskManager)
        {
            _taskManager = taskManager;
        }

        public uint MaxUsers { get { return 0; } }

        public void AddTask(Func<IDeviceCommand, BSError> deviceCommandAction)
        {
            _taskManager.Add(() => deviceCommandAction(new UnsupportedDeviceCommand()));
        }

        private class UnsupportedDeviceCommand : IDeviceCommand
        {
            public BSError AddTimeSchedule(BSTimeScheduleEx timeSchedule) { return BSError.Unsupported; }
            public BSError UpdateTimeSchedule(BSTimeScheduleEx timeSchedule) { return BSError.Unsupported; }
            public BSError DeleteTimeSchedule(int timeScheduleId) { return BSError.Unsupported; }
            public BSError AddAccessGroup(BSAccessGroupEx accessGroup) { return BSError.Unsupported; }
            public BSError UpdateAccessGroup(BSAccessGroupEx accessGroup) { return BSError.Unsupported; }
            public BSError DeleteAccessGroup(int accessGroupId) { return BSError.Unsupported; }
            public BSError AddUser(UserData userData) { return BSError.Unsupported; }
            public BSError UpdateUser(UserData userData) { return BSError.Unsupported; }
            public BSError DeleteUser(uint userId) { return BSError.Unsupported; }

            public BSError WriteAll(List<BSTimeScheduleEx> timeSchedules, List<BSAccessGroupEx> accessGroups, List<UserData> users, out int timeScheduleCount, out int accessGroupCount, out int userCount, out int fingerprintCount)
            {
                timeScheduleCount = accessGroupCount = userCount = fingerprintCount = 0;
                return BSError.Unsupported;
            }

            public BSError ReadCustomEvents(int startTime, int endTime, out List<LogRecordData> result) { result = null; return BSError.Unsupported; }
            public BSError ReadAllEvents(int startTime, out List<LogRecordData> result) { result = null; return BSError.Unsupported; }
            public BSError ReadCacheEvents(out List<LogRecordData> result) { result = null; return BSError.Unsupported; }
            public BSError ScanTemplate(out byte[] result) { result = null; return BSError.Unsupported; }
            public BSError ScanCard(out uint cardNumber, out int facility) { cardNumber = 0; facility = 0; return BSError.Unsupported; }
            public BSError SetTime(DateTime time) { return BSError.Unsupported; }
            public BSError DoorControl(BSDoorId door, bool onoff) { return BSError.Unsupported; }
            public BSError DoorControl(BSDoorId door, uint readerId, bool onoff) { return BSError.Unsupported; }
            public BSError RelayControl(BSDeviceId deviceId, BSRelayId relayId, bool onoff) { return BSError.Unsupported; }
            public BSError Disable(int timeout) { return BSError.Unsupported; }
            public BSError Enable() { return BSError.Unsupported; }
        }
    }
}
