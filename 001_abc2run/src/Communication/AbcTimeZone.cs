using System;
using System.Text;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Описание временной зоны
    /// </summary>
    internal class AbcTimeZone
    {
        /// <summary>
        /// Адрес временной зоны
        /// </summary>
        internal byte Address { get; set; }

        /// <summary>
        /// Период
        /// </summary>
        internal byte Period { get; set; }

        /// <summary>
        /// Индекс дневного расписания
        /// </summary>
        internal byte IndexDaySchedule { get; set; }

        /// <summary>
        /// Дата начала
        /// </summary>
        internal DateTime StartDate { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcTimeZone()
        {
            // Defaults are address 0, period 0, schedule index 0 and a start date of
            // DateTime.MinValue.
            Address = 0;
            Period = 0;
            IndexDaySchedule = 0;
            StartDate = DateTime.MinValue;
        }

        /// <summary>
        /// Получение строкового представления
        /// </summary>
        public override string ToString()
        {
            // The start date follows the current culture, unlike the fixed pattern used for event
            // times.
            StringBuilder result = new StringBuilder();

            result.Append("{");
            result.AppendFormat("Address:{0} ", Address);
            result.AppendFormat("Period:{0} ", Period);
            result.AppendFormat("IndexDaySchedule:{0} ", IndexDaySchedule);
            result.AppendFormat("StartDate:{0}", StartDate);
            result.Append("}");

            return result.ToString();
        }
    }
}
