/*
 * Builds nested schedule records: a day holds up to five start/end time periods, and a daily
 * schedule holds a start date and 90 such days. Every slot is allocated at construction, so one
 * BS2NetDailySchedule creates 90 day objects and 450 period objects.
 */
using System;

namespace BS2Net
{
    public class BS2NetTimePeriod
    {
        public BS2NetTimePeriod()
        {
            m_startTime = 0;
            m_endTime = 0;
        }

        /// <summary>
        /// Stored as short values with no range check or conversion; both start at zero.
        /// </summary>
        short m_startTime;
        short m_endTime;
        public short StartTime
        {
            get
            {
                return m_startTime;
            }
            set
            {
                m_startTime = value;
            }
        }
        public short EndTime
        {
            get
            {
                return m_endTime;
            }
            set
            {
                m_endTime = value;
            }
        }
    }

    public class BS2NetDaySchedule
    {
        public BS2NetDaySchedule()
        {
            m_numPeriods = 0;
            m_periods = new BS2NetRefArray<BS2NetTimePeriod>(5);
        }

        /// <summary>
        /// A byte count beside the fixed five-period array; it is never compared with
        /// Periods.Count.
        /// </summary>
        byte m_numPeriods;
        BS2NetRefArray<BS2NetTimePeriod> m_periods;
        public byte NumPeriods
        {
            get
            {
                return m_numPeriods;
            }
            set
            {
                m_numPeriods = value;
            }
        }
        public BS2NetRefArray<BS2NetTimePeriod> Periods
        {
            get
            {
                return m_periods;
            }
        }
    }

    public class BS2NetDailySchedule
    {
        public BS2NetDailySchedule()
        {
            // BS2TimeStampToDateTime(0) yields the 1970-01-01 time zero held by BS2NetUtils, so a
            // fresh schedule starts on that date.
            DateTime t = BS2NetUtils.BS2TimeStampToDateTime(0);
            m_startDate = t;
            m_numDays = 0;
            m_schedule = new BS2NetRefArray<BS2NetDaySchedule>(90);
        }

        DateTime m_startDate;
        /// <summary>
        /// Kept separate from Schedule, which always has 90 days whatever this value is.
        /// </summary>
        byte m_numDays;
        BS2NetRefArray<BS2NetDaySchedule> m_schedule;
        public DateTime StartDate
        {
            get
            {
                return m_startDate;
            }
            set
            {
                m_startDate = value;
            }
        }
        public byte NumDays
        {
            get
            {
                return m_numDays;
            }
            set
            {
                m_numDays = value;
            }
        }
        public BS2NetRefArray<BS2NetDaySchedule> Schedule
        {
            get
            {
                return m_schedule;
            }
        }
    }
}
