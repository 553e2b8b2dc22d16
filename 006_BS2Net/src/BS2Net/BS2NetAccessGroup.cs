/*
 * Holds one access group as a plain mutable record: an id, a name, a count byte and a fixed array
 * of 128 uint access-level slots, which the constructor creates.
 */
namespace BS2Net
{
    public class BS2NetAccessGroup
    {
        public BS2NetAccessGroup()
        {
            m_id = 0;
            m_name = string.Empty;
            m_numAccessLevels = 0;
            m_accessLevels = new BS2NetValueArray<uint>(128);
        }

        uint m_id;
        string m_name;
        /// <summary>
        /// Stored apart from AccessLevels. Setting it neither resizes nor checks that array, whose
        /// length stays 128, and as a byte it cannot go above 255.
        /// </summary>
        byte m_numAccessLevels;
        BS2NetValueArray<uint> m_accessLevels;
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
        public byte NumAccessLevels
        {
            get
            {
                return m_numAccessLevels;
            }
            set
            {
                m_numAccessLevels = value;
            }
        }
        public BS2NetValueArray<uint> AccessLevels
        {
            get
            {
                return m_accessLevels;
            }
        }
    }
}
