/*
 * Decodes panel event records from two binary layouts into the same fields: a 37-byte live frame
 * read by TryParseLive and a 12-byte stored record read by Parse. Both yield a date, an event
 * group, a partition, two 10-bit numbers and a 32-bit serial. The group is looked up in a static
 * table that says which kind of object the event targets and how its extra number is read.
 * AsAPIEvent uses that entry to choose the target type and number, the user number, card data or
 * an enum description. Groups missing from the table leave Info null, and such events produce no
 * API event.
 */
using System;
using System.Collections.Generic;
using PdxResources = QuadeDor.paradox_run.Properties.Resources;

namespace QuadeDor
{
    internal class ParadoxEvent
    {
        /// <summary>
        /// True only for events built by TryParseLive; Parse leaves it false.
        /// </summary>
        internal bool IsLiveEvent { get; private set; }
        /// <summary>
        /// For live frames this is bytes 2–3 read little-endian; for stored records the caller
        /// supplies it.
        /// </summary>
        internal int EventNumber { get; private set; }

        internal DateTime Date { get; private set; }
        internal byte EventGroup { get; private set; }

        internal byte Partition { get; private set; }
        /// <summary>
        /// Number1 and Number2 are 10-bit values, 0–1023: a low byte plus two high bits taken from
        /// a shared packed byte.
        /// </summary>
        internal int Number1 { get; private set; }
        internal int Number2 { get; private set; }
        /// <summary>
        /// Assembled big-endian from four bytes in both layouts.
        /// </summary>
        internal int SerialNumber { get; private set; }

        /// <summary>
        /// Null when the event group has no entry in _eventParamMap.
        /// </summary>
        internal EventInfo Info { get; private set; }
        /// <summary>
        /// Computed on each read rather than stored, so it follows the current EventGroup and
        /// Number2.
        /// </summary>
        internal string Description { get { return getDescriptionByEnum(); } }

