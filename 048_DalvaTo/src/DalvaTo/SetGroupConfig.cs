/*
 * Writes one group's configuration. The stored NET_DVR_GROUP_CFG is marshalled into unmanaged
 * memory, passed with NET_DVR_SET_GROUP_CFG and the group number as channel, and freed afterwards.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetGroupConfig : SDKAction
    {
        int _groupNumber;
        NET_DVR_GROUP_CFG _cfg;

        internal SetGroupConfig(IActionInitiator initiator, int groupNumber, NET_DVR_GROUP_CFG cfg, string echo = "")
            : base(initiator, TransportAction.SetGroupConfig, echo)
        {
            _groupNumber = groupNumber;
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrGroupCfg = MarshalUtils.GetStructurePtr(ref _cfg);
            // The size comes from the structure's own dwSize field, not from Marshal.SizeOf, so
            // that field must be filled before this action is built.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_GROUP_CFG,
                                           _groupNumber,
                                           ptrGroupCfg,
                                           _cfg.dwSize);
            // Freed after the call, whatever the result.
            Marshal.FreeHGlobal(ptrGroupCfg);

            return ret;
        }
    }
}
