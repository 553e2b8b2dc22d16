/*
 * Writes the multi-card configuration of one door. The NET_DVR_MULTI_CARD_CFG_V50 given at
 * construction is marshalled into unmanaged memory, sent with NET_DVR_SET_MULTI_CARD_CFG for the
 * stored door number, and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetMultiCardConfig : SDKAction
    {
        int _doorNumber;
        NET_DVR_MULTI_CARD_CFG_V50 _cfg;

        internal SetMultiCardConfig(IActionInitiator initiator, int doorNumber, NET_DVR_MULTI_CARD_CFG_V50 cfg, string echo = "")
            : base(initiator, TransportAction.SetMultiCardConfig, echo)
        {
            _doorNumber = doorNumber;
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrMultiCardCfg = MarshalUtils.GetStructurePtr(ref _cfg);
            // The door number travels as the channel, and the length is taken from _cfg.dwSize,
            // which the caller is expected to have filled.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_MULTI_CARD_CFG,
                                           _doorNumber,
                                           ptrMultiCardCfg,
                                           _cfg.dwSize);
            // Freed after the call on both the success and failure paths.
            Marshal.FreeHGlobal(ptrMultiCardCfg);

            return ret;
        }
    }
}
