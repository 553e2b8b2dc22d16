using System.Collections.Generic;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Корректировка временной зоны
    /// </summary>
    internal class AbcTimeZoneCorrect
    {
        /// <summary>
        /// Адрес временной зоны
        /// </summary>
        internal byte Address { get; set; }

        /// <summary>
        /// Корректировки дневных расписаний
        /// </summary>
        internal List<AbcDaySheduleCorrect> DaySheduleCorrects { get; private set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcTimeZoneCorrect()
        {
            // The list is created here and has a private setter, so callers add corrections to it
            // but cannot replace or null it.
            Address = 0;
            DaySheduleCorrects = new List<AbcDaySheduleCorrect>();
        }
    }
}
