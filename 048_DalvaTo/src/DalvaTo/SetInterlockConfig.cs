/*
 * Writes the device-wide multi-door interlock configuration. The stored structure is marshalled
 * into unmanaged memory, sent with NET_DVR_SET_MULTI_DOOR_INTERLOCK_CFG on channel 0, and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetInterlockConfig : SDKAction
    {
        NET_DVR_MULTI_DOOR_INTERLOCK_CFG _cfg;

        internal SetInterlockConfig(IActionInitiator initiator, NET_DVR_MULTI_DOOR_INTERLOCK_CFG cfg, string echo = "")
            : base(initiator, TransportAction.SetInterlockConfig, echo)
        {
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrGroupCfg = MarshalUtils.GetStructurePtr(ref _cfg);
            // Channel 0 matches GetInterlockConfig, which reads this configuration without an
            // index. The size comes from _cfg.dwSize.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_MULTI_DOOR_INTERLOCK_CFG,
                                           0,
                                           ptrGroupCfg,
                                           _cfg.dwSize);
            // Released only after the SDK has used the buffer.
            Marshal.FreeHGlobal(ptrGroupCfg);

            return ret;
        }
    }
}
