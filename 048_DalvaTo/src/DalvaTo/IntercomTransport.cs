/*
 * A transport that turns SDK event objects into typed events: processSDKEvent checks the runtime
 * type of each event object and raises the matching event with wrapped arguments and a null
 * sender. Event objects of any other type are ignored.
 */
using System;

namespace DalvaTo
{
    internal class IntercomTransport : TransportBase
    {
        private NET_DVR_VIS_DEV_INFO _devInfoData;

        /// <summary>
        /// Returns the device number array of the held NET_DVR_VIS_DEV_INFO, which the constructor
        /// creates.
        /// </summary>
        internal byte[] DeviceNumberChars { get { return _devInfoData.szDevNumber; } }

        #region Events

        internal event EventHandler<IntercomEventArgs> OnIntercomEvent;
        internal event EventHandler<IntercomAlarmArgs> OnIntercomAlarm;
        internal event EventHandler<DeviceEventArgs> OnDeviceEvent;

        #endregion

        internal IntercomTransport(string ip, ushort port, string login, string pass) :
            base(ip, port, login, pass)
        {
            _devInfoData = new NET_DVR_VIS_DEV_INFO();
        }

        protected override void processSDKEvent(object eventInfo)
        {
            if (eventInfo is NET_DVR_VIDEO_INTERCOM_EVENT)
                OnIntercomEvent.Raise(null, new IntercomEventArgs((NET_DVR_VIDEO_INTERCOM_EVENT)eventInfo));
            else if (eventInfo is NET_DVR_VIDEO_INTERCOM_ALARM)
                OnIntercomAlarm.Raise(null, new IntercomAlarmArgs((NET_DVR_VIDEO_INTERCOM_ALARM)eventInfo));
            else if (eventInfo is NET_DVR_ACS_ALARM_INFO)
                OnDeviceEvent.Raise(null, new DeviceEventArgs((NET_DVR_ACS_ALARM_INFO)eventInfo));
        }
    }
}
