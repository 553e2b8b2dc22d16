/*
 * Writes one door's configuration. The NET_DVR_DOOR_CFG given at construction is marshalled into
 * unmanaged memory, sent with NET_DVR_SET_DOOR_CFG for the stored door number, and freed once the
 * call returns.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetDoorConfig : SDKAction
    {
        int _doorNumber;
        NET_DVR_DOOR_CFG _cfg;

        internal SetDoorConfig(IActionInitiator initiator, int doorNumber, NET_DVR_DOOR_CFG cfg, string echo = "")
            : base(initiator, TransportAction.SetDoorConfig, echo)
        {
            _doorNumber = doorNumber;
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrDoorCfg = MarshalUtils.GetStructurePtr(ref _cfg);

            // The length argument is _cfg.dwSize, so a structure with dwSize left at 0 sends a
            // zero length to the SDK.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_DOOR_CFG,
                                           _doorNumber,
                                           ptrDoorCfg,
                                           _cfg.dwSize);

            // Freed only after the SDK call has returned, because the SDK reads from this buffer.
            Marshal.FreeHGlobal(ptrDoorCfg);

            return ret;
        }
    }
}
