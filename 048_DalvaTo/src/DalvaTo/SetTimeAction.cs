/*
 * Writes the host's current local time to the device clock through NET_DVR_SetDVRConfig; the time
 * is read when DoAction runs, not when the action is built, and userData is always null.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetTimeAction : SDKAction
    {
        internal SetTimeAction(IActionInitiator initiator, string echo = "") :
            base(initiator, TransportAction.SetTime, echo)
        {
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_TIME time = new NET_DVR_TIME(DateTime.Now, false);
            IntPtr timePtr = MarshalUtils.GetStructurePtr(ref time);
            bool result = DalvaTo.NET_DVR_SetDVRConfig(userId, (uint)DalvaTo.NET_SDK_CONFIG_NUMS.NET_DVR_SET_TIMECFG, -1, timePtr, (uint)Marshal.SizeOf(typeof(NET_DVR_TIME)));
            Marshal.FreeHGlobal(timePtr);
            return result;
        }
    }
}
