/*
 * Holds one day schedule for each day of the week in a 7-entry array, indexed by the SUNDAY to
 * SATURDAY constants 0 through 6.
 */
namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetWeeklySchedule
    {
        public const int SUNDAY = (0);
        public const int MONDAY = (1);
        public const int TUESDAY = (2);
        public const int WEDNESDAY = (3);
        public const int THURSDAY = (4);
        public const int FRIDAY = (5);
        public const int SATURDAY = (6);

        BS2NetRefArray<BS2NetDaySchedule> m_schedule;

        public BS2NetWeeklySchedule()
        {
            // MONDAY is slot 1 and SATURDAY slot 6; the array has no setter, so days are edited in
            // place.
            m_schedule = new BS2NetRefArray<BS2NetDaySchedule>(7);
        }

        public BS2NetRefArray<BS2NetDaySchedule> Schedule
        {
            get { return m_schedule; }
        }
    };
}
