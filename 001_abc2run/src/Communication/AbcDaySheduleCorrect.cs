using System;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Корректировка дневного расписания
    /// </summary>
    internal class AbcDaySheduleCorrect
    {
        /// <summary>
        /// 0 - не используется, 1 - используется
        /// </summary>
        internal bool Use { get; set; }

        /// <summary>
        /// Дата корректировки
        /// </summary>
        internal DateTime Date { get; set; }

        /// <summary>
        /// Дневное расписание
        /// </summary>
        internal byte DaySchedule { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcDaySheduleCorrect()
        {
            // Until Use is set, a correction with MinValue date and schedule 0 has no effect.
            Use = false;
            Date = DateTime.MinValue;
            DaySchedule = 0;
        }
    }
}
