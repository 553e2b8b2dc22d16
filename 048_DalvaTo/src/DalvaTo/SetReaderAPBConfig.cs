/*
 * Writes the anti-sneak settings of one card reader. The stored structure is marshalled into
 * unmanaged memory, sent with NET_DVR_SetDVRConfig for the reader number, and freed after the
 * call.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetReaderAPBConfig : SDKAction
    {
        int _readerNumber;
        NET_DVR_CARD_READER_ANTI_SNEAK_CFG _cfg;

        internal SetReaderAPBConfig(IActionInitiator initiator, int readerNumber, NET_DVR_CARD_READER_ANTI_SNEAK_CFG cfg, string echo = "")
            : base(initiator, TransportAction.SetReaderAPBConfig, echo)
        {
            _readerNumber = readerNumber;
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrGroupCfg = MarshalUtils.GetStructurePtr(ref _cfg);

            // The command code is a numeric literal rather than an SDKConsts name. The buffer
            // length comes from _cfg.dwSize, which must already be set.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           2147,
                                           _readerNumber, 
                                           ptrGroupCfg,
                                           _cfg.dwSize);
            // Released on every path after the SDK call.
            Marshal.FreeHGlobal(ptrGroupCfg);

            return ret;
        }
    }
}
