/*
 * Holds one door's configuration and a snapshot of one door's runtime state as plain managed
 * objects. BS2NetDoor keeps its scalar settings behind get/set pairs. Its relay, sensor, exit
 * button, alarm action arrays, approval group IDs and anti-passback zone are created once with the
 * object and exposed through getters only, so callers edit them in place rather than replacing
 * them. BS2NetDoorStatus is read-only from outside: it has getters and no setters, and its
 * ToString renders every field on one line.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetDoor
    {
        /// <summary>
        /// Every scalar starts at zero, empty, false or None, so a new BS2NetDoor carries no
        /// settings beyond these defaults until the caller assigns them.
        /// </summary>
        uint m_doorId = 0;
        string m_name = String.Empty;
        uint m_entryDeviceId = 0;
        uint m_exitDeviceId = 0;
        /// <summary>
        /// These nested setting objects are allocated here and have no setters, so one instance
        /// lives as long as the door. Code that holds the object returned by Relay, Sensor or
        /// Button sees later edits made through the door.
        /// </summary>
        BS2NetDoorRelay m_relay = new BS2NetDoorRelay();
        BS2NetDoorSensor m_sensor = new BS2NetDoorSensor();
        BS2NetExitButton m_button = new BS2NetExitButton();
        uint m_autoLockTimeout = 0;
        uint m_heldOpenTimeout = 0;
        bool m_instantLock = false;
        BS2NetDoorFlag m_unlockFlags = BS2NetDoorFlag.None;
        BS2NetDoorFlag m_lockFlags = BS2NetDoorFlag.None;
        bool m_unconditionalLock = false;
        /// <summary>
        /// Both alarm action arrays are created with size 5 for every door, and the property
        /// getters hand out these same instances.
        /// </summary>
        BS2NetRefArray<BS2NetAction> m_forcedOpenAlarm = new BS2NetRefArray<BS2NetAction>(5);
        BS2NetRefArray<BS2NetAction> m_heldOpenAlarm = new BS2NetRefArray<BS2NetAction>(5);
        uint m_dualAuthScheduleId = 0;
        BS2NetDualAuthType m_dualAuthDevice = BS2NetDualAuthType.NoDevice;
        BS2NetDualAuthApprovalType m_dualAuthApprovalType = BS2NetDualAuthApprovalType.None;
        uint m_dualAuthTimeout = 0;
        /// <summary>
        /// The count is held as a byte, separately from the 16-slot DualAuthApprovalGroupId array.
        /// Nothing in this class compares the two, so keeping them consistent is up to the caller.
        /// </summary>
        byte m_numDualAuthApprovalGroups = 0;
        BS2NetValueArray<uint> m_dualAuthApprovalGroupId = new BS2NetValueArray<uint>(16);
        BS2NetAntiPassbackZone m_apbZone = new BS2NetAntiPassbackZone();

        public uint DoorId
        {
            get { return m_doorId; }
            set { m_doorId = value; }
        }

        public String Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public uint EntryDeviceId
        {
            get { return m_entryDeviceId; }
            set { m_entryDeviceId = value; }
        }

        public uint ExitDeviceId
        {
            get { return m_exitDeviceId; }
            set { m_exitDeviceId = value; }
        }

        public BS2NetDoorRelay Relay
        {
            get { return m_relay; }
        }

        public BS2NetDoorSensor Sensor
        {
            get { return m_sensor; }
        }

        public BS2NetExitButton Button
        {
            get { return m_button; }
        }

        public uint AutoLockTimeout
        {
            get { return m_autoLockTimeout; }
            set { m_autoLockTimeout = value; }
        }

        public uint HeldOpenTimeout
        {
            get { return m_heldOpenTimeout; }
            set { m_heldOpenTimeout = value; }
        }

        public bool InstantLock
        {
            // The U1 attributes mark the bool as a one-byte value for marshalling; they do not
            // change what the getter or setter does in managed code.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_instantLock; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_instantLock = value; }
        }

        public BS2NetDoorFlag UnlockFlags
        {
            get { return m_unlockFlags; }
            set { m_unlockFlags = value; }
        }

        public BS2NetDoorFlag LockFlags
        {
            get { return m_lockFlags; }
            set { m_lockFlags = value; }
        }

        public bool UnconditionalLock
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_unconditionalLock; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_unconditionalLock = value; }
        }

        public BS2NetRefArray<BS2NetAction> ForcedOpenAlarm
        {
            get { return m_forcedOpenAlarm; }
        }

        public BS2NetRefArray<BS2NetAction> HeldOpenAlarm
        {
            get { return m_heldOpenAlarm; }
        }

        public uint DualAuthScheduleId
        {
            get { return m_dualAuthScheduleId; }
            set { m_dualAuthScheduleId = value; }
        }

        public BS2NetDualAuthType DualAuthDevice
        {
            get { return m_dualAuthDevice; }
            set { m_dualAuthDevice = value; }
        }

        public BS2NetDualAuthApprovalType DualAuthApprovalType
        {
            get { return m_dualAuthApprovalType; }
            set { m_dualAuthApprovalType = value; }
        }

        public uint DualAuthTimeout
        {
            get { return m_dualAuthTimeout; }
            set { m_dualAuthTimeout = value; }
        }


        public byte NumDualAuthApprovalGroups
        {
            get { return m_numDualAuthApprovalGroups; }
            set { m_numDualAuthApprovalGroups = value; }
        }

        /// <summary>
        /// Getter only: entries are written through the returned array, whose 16 slots are set when
        /// the door is constructed.
        /// </summary>
        public BS2NetValueArray<uint> DualAuthApprovalGroupId
        {
            get { return m_dualAuthApprovalGroupId; }
        }

        public BS2NetAntiPassbackZone ApbZone
        {
            get { return m_apbZone; }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetDoorStatus
    {
        /// <summary>
        /// Fields start at zero, false and None, and LastOpenTime at DateTime.MinValue; ToString
        /// shows these values for a status whose fields were never written.
        /// </summary>
        uint m_id = 0;
        /// <summary>
        /// Each U1 attribute marks the bool that follows as one byte when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        bool m_opened = false;
        [MarshalAs(UnmanagedType.U1)]
        bool m_unlocked = false;
        [MarshalAs(UnmanagedType.U1)]
        bool m_heldOpened = false;
        BS2NetDoorFlag m_unlockFlags = BS2NetDoorFlag.None;
        BS2NetDoorFlag m_lockFlags = BS2NetDoorFlag.None;
        BS2NetDoorAlarmFlag m_alarmFlags = BS2NetDoorAlarmFlag.None;
        DateTime m_lastOpenTime = DateTime.MinValue;

        public uint Id
        {
            get { return m_id; }
        }

        public Boolean Opened
        {
            get { return m_opened; }
        }

        public Boolean Unlocked
        {
            get { return m_unlocked; }
        }

        public Boolean HeldOpened
        {
            get { return m_heldOpened; }
        }

        public BS2NetDoorFlag UnlockFlags
        {
            get { return m_unlockFlags; }
        }

        public BS2NetDoorFlag LockFlags
        {
            get { return m_lockFlags; }
        }

        public BS2NetDoorAlarmFlag AlarmFlags
        {
            get { return m_alarmFlags; }
        }

        public DateTime LastOpenTime
        {
            get { return m_lastOpenTime; }
        }

        /// <summary>
        /// Produces text such as "{Id:7 Opened:True Unlocked:False ... LastOpenTime:&lt;time&gt;
        /// }". Every field, including the last, is followed by a space, so a space sits before the
        /// closing brace. The enums print through their own ToString, and the DateTime uses the
        /// current culture's format.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("Id:{0} ", m_id);
            sb.AppendFormat("Opened:{0} ", m_opened);
            sb.AppendFormat("Unlocked:{0} ", m_unlocked);
            sb.AppendFormat("HeldOpened:{0} ", m_heldOpened);
            sb.AppendFormat("UnlockFlags:{0} ", m_unlockFlags);
            sb.AppendFormat("LockFlags:{0} ", m_lockFlags);
            sb.AppendFormat("AlarmFlags:{0} ", m_alarmFlags);
            sb.AppendFormat("LastOpenTime:{0} ", m_lastOpenTime);
            sb.Append("}");

            return sb.ToString();
        }
    };
}
