/*
 * Wraps device event records in managed classes. BS2NetEvent is filled from a native BS2Event
 * pointer by FromBS2Event, which copies each scalar, turns the 32-character user ID into a string
 * and copies the 32-byte data payload. Its Get*Data methods then reinterpret that same payload as
 * one of four typed structures. BS2NetEventBlob and BS2NetEventSmallBlobEx group an extended info
 * block (time, device, codes), an I/O device block, card bytes and door, zone, T&A key and job
 * fields; BS2NetEventSmallBlobEx adds a raw payload, the same typed readers and a temperature.
 * Every class here exposes getters only, and each one except BS2NetEvent overrides ToString.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetEventExtInfo
    {
        DateTime m_time;
        uint m_deviceId;
        BS2NetEventSubCode m_subCode;
        BS2NetEventMainCode m_mainCode;

        public BS2NetEventExtInfo()
        {
            // The default time is whatever BS2NetUtils.BS2TimeStampToDateTime returns for a
            // timestamp of 0. An untouched info block therefore shows that instant rather than
            // DateTime.MinValue.
            DateTime datetime = BS2NetUtils.BS2TimeStampToDateTime(0);
            m_time = datetime;
            m_deviceId = 0;
            // The default code pair is SubCode HIGH_TEMPERATURE with MainCode INVALID_EVENT_ID;
            // these are the values an info block reports until its fields are written.
            m_subCode = BS2NetEventSubCode.HIGH_TEMPERATURE;
            m_mainCode = BS2NetEventMainCode.INVALID_EVENT_ID;
        }

        public DateTime Time
        {
            get { return m_time; }
        }

        public uint DeviceID
        {
            get { return m_deviceId; }
        }

        public BS2NetEventSubCode SubCode
        {
            get { return m_subCode; }
        }

        public BS2NetEventMainCode MainCode
        {
            get { return m_mainCode; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("Time:'{0}' ", m_time);
            sb.AppendFormat("DeviceID:{0} ", m_deviceId);
            // X2 prints the enum's underlying value as hex padded to at least two digits, so a
            // value of 10 appears as "SubCode:0x0A". The time is wrapped in single quotes and
            // formatted with the current culture.
            sb.AppendFormat("SubCode:0x{0:X2} ", m_subCode);
            sb.AppendFormat("MainCode:0x{0:X2}", m_mainCode);
            sb.Append("}");

            return sb.ToString();
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetEventExtIoDevice
    {
        uint m_ioDeviceId;
        ushort m_port;
        BS2NetPortValue m_value;

        public BS2NetEventExtIoDevice()
        {
            m_ioDeviceId = 0;
            m_port = 0;
            // A new I/O block reports ID 0, port 0 and a port value of Unknown.
            m_value = BS2NetPortValue.Unknown;
        }

        public uint IODeviceId
        {
            get { return m_ioDeviceId; }
        }

        public ushort Port
        {
            get { return m_port; }
        }

        public BS2NetPortValue Value
        {
            get { return m_value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("IODeviceId:{0} ", m_ioDeviceId);
            sb.AppendFormat("Port:{0} ", m_port);
            sb.AppendFormat("Value:{0}", m_value);
            sb.Append("}");

            return sb.ToString();
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetEventBlob
    {
        BS2NetEventMask m_eventMask;
        uint m_id;
        BS2NetEventExtInfo m_info;

        string m_userId;
        BS2NetValueArray<byte> m_cardId;
        uint m_doorId;
        uint m_zoneId;
        BS2NetEventExtIoDevice m_ioDevice;
        byte m_tnaKey;
        uint m_jobCode;

        /// <summary>
        /// The constructor allocates every nested object, an empty user ID and a 32-byte card ID
        /// buffer, so no getter on a new blob returns null.
        /// </summary>
        public BS2NetEventBlob()
        {
            m_eventMask = BS2NetEventMask.None;
            m_id = 0;
            m_info = new BS2NetEventExtInfo();
            m_userId = string.Empty;
            m_cardId = new BS2NetValueArray<byte>(32);
            m_doorId = 0;
            m_zoneId = 0;
            m_ioDevice = new BS2NetEventExtIoDevice();
            m_tnaKey = 0;
            m_jobCode = 0;
        }

        public BS2NetEventMask EventMask
        {
            get { return m_eventMask; }
        }

        public uint Id
        {
            get { return m_id; }
        }

        public BS2NetEventExtInfo Info
        {
            get { return m_info; }
        }

        public string UserId
        {
            get { return m_userId; }
        }

        public BS2NetValueArray<byte> CardId
        {
            get { return m_cardId; }
        }

        public uint DoorId
        {
            get { return m_doorId; }
        }

        public uint ZoneId
        {
            get { return m_zoneId; }
        }

        public BS2NetEventExtIoDevice IoDevice
        {
            get { return m_ioDevice; }
        }

        public byte TnaKey
        {
            get { return m_tnaKey; }
        }

        public uint JobCode
        {
            get { return m_jobCode; }
        }

        /// <summary>
        /// Info, CardId and IoDevice are rendered by their own ToString. The mask is wrapped in
        /// single quotes and the user ID in double quotes, as in "{EventMask:'None' Id:0 ...}".
        /// Unlike BS2NetDoorStatus, no space precedes the closing brace.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("EventMask:'{0}' ", m_eventMask);
            sb.AppendFormat("Id:{0} ", m_id);
            sb.AppendFormat("Info:{0} ", m_info);
            sb.AppendFormat("UserId:\"{0}\" ", m_userId);
            sb.AppendFormat("CardId:{0} ", m_cardId);
            sb.AppendFormat("DoorId:{0} ", m_doorId);
            sb.AppendFormat("ZoneId:{0} ", m_zoneId);
            sb.AppendFormat("IoDevice:{0} ", m_ioDevice);
            sb.AppendFormat("TnaKey:{0} ", m_tnaKey);
            sb.AppendFormat("JobCode:{0}", m_jobCode);
            sb.Append("}");

            return sb.ToString();
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetEvent
    {
        uint m_id;
        /// <summary>
        /// Holds the raw device timestamp; it is converted to a DateTime only when Time is read.
        /// </summary>
        uint m_dateTime;
        uint m_deviceID;
        uint m_uid;
        string m_userId;
        byte[] m_data;
        ushort m_code;
        byte m_param;
        byte m_image;

        public BS2NetEvent()
        {
            // FromBS2Event copies exactly m_data.Length bytes from source->data, so this length
            // decides how much of the native payload is read.
            m_data = new byte[32]; // BS2_EVENT_DATA_SIZE
        }

        public uint Id
        {
            get { return m_id; }
        }

        public DateTime Time
        {
            // Converted on every read: the raw timestamp goes through BS2TimeStampToDateTime and
            // then ToLocalTime, so the result depends on the machine's time zone settings at the
            // moment of the call.
            get { return BS2NetUtils.BS2TimeStampToDateTime(m_dateTime).ToLocalTime(); }
        }

        public uint DeviceID
        {
            get { return m_deviceID; }
        }

        public byte[] Data
        {
            // Returns the internal buffer itself, not a copy, so writes into the returned array
            // change what the Get*Data readers see.
            get { return m_data; }
        }

        public string UserID
        {
            get { return m_userId; }
        }

        public uint Uid
        {
            get { return m_uid; }
        }

        /// <summary>
        /// DoorID, LiftID and ZoneID all return the same stored m_uid as Uid; the getter chosen
        /// does not change the number.
        /// </summary>
        public uint DoorID
        {
            get { return m_uid; }
        }

        public uint LiftID
        {
            get { return m_uid; }
        }

        public uint ZoneID
        {
            get { return m_uid; }
        }

        /// <summary>
        /// Each call marshals the 32-byte buffer afresh into a new BS2NetIOEventData through
        /// BS2NetUtils.MarshalAs. It reads the bytes whatever the event code is, so the caller must
        /// match the code to this layout.
        /// </summary>
        public BS2NetIOEventData GetIOEventData() {
            return BS2NetUtils.MarshalAs<BS2NetIOEventData>(this.m_data);
        }
        /// <summary>
        /// These readers follow the same pattern as GetIOEventData with a different target layout;
        /// each one is a view of the same buffer.
        /// </summary>
        public BS2NetZoneIntrusionAlarmData GetZoneIntrusionAlarmData() {
            return BS2NetUtils.MarshalAs<BS2NetZoneIntrusionAlarmData>(this.m_data);
        }
        public BS2NetInterlockZoneAlarmData GetInterlockZoneAlarmData() {
            return BS2NetUtils.MarshalAs<BS2NetInterlockZoneAlarmData>(this.m_data);
        }
        public BS2NetRelayActionData GetRelayActionData() {
            return BS2NetUtils.MarshalAs<BS2NetRelayActionData>(this.m_data);
        }

        /// <summary>
        /// Copies one native event record into result.
        /// </summary>
        internal static unsafe void FromBS2Event(BS2Event* source, BS2NetEvent result)
        {
            // The source pointer must reference a native record, and result must come from the
            // constructor so that m_data is allocated. Every field is overwritten, so reusing one
            // result object for several records carries nothing over from an earlier record.
            result.m_id = source->id;
            result.m_dateTime = source->dateTime;
            result.m_deviceID = source->deviceID;
            result.m_uid = source->uid;
            // The native user ID is read as a 32-element char array and converted by
            // CharArrayToString.
            result.m_userId = BS2NetUtils.CharArrayToString(source->userID, 32);
            // Copies byte by byte because the native data member is an inline fixed buffer reached
            // through the pointer; the loop runs over all 32 managed slots.
            for (int i = 0; i < result.m_data.Length; ++i)
                result.m_data[i] = source->data[i];
            result.m_code = source->code;
            result.m_param = source->param;
            result.m_image = source->image;
        }

        public ushort Code
        {
            get { return m_code; }
        }

        public byte SubCode
        {
            // The cast keeps only the low 8 bits of the 16-bit code. For example, a code of 0x1A05
            // gives SubCode 0x05; the high byte is visible only through Code.
            get { return (byte)m_code; }
        }

        public byte Param
        {
            get { return m_param; }
        }

        public bool Image
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                // Any nonzero image byte maps to true and 0 maps to false, so 0x02 gives true.
                // Normalising to 0 or 1 before Convert.ToBoolean makes the result equal to m_image
                // != 0.
                Byte v = (byte)((m_image == 0) ? 0 : 1);
                return Convert.ToBoolean(v);
            }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetEventSmallBlobEx
    {
        byte[] m_data;

        BS2NetEventMask m_eventMask;
        uint m_id;
        BS2NetEventExtInfo m_info;
        string m_userId;
        BS2NetValueArray<byte> m_cardId;
        uint m_doorId;
        uint m_zoneId;
        BS2NetEventExtIoDevice m_ioDevice;
        byte m_tnaKey;
        uint m_jobCode;
        uint m_temperature;

        /// <summary>
        /// Only the reference fields are allocated here. The mask, ID, door, zone, T&amp;A key, job
        /// code and temperature stay at their type defaults of zero.
        /// </summary>
        public BS2NetEventSmallBlobEx()
        {
            m_info = new BS2NetEventExtInfo();
            m_userId = String.Empty;
            m_data = new byte[32];
            m_cardId = new BS2NetValueArray<byte>(32);
            m_ioDevice = new BS2NetEventExtIoDevice();
        }

        public BS2NetEventMask EventMask
        {
            get { return m_eventMask; }
        }

        public uint Id
        {
            get { return m_id; }
        }

        public BS2NetEventExtInfo Info
        {
            get { return m_info; }
        }

        public byte[] Data
        {
            // Like BS2NetEvent.Data, this returns the live buffer that the Get*Data methods below
            // reinterpret.
            get { return m_data; }
        }

        public string UserID
        {
            get { return m_userId; }
        }

        public BS2NetValueArray<byte> CardId
        {
            get { return m_cardId; }
        }

        public uint DoorID
        {
            get { return m_doorId; }
        }

        public uint ZoneID
        {
            get { return m_zoneId; }
        }

        public BS2NetEventExtIoDevice IoDevice
        {
            get { return m_ioDevice; }
        }

        public byte TnaKey
        {
            get { return m_tnaKey; }
        }

        public uint JobCode
        {
            get { return m_jobCode; }
        }

        public uint Temperature
        {
            get { return m_temperature; }
        }
        /// <summary>
        /// These typed readers work as on BS2NetEvent, but over this object's own 32-byte buffer.
        /// </summary>
        public BS2NetIOEventData GetIOEventData() {
            return BS2NetUtils.MarshalAs<BS2NetIOEventData>(this.m_data);
        }
        public BS2NetZoneIntrusionAlarmData GetZoneIntrusionAlarmData() {
            return BS2NetUtils.MarshalAs<BS2NetZoneIntrusionAlarmData>(this.m_data);
        }
        public BS2NetInterlockZoneAlarmData GetInterlockZoneAlarmData() {
            return BS2NetUtils.MarshalAs<BS2NetInterlockZoneAlarmData>(this.m_data);
        }
        public BS2NetRelayActionData GetRelayActionData() {
            return BS2NetUtils.MarshalAs<BS2NetRelayActionData>(this.m_data);
        }

        /// <summary>
        /// Uses the same layout as BS2NetEventBlob.ToString, with Temperature appended as its raw
        /// unsigned number; the Data buffer is not included in the output.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("EventMask:'{0}' ", m_eventMask);
            sb.AppendFormat("Id:{0} ", m_id);
            sb.AppendFormat("Info:{0} ", m_info);
            sb.AppendFormat("UserId:\"{0}\" ", m_userId);
            sb.AppendFormat("CardId:{0} ", m_cardId);
            sb.AppendFormat("DoorId:{0} ", m_doorId);
            sb.AppendFormat("ZoneId:{0} ", m_zoneId);
            sb.AppendFormat("IoDevice:{0} ", m_ioDevice);
            sb.AppendFormat("TnaKey:{0} ", m_tnaKey);
            sb.AppendFormat("JobCode:{0} ", m_jobCode);
            sb.AppendFormat("Temperature:{0}", m_temperature);
            sb.Append("}");

            return sb.ToString();
        }
    };
}
