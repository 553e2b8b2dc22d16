/*
 * Writes the device-wide anti-sneak configuration given at construction. The structure is
 * marshalled into unmanaged memory, sent with NET_DVR_SetDVRConfig on channel 0, and then freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetAPBConfig : SDKAction
    {
        NET_DVR_ANTI_SNEAK_CFG _cfg;

        internal SetAPBConfig(IActionInitiator initiator, NET_DVR_ANTI_SNEAK_CFG cfg, string echo = "")
            : base(initiator, TransportAction.SetAPBConfig, echo)
        {
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrGroupCfg = MarshalUtils.GetStructurePtr(ref _cfg);
            // The length comes from _cfg.dwSize rather than Marshal.SizeOf, so the caller must
            // have set dwSize. The command code is a numeric literal.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           2120,
                                           0,
                                           ptrGroupCfg,
                                           _cfg.dwSize);
            Marshal.FreeHGlobal(ptrGroupCfg);

            return ret;
        }
    }
}
