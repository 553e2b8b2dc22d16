/*
 * Reads the multi-door interlock configuration for the whole device. NET_DVR_GetDVRConfig fills an
 * unmanaged buffer the size of NET_DVR_MULTI_DOOR_INTERLOCK_CFG, which is then copied into
 * userData and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetInterlockConfig : SDKAction
    {
        internal GetInterlockConfig(IActionInitiator initiator, string echo = "")
            : base(initiator, TransportAction.GetInterlockConfig, echo)
        {
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_MULTI_DOOR_INTERLOCK_CFG)));
            uint pRetLen = 0;
            // The action has no index parameter, so channel 0 is always sent.
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           SDKConsts.NET_DVR_GET_MULTI_DOOR_INTERLOCK_CFG,
                                           0,
                                           ptrCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_MULTI_DOOR_INTERLOCK_CFG)),
                                           ref pRetLen);
            // The copy has to happen before the free on the next line. Only a true return means
            // the device answered.
            userData = MarshalUtils.GetStructure<NET_DVR_MULTI_DOOR_INTERLOCK_CFG>(ptrCfg);
            Marshal.FreeHGlobal(ptrCfg);

            return ret;
        }
    }
}
