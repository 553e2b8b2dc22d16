/*
 * The begin and end times of a schedule segment, each a NET_DVR_SIMPLE_DAYTIME, built from two
 * DateTimes, from two minute counts or from an all-day flag.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    /// <summary>
    /// Структура времнного сегмента
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_TIME_SEGMENT
    {
        internal NET_DVR_SIMPLE_DAYTIME struBeginTime;
        internal NET_DVR_SIMPLE_DAYTIME struEndTime;

        internal NET_DVR_TIME_SEGMENT(DateTime dateTimeBegin, DateTime dateTimeEnd)
        {
            struBeginTime = new NET_DVR_SIMPLE_DAYTIME(dateTimeBegin);
            struEndTime = new NET_DVR_SIMPLE_DAYTIME(dateTimeEnd);
        }

        internal NET_DVR_TIME_SEGMENT(int beginMinutes, int endMinutes)
        {
            struBeginTime = new NET_DVR_SIMPLE_DAYTIME(beginMinutes);
            struEndTime = new NET_DVR_SIMPLE_DAYTIME(endMinutes);
        }

        internal NET_DVR_TIME_SEGMENT(bool isAlways)
        {
            // The begin is always 00:00, so true spans 00:00 to 24:00, while false gives the empty
            // span 00:00 to 00:00.
            struBeginTime = new NET_DVR_SIMPLE_DAYTIME(false);
            struEndTime = new NET_DVR_SIMPLE_DAYTIME(isAlways);
        }
    }
}
