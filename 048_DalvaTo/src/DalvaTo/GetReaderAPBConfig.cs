/*
 * Reads the anti-sneak settings of one card reader. The reader number is the channel for
 * NET_DVR_GET_CARD_READER_ANTI_SNEAK_CFG, the reply fills an unmanaged buffer of the matching
 * structure's size, and the buffer is copied into userData and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetReaderAPBConfig : SDKAction
    {
        /// <summary>
        /// Sent to the SDK as given, with no offset applied.
        /// </summary>
        private int _readerNumber;

        internal GetReaderAPBConfig(IActionInitiator initiator, int readerNumber, string echo = "")
            : base(initiator, TransportAction.GetReaderAPBConfig, echo)
        {
            _readerNumber = readerNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_CARD_READER_ANTI_SNEAK_CFG)));
            uint pRetLen = 0;
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           SDKConsts.NET_DVR_GET_CARD_READER_ANTI_SNEAK_CFG,
                                           _readerNumber,
                                           ptrCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_CARD_READER_ANTI_SNEAK_CFG)),
                                           ref pRetLen);
            // Copied into a managed structure while the buffer is still allocated. The return
            // value, not userData, reports whether the read worked.
            userData = MarshalUtils.GetStructure<NET_DVR_CARD_READER_ANTI_SNEAK_CFG>(ptrCfg);
            Marshal.FreeHGlobal(ptrCfg);

            return ret;
        }
    }
}
