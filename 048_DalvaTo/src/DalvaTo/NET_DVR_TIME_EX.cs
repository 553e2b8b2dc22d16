/*
 * An eight-byte date and time for the SDK. It is built from a nullable DateTime that is clamped to
 * the SDK range, and can be read back as a DateTime or as text.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_TIME_EX
    {
        internal ushort wYear;
        internal byte byMonth;
        internal byte byDay;
        internal byte byHour;
        internal byte byMinute;
        internal byte bySecond;
        internal byte byRes;

        internal NET_DVR_TIME_EX(DateTime? dateTime, bool toMaxIfFail)
        {
            DateTime dt;

            if (dateTime != null)
            {
                dt = (DateTime)dateTime;
                // A value outside SDK_DATE_TIME_MIN to SDK_DATE_TIME_MAX is clamped to the nearer
                // bound, so a year such as 2040 is sent as the maximum.
                if (dt > SDKConsts.SDK_DATE_TIME_MAX)
                {
                    dt = SDKConsts.SDK_DATE_TIME_MAX;
                }
                else if (dt < SDKConsts.SDK_DATE_TIME_MIN)
                {
                    dt = SDKConsts.SDK_DATE_TIME_MIN;
                }
            }
            else
            {
                // A missing value becomes the maximum when toMaxIfFail is true, which
                // NET_DVR_VALID_PERIOD_CFG uses for an open end; otherwise it becomes the minimum.
                dt = toMaxIfFail ? SDKConsts.SDK_DATE_TIME_MAX : SDKConsts.SDK_DATE_TIME_MIN;
            }

            this.wYear = (ushort)dt.Year;
            this.byMonth = (byte)dt.Month;
            this.byDay = (byte)dt.Day;
            this.byHour = (byte)dt.Hour;
            this.byMinute = (byte)dt.Minute;
            this.bySecond = (byte)dt.Second;
            this.byRes = 0;
        }

        static readonly internal string CORE_DATE_TIME_FORMAT = String.Format("{0} {1}", "dd-MM-yy", "HH:mm:ss");

        internal DateTime GetDateTime()
        {
            try
            {
                // Fields that form no valid date, such as the zero month of an unfilled structure,
                // make the constructor throw, and the result is DateTime.MinValue.
                return new DateTime(this.wYear, this.byMonth, this.byDay, this.byHour, this.byMinute, this.bySecond);
            }
            catch 
            {
                return DateTime.MinValue;
            }
        }

        public override string ToString()
        {
            return GetDateTime().ToString();
        }

        public string ToCoreString()
        {
            // Formats the value as "dd-MM-yy HH:mm:ss"; for example, SDK_DATE_TIME_MIN gives
            // "01-01-10 00:00:00".
            return GetDateTime().ToString(CORE_DATE_TIME_FORMAT);
        }
    }
}
