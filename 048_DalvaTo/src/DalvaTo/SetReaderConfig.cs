/*
 * Writes the configuration of one card reader. The NET_DVR_CARD_READER_CFG_V50 kept since
 * construction is marshalled into unmanaged memory, sent with NET_DVR_SET_CARD_READER_CFG_V50 for
 * the reader number, and freed.
 */
using System;
using QuadeDor;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetReaderConfig : SDKAction
    {
        int _readerNumber;
        NET_DVR_CARD_READER_CFG_V50 _cfg;

        internal SetReaderConfig(IActionInitiator initiator, int readerNumber, NET_DVR_CARD_READER_CFG_V50 cfg, string echo = "")
            : base(initiator, TransportAction.SetReaderConfig, echo)
        {
            _readerNumber = readerNumber;
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrReaderCfg = MarshalUtils.GetStructurePtr(ref _cfg);

            // The size passed is _cfg.dwSize, so the caller must fill that field. GetReaderConfig
            // reads the same structure through a numeric command code.
            var ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_CARD_READER_CFG_V50,
                                           _readerNumber,
                                           ptrReaderCfg,
                                           _cfg.dwSize);

            // Freed after the call so that the SDK still sees valid memory while it reads.
            Marshal.FreeHGlobal(ptrReaderCfg);

            return ret;
        }
    }
}
