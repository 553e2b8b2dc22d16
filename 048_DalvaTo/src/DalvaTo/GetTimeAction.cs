/*
 * Reads the device clock through NET_DVR_GetDVRConfig into an unmanaged buffer sized for
 * NET_DVR_TIME and hands it back as userData.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetTimeAction : SDKAction
    {
        internal GetTimeAction(IActionInitiator initiator, string echo = "") :
            base(initiator, TransportAction.GetTime, echo)
        {
        }

        internal override bool DoAction(int userId, out object userData)
        {
            IntPtr resultBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_TIME)));
            uint getBytes = 0;
            bool callResult = DalvaTo.NET_DVR_GetDVRConfig(userId, (uint)DalvaTo.NET_SDK_CONFIG_NUMS.NET_DVR_GET_TIMECFG, -1, resultBuffer, (uint)Marshal.SizeOf(typeof(NET_DVR_TIME)), ref getBytes);
            // On failure userData is a NET_DVR_TIME built from the local clock instead, so it is
            // never null; the return value tells the caller which source it got.
            userData = callResult ? MarshalUtils.GetStructure<NET_DVR_TIME>(resultBuffer) : new NET_DVR_TIME(DateTime.Now, false);
            Marshal.FreeHGlobal(resultBuffer);
            return callResult;
        }
    }
}