        /// <summary>
        /// Keyed by event group, 0 to 67. Each entry gives the target kind and how the secondary
        /// number is read, and the trailing comments name the groups.
        /// </summary>
        private static readonly IReadOnlyDictionary<byte, EventInfo> _eventParamMap = new Dictionary<byte, EventInfo>
        {
            {  0, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_ZONE_OTHER_EVENT
            {  1, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_ZONE_ALARM
            {  2, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_24H_ZONE_TROUBLE
            {  3, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_ZONE_BYPASSED
            {  4, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_PART_INFO
            {  5, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_INTER_ARMED_STAY_DISARMED
            {  6, new EventInfo(EventDestinations.Door, ExDataTypes.User) }, //NC_ACS_ENT_NO_VALID_CARD
            {  7, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_INTER_ARMED_STAY
            {  8, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_CROSS_ZONE_EVENT
            {  9, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_INTER_DISARMED
            { 10, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_INTER_ARMED_AWAY
            { 11, new EventInfo(EventDestinations.Undefine, ExDataTypes.KeySwitch) }, //NC_KEYSWITCH_INTER_ARMED_AWAY
            { 12, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_SPECIAL_ARM_UNTYPICAL
            { 13, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_WINDOW_USER_INTER_ARMED_AWAY
            { 14, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_WINDOW_USER_INTER_DISARMED
            { 15, new EventInfo(EventDestinations.Undefine, ExDataTypes.KeySwitch) }, //NC_WINDOW_KEYSWITCH_INTER_DISARMED
            { 16, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_TIMEOUT_ARM_USER
            { 17, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_REMOTE_ARM_USER
            { 18, new EventInfo(EventDestinations.Undefine, ExDataTypes.KeySwitch) }, //NC_REMOTE_ARM_KEYSWITCH
            { 19, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_REMOTE_USER_OFF
            { 20, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_SOFTLOCK_USER_OFF
            { 21, new EventInfo(EventDestinations.Undefine, ExDataTypes.KeySwitch) }, //NC_SOFTLOCK_KEYSWITCH_OFF
            { 22, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_SPECIAL_OFF_UNTYPICAL
            { 23, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_SWINGER_ZONE_ALARM
            { 24, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_SWINGER_TAMPER_TROUBLE
            { 25, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_SWINGER_ZONE_TROUBLE
            { 26, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_CLEAN_ME_TROUBLE
            { 27, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_SYSTEM_SHORT_CIRCUIT
            { 28, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_INTER_ENTER_PROGRAM_MODE
            { 29, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_INTER_LEAVE_PROGRAM_MODE
            { 30, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_SPECIAL_ALARM_UNTYPICAL
            { 31, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_ALARM_CANCELLED_BY_USER
            { 32, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_24H_ZONE_ALARM
            { 33, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_24H_SILENT_ZONE_ALARM
            { 34, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_24H_SILENT_ZONE_TROUBLE
            { 35, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_SPECIAL_TAMPER_UNTYPICAL
            { 36, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_GENERAL_TROUBLE
            { 37, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_GENERAL_TROUBLE_RESTORE
            { 38, new EventInfo(EventDestinations.Module, ExDataTypes.Enum) },  //NC_TROUBLE_CONNECT_MODULE
            { 39, new EventInfo(EventDestinations.Module, ExDataTypes.Enum) },  //NC_TROUBLE_DISCONNECT_MODULE
            { 40, new EventInfo(EventDestinations.Undefine, ExDataTypes.Phone) },  //NC_COMM_TROUBLE
            { 41, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_IMPOSSIBLE_ARMING
            { 42, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_FALSE_EXIT_SELF_DISARM_4BL8_X32
            { 43, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_DELAYED_ALARM_TROUBLE_X32
            { 44, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_ZONE_LETHARGY_TROUBLE
            { 45, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_SPECIAL_EVENT
            { 46, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_START_INTER_TEST
            { 47, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_USER_STOP_INTER_TEST
            { 48, new EventInfo(EventDestinations.Undefine, ExDataTypes.UtilityKey) }, //NC_SOUNDER_UTILITY_KEY
            { 49, new EventInfo(EventDestinations.Door, ExDataTypes.Unused) },  //NC_ACS_ENT_RETURN_OPERATION
            { 50, new EventInfo(EventDestinations.Door, ExDataTypes.User) }, //NC_ACS_ENT_OPEN
            { 51, new EventInfo(EventDestinations.Door, ExDataTypes.Unused) },  //NC_ACS_DOOR_FORCED
            { 52, new EventInfo(EventDestinations.Door, ExDataTypes.Unused) },  //NC_ACS_EXIT_PRESS
            { 53, new EventInfo(EventDestinations.Door, ExDataTypes.Unused) },  //NC_ACS_DOOR_NOT_CLOSED
            { 54, new EventInfo(EventDestinations.Door, ExDataTypes.Unused) },  //NC_ACS_DOOR_CLOSED
            { 55, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_DISCONNECTED_DEVICE_TROUBLE
            { 56, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_DUALITY_ZONE_TROUBLE
            { 57, new EventInfo(EventDestinations.Zone, ExDataTypes.Unused) },  //NC_DUALITY_ZONE_ALARM
            { 58, new EventInfo(EventDestinations.Module, ExDataTypes.Unused) },  //NC_DISCONNECTED_DEVICE_RESTORE
            { 59, new EventInfo(EventDestinations.Module, ExDataTypes.Unused) },  //NC_DUALITY_ZONE_RESTORE
            { 60, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_GLOBAL_EVENT
            { 61, new EventInfo(EventDestinations.Undefine, ExDataTypes.Unused) },  //NC_SYS_RESET
            { 62, new EventInfo(EventDestinations.Undefine, ExDataTypes.User) }, //NC_SOUNDER_TRANSMITTER_LEARN
            { 63, new EventInfo(EventDestinations.Door, ExDataTypes.User) }, //NC_ACS_GENERAL
            { 64, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_STATE_CHANGED_1
            { 65, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_STATE_CHANGED_2
            { 66, new EventInfo(EventDestinations.Undefine, ExDataTypes.Enum) },  //NC_STATE_CHANGED_3
            { 67, new EventInfo(EventDestinations.Undefine, ExDataTypes.Unused) }  //NC_RESERVED
        };

        /// <summary>
        /// Instances are created only by the two parse methods.
        /// </summary>
        private ParadoxEvent() { }

        /// <summary>
        /// Accepts only a chunk of exactly 37 bytes that starts with 0xE2 0xFF; anything else
        /// returns false with a null event. Only the first 18 bytes are copied and decoded.
        /// </summary>
        internal static bool TryParseLive(byte[] data, int offset, int count, out ParadoxEvent evoEvent)
        {
            if (count == 37 && data[offset] == 0xE2 && data[offset + 1] == 0xFF)
            {
                var raw = new byte[18];
                Array.Copy(data, offset, raw, 0, raw.Length);

                var date = new DateTime();
                EventInfo ei = null;

                // Byte 10 is the event group. An unknown group leaves ei null, but the event is
                // still built and returned.
                var nc = raw[10];
                _eventParamMap.TryGetValue(nc, out ei);

                try
                {
                    // The year is split into century and year-in-century, so raw[4]=20 and
                    // raw[5]=24 give 2024. An impossible date such as month 0 throws; the
                    // exception is swallowed and Date stays at DateTime's default value.
                    date = new DateTime(raw[4] * 100 + raw[5], raw[6], raw[7], raw[8], raw[9], 0);
                }
                catch { }

                // Byte 11 holds the partition in its low 4 bits, Number2's high bits in bits 4–5
                // and Number1's high bits in bits 6–7. For example, raw[11]=0xD3, raw[12]=0x05 and
                // raw[13]=0x10 give Partition 3, Number1 = 5 | 3<<8 = 773 and Number2 = 16 | 1<<8
                // = 272.
                evoEvent = new ParadoxEvent
                {
                    IsLiveEvent = true,
                    EventNumber = raw[3] << 8 | raw[2],
                    Date = date,
                    EventGroup = nc,
                    Partition = (byte)(raw[11] & 0xf),
                    Number1 = (raw[12] | (raw[11] >> 6 & 0x3) << 8),
                    Number2 = (raw[13] | (raw[11] >> 4 & 0x3) << 8),
                    SerialNumber = raw[17] | raw[16] << 8 | raw[15] << 16 | raw[14] << 24,
                    Info = ei
                };
                return true;
            }

            evoEvent = null;
            return false;
        }

        /// <summary>
        /// Decodes a 12-byte stored record; any other length returns null instead of throwing. The
        /// record carries no event number, so the caller's value is used.
        /// </summary>
        internal static ParadoxEvent Parse(List<byte> raw, int eventNumber)
        {
            if (raw.Count != 12) return null;

            // The date is bit-packed over bytes 0–4: day is the top 5 bits of byte 0, month takes
            // 3 bits of byte 0 plus the top bit of byte 1, year is 7 bits of century times 100
            // plus 7 bits of year, hour is 1+4 bits and minute is 4+2 bits. For example,
            // raw[0]=0x4B and raw[1]=0x94 give day 9, month 7 and century 20.
            var day = raw[0] >> 3;
            var month = (raw[0] & 0x7) << 1 | raw[1] >> 7;
            var year = (raw[1] & 0x7F) * 100 + (raw[2] >> 1);
            var hour = (raw[2] & 1) << 4 | raw[3] >> 4;
            var minute = (raw[3] & 0xF) << 2 | raw[4] >> 6;

            var date = new DateTime();

            EventInfo ei;
            // Only the low 6 bits of byte 4 form the group, so this path yields groups 0–63;
            // groups 64–67 can come only from live frames.
            var nc = (byte)(raw[4] & 0x3F);
            _eventParamMap.TryGetValue(nc, out ei);

            try
            {
                // As in the live parser, an impossible date is swallowed and leaves the default
                // DateTime.
                date = new DateTime(year, month, day, hour, minute, 0);
            }
            catch { }

            // Byte 5 holds the partition in its high nibble, Number1's high bits in bits 2–3 and
            // Number2's in bits 0–1, which is a different packing from live frames. The serial
            // comes from bytes 8–11.
            return new ParadoxEvent
            {
                EventNumber = eventNumber,
                Date = date,
                EventGroup = (byte)(raw[4] & 0x3F),
                Partition = (byte)(raw[5] >> 4),
                Number1 = (raw[6] | (raw[5] >> 2 & 0x3) << 8),
                Number2 = (raw[7] | (raw[5] & 0x3) << 8),
                SerialNumber = raw[11] | raw[10] << 8 | raw[9] << 16 | raw[8] << 24,
                Info = ei
            };
        }

        /// <summary>
        /// Returns null when the group is unknown, so callers must handle null. Name is the group
        /// padded to three digits, so group 6 gives EVENT006.
        /// </summary>
        internal APIEvent AsAPIEvent()
        {
            if (Info == null) return null;

            var apiEvt = new APIEvent();
            apiEvt.EventNumber = EventNumber;
            apiEvt.Name = string.Format("EVENT{0:D3}", EventGroup);
            apiEvt.Date = Date;
            apiEvt.IsLiveEvent = IsLiveEvent;

            if (Info.Destination == EventDestinations.Door)
            {
                apiEvt.TargetType = "PARADOX_DEV_DOOR";
                // Group 63 carries the door in Number2; every other door group carries it in
                // Number1.
                apiEvt.TargetNumber = EventGroup == 63 ? Number2 : Number1;
            }
            else if (Info.Destination == EventDestinations.Module)
            {
                apiEvt.TargetType = "PARADOX_DEV";
                // The module groups are 38, 39, 58 and 59: groups 58 and 59 hold the module in
                // Number1, while 38 and 39 hold it in Number2.
                apiEvt.TargetNumber = EventGroup == 58 || EventGroup == 59 ? Number1 : Number2;
            }
            else if (Info.Destination == EventDestinations.Zone)
            {
                apiEvt.TargetType = "PARADOX_ZONE";
                apiEvt.TargetNumber = Number1;
            }
            else
            {
                // Events without a door, module or zone target fall back to their partition, or to
                // the whole panel when the partition is 0.
                if (Partition > 0)
                {
                    apiEvt.TargetType = "PARADOX_AREA";
                    apiEvt.TargetNumber = Partition;
                }
                else apiEvt.TargetType = "PARADOX";
            }

            // For user-typed groups other than 63, a user number of 0 gets the RootMaster resource
            // text as its description.
            if (Info.NumberType == ExDataTypes.User)
            {
                apiEvt.IsUserEvent = true;

                // Door events hold the user in Number2 because Number1 is the door; all other user
                // events hold it in Number1.
                apiEvt.UserNumber = Info.Destination == EventDestinations.Door ? Number2 : Number1;

                // Group 63 reads the user from Number1 instead. When that is 0, the serial is read
                // as a card: the high 16 bits are the facility and the low 16 bits the card. For
                // example, serial 0x00120345 gives facility 18 and card 837.
                if (EventGroup == 63)
                {
                    apiEvt.UserNumber = Number1;

                    if (apiEvt.UserNumber == 0)
                    {
                        apiEvt.Facility = (SerialNumber >> 16 & 0xffff);
                        apiEvt.Card = SerialNumber & 0xffff;
                    }
                }
                else if (apiEvt.UserNumber == 0) apiEvt.Description = PdxResources.RootMaster;
            }

            // Enum and User are different number types, so this never overwrites the RootMaster
            // description set above.
            if (Info.NumberType == ExDataTypes.Enum) apiEvt.Description = Description;

            return apiEvt;
        }

        /// <summary>
        /// Diagnostic text in which the serial is printed as eight hex digits.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} G:{1}, N1:{2}, N:{3}, P:{4}, S:{5:X8}", GetType().Name, EventGroup, Number1,
                Number2, Partition, SerialNumber);
        }

        /// <summary>
        /// Picks a lookup table by event group and looks up Number2 in it; groups 36/37 and 38/39
        /// share a table. An unlisted group, or a Number2 missing from the table, yields an empty
        /// string.
        /// </summary>
        private string getDescriptionByEnum()
        {
            Dictionary<int, string> enumTypeDic;
            switch (EventGroup)
            {
                case 04: enumTypeDic = EventsParam0.NonReportable; break;
                case 12: enumTypeDic = EventsParam0.SpecialArming; break;
                case 22: enumTypeDic = EventsParam0.SpecialDisarming; break;
                case 30: enumTypeDic = EventsParam0.SpecialAlarm; break;
                case 35: enumTypeDic = EventsParam0.SpecialTamper; break;
                case 36: enumTypeDic = EventsParam0.TroubleEvent; break;
                case 37: enumTypeDic = EventsParam0.TroubleEvent; break;
                case 38: enumTypeDic = EventsParam0.ModuleTrouble; break;
                case 39: enumTypeDic = EventsParam0.ModuleTrouble; break;
                case 45: enumTypeDic = EventsParam0.SpecialEvent; break;
                case 60: enumTypeDic = EventsParam0.NonSaved; break;
                case 64: enumTypeDic = EventsParam0.Status1; break;
                case 65: enumTypeDic = EventsParam0.Status2; break;
                case 66: enumTypeDic = EventsParam0.Status3; break;
                default: return string.Empty;
            }
            return enumTypeDic.ContainsKey(Number2) ? enumTypeDic[Number2] : string.Empty;
        }
    }
}
