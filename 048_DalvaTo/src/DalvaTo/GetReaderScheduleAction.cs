/*
 * Reads one verification week plan, the reader schedule. _number is the channel of a
 * NET_DVR_GET_VERIFY_WEEK_PLAN request into an unmanaged buffer the size of NET_DVR_WEEK_PLAN_CFG,
 * and the buffer is copied into userData and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetReaderScheduleAction : SDKAction
    {
        /// <summary>
        /// Passed unchanged to the SDK as the channel. SetReaderScheduleAction passes its reader
        /// number in the same position.
        /// </summary>
        private int _number;

        internal GetReaderScheduleAction(IActionInitiator initiator, int number, string echo = "")
            : base(initiator, TransportAction.GetReaderSchedule, echo)
        {
            _number = number;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            IntPtr weekCfgPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_WEEK_PLAN_CFG)));
            uint pRetLen = 0;
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId, 
                                           SDKConsts.NET_DVR_GET_VERIFY_WEEK_PLAN,
                                           _number, 
                                           weekCfgPtr, 
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_WEEK_PLAN_CFG)), 
                                           ref pRetLen);
            // userData is assigned here rather than first set to null, which still satisfies the
            // out parameter on every path.
            userData = MarshalUtils.GetStructure<NET_DVR_WEEK_PLAN_CFG>(weekCfgPtr);
            Marshal.FreeHGlobal(weekCfgPtr);

            return ret;
        }
    }
}
