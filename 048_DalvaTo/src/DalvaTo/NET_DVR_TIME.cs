using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    /// <summary>
    /// Структура времни.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_TIME
    {
        /// <summary>Год XXXX.</summary>
        internal uint dwYear;
        /// <summary>Месяц: 1-12.</summary>
        internal uint dwMonth;
        /// <summary>День: 1-31.</summary>
        internal uint dwDay;
        /// <summary>Час: 0-23. </summary>
        internal uint dwHour;
        /// <summary>Минуты: 0-59. </summary>
        internal uint dwMinute;
        /// <summary>Секунды: 0-59. </summary>
        internal uint dwSecond;

        /// <summary>
        /// With shiftSecond the time is moved one second ahead, as in the example below.
        /// </summary>
        internal NET_DVR_TIME(DateTime dateTime, bool shiftSecond = false)
        {
            DateTime correctedValue = shiftSecond ? dateTime.AddSeconds(1) : dateTime;

            // Пример как будет работать программа при сдвигах времени
            
            // 12:00:59
            // 12:01:01 - Время контроллера
            // 12:01:12 - Полное время программы
            
            // Без сдвига, всё встанет через 11 секунду
            
            // С сдвигом, всё встанет через 13
            
            dwYear = (uint)correctedValue.Year;
            dwMonth = (uint)correctedValue.Month;
            dwDay = (uint)correctedValue.Day;
            dwHour = (uint)correctedValue.Hour;
            dwMinute = (uint)correctedValue.Minute;
            dwSecond = (uint)correctedValue.Second;
        }

        internal DateTime GetDateTime()
        {
            try
            {
                // Invalid values, such as a zero month, return DateTime.MinValue.
                return new DateTime((int)this.dwYear, (int)this.dwMonth, (int)this.dwDay, (int)this.dwHour, (int)this.dwMinute, (int)this.dwSecond);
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
    }
}
