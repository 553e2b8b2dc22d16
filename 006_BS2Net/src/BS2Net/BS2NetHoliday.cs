/*
 * Plain holders for holiday and job settings. BS2NetHoliday pairs a date with a recurrence, and
 * BS2NetHolidayGroup collects holidays under an ID and a name. BS2NetHolidaySchedule pairs an ID
 * with one day schedule. BS2NetJob keeps a 16-slot array of BS2NetJobItem code/label pairs with a
 * separate count.
 */
using System;

namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetHoliday
    {
        DateTime    m_date;
        BS2NetHolidayRecurrence    m_recurrence;
        public BS2NetHoliday()
        {
            // Date starts at BS2NetUtils.TimeZero rather than DateTime.MinValue; Recurrence is
            // left at its enum's zero value.
            DateTime timeZero = BS2NetUtils.TimeZero;
            m_date = timeZero;
        }
        public DateTime Date
        {
            get
            {
                return m_date;
            }
            set
            {
                m_date = value;
            }
        }
        public BS2NetHolidayRecurrence Recurrence
        {
            get
            {
                return m_recurrence;
            }
            set
            {
                m_recurrence = value;
            }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetHolidayGroup
    {
        /// <summary>
        /// Neither constant is applied by this class; Name and Holidays accept any length.
        /// </summary>
        public const int MAX_HOLIDAY_GROUP_NAME_LEN = 144; // BS2_MAX_HOLIDAY_GROUP_NAME_LEN;
        public const int MAX_HOLIDAYS_PER_GROUP = 128; // BS2_MAX_HOLIDAYS_PER_GROUP;

        uint m_id;
        string m_name;
        /// <summary>
        /// The constructor sets only the name, so Holidays is null on a new group until a caller
        /// assigns an array, and readers must handle that.
        /// </summary>
        BS2NetHoliday[] m_holidays;

        public BS2NetHolidayGroup()
        {
            string empty = String.Empty;
            m_name = empty;
        }
        public uint Id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        public BS2NetHoliday[] Holidays
        {
            get
            {
                return m_holidays;
            }
            set
            {
                m_holidays = value;
            }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetHolidaySchedule
    {
        uint m_id;
        BS2NetDaySchedule m_schedule;

        public BS2NetHolidaySchedule()
        {
            m_id = 0;
            // The day schedule is allocated once and exposed through a getter only, so callers
            // edit it in place.
            m_schedule = new BS2NetDaySchedule();
        }

        public uint Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public BS2NetDaySchedule Schedule
        {
            get { return m_schedule; }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetJobItem
    {
        uint m_code;
        string m_label;

        public BS2NetJobItem()
        {
            m_code = 0;
            m_label = string.Empty;
        }

        public uint Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public string Label
        {
            get { return m_label; }
            set { m_label = value; }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetJob
    {
        /// <summary>
        /// NumJobs is a byte stored apart from the 16-slot Jobs array, and nothing here checks one
        /// against the other.
        /// </summary>
        byte m_numJobs;
        BS2NetRefArray<BS2NetJobItem> m_jobs;

        public BS2NetJob()
        {
            m_numJobs = 0;
            m_jobs = new BS2NetRefArray<BS2NetJobItem>(16);
        }

        public byte NumJobs
        {
            get { return m_numJobs; }
            set { m_numJobs = value; }
        }

        public BS2NetRefArray<BS2NetJobItem> Jobs
        {
            get { return m_jobs; }
        }
    };
}
