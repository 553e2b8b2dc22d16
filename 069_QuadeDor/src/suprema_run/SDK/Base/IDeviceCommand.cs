/*
 * Device operations that run inside functions queued through IDevice.AddTask; each one returns a
 * BSError, and read results come back through out parameters.
 */
namespace QuadeDor.suprema_run.SDK.Base {
    using BioStar1.API;
    using Data;
    using System;
    using System.Collections.Generic;
    interface IDeviceCommand {
        /// <summary>
        /// Time schedules and access groups are deleted by int id, while users are deleted by uint
        /// id.
        /// </summary>
        BSError AddTimeSchedule(BSTimeScheduleEx timeSchedule);
        BSError UpdateTimeSchedule(BSTimeScheduleEx timeSchedule);
        BSError DeleteTimeSchedule(int timeScheduleId);

        BSError AddAccessGroup(BSAccessGroupEx accessGroup);
        BSError UpdateAccessGroup(BSAccessGroupEx accessGroup);
        BSError DeleteAccessGroup(int accessGroupId);

        BSError AddUser(UserData userData);
        BSError UpdateUser(UserData userData);
        BSError DeleteUser(uint userId);

        /// <summary>
        /// Writes schedules, groups and users in one call and reports the count of each, plus a
        /// fingerprint count, through out parameters.
        /// </summary>
        BSError WriteAll(List<BSTimeScheduleEx> timeSchedules, List<BSAccessGroupEx> accessGroups, List<UserData> users, out int timeScheduleCount, out int accessGroupCount, out int userCount, out int fingerprintCount);

        /// <summary>
        /// Reads records between startTime and endTime given as ints; ReadAllEvents takes only a
        /// start.
        /// </summary>
        BSError ReadCustomEvents(int startTime, int endTime, out List<LogRecordData> result);
        BSError ReadAllEvents(int startTime, out List<LogRecordData> result);
        BSError ReadCacheEvents(out List<LogRecordData> result);

        BSError ScanTemplate(out byte[] result);
        BSError ScanCard(out uint cardNumber, out int facility);

        BSError SetTime(DateTime time);
        /// <summary>
        /// Two overloads cover the whole door or one reader on it, and onoff sets the state.
        /// </summary>
        BSError DoorControl(BSDoorId door, bool onoff);
        BSError DoorControl(BSDoorId door, uint readerId, bool onoff);
        BSError RelayControl(BSDeviceId deviceId, BSRelayId relayId, bool onoff);

        BSError Disable(int timeout);
        BSError Enable();
    }
}
