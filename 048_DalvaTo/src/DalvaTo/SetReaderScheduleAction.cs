/*
 * Writes the verification week plan, the reader schedule, for one reader. The stored
 * NET_DVR_WEEK_PLAN_CFG is marshalled into unmanaged memory, sent with
 * NET_DVR_SET_VERIFY_WEEK_PLAN, and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetReaderScheduleAction : SDKAction
    {
        private int _readerNumber;
        NET_DVR_WEEK_PLAN_CFG _config;

        internal SetReaderScheduleAction(IActionInitiator initiator, int readerNumber, NET_DVR_WEEK_PLAN_CFG config, string echo = "")
            : base(initiator, TransportAction.WriteWeek, echo)
        {
            _readerNumber = readerNumber;
            _config = config;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr weekCfgPtr = MarshalUtils.GetStructurePtr(ref _config);

            // The reader number fills the channel position, and the length comes from
            // _config.dwSize.
            var ret = DalvaTo.NET_DVR_SetDVRConfig(userId, SDKConsts.NET_DVR_SET_VERIFY_WEEK_PLAN, _readerNumber, weekCfgPtr, _config.dwSize);

            Marshal.FreeHGlobal(weekCfgPtr);

            return ret;
        }
    }
}
