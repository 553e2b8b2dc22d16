/*
 * Bundles the access-control data that SetAcs sends to the device. Every list starts null, and
 * SetAcs skips any list still null, so callers fill only the parts to send.
 */
using System;
using System.Collections.Generic;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Параметры системы контроля и управления доступом           
    /// </summary>
    internal class AbcAcs
    {
        internal List<AbcDaySchedule> DayScheduleList { get; set; }

        internal List<byte> DayScheduleArray { get; set; }

        internal List<AbcTimeZone> TimeZoneList { get; set; }

        internal List<AbcTimeZoneCorrect> TimeZoneCorrectList { get; set; }

        internal List<AbcAccessLevel> AccessLevelList { get; set; }

        internal List<AbcLiftAccessLevel> LiftAccessLevelList { get; set; }

        /// <summary>
        /// Item1 and Item2 are the bank and record passed to CardRegister; Item3 is the card.
        /// </summary>
        internal List<Tuple<byte, byte, AbcCard>> CardList { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcAcs()
        {
            DayScheduleList = null;
            DayScheduleArray = null;
            TimeZoneList = null;
            TimeZoneCorrectList = null;
            AccessLevelList = null;
            LiftAccessLevelList = null;
            CardList = null;
        }
    }
}
