/*
 * Adapts the shared device transport to access-control units. Alarm and ISAPI events that the base
 * class routes to this session come out as OnDeviceEvent and OnDeviceISAPIEvent. On each poll pass
 * the class checks whether 3000 ms have passed since the last work-status read. When they have, it
 * reads the status again, compares it with the last reading, and raises OnStatusChanged on the
 * first read after each reset and on any difference. The base loop calls onPollReset after every
 * login and before customPoll, which sets the timer and the empty baseline.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;
using QuadeDor;

namespace DalvaTo
{
    /// <summary>
    /// Event data for OnStatusChanged. Changes is the result of comparing ActualStatus against
    /// PreviousStatus.
    /// </summary>
    internal class StatusChangedArgs : EventArgs
	{
        internal CompareStatus Changes { get; private set; }
        internal NET_DVR_ACS_WORK_STATUS_V50 PreviousStatus { get; private set; }
        internal NET_DVR_ACS_WORK_STATUS_V50 ActualStatus { get; private set; }
        internal StatusChangedArgs(CompareStatus changes, 
                                
                                ref NET_DVR_ACS_WORK_STATUS_V50 previousStatus, 
                                ref NET_DVR_ACS_WORK_STATUS_V50 actualStatus)
        {
            Changes = changes;
            PreviousStatus = previousStatus;
            ActualStatus = actualStatus;
        }
    }

	internal class ACSTransport : TransportBase
	{
        internal event EventHandler<DeviceEventArgs> OnDeviceEvent;
        internal event EventHandler<DeviceISAPIEventArgs> OnDeviceISAPIEvent;
        internal event EventHandler<StatusChangedArgs> OnStatusChanged;

		internal ACSTransport(string ip, ushort port, string login, string pass) 
            : base(ip, port, login, pass)
        {
		}

        protected override void processSDKEvent(object eventInfo)
        {
            // Only these two event types are handled. Any other event object passed in by the base
            // class is ignored.
            if (eventInfo is NET_DVR_ACS_ALARM_INFO)
            {
                var alarmInfo = (NET_DVR_ACS_ALARM_INFO)eventInfo;
                OnDeviceEvent.Raise(null, new DeviceEventArgs(alarmInfo));
            }

            if (eventInfo is NET_DVR_ALARM_ISAPI_INFO)
			{
                var info = (NET_DVR_ALARM_ISAPI_INFO)eventInfo;
                // The payload is copied out of unmanaged memory using the length stored in the
                // struct. It is then decoded with the system default encoding and parsed, with
                // DateTime values converted to UTC.
                byte[] bytes = new byte[info.dwAlarmDataLen];
                Marshal.Copy(info.pAlarmData, bytes, 0, (int)info.dwAlarmDataLen);

                var ev = JsonConvert.DeserializeObject<ISAPIObjects.ISAPIAlarmEvent>(
                    Encoding.Default.GetString(bytes),
                    new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Utc
                    });

                // A JSON text of null deserializes to null, and then no event is raised.
                if(ev != null)
                    OnDeviceISAPIEvent.Raise(null, new DeviceISAPIEventArgs(ev));
            }
        }

        /// <summary>
        /// Reads the access-control work status through an unmanaged buffer sized to the struct,
        /// using channel -1. On failure, status is a default-constructed value. The buffer is freed
        /// in both cases, and customPoll treats a false result as a lost link.
        /// </summary>
        bool getSystemStatus(int userId, out NET_DVR_ACS_WORK_STATUS_V50 status)
		{
            var statusPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_ACS_WORK_STATUS_V50)));
            uint returned = 0;
            var success = DalvaTo.NET_DVR_GetDVRConfig(userId,
                NETDVRConfigCommand.NET_DVR_GET_ACS_WORK_STATUS_V50, -1,
                statusPtr,
                (uint)Marshal.SizeOf(typeof(NET_DVR_ACS_WORK_STATUS_V50)),
                ref returned);

            if(success)
                status = (NET_DVR_ACS_WORK_STATUS_V50)Marshal.PtrToStructure(statusPtr, typeof(NET_DVR_ACS_WORK_STATUS_V50));
			else
                status = new NET_DVR_ACS_WORK_STATUS_V50();

            Marshal.FreeHGlobal(statusPtr);

            return success;
        }

        bool _isFirstTry;
        int _lastStatusTicks;
        NET_DVR_ACS_WORK_STATUS_V50 _lastKnownStatus;

        protected override void onPollReset()
        {
            _isFirstTry = true;
            _lastKnownStatus = new NET_DVR_ACS_WORK_STATUS_V50();
            // TickCount is masked to non-negative. The difference is masked the same way, so it
            // stays correct across the wrap.
            _lastStatusTicks = Environment.TickCount & int.MaxValue;
        }

        /// <summary>
        /// Returns true when no read was due, false after a successful read, and null when the read
        /// failed, which makes the base loop raise OnDeviceLinkLost and log in again. Wrap example:
        /// last = 2147483000 and now = 500 give (500 - 2147483000) &amp; int.MaxValue = 1148 ms, so
        /// no read happens yet.
        /// </summary>
        protected override bool? customPoll()
        {
            if ((((Environment.TickCount & int.MaxValue) - _lastStatusTicks) & int.MaxValue) > 3000)
            {
                if (!getSystemStatus((int)_userId, out NET_DVR_ACS_WORK_STATUS_V50 status))
                    return null;

                CompareStatus result = status.Compare(ref _lastKnownStatus);

                // The first read after a reset is reported even with no differences, so
                // subscribers get an initial state. Its PreviousStatus is the empty value set by
                // onPollReset.
                if (_isFirstTry || result.Any)
                {
                    // The event is raised before _lastKnownStatus is replaced, so PreviousStatus
                    // carries the older reading.
                    OnStatusChanged.Raise(this, new StatusChangedArgs(result, ref _lastKnownStatus, ref status));
                    _lastKnownStatus = status;
                }

                _isFirstTry = false;
                // The timer restarts after each successful read, whether or not anything changed,
                // so reads are at least 3000 ms apart.
                _lastStatusTicks = Environment.TickCount & int.MaxValue;

                return false;
            }

            return true;
        }
    }
}
