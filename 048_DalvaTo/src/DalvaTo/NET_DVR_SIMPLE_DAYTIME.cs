/*
 * A four-byte time of day used as a schedule bound. It can be built from a DateTime, from a count
 * of minutes or from an all-day flag, and converted back to a DateTime on a fixed date.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    /// <summary>
    /// Структура времени для задания интервала расписания
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_SIMPLE_DAYTIME
    {
        internal byte byHour;
        internal byte byMinute;
        internal byte bySecond;
        internal byte byRes;

        internal NET_DVR_SIMPLE_DAYTIME(DateTime dateTime)
        {
            byRes = 0;
            byHour = (byte)(dateTime.Hour & 0x00FF);
            byMinute = (byte)(dateTime.Minute & 0x00FF);
            bySecond = (byte)(dateTime.Second & 0x00FF);
        }

        internal NET_DVR_SIMPLE_DAYTIME(int minutes)
        {
            byRes = 0;
            // For example, 90 minutes gives 01:30, and 1439 gives 23:59, which the next check
            // turns into 24:00 so the segment reaches the end of the day.
            byHour = (byte)(minutes / 60);
            byMinute = (byte)(minutes % 60);
            if (byHour == 23 && byMinute == 59) // 23:59 - конец суток
            {
                byHour = 24;
                byMinute = 0;
            }
            bySecond = 0;
        }

        internal NET_DVR_SIMPLE_DAYTIME(bool isAlways)
        {
            byRes = 0;
            // True gives 24:00, the end of the day; false gives 00:00.
            byHour = (byte)(isAlways ? 24 : 0);
            byMinute = 0;
            bySecond = 0;
        }

        /// <summary>
        /// An hour of 24 (end of day) is returned as 23:59, because DateTime allows hours only from 0 to 23.
        /// </summary>
        internal DateTime ToDateTime()
        {
            if (byHour == 24)
                return new DateTime(2000, 1, 1, 23, 59, 0);
            // Only the time part carries meaning; the date is a constant.
            return new DateTime(2000, 1, 1, byHour, byMinute, bySecond);
        }
    }
}
