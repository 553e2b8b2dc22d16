/*
 * Reads the multi-card configuration for one door. The door number is the channel of a
 * NET_DVR_GetDVRConfig call, whose reply fills an unmanaged buffer the size of
 * NET_DVR_MULTI_CARD_CFG_V50. That reply is copied into userData and the buffer is freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetMultiCardConfig : SDKAction
    {
        int _doorNumber;

        internal GetMultiCardConfig(IActionInitiator initiator, int doorNumber, string echo = "")
            : base(initiator, TransportAction.GetMultiCardConfig, echo)
        {
            _doorNumber = doorNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrMultiCardCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_MULTI_CARD_CFG_V50)));
            uint pRetLen = 0;
            // The command code here is a numeric literal rather than an SDKConsts member, so a
            // search for a constant name will not find this call.
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           2114,
                                           _doorNumber,
                                           ptrMultiCardCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_MULTI_CARD_CFG_V50)),
                                           ref pRetLen);
            // Copied out before FreeHGlobal. The boolean result tells whether the copied data came
            // from the device.
            userData = MarshalUtils.GetStructure<NET_DVR_MULTI_CARD_CFG_V50>(ptrMultiCardCfg);
            Marshal.FreeHGlobal(ptrMultiCardCfg);

            return ret;
        }
    }
}
