/*
 * One segment of an access plan in native layout: an enable byte, door status and verify mode
 * bytes, five reserved bytes, then the time segment. Both constructors set door status and verify
 * mode to INVAILD, so only the enable byte and the times vary.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    /// <summary>
    /// структура сегмента плана доступа
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_SINGLE_PLAN_SEGMENT
    {
        internal ByteToBoolEnum byEnable;
        internal DoorStatusModes byDoorStatus;
        internal VerifyMethods byVerifyMode;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal byte[] byRes;

        /// <summary>
        /// Выводит значения в формате "HH:mm - HH:mm. Valid: 'byEnable'".
        /// </summary>
        public override string ToString()
        {
            // For example, an all-day segment prints "00:00 - 24:00. Valid: YES".
            return String.Format("{0:D2}:{1:D2} - {2:D2}:{3:D2}. Valid: {4}",
                    struTimeSegment.struBeginTime.byHour,
                    struTimeSegment.struBeginTime.byMinute,
                    struTimeSegment.struEndTime.byHour,
                    struTimeSegment.struEndTime.byMinute,
                    byEnable);
        }
         
        /// <summary>
        /// Though declared after ToString, this field still comes last in the native layout,
        /// because sequential layout follows the order of the fields and ignores methods.
        /// </summary>
        internal NET_DVR_TIME_SEGMENT struTimeSegment;

        internal NET_DVR_SINGLE_PLAN_SEGMENT(DateTime dateTimeBegin, DateTime dateTimeEnd)
        {
            byEnable = ByteToBoolEnum.YES;
            byDoorStatus = DoorStatusModes.INVAILD;
            byVerifyMode = VerifyMethods.INVAILD;
            byRes = new byte[5];
            struTimeSegment = new NET_DVR_TIME_SEGMENT(dateTimeBegin, dateTimeEnd);
        }

        internal NET_DVR_SINGLE_PLAN_SEGMENT(bool isAlways)
        {
            // False gives a disabled segment that runs from 00:00 to 00:00.
            byEnable = isAlways ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
            byDoorStatus = DoorStatusModes.INVAILD;
            byVerifyMode = VerifyMethods.INVAILD;
            byRes = new byte[5];
            struTimeSegment = new NET_DVR_TIME_SEGMENT(isAlways);
        }
    }
}
