/*
 * Fetches the configuration of one group by its number. The group number is the channel for
 * NET_DVR_GetDVRConfig, the reply lands in an unmanaged buffer the size of NET_DVR_GROUP_CFG, and
 * that buffer is copied into userData and then freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetGroupConfig : SDKAction
    {
        /// <summary>
        /// Sent unchanged as the channel argument, so the caller's numbering must match the
        /// device's numbering.
        /// </summary>
        int _groupNumber;

        internal GetGroupConfig(IActionInitiator initiator, int groupNumber, string echo = "")
            : base(initiator, TransportAction.GetGroupConfig, echo)
        {
            _groupNumber = groupNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrGroupCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_GROUP_CFG)));
            uint pRetLen = 0;
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           SDKConsts.NET_DVR_GET_GROUP_CFG,
                                           _groupNumber,
                                           ptrGroupCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_GROUP_CFG)),
                                           ref pRetLen);
            // The copy has to come before FreeHGlobal. Callers should check the returned boolean
            // before relying on userData.
            userData = MarshalUtils.GetStructure<NET_DVR_GROUP_CFG>(ptrGroupCfg);
            Marshal.FreeHGlobal(ptrGroupCfg);

            return ret;
        }
    }
}
