/*
 * Holds one access-control event and builds it from three wire forms: 16-byte binary records, a
 * seven-field string array and a tab-separated rtlog text line. The parsers check the event number
 * and field values against the Proto enums before building the object. The binary parser returns
 * bool?, where null marks a record whose type is 255 or undefined, as opposed to false for a
 * malformed buffer. Times come from the record or line, except in the array form, which stamps the
 * event with DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Enums = Proto.Enums;

namespace zk.run.Devices
{
    #region ZKEvents
    internal class ZKDeviceEvent
    {
        private static readonly int EVENT_DATA_LENGTH = 16; //in bytes
        private static readonly Regex _evDataRegex = new Regex(@"^type=rtlog\ttime=(?<time>[0-9 :-]{19})\tpin=(?<pin>\d+)\tcardno=(?<cardno>\d+)\teventaddr=(?<eventaddr>\d+)\tevent=(?<event>\d+)\tinoutstatus=(?<inoutstatus>\d+)\tverifytype=(?<verifytype>\d+)(.*)$");
        /// <summary>
        /// Unlike the other fields, EventType is not readonly and can change after construction.
        /// </summary>
        internal Enums.EventTypes EventType;
        internal readonly UInt64 CardData;
        internal readonly string Employee;
        internal readonly byte DoorNumber;
        internal readonly Enums.EntryExitStatus EntryExit;
        internal readonly Enums.VerificationModes VFMode;
        internal readonly DateTime Time;
        internal readonly bool IsArchive;

        protected ZKDeviceEvent(Enums.EventTypes eventType, UInt64 cardData, string employee, byte doorNumber, Enums.EntryExitStatus entryExit, Enums.VerificationModes vfMode, DateTime dateTime, bool isArchive)
        {
            this.EventType = eventType;
            this.CardData = cardData;
            this.Employee = employee;
            this.DoorNumber = doorNumber;
            this.EntryExit = entryExit;
            this.VFMode = vfMode;
            this.Time = dateTime;
            this.IsArchive = isArchive;
        }

        /// <summary>
        /// Layout of each 16-byte record: bytes 0-3 card number, 4-7 PIN, 8 verification mode, 9
        /// door, 10 event type, 11 entry/exit, 12-15 seconds turned into a DateTime by
        /// MiscUtils.TimeFromSecond. BitConverter reads the integers in the machine's byte order. A
        /// 32-byte buffer gives two events; a 20-byte one returns false at once.
        /// </summary>
        internal static bool? TryParse(IReadOnlyList<byte> source, out List<ZKDeviceEvent> result)
        {
            result = null;
            if (source == null || source.Count % EVENT_DATA_LENGTH != 0)
                return false;
            int evCount = source.Count / EVENT_DATA_LENGTH;
            result = new List<ZKDeviceEvent>(evCount);
            for (int n = 0; n < evCount; n++)
            {
                int offset = n * EVENT_DATA_LENGTH;
                byte evType = source[offset + 10];
                // The type check runs first, so a record with an undefined or 255 type yields null
                // even if its other bytes are bad; events parsed before it stay in result.
                if (!Enum.IsDefined(typeof(Enums.EventTypes), evType) || evType == 255)
                    return null;
                byte door = source[offset + 9];
                if (!Enum.IsDefined(typeof(Enums.VerificationModes), source[offset + 8]) || !Enum.IsDefined(typeof(Enums.EntryExitStatus), source[offset + 11]))
                    return false;
                UInt32 pin = BitConverter.ToUInt32(source.Skip(offset + 4).Take(4).ToArray(), 0);
                // Skip(offset + 12) takes the rest of the buffer, but ToUInt32 reads only its
                // first four bytes, which are bytes 12-15 of this record. A PIN of 0 gives an
                // empty Employee.
                result.Add(new ZKDeviceEvent((Enums.EventTypes)evType, BitConverter.ToUInt32(source.Skip(offset).Take(4).ToArray(), 0), pin == 0 ? string.Empty : pin.ToString(), door, (Enums.EntryExitStatus)source[offset + 11], (Enums.VerificationModes)source[offset + 8], MiscUtils.TimeFromSecond(BitConverter.ToUInt32(source.Skip(offset + 12).ToArray(), 0)), false));
            }
            return true;
        }

        internal static bool TryParse(string[] values, out ZKDeviceEvent result)
        {
            result = null;
            // Field order: 1 PIN, 2 card number, 3 door, 4 event type, 5 entry/exit status, 6
            // verification mode; field 0 is not read.
            if (values.Length != 7)
                return false;
            UInt64 cd;
            UInt32 pn;
            byte ev, ea, vm, es;
            if (!byte.TryParse(values[4], out ev) || !Enum.IsDefined(typeof(Enums.EventTypes), ev))
                return false;
            if (!byte.TryParse(values[3], out ea))
                return false;
            if (!byte.TryParse(values[6], out vm) || !Enum.IsDefined(typeof(Enums.VerificationModes), vm))
                return false;
            if (!byte.TryParse(values[5], out es) || !Enum.IsDefined(typeof(Enums.EntryExitStatus), es))
                return false;
            if (!UInt64.TryParse(values[2], out cd))
                return false;
            if (!UInt32.TryParse(values[1], out pn))
                return false;
            result = new ZKDeviceEvent((Enums.EventTypes)ev, cd, pn == 0 ? string.Empty : pn.ToString(), ea, (Enums.EntryExitStatus)es, (Enums.VerificationModes)vm, DateTime.Now, false);
            return true;
        }

        internal static bool TryParse(string source, out ZKDeviceEvent result)
        {
            result = null;
            var match = _evDataRegex.Match(source);
            if (!match.Success)
            {
                // The unmatched line is logged as Base64 of its UTF-8 bytes, so tabs and control
                // characters survive in the trace.
                System.Diagnostics.Trace.WriteLine("obmevan event failed:" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(source)));
                return false;
            }
            UInt32 ev, cd, pn;
            byte ea, es, vm;
            DateTime tm;
            // The event number is parsed as UInt32 and later cast to byte, which keeps only the
            // low eight bits, so 300 becomes 44.
            if (!UInt32.TryParse(match.Groups["event"].Value, out ev))
                return false;
            if (!byte.TryParse(match.Groups["eventaddr"].Value, out ea))
                return false;
            if (!byte.TryParse(match.Groups["inoutstatus"].Value, out es) || !Enum.IsDefined(typeof(Enums.EntryExitStatus), es))
                return false;
            // The card number must fit a UInt32 here, while the array form accepts a UInt64.
            if (!UInt32.TryParse(match.Groups["cardno"].Value, out cd))
                return false;
            if (!UInt32.TryParse(match.Groups["pin"].Value, out pn))
                return false;
            if (!byte.TryParse(match.Groups["verifytype"].Value, out vm) || !Enum.IsDefined(typeof(Enums.VerificationModes), vm))
                return false;
            // The regex only guarantees 19 characters of digits, spaces, colons and dashes;
            // TryParseExact then requires the yyyy-MM-dd HH:mm:ss layout.
            if (!DateTime.TryParseExact(match.Groups["time"].Value, "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out tm))
                return false;
            // For event 27 the PIN is dropped, so Employee is empty whatever the line carried.
            if(ev == 27) pn = 0;
            result = new ZKDeviceEvent((Enums.EventTypes)(byte)ev, cd, pn == 0 ? string.Empty : pn.ToString(), ea, (Enums.EntryExitStatus)es, (Enums.VerificationModes)vm, tm, false);
            return true;
        }

        /// <summary>
        /// Base events have no extra text; derived types can override this.
        /// </summary>
        internal virtual string GetInfoString()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return string.Format("{0} at {1}", EventType, Time);
        }
    }
    #endregion
}
