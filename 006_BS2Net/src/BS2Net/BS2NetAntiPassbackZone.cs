/*
 * Describes an anti-passback zone as a mutable record whose fixed-size collections are built at
 * construction: five alarm actions, 64 reader entries and 16 bypass group ids. Each reader entry
 * pairs a device id with a zone reader type. The byte counts NumReaders and NumBypassGroups sit
 * beside those arrays but are not tied to their lengths. Every array property is get-only, so
 * entries are filled in place.
 */
using System;
using System.Runtime.InteropServices;

namespace BS2Net
{
    /// <summary>
    /// One zone member: a device id and its reader type, which starts as None.
    /// </summary>
    public class BS2NetApbMember
    {
        public BS2NetApbMember()
        {
            m_deviceId = 0;
            m_type = BS2NetApbZoneReaderType.None;
        }

        uint m_deviceId;
        BS2NetApbZoneReaderType m_type;
        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
            set
            {
                m_deviceId = value;
            }
        }
        public BS2NetApbZoneReaderType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
    }

    public class BS2NetAntiPassbackZone
    {
        public BS2NetAntiPassbackZone()
        {
            m_zoneId = 0;
            m_name = string.Empty;
            m_type = BS2NetApbZoneType.Hard;
            m_numReaders = 0;
            m_numBypassGroups = 0;
            m_disabled = false;
            m_alarmed = false;
            m_resetDuration = 0;
            // Each of the five slots is a full BS2NetAction with seven sub-objects, so a zone
            // builds 35 sub-action objects before any is configured.
            m_alarm = new BS2NetRefArray<BS2NetAction>(5);
            // 64 reader slots, each a fresh BS2NetApbMember with device id zero.
            m_readers = new BS2NetRefArray<BS2NetApbMember>(64);
            // 16 uint ids, all zero until set through the indexer.
            m_bypassGroupIds = new BS2NetValueArray<uint>(16);
        }

        uint m_zoneId;
        string m_name;
        BS2NetApbZoneType m_type;
        /// <summary>
        /// Both counts are bytes and are not checked against the arrays: NumReaders can be set to
        /// 200 while Readers still has 64 entries.
        /// </summary>
        byte m_numReaders;
        byte m_numBypassGroups;
        bool m_disabled;
        bool m_alarmed;
        /// <summary>
        /// A uint, unlike the byte counts, so values up to 4294967295 fit; it starts at zero.
        /// </summary>
        uint m_resetDuration;
        BS2NetRefArray<BS2NetAction> m_alarm;
        BS2NetRefArray<BS2NetApbMember> m_readers;
        BS2NetValueArray<uint> m_bypassGroupIds;
        public uint ZoneId
        {
            get
            {
                return m_zoneId;
            }
            set
            {
                m_zoneId = value;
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
        public BS2NetApbZoneType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
        public byte NumReaders
        {
            get
            {
                return m_numReaders;
            }
            set
            {
                m_numReaders = value;
            }
        }
        public byte NumBypassGroups
        {
            get
            {
                return m_numBypassGroups;
            }
            set
            {
                m_numBypassGroups = value;
            }
        }
        /// <summary>
        /// Disabled and Alarmed are one-byte bools under the U1 attributes, and both start false.
        /// </summary>
        public bool Disabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_disabled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_disabled = value;
            }
        }
        public bool Alarmed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_alarmed;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_alarmed = value;
            }
        }
        public uint ResetDuration
        {
            get
            {
                return m_resetDuration;
            }
            set
            {
                m_resetDuration = value;
            }
        }
        public BS2NetRefArray<BS2NetAction> Alarm
        {
            get
            {
                return m_alarm;
            }
        }
        public BS2NetRefArray<BS2NetApbMember> Readers
        {
            get
            {
                return m_readers;
            }
        }
        public BS2NetValueArray<uint> BypassGroupIds
        {
            get
            {
                return m_bypassGroupIds;
            }
        }
    }
}
