/*
 * Wraps a single socket connection to a BioStar1 device and funnels device operations (event log
 * reads, door and relay control, time, LCD enable and disable, scanning, and uploading schedules,
 * access groups and users) through the static SDK helpers. Connect stores the handle returned by
 * CommunicationManager.OpenSocket in _handle, and nearly every later call goes through execute,
 * which refuses to run when no socket is open and otherwise calls DeviceManager.SetDeviceID to
 * pick the target device before running the requested SDK call. Results come back as BSError
 * codes, and data comes back through out parameters. Callers must therefore call Connect first,
 * then any operation, and finally Disconnect.
 */
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.suprema_run.SDK.BioStar1
{
    internal class ApiAdapter
    {
        /// <summary>
        /// Sentinel meaning no socket is open; the constructor, Disconnect and a failed Connect all
        /// put _handle back to this value, and execute and GetDeviceId test against it.
        /// </summary>
        private const int INVALID_HANDLE = -1;

        public ApiAdapter()
        {
            _handle = INVALID_HANDLE;
        }

        #region Public Methods

        /// <summary>
        /// 장비에 연결한다
        /// </summary>
        /// <param name="ip">IP주소</param>
        /// <param name="port">포트번호</param>
        public BSError Connect(string ip, int port)
        {
            // Only one socket is kept per adapter, so a second Connect without Disconnect is
            // refused with CannotOpenSocket, and the existing handle and the stored address stay
            // as they were.
            if (_handle != INVALID_HANDLE)
            {
                return BSError.CannotOpenSocket;
            }

            int handle;
            BSError result = CommunicationManager.OpenSocket(ip, port, out handle);
            if (result != BSError.Success)
            {
                // On failure the adapter is left closed, and _ip and _port keep whatever values
                // were stored by the last successful Connect.
                _handle = INVALID_HANDLE;
                return result;
            }

            // Address and port are stored only after the socket opens, so that Reconnect can reuse
            // them.
            _ip = ip;
            _port = port;
            _handle = handle;
            return result;
        }

        /// <summary>
        /// 장비와의 연결을 해제한다
        /// </summary>
        public BSError Disconnect()
        {
            // Disconnecting an adapter that is already closed is a no-op that reports Success,
            // which lets Reconnect go ahead.
            if (_handle == INVALID_HANDLE)
            {
                return BSError.Success;
            }

            var result = CommunicationManager.CloseSocket(_handle);
            // The handle is reset even when CloseSocket reports an error, so after Disconnect the
            // adapter always counts as closed.
            _handle = INVALID_HANDLE;

            return result;
        }

        /// <summary>
        /// 장비와의 연결을 끊고, 다시 연결한다
        /// </summary>
        public BSError Reconnect()
        {
            var result = Disconnect();
            if (result != BSError.Success)
            {
                return result;
            }

            // Reopens using the address and port from the last successful Connect; a failed close
            // stops the reconnect and returns that error instead.
            return Connect(_ip, _port);
        }

        /// <summary>
        /// 현재 연결 되어있는 장비의 ID와 타입을 반환한다
        /// </summary>
        public BSError GetDeviceId(out BSDeviceType deviceType, out uint deviceId)
        {
            // Out parameters must be assigned on every path, so these defaults are what the caller
            // receives when no socket is open.
            deviceType = BSDeviceType.BioEntryPlus;
            deviceId = 0;

            if (_handle == INVALID_HANDLE)
            {
                return BSError.SocketClosed;
            }

            return DeviceManager.GetDeviceID(_handle, out deviceId, out deviceType);
        }

        /// <summary>
        /// 장비로부터 이벤트로그를 읽어온다
        /// </summary>
        public BSError ReadCustomEvents(BSDeviceType deviceType, uint deviceId, int startTime, int endTime, out List<LogRecordData> result)
        {
            // Reads logs in the plain BSLogRecord format between startTime and endTime, paging
            // with ReadLog and ReadLogNext and converting each record to LogRecordData.
            return readCustomEventsXX<LogRecordData, BSLogRecord>(deviceType, deviceId, startTime, endTime, out result, LogManagement.ReadLog, LogManagement.ReadLogNext, ConverterData.ToLogRecordData);
        }


        /// <summary>
        /// 장비로부터 이벤트로그를 읽어온다
        /// </summary>
        public BSError ReadCustomEventsEx(BSDeviceType deviceType, uint deviceId, int startTime, int endTime, out List<LogRecordData> result)
        {
            // Same as ReadCustomEvents but with the extended BSLogRecordEx format and the Ex
            // paging calls.
            return readCustomEventsXX<LogRecordData, BSLogRecordEx>(deviceType, deviceId, startTime, endTime, out result, LogManagement.ReadLogEx, LogManagement.ReadLogNextEx, ConverterData.ToLogRecordData);
        }

        private BSError readCustomEventsXX<T1, T2>(BSDeviceType deviceType, uint deviceId, int startTime, int endTime, out List<T1> result, readEventsSdkFunc<T2> readEventsFunc, readEventsSdkFunc<T2> readEventsNextFunc, Func<T2, T1> convertFunc)
        {
            // Out parameters cannot be captured by a lambda, so the list is collected in a local
            // and copied out afterwards. If execute stops before the lambda runs, for example
            // because the socket is closed, the result stays null.
            List<T1> temp = null;
            // The page size comes from LogManagement.GetBufferSizeForReadLog for this device type;
            // readAllEvents uses it to decide when no pages are left.
            var error = execute(deviceType, deviceId, () => readAllEvents(_handle, startTime, endTime, LogManagement.GetBufferSizeForReadLog(deviceType), out temp, readEventsFunc, readEventsNextFunc, convertFunc));
            result = temp;
            return error;
        }


        /// <summary>
        /// 장비로부터 시간 지정 없이 이벤트로그를 읽어온다
        /// </summary>
        public BSError ReadAllEvents(BSDeviceType deviceType, uint deviceId, int startTime, out List<LogRecordData> result)
        {
            // Reads everything from startTime up to the device's current clock, clearing the
            // plain-format log cache first.
            return readAllEventsXX<LogRecordData, BSLogRecord>(deviceType, deviceId, startTime, out result, LogManagement.ClearLogCache, LogManagement.ReadLog, LogManagement.ReadLogNext, ConverterData.ToLogRecordData);
        }

        /// <summary>
        /// 장비로부터 시간 지정 없이 이벤트로그를 읽어온다
        /// </summary>
        public BSError ReadAllEventsEx(BSDeviceType deviceType, uint deviceId, int startTime, out List<LogRecordData> result)
        {
            return readAllEventsXX<LogRecordData, BSLogRecordEx>(deviceType, deviceId, startTime, out result, LogManagement.ClearLogCacheEx, LogManagement.ReadLogEx, LogManagement.ReadLogNextEx, ConverterData.ToLogRecordData);
        }

        /// <summary>
        /// Generic body shared by ReadAllEvents and ReadAllEventsEx. The cache-clearing, read and
        /// read-next calls are passed in so that one sequence serves both record formats.
        /// </summary>
        private BSError readAllEventsXX<T1, T2>(BSDeviceType deviceType, uint deviceId, int startTime, out List<T1> result, Func<int, BSError> clearLogCacheFunc, readEventsSdkFunc<T2> readEventsFunc, readEventsSdkFunc<T2> readEventsNextFunc, Func<T2, T1> convertFunc)
        {
            BSError error;
            List<T1> temp = null;

            error = execute(deviceType, deviceId, () =>
            {
                // The log cache is cleared before reading; a failure here stops the sequence
                // before the time query and the log read.
                error = clearLogCacheFunc(_handle);
                if (error != BSError.Success)
                {
                    return error;
                }

                int endTime;
                // The device's own current time is used as the end of the range, so endTime
                // follows the device clock and not the host clock.
                error = DeviceManager.GetTime(_handle, out endTime);
                if (error != BSError.Success)
                {
                    return error;
                }

                return readAllEvents(_handle, startTime, endTime, LogManagement.GetBufferSizeForReadLog(deviceType), out temp, readEventsFunc, readEventsNextFunc, convertFunc);
            }
            );

            result = temp;
            return error;
        }


        /// <summary>
        /// Shape shared by the first-page and next-page SDK log readers: both take the range and
        /// page size and hand back at most bufferSize raw records.
        /// </summary>
        private delegate BSError readEventsSdkFunc<T>(int handle, int startTime, int endTime, int bufferSize, out List<T> records);

        /// <summary>
        /// Pages through the log, converting each raw T2 record to T1 and appending it. The first
        /// page comes from func and later pages from funcNext. Because result is created before the
        /// first call, an error partway through still leaves the caller with the records converted
        /// so far.
        /// </summary>
        private BSError readAllEvents<T1, T2>(int handle, int startTime, int endTime, int bufferSize, out List<T1> result, readEventsSdkFunc<T2> func, readEventsSdkFunc<T2> funcNext, Func<T2, T1> convertFunc)
        {
            result = new List<T1>();
            var records = new List<T2>(bufferSize);

            var error = func(handle, startTime, endTime, bufferSize, out records);
            if (error != BSError.Success)
            {
                return error;
            }

            result.AddRange(records.Select(x => convertFunc(x)));

            // A full page means more records may follow, and the loop ends on the first page
            // shorter than bufferSize. For example, with bufferSize 100 and pages of 100, 100 and
            // 37, three calls are made and 237 records are returned.
            while (records.Count == bufferSize)
            {
                error = funcNext(handle, startTime, endTime, bufferSize, out records);
                if (error != BSError.Success)
                {
                    return error;
                }

                result.AddRange(records.Select(x => convertFunc(x)));
            }

            return BSError.Success;
        }

        /// <summary>
        /// 장비로부터 캐시된 이벤트로그를 읽어온다
        /// </summary>
        public BSError ReadCacheEvents(BSDeviceType deviceType, uint deviceId, out List<LogRecordData> result)
        {
            // Reads the plain-format cached log in one call, with no time range and no paging.
            return readCacheEventsXX<LogRecordData, BSLogRecord>(deviceType, deviceId, out result, LogManagement.ReadLogCache, ConverterData.ToLogRecordData);
        }

        /// <summary>
        /// 장비로부터 캐시된 이벤트로그를 읽어온다
        /// </summary>
        public BSError ReadCacheEventsEx(BSDeviceType deviceType, uint deviceId, out List<LogRecordData> result)
        {
            return readCacheEventsXX<LogRecordData, BSLogRecordEx>(deviceType, deviceId, out result, LogManagement.ReadLogCacheEx, ConverterData.ToLogRecordData);
        }

        /// <summary>
        /// Generic body for both cached-log readers. temp is set only when the SDK call succeeds,
        /// so on any error the caller's result is null.
        /// </summary>
        private BSError readCacheEventsXX<T1, T2>(BSDeviceType deviceType, uint deviceId, out List<T1> result, readCacheEventsSdkFunc<T2> func, Func<T2, T1> convertFunc)
        {
            BSError error;
            List<T1> temp = null;

            error = execute(deviceType, deviceId, () =>
                {
                    List<T2> records = null;
                    error = func(_handle, out records);
                    if (error == BSError.Success)
                    {
                        // ToList runs the conversion at once while still inside execute, so the
                        // result does not depend on later lazy evaluation.
                        temp = records.Select(x => convertFunc(x)).ToList();
                    }

                    return error;
                }
            );

            result = temp;
            return error;
        }


        /// <summary>
        /// 지정한 Relay의 출력을 일정 시간동안에 ON, OFF 또는‐X초 후 ON 또는 취소를 선택한다.
        /// </summary>
        public BSError DoorControl(BSDeviceType deviceType, uint deviceId, BSDoorId door, bool onoff)
        {
            // Drives only the door relay; the overload below also drives a card reader.
            return execute(deviceType, deviceId, () => SecureIO.DoorControl(_handle, door, onoff));
        }

        /// <summary>
        /// 지정한 Relay의 출력을 일정 시간동안에 ON, OFF 또는‐X초 후 ON 또는 취소를 선택한다.
        /// </summary>
        /// <param name="readerId">Target reader ID(0 ~ cardreader count-1).</param>
        public BSError DoorControl(BSDeviceType deviceType, uint deviceId, BSDoorId door, uint readerId, bool onoff)
        {
            return execute(deviceType, deviceId, () =>
                {
                    // The door relay is driven first; if it fails, the card reader call is skipped
                    // and the door error is returned.
                    var result = SecureIO.DoorControl(_handle, door, onoff);
                    if (result != BSError.Success)
                    {
                        return result;
                    }

                    // readerId is the reader index on the device, from 0 to the card reader count
                    // minus 1, as the parameter doc states.
                    return SecureIO.CardReaderDoorControl(_handle, readerId, onoff);
                }
            );
        }

        /// <summary>
        /// 지정한 DM-Pro RM 의 Relay의 출력을 일정 시간동안에 ON, OFF 또는‐X초 후 ON 또는 취소를 선택한다.
        /// </summary>
        /// <param name="deviceId2">DM-Pro의 ID</param>
        public BSError RelayControlEx(BSDeviceType deviceType, uint deviceId, BSDeviceId deviceId2, BSRelayId relayId, bool onoff)
        {
            // deviceId selects the device the socket talks to through execute, while deviceId2 is
            // passed on to RelayControlEx to name the DM-Pro whose relay is switched.
            return execute(deviceType, deviceId, () => SecureIO.RelayControlEx(_handle, deviceId2, relayId, onoff));
        }

        /// <summary>
        /// 장비의 시간을 변경한다
        /// </summary>
        public BSError SetTime(BSDeviceType deviceType, uint deviceId, DateTime time)
        {
            // The DateTime is converted with Tools.DateTimeToInt into the integer time value that
            // DeviceManager.SetTime takes.
            return execute(deviceType, deviceId, () => DeviceManager.SetTime(_handle, Tools.DateTimeToInt(time)));
        }

        /// <summary>
        /// 장비의 LCD를 끈다
        /// </summary>
        /// <param name="timeout">0 : 비 활성화, 1 ~ 999 : 타임아웃 시간(초)</param>
        public BSError Disable(BSDeviceType deviceType, uint deviceId, int timeout)
        {
            // timeout is passed through unchanged; the parameter doc gives 0 as disabled and 1 to
            // 999 as seconds.
            return execute(deviceType, deviceId, () => DeviceManager.Disable(_handle, timeout));
        }

        /// <summary>
        /// 장비의 LCD를 켜고 동작을 활성화 한다
        /// </summary>
        public BSError Enable(BSDeviceType deviceType, uint deviceId)
        {
            return execute(deviceType, deviceId, () => DeviceManager.Enable(_handle));
        }

        /// <summary>
        /// 장비에서 지문을 스캔한다.
        /// </summary>
        public BSError ScanTemplate(BSDeviceType deviceType, uint deviceId, out byte[] result)
        {
            // The template is gathered in a local because the lambda cannot write to the out
            // parameter. It stays null when execute fails before the scan runs.
            byte[] template = null;

            var error = execute(deviceType, deviceId, () => UserManagement.ScanTemplate(_handle, out template));
            result = template;
            return error;
        }

        /// <summary>
        /// 장비에서 카드를 스캔한다.
        /// </summary>
        internal BSError ScanCard(BSDeviceType deviceType, uint deviceId, out uint cardNumber, out int facility)
        {
            // Both values start at 0 and are returned as 0 when execute stops before ReadCardId
            // runs, for example when the socket is closed.
            int tempFacility = 0;
            uint tempCardNumber = 0;
            var error = execute(deviceType, deviceId, () => UserManagement.ReadCardId(_handle, out tempCardNumber, out tempFacility));

            cardNumber = tempCardNumber;
            facility = tempFacility;
            return error;
        }

        #region 시간대, 출입그룹, 사용자

        /// <summary>
        /// 장비에 시간대를 추가한다.
        /// </summary>
        public BSError AddTimeSchedule(BSDeviceType deviceType, uint deviceId, BSTimeScheduleEx timeSchedule)
        {
            // Adds one time schedule without removing any existing ones.
            return execute(deviceType, deviceId, () => AccessControlManagement.AddTimeScheduleEx(_handle, timeSchedule));
        }

        /// <summary>
        /// 지정한 시간대를 수정해서 올린다.
        /// </summary>
        public BSError UpdateTimeSchedule(BSDeviceType deviceType, uint deviceId, BSTimeScheduleEx timeSchedule)
        {
            return execute(deviceType, deviceId, () =>
                {
                    // An update is done as delete then add by the schedule Id. If the delete fails
                    // nothing is added, but if the add fails the old schedule has already been
                    // removed from the device.
                    var result = AccessControlManagement.DeleteTimeScheduleEx(_handle, timeSchedule.Id);
                    if (result != BSError.Success)
                    {
                        return result;
                    }

                    return AccessControlManagement.AddTimeScheduleEx(_handle, timeSchedule);
                }
            );
        }


        /// <summary>
        /// 지정한 시간대를 삭제한다.
        /// </summary>
        public BSError DeleteTimeSchedule(BSDeviceType deviceType, uint deviceId, int timeScheduleId)
        {
            return execute(deviceType, deviceId, () => AccessControlManagement.DeleteTimeScheduleEx(_handle, timeScheduleId));
        }

        /// <summary>
        /// 장비에 출입그룹을 등록한다.
        /// </summary>
        public BSError AddAccessGroup(BSDeviceType deviceType, uint deviceId, BSAccessGroupEx accessGroup)
        {
            return execute(deviceType, deviceId, () => AccessControlManagement.AddAccessGroupEx(_handle, accessGroup));
        }

        /// <summary>
        /// 지정한 신원/출입그룹을 수정해서 올린다.
        /// </summary>
        public BSError UpdateAccessGroup(BSDeviceType deviceType, uint deviceId, BSAccessGroupEx accessGroup)
        {
            return execute(deviceType, deviceId, () =>
                {
                    // Same delete-then-add order as UpdateTimeSchedule, keyed on accessGroup.Id,
                    // so a failed add leaves the device without that group.
                    var result = AccessControlManagement.DeleteAccessGroupEx(_handle, accessGroup.Id);
                    if (result != BSError.Success)
                    {
                        return result;
                    }

                    return AccessControlManagement.AddAccessGroupEx(_handle, accessGroup);
                }
            );
        }

        /// <summary>
        /// 지정한 출입그룹을 삭제한다.
        /// </summary>
        public BSError DeleteAccessGroup(BSDeviceType deviceType, uint deviceId, int accessGroupId)
        {
            return execute(deviceType, deviceId, () => AccessControlManagement.DeleteAccessGroupEx(_handle, accessGroupId));
        }

        /// <summary>
        /// 지정한 사용자를 삭제한다.
        /// </summary>
        public BSError DeleteUser(BSDeviceType deviceType, uint deviceId, uint userId)
        {
            // Removes a single user by ID; the bulk writers below instead remove all users at
            // once.
            return execute(deviceType, deviceId, () => UserManagement.DeleteUser(_handle, userId));
        }

        /// <summary>
        /// BE+, BE 사용자를 장비에 등록한다.
        /// </summary>
        public BSError WriteUserBEPlus(BSDeviceType deviceType, uint deviceId, UserData userData)
        {
            // UserData is converted with ConverterData.ToBEUserHdr, which yields the header and
            // byte array pair that EnrollUserBEPlus takes.
            return execute(deviceType, deviceId, () => UserManagement.EnrollUserBEPlus(_handle, ConverterData.ToBEUserHdr(userData)));
        }

        /// <summary>
        /// Xstation 계열 사용자를 장비에 등록한다.
        /// </summary>
        public BSError WriteUserXStation(BSDeviceType deviceType, uint deviceId, UserData userData)
        {
            // XStation-family devices take a BEUserHdr2 built by ToUserHdr2 instead of the
            // BioEntry Plus header.
            return execute(deviceType, deviceId, () => UserManagement.EnrollUserXStation(_handle, ConverterData.ToUserHdr2(userData)));
        }

        /// <summary>
        /// BE+, BE 사용자 정보를 장비에 전달한다.
        /// </summary>
        /// <param name="timeSchedules">시간대 리스트</param>
        /// <param name="accessGroups">액세스 그룹 리스트</param>
        /// <param name="users">사용자 리스트</param>
        /// <param name="timeScheduleCount">write한 시간대 수</param>
        /// <param name="accessGroupCount">write한 액세스 그룹 수</param>
        /// <param name="userCount">write한 사용자 수</param>
        public BSError WriteAllUsersBEPlus(BSDeviceType deviceType, uint deviceId, List<BSTimeScheduleEx> timeSchedules, List<BSAccessGroupEx> accessGroups, List<UserData> users, out int timeScheduleCount, out int accessGroupCount, out int userCount, out int fingerprintCount)
        {
            // Counts are collected in locals for the lambda and copied out at the end. Steps that
            // never ran report 0.
            int tempTimeScheduleCount = 0;
            int tempAccessGroupCount = 0;
            int tempUserCount = 0;
            int tempFingerprintCount = 0;

            var error = execute(deviceType, deviceId, () =>
                {
                    // Replaces the device's full configuration in a fixed order: time schedules,
                    // then access groups, then users. The first failing step ends the sequence,
                    // and later steps are not attempted.
                    var result = writeAllTimeSchedule(timeSchedules, out tempTimeScheduleCount);
                    if (result != BSError.Success)
                    {
                        return result;
                    }

                    result = writeAllAccessGroups(accessGroups, out tempAccessGroupCount);
                    if (result != BSError.Success)
                    {
                        return result;
                    }

                    // The user list is converted in full with ToList before enrollment, because
                    // writeAllUsersBEPlus takes a List of header and template pairs.
                    result = writeAllUsersBEPlus(users.Select(x => ConverterData.ToBEUserHdr(x)).ToList(), out tempUserCount, out tempFingerprintCount);
                    return result;
                }
            );

            timeScheduleCount = tempTimeScheduleCount;
            accessGroupCount = tempAccessGroupCount;
            userCount = tempUserCount;
            fingerprintCount = tempFingerprintCount;
            return error;

        }

        /// <summary>
        /// Xstation 계열 사용자 정보를 장비에 전달한다.
        /// </summary>
        public BSError WriteAllUsersXStation(BSDeviceType deviceType, uint deviceId, List<BSTimeScheduleEx> timeSchedules, List<BSAccessGroupEx> accessGroups, List<UserData> users, out int timeScheduleCount, out int accessGroupCount, out int userCount)
        {
            int tempTimeScheduleCount = 0;
            int tempAccessGroupCount = 0;
            int tempUserCount = 0;

            var error = execute(deviceType, deviceId, () =>
            {
                var result = writeAllTimeSchedule(timeSchedules, out tempTimeScheduleCount);
                if (result != BSError.Success)
                {
                    return result;
                }

                result = writeAllAccessGroups(accessGroups, out tempAccessGroupCount);
                if (result != BSError.Success)
                {
                    return result;
                }

                // Unlike the BE Plus path, the Select is not materialized, so ToUserHdr2 runs only
                // as EnrollMultipleUserXStation enumerates the sequence.
                result = writeAllUsersXStation(users.Select(x => ConverterData.ToUserHdr2(x)), out tempUserCount);
                return result;
            }
            );

            timeScheduleCount = tempTimeScheduleCount;
            accessGroupCount = tempAccessGroupCount;
            userCount = tempUserCount;
            return error;
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Replace-all for time schedules: every schedule on the device is deleted before the given
        /// list is written, and timeScheduleCount stays 0 if the delete fails.
        /// </summary>
        private BSError writeAllTimeSchedule(List<BSTimeScheduleEx> timeSchedules, out int timeScheduleCount)
        {
            timeScheduleCount = 0;

            var result = AccessControlManagement.DeleteAllTimeScheduleEx(_handle);
            if (result != BSError.Success)
            {
                return result;
            }

            return AccessControlManagement.SetAllTimeScheduleEx(_handle, timeSchedules, out timeScheduleCount);
        }

        /// <summary>
        /// Replace-all for access groups, in the same delete-then-set order as
        /// writeAllTimeSchedule.
        /// </summary>
        private BSError writeAllAccessGroups(List<BSAccessGroupEx> accessGroups, out int accessGroupCount)
        {
            accessGroupCount = 0;

            var result = AccessControlManagement.DeleteAllAccessGroupEx(_handle);
            if (result != BSError.Success)
            {
                return result;
            }

            return AccessControlManagement.SetAllAccessGroupEx(_handle, accessGroups, out accessGroupCount);
        }

        /// <summary>
        /// Deletes every user on the device, then enrolls the given list in one call, which reports
        /// both the number of users and the number of fingerprints written.
        /// </summary>
        private BSError writeAllUsersBEPlus(List<Tuple<BEUserHdr, byte[]>> users, out int userCount, out int fingerprintCount)
        {
            userCount = 0;
            fingerprintCount = 0;
            BSError error = BSError.Success;

            error = UserManagement.DeleteAllUsers(_handle);
            if (error != BSError.Success)
            {
                return error;
            }

            error = UserManagement.EnrollMultipleUserBEPlus(_handle, users, out userCount, out fingerprintCount);
            return error;
        }

        /// <summary>
        /// XStation counterpart of writeAllUsersBEPlus; it reports only a user count and takes the
        /// users as a lazily converted sequence.
        /// </summary>
        private BSError writeAllUsersXStation(IEnumerable<BEUserHdr2> users, out int userCount)
        {
            userCount = 0;

            var result = UserManagement.DeleteAllUsers(_handle);
            if (result != BSError.Success)
            {
                return result;
            }

            return UserManagement.EnrollMultipleUserXStation(_handle, users, out userCount);
        }

        /// <summary>
        /// Common gate for device operations. It returns SocketClosed without touching the SDK when
        /// no socket is open, then points the connection at deviceId and deviceType. If that
        /// selection fails, func is never run and the selection error is returned.
        /// </summary>
        private BSError execute(BSDeviceType deviceType, uint deviceId, Func<BSError> func)
        {
            if (_handle == INVALID_HANDLE)
            {
                return BSError.SocketClosed;
            }

            var result = DeviceManager.SetDeviceID(_handle, deviceId, deviceType);
            if (result != BSError.Success)
            {
                return result;
            }

            return func();
        }

        #endregion

        /// <summary>
        /// Holds the SDK socket handle, or INVALID_HANDLE when closed. volatile makes every read
        /// and write go to the field itself and not to a cached copy.
        /// </summary>
        private volatile int _handle;
        private string _ip;
        private int _port;

        /// <summary>
        /// Shape of the cached-log readers, which return every cached record in one call, with no
        /// time range or page size.
        /// </summary>
        private delegate BSError readCacheEventsSdkFunc<T>(int handle, out List<T> records);
    }
}
