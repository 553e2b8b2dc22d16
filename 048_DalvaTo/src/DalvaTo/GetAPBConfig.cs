/*
 * Reads the device-wide anti-sneak configuration in one SDK call. It allocates an unmanaged buffer
 * the size of NET_DVR_ANTI_SNEAK_CFG, has NET_DVR_GetDVRConfig fill it, copies the result into a
 * managed structure for userData, and then frees the buffer.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetAPBConfig : SDKAction
    {
        internal GetAPBConfig(IActionInitiator initiator, string echo = "")
            : base(initiator, TransportAction.GetAPBConfig, echo)
        {
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrGroupCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_ANTI_SNEAK_CFG)));
            uint pRetLen = 0;
            // This action takes no door or reader number, so the channel argument is fixed at 0.
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           SDKConsts.NET_DVR_GET_SNEAK_CFG,
                                           0,
                                           ptrGroupCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_ANTI_SNEAK_CFG)),
                                           ref pRetLen);
            // The structure must be copied out before FreeHGlobal below, because a later read
            // would use released memory.
            userData = MarshalUtils.GetStructure<NET_DVR_ANTI_SNEAK_CFG>(ptrGroupCfg);
            Marshal.FreeHGlobal(ptrGroupCfg);

            return ret;
        }
    }
}
