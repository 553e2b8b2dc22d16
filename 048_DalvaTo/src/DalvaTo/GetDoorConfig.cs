/*
 * Fetches the configuration of one door. The door number given at construction is passed as the
 * channel to NET_DVR_GetDVRConfig, which fills an unmanaged buffer the size of NET_DVR_DOOR_CFG.
 * The buffer is then copied into userData and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetDoorConfig : SDKAction
    {
        /// <summary>
        /// Sent to the SDK unchanged, so it must follow the device's own door numbering.
        /// </summary>
        private int _doorNumber;

        internal GetDoorConfig(IActionInitiator initiator, int doorNumber, string echo = "")
            : base(initiator, TransportAction.GetDoorConfig, echo)
        {
            _doorNumber = doorNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrDoorCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_DOOR_CFG)));
            uint pRetLen = 0;
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           SDKConsts.NET_DVR_GET_DOOR_CFG,
                                           _doorNumber,
                                           ptrDoorCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_DOOR_CFG)),
                                           ref pRetLen);
            // Copied out before the buffer is freed. The boolean result, not userData, tells the
            // caller whether the device filled the buffer.
            userData = MarshalUtils.GetStructure<NET_DVR_DOOR_CFG>(ptrDoorCfg);
            Marshal.FreeHGlobal(ptrDoorCfg);

            return ret;
        }
    }
}
