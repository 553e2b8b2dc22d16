/*
 * Reads the configuration of one card reader. NET_DVR_GetDVRConfig fills an unmanaged buffer the
 * size of NET_DVR_CARD_READER_CFG_V50 for the reader number given at construction. The reply is
 * copied into userData and the buffer is released.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetReaderConfig : SDKAction
    {
        /// <summary>
        /// Used unchanged as the channel argument.
        /// </summary>
        private int _readerNumber;

        internal GetReaderConfig(IActionInitiator initiator, int readerNumber, string echo = "")
            : base(initiator, TransportAction.GetReaderConfig, echo)
        {
            _readerNumber = readerNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrCfg = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_CARD_READER_CFG_V50)));
            uint pRetLen = 0;
            // The command code is a numeric literal here. The matching write in SetReaderConfig
            // uses the SDKConsts name NET_DVR_SET_CARD_READER_CFG_V50.
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           2505,
                                           _readerNumber,
                                           ptrCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_CARD_READER_CFG_V50)),
                                           ref pRetLen);
            // The copy must precede FreeHGlobal. A false return means userData was not filled by
            // the device.
            userData = MarshalUtils.GetStructure<NET_DVR_CARD_READER_CFG_V50>(ptrCfg);
            Marshal.FreeHGlobal(ptrCfg);

            return ret;
        }
    }
}
