/*
 * Snapshot of door sensor, relay and alarm states reported by a controller, read by
 * Door.CheckStates. One parser fills it from a seven-field string array, another from an rtstate
 * text line. Both return null, not false, when the input is a valid record of another kind: an
 * event type other than 255, or a log type other than rtstate. Each list is ordered by door. The
 * array form always gives four entries per list, while the text form can give more.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Enums = Proto.Enums;

namespace zk.run.Devices
{
    #region ZKStates
    internal class ZKDeviceState
    {
        private static readonly int STATE_DATA_LENGTH = 16; //in bytes
        private static readonly Regex _stDataRegex = new Regex(@"^\ttime=(?<time>[0-9 :-]{19})\tsensor=(?<sensor>[a-fA-F0-9]+)\trelay=(?<relay>[a-fA-F0-9]+)\talarm=(?<alarm>\d{8})$");
        internal readonly IReadOnlyList<Enums.DoorSensorStatus> Doors;//4 doors
        internal readonly IReadOnlyList<bool> Alarms;//4 alarms
        internal readonly IReadOnlyList<bool> Relays;//4 relays
        internal readonly DateTime Time;

        private ZKDeviceState(IEnumerable<Enums.DoorSensorStatus> doors, IEnumerable<bool> alarms, IEnumerable<bool> relays, DateTime dateTime)
        {
            this.Doors = doors.ToList();
            this.Alarms = alarms.ToList();
            this.Relays = relays.ToList();
            this.Time = dateTime;
        }

        internal static bool? TryParse(string[] values, out ZKDeviceState result)
        {
            result = null;
            if (values == null || values.Length != 7)
                return false;
            byte et;
            if (!byte.TryParse(values[4], out et))
                return false;
            // Field 4 equal to 255 marks a state row; any other value is an event, reported as
            // null.
            if (et != 255)
                return null;
            UInt32 sensors, alarms;
            if (!UInt32.TryParse(values[1], out sensors) || !UInt32.TryParse(values[2], out alarms))
                return false;
            // Byte i of each number belongs to door i, and only its low four bits are used.
            // Example: sensors 0x00000201 gives door 1 status 1 and door 2 status 2. A relay
            // counts as on exactly when that nibble is 2, so only relay 2 is on. Field 2 feeds the
            // alarms, and the time is DateTime.Now.
            result = new ZKDeviceState(Enumerable.Range(0, 4).Select(i => (Enums.DoorSensorStatus)(byte)((sensors >> (i * 8)) & 0x0f)), Enumerable.Range(0, 4).Select(i => ((alarms >> (i * 8)) & 0x0f) != 0), Enumerable.Range(0, 4).Select(i => (byte)((sensors >> (i * 8)) & 0x0f) == 2), DateTime.Now);
            return true;
        }

        private static bool tryExtractHexBytes(string value, out List<byte> bytes)
        {
            uint tmp;
            // Requires an even number of hex digits that fit a UInt32, so at most eight.
            if (string.IsNullOrWhiteSpace(value) || value.Length % 2 != 0 || !UInt32.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out tmp))
            {
                bytes = null;
                return false;
            }
            // Takes the low bytes and reverses them so they follow the text order. For example,
            // "0102" gives 0x0102, which is bytes 02 01 on a little-endian machine, then 01 02
            // after the reverse.
            bytes = System.BitConverter.GetBytes(tmp).Take(value.Length / 2).Reverse().ToList();
            return true;
        }

        internal static bool? TryParse(string source, out ZKDeviceState result)
        {
            result = null;
            var matchHead = MiscUtils.StateEventsCommonRegex.Match(source);
            if (!matchHead.Success)
            {
                System.Diagnostics.Trace.WriteLine("obmevan RTLog common match failed: '" + source + "'!");
                return false;
            }
            // Another log type is a valid line but not a state, so null is returned without
            // tracing.
            if (matchHead.Groups["type"].Value != "rtstate") return null;
            var match = _stDataRegex.Match(matchHead.Groups["data"].Value);
            if (!match.Success)
            {
                System.Diagnostics.Trace.WriteLine("obmevan RTLog state match failed: '" + source + "'!");
                return false;
            }

            DateTime tm;
            List<byte> sensors, relays, alarms;
            if (!tryExtractHexBytes(match.Groups["sensor"].Value, out sensors) || !tryExtractHexBytes(match.Groups["relay"].Value, out relays) || !tryExtractHexBytes(match.Groups["alarm"].Value, out alarms) ||
                !DateTime.TryParseExact(match.Groups["time"].Value, "yyyy-MM-dd HH:mm:ss", null, DateTimeStyles.None, out tm))
            {
                System.Diagnostics.Trace.WriteLine("obmevan RTLog validation failed: '" + source + "'!");
                return false;
            }
            // Each sensor byte holds four doors at two bits each, starting from the lowest bits;
            // byte 0x21 gives doors 1, 0, 2, 0, and two bytes give eight doors.
            var doors = sensors.SelectMany(b=> Enumerable.Range(0, 4).Select(i => (Enums.DoorSensorStatus)(byte)((b >> (i * 2)) & 0b0011))); // 2b per door
            // Each relay byte holds eight relays at one bit each, lowest first. Alarms are one
            // flag per byte, set when the byte is non-zero; the eight alarm digits give four
            // flags.
            var relos = relays.SelectMany(b=> Enumerable.Range(0, 8).Select(i => (((b >> (i * 1)) & 0b0001) == 0b0001))); // 1b per door
            var alarm = alarms.Select(b => (b != 0));
            // Argument order is doors, alarms, relays, matching the constructor.
            result = new ZKDeviceState(doors, alarm, relos, tm);
            return true;
        }
    }
    #endregion
}
