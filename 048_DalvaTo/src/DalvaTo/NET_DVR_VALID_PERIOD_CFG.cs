/*
 * A validity period sent to the SDK, with a flag for each bound and both bounds stored as
 * NET_DVR_TIME_EX, plus a text form of the two bounds.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_VALID_PERIOD_CFG
    {
        //0 - disable, 1 - enable
        internal ByteToBoolEnum byEnable;
        internal ByteToBoolEnum byBeginTimeFlag;
        internal ByteToBoolEnum byEndTimeFlag;
        internal byte byTimeDurationNo;
        internal NET_DVR_TIME_EX struBeginTime;
        internal NET_DVR_TIME_EX struEndTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes2;

        internal NET_DVR_VALID_PERIOD_CFG(DateTime? beginDateTime, DateTime? endDateTime)
        {
            this.byBeginTimeFlag = beginDateTime.HasValue ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
            // A missing begin is sent as SDK_DATE_TIME_MIN and a missing end as SDK_DATE_TIME_MAX,
            // so an open bound covers the whole SDK range.
            this.struBeginTime = new NET_DVR_TIME_EX(beginDateTime, false);
            
            this.byEndTimeFlag = endDateTime.HasValue ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
            this.struEndTime = new NET_DVR_TIME_EX(endDateTime, true);

            // With the 0 and 1 values noted on byEnable, the OR is enabled whenever either bound
            // was given.
            this.byEnable = this.byBeginTimeFlag | this.byEndTimeFlag;

            this.byTimeDurationNo = 0;
            this.byRes2 = new byte[32];
        }

        public override string ToString()
        {
            // Returns "begin+end" in the core format, or an empty string when no bound was given.
            return this.byEnable != ByteToBoolEnum.NO
                ? String.Join("+", this.struBeginTime.ToCoreString(), this.struEndTime.ToCoreString())
                : String.Empty;
        }
    }
}
