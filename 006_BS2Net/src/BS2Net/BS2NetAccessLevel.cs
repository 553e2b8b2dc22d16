/*
 * Holds an access level as a list of door-to-schedule pairs. Each BS2NetAccessLevel creates 128
 * BS2NetDoorSchedule objects up front, so every slot is non-null, and callers fill entries in
 * place through DoorSchedules rather than replacing them.
 */
namespace BS2Net
{
    /// <summary>
    /// One pair of uint ids, a door and a schedule, both zero until set.
    /// </summary>
    public class BS2NetDoorSchedule
    {
        public BS2NetDoorSchedule()
        {
            m_doorId = 0;
            m_scheduleId = 0;
        }

        uint m_doorId;
        uint m_scheduleId;
        public uint DoorId
        {
            get
            {
                return m_doorId;
            }
            set
            {
                m_doorId = value;
            }
        }
        public uint ScheduleId
        {
            get
            {
                return m_scheduleId;
            }
            set
            {
                m_scheduleId = value;
            }
        }
    }

    public class BS2NetAccessLevel
    {
        public BS2NetAccessLevel()
        {
            m_id = 0;
            m_name = string.Empty;
            m_numDoorSchedules = 0;
            m_doorSchedules = new BS2NetRefArray<BS2NetDoorSchedule>(128);
        }

        uint m_id;
        string m_name;
        /// <summary>
        /// Kept apart from DoorSchedules: setting it does not resize or check the array, which
        /// stays at 128 entries.
        /// </summary>
        byte m_numDoorSchedules;
        BS2NetRefArray<BS2NetDoorSchedule> m_doorSchedules;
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
        public byte NumDoorSchedules
        {
            get
            {
                return m_numDoorSchedules;
            }
            set
            {
                m_numDoorSchedules = value;
            }
        }
        /// <summary>
        /// Read-only: the array instance is fixed for the object's lifetime, and BS2NetRefArray has
        /// no indexer setter.
        /// </summary>
        public BS2NetRefArray<BS2NetDoorSchedule> DoorSchedules
        {
            get
            {
                return m_doorSchedules;
            }
        }
    }
}
