/*
 * Builds and reads the framed byte packets exchanged with the panel. Each frame is a command byte,
 * a body, and a trailing byte that CopyTo fills with the low eight bits of the sum of all earlier
 * bytes. Parse walks a receive buffer frame by frame, sizing each frame from its first two bytes,
 * passing live events to ParadoxEvent and keeping the last other frame as a Packet. The static
 * builders produce request bodies, and FlashWrite splits raw table bytes into address-stamped
 * writes of at most 64 bytes. Login patches the body of the Packet received in answer to Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuadeDor
{
    internal class Packet
    {
        /// <summary>
        /// Smallest frame Parse accepts: command byte, one body byte and the trailing byte.
        /// </summary>
        internal const int MIN_SIZE = 3;
        /// <summary>
        /// Also serves as the "unknown length" result of getExpectedLength and as the 0xFF mask
        /// when splitting values into bytes.
        /// </summary>
        internal const int MAX_SIZE = 255;

        /// <summary>
        /// Bytes per user record produced by getUserData; WriteUser packs up to four such records.
        /// </summary>
        private const int EVO_USER_DATA_LENGTH = 15;
        /// <summary>
        /// Start of the time zone table in panel memory; entry n sits at this offset plus 10 × (n −
        /// 1).
        /// </summary>
        private const ushort EVO_TZ_OFFSET = 13916;
        private const int EVO_TZ_DATA_LENGTH = 10;
        /// <summary>
        /// Start of the access level table; entry n sits at this offset plus 4 × (n − 1).
        /// </summary>
        private const ushort EVO_AL_OFFSET = 14268;
        private const int EVO_AL_DATA_LENGTH = 4;

        /// <summary>
        /// For a parsed frame this holds every byte between the command and the trailing byte,
        /// including the second (length) byte.
        /// </summary>
        internal List<Byte> Data { get; private set; }
        internal byte Command { get; private set; }

        private Packet(byte cmd, List<byte> data)
        {
            Data = data;
            Command = cmd;
        }

        #region Parsing

        /// <summary>
        /// The do/while needs at least one pass, so an empty buffer returns Incomplete. If the
        /// buffer holds several frames, only the last non-event frame is returned in packet. Every
        /// event is returned in onlineEvents, even when a later frame fails and Incomplete or
        /// BadData is returned.
        /// </summary>
        internal static ParseResult Parse(byte[] data, int count, out Packet packet, out List<ParadoxEvent> onlineEvents)
        {
            onlineEvents = new List<ParadoxEvent>();
            packet = null;

            int i = 0;
            do
            {
                if (count - i < MIN_SIZE)
                {
                    return ParseResult.Incomplete;
                }
                // A frame's size comes from its command byte and, for most commands, the byte
                // after it.
                int packetLength = getExpectedLength(data[i], data[i + 1]);
                if (packetLength == MAX_SIZE || packetLength < MIN_SIZE)
                {
                    return ParseResult.BadData;
                }
                if (packetLength > count - i)
                {
                    return ParseResult.Incomplete;
                }

                ParadoxEvent onlineEvent;
                if (ParadoxEvent.TryParseLive(data, i, packetLength, out onlineEvent))
                {
                    onlineEvents.Add(onlineEvent);
                }
                else
                {
                    // Skips the command byte and drops the trailing byte, so a 37-byte frame gives
                    // a 35-byte body.
                    packet = new Packet(data[i], data.Skip(i + 1).Take(packetLength - 2).ToList());
                }
                i += packetLength;
            }
            while (count != i);

            return ParseResult.OK;
        }

        /// <summary>
        /// The buffer must hold Data.Count + 2 bytes. A 0x72 packet with 35 zero bytes writes
        /// checksum 0x72 at index 36 and returns 37.
        /// </summary>
        internal int CopyTo(byte[] buffer)
        {
            buffer[0] = Command;
            Data.CopyTo(buffer, 1);
            int i = Data.Count + 1;
            // Sums all bytes written so far; the cast keeps the low eight bits.
            buffer[i] = (byte)buffer.Take(i).Sum(x => x);
            return i + 1;
        }

        private static int getExpectedLength(byte command, byte nextByte)
        {
            switch (command)
            {
                case 0x00: //Logon
                    return 37;
                case 0x72: //Status
                    // A second byte of 0xFF is treated as a 37-byte frame; any other value is the
                    // length itself, and values below 3 are rejected by Parse.
                    return nextByte == MAX_SIZE ? 37 : nextByte;
                case 0x12: //Zone
                    return 43;
                case 0xE2: //Stored events
                    return nextByte == MAX_SIZE ? 37 : nextByte;
                default:
                    // Other commands are accepted only with a length byte from 4 to 71.
                    return nextByte >= 0x04 && nextByte <= 0x47 ? nextByte : MAX_SIZE;
            }
        }

        #endregion Parsing

        #region Constructing

        internal static Packet PreInit() //0x72, 35x00
        {
            return new Packet(0x72, new byte[35].ToList());
        }

        internal static Packet Init() //0x5F, 32, 34x00
        {
            return new Packet(0x5F, new byte[] { 32 }.Concat(new byte[34]).ToList());
        }

        /// <summary>
        /// The master code goes big-endian into body bytes 9 and 10. For example, "1234" becomes
        /// 0x12, 0x34, and an unparsable code writes zeros.
        /// </summary>
        internal static Packet Login(Packet initAnswer, string code)
        {
            ushort masterCode;
            if (!tryParseCode(code, out masterCode))
            {
                masterCode = 0;
            }

            List<byte> answerData = initAnswer.Data.ToList();
            answerData[9] = (byte)((masterCode >> 8) & MAX_SIZE);
            answerData[10] = (byte)(masterCode & MAX_SIZE);

            return new Packet(0x00, answerData);
        }

        internal static Packet SetTime(DateTime dt) //0x30, 0x0D, 0x00, 0x00, 0x00, 0x00, yy, yy, mm, dd, hh, mm
        {
            const byte SET_RTC = 0x0D;
            // The year travels as century and year-within-century in two bytes.
            byte[] data = new byte[] { SET_RTC, 0, 0, 0, 0, Convert.ToByte(dt.Year / 100), Convert.ToByte(dt.Year % 100), Convert.ToByte(dt.Month), Convert.ToByte(dt.Day), Convert.ToByte(dt.Hour), Convert.ToByte(dt.Minute) };
            return new Packet(0x30, data.ToList());
        }

        /// <summary>
        /// The offset is sent big-endian, and the second body byte selects RAM (0x80) or EEPROM
        /// (0x00).
        /// </summary>
        internal static Packet ReadFlash(ushort offset, byte length, bool fromRam = false) //0x50, 0x08, 0x00/0x80, 0x00, address[2], length - from eprom or ram
        {
            return new Packet(0x50, new List<byte>(new byte[] { 8, (byte)(fromRam ? 0x80 : 0x00), 0x00, (byte)((offset >> 8) & MAX_SIZE), (byte)(offset & MAX_SIZE), length }));
        }

        /// <summary>
        /// Same request as above but with a bus address in the third body byte, always reading
        /// EEPROM.
        /// </summary>
        internal static Packet ReadFlash(byte busAddress, ushort offset, byte length) //0x50, 0x08, 0x00, busAddress, address[2], length - from eprom
        {
            return new Packet(0x50, new List<byte>(new byte[] { 8, 0x00, busAddress, (byte)((offset >> 8) & MAX_SIZE), (byte)(offset & MAX_SIZE), length }));

        }

        internal static Packet SetStateBit(byte action, bool isOn, int number) //0xD0, 0x1F, action, 0x08, 0x00, 0x00, state bits....
        {
            List<byte> data = new List<byte>(new byte[] { 0x1F, action, (byte)(isOn ? 8 : 0), 0x00, 0x00 });
            data.AddRange(Enumerable.Repeat((byte)0x00, 24));
            // Each number sets one bit of the 24-byte bitmap, so numbers 1 to 192 fit. For
            // example, number 10 sets bit 1 of body byte 6.
            data[5 + ((number - 1) >> 3)] |= (byte)(1 << ((number - 1) % 8));
            return new Packet(0xD0, data);
        }

        internal static Packet Monitoring(byte action, int number) //0x40, 0x0B, 0x00
        {
            List<byte> data = new List<byte>(new byte[] { 0x0B, 0, 0, 0, 0, 0, 0, 0, 0 });
            // Each body byte carries two numbers: odd numbers use the high nibble and even numbers
            // the low nibble.
            byte masked = (byte)(action << (number % 2 == 0 ? 0 : 4));
            // Number 3 goes to the high nibble of byte 6 and number 4 to the low nibble of the
            // same byte. The four bytes 5 to 8 cover numbers 1 to 8.
            data[5 + ((number - 1) >> 1)] |= masked;
            return new Packet(0x40, data);
        }

        internal static Packet BroadcastMonitoring(byte action) //0x40, 0x0B, 0x00, 0x00, 0x00, 0x00, action x4
        {
            return new Packet(0x40, new List<byte>(new byte[] { 0x0B, 0, 0, 0, 0, action, action, action, action }));
        }

        internal static Packet ReadEvents(int from, int count, int bufferLength) //0xE0, 0x08, 0x00, 0x00, from_i, count
        {
            // At most five events per request, and that many must remain up to bufferLength. For
            // example, with bufferLength 100 and from 98, a count of 3 passes (100 + 1 − 98 = 3)
            // and 4 throws.
            if (count < 0 || from > bufferLength || count > 5 || (bufferLength + 1 - from) < count)
            {
                throw new InvalidOperationException(string.Format("Bad read buffer params: {0}, {1}", from, count));
            }

            return new Packet(0xE0, new List<byte>(new byte[] { 0x08, 0x00, 0x00, //from_i
                (byte)((from >> 8) & MAX_SIZE), (byte)(from & MAX_SIZE), (byte)count }));
        }

        /// <summary>Number is the panel's 1-based time zone number, as ParadoxSpr raises it; WriteMultipleTimezones
        /// puts number 1 at the table's start.</summary>
        internal static Packet WriteTimeZone(int number, PdxTimeZone tz)
        {
            // One 10-byte entry always fits in a single FlashWrite chunk, so First() takes the
            // only packet.
            return FlashWrite(getTimezoneData(tz), (ushort)(EVO_TZ_OFFSET + (EVO_TZ_DATA_LENGTH * (number - 1)))).First();
        }

        internal static Packet WriteAccessLevel(int number, PdxLevel level)
        {
            return FlashWrite(getAccessLevelData(level), (ushort)(EVO_AL_OFFSET + (EVO_AL_DATA_LENGTH * (number - 1)))).First();
        }

        internal static IEnumerable<Packet> WriteMultipleTimezones(PdxTimeZone[] timeZones)
        {
            // Zones are laid out consecutively from the table start; a null entry writes ten zero
            // bytes, which keeps later zones at their slots.
            return FlashWrite(timeZones.SelectMany(getTimezoneData).ToList(), EVO_TZ_OFFSET);
        }

        internal static Packet WriteUser(int number, PdxUser pdxUser)
        {
            List<byte> userData = getUserData(pdxUser).ToList();
            // Accepts one to four whole 15-byte records; getUserData always yields 15, so this
            // passes for a single user.
            if (userData.Count == 0 || userData.Count > 60 || (userData.Count % EVO_USER_DATA_LENGTH) != 0)
            {
                throw new InvalidOperationException("user packet bad length");
            }

            // Header: record bytes plus 7, zero, record count, then the user number big-endian.
            // One user gives 22, 0, 1.
            List<byte> data = (new byte[] { (byte)(userData.Count + 7), 0x00, (byte)(userData.Count / EVO_USER_DATA_LENGTH),
                (byte)((number >> 8) & MAX_SIZE), (byte)(number & MAX_SIZE) }).ToList();
            data.AddRange(userData);
            return new Packet(0x90, data);
        }

        /// <summary>
        /// Sends users in groups of four and numbers each group from 2 + i. For example, ten users
        /// produce groups numbered 2, 6 and 10, the last carrying two records. The method is lazy,
        /// so a length error surfaces only while enumerating.
        /// </summary>
        internal static IEnumerable<Packet> WriteMultipleUsers(PdxUser[] users)
        {
            int i;
            for (i = 0; i < users.Length; i += 4)
            {
                List<byte> userData = users.Skip(i).Take(4).SelectMany(getUserData).ToList();
                if (userData.Count == 0 || userData.Count > 60 || (userData.Count % EVO_USER_DATA_LENGTH) != 0)
                {
                    throw new InvalidOperationException("user packet bad length");
                }

                int numberOffset = 2 + i;
                List<byte> data = (new byte[] { (byte)(userData.Count + 7), 0x00, (byte)(userData.Count / EVO_USER_DATA_LENGTH),
                    (byte)((numberOffset >> 8) & MAX_SIZE), (byte)(numberOffset & MAX_SIZE) }).ToList();
                data.AddRange(userData);
                yield return new Packet(0x90, data);
            }
        }

        internal static IEnumerable<Packet> WriteMultipleLevels(PdxLevel[] levels)
        {
            return FlashWrite(levels.SelectMany(getAccessLevelData).ToList(), EVO_AL_OFFSET);
        }

        /// <summary>
        /// Lazy. For example, 150 bytes at 13916 become chunks of 64, 64 and 22 bytes at 13916,
        /// 13980 and 14044, with first body bytes 71, 71 and 29.
        /// </summary>
        internal static IEnumerable<Packet> FlashWrite(List<byte> rawData, ushort offset) //0x60, 0x00, 0x00, ...
        {
            for (int i = 0; i < rawData.Count; )
            {
                ushort address = (ushort)(offset + i);
                int length = ((rawData.Count - i) < 0x40) ? (rawData.Count - i) : 0x40;
                List<byte> data = new byte[] { (byte)(length + 7), 0x00, 0x00, (byte)(address >> 8), (byte)(address & MAX_SIZE) }.ToList();
                data.AddRange(rawData.GetRange(i, length));
                i += length;
                yield return new Packet(0x60, data);
            }
        }
        #endregion

        private static List<byte> getTimezoneData(PdxTimeZone timezone)
        {
            if (timezone == null)
            {
                return Enumerable.Repeat((byte)0, EVO_TZ_DATA_LENGTH).ToList();
            }
            else
            {
                List<byte> tzData = new List<byte>();
                foreach (JaldeRen.Timezone.Interval interval in new JaldeRen.Timezone.Interval[] { timezone.IntervalA, timezone.IntervalB })
                {
                    if (interval == null)
                    {
                        tzData.AddRange(Enumerable.Repeat((byte)0, 5));
                    }
                    else
                    {
                        // Remaps the day bits: bits 0 to 5 move up one place, bit 6 moves to bit
                        // 0, and bit 7 stays. Day 0x41 becomes 0x03.
                        int flags = ((interval.Day << 1) & 0x7E) | ((interval.Day >> 6) & 0x01) | (interval.Day & 0x80);
                        // Each interval is five bytes: begin hour and minute, end hour and minute,
                        // then the day flags; a null interval is five zeros.
                        tzData.Add((byte)interval.BeginTime.Hour); tzData.Add((byte)interval.BeginTime.Minute);
                        tzData.Add((byte)interval.EndTime.Hour); tzData.Add((byte)interval.EndTime.Minute);
                        tzData.Add((byte)flags);
                    }
                }
                return tzData;
            }
        }

        private static List<byte> getAccessLevelData(PdxLevel level)
        {
            // Doors 1 to 4 become bits 0 to 3 of an int, other numbers are ignored, and a null
            // level or door list gives zero. BitConverter emits the four bytes in platform byte
            // order, so doors {1, 3} give 05 00 00 00 on little-endian machines.
            return BitConverter.GetBytes((level?.Doors ?? new int[] { }).Where(dn => dn > 0 && dn <= 4).Aggregate(0, (a, dn) => (a | (1 << (dn - 1))))).ToList();
        }

        private static IEnumerable<byte> getUserData(PdxUser user)
        {
            if (user == null)
            {
                for (int i = 0; i < EVO_USER_DATA_LENGTH; i++)
                {
                    yield return 0;
                }
                yield break;
            }
            // Area v sets bit v − 1.
            byte areaFlags = (byte)user.Areas.Aggregate(0, (a, v) => (a | (1 << (v - 1))));
            // The PIN and the card number each go out as their low 24 bits, big-endian.
            int pin = getParadoxPinData(user.Pin);
            yield return (byte)((pin >> 16) & MAX_SIZE); yield return (byte)((pin >> 8) & MAX_SIZE); yield return (byte)(pin & MAX_SIZE);
            yield return (byte)user.Options;
            yield return areaFlags;
            // Level fills the high nibble and TimeZone the low nibble.
            yield return (byte)((user.Level << 4) | user.TimeZone);
            yield return (byte)user.CardOptions;
            yield return (byte)((user.Card >> 16) & MAX_SIZE); yield return (byte)((user.Card >> 8) & MAX_SIZE); yield return (byte)(user.Card & MAX_SIZE);
            yield return 0x01; yield return 0x64;
            yield return 0x01;
            yield return user.RemoteTemplate;
            yield return 0x01;
        }

        private static int getParadoxPinData(string userPin)
        {
            int pinInt;
            if (!string.IsNullOrWhiteSpace(userPin) && userPin.Length >= 2 && userPin.Length <= 6 && int.TryParse(userPin, out pinInt))
            {
                // Pads to six digits, then reads each digit as a hex nibble with 0 turned into
                // 0xA. For example, "1204" → "120400" → "12a4aa" → 0x12A4AA.
                return int.Parse(userPin.PadRight(6, '0').Replace('0', 'a'), System.Globalization.NumberStyles.HexNumber);
            }
            // Empty, non-numeric or wrongly sized PINs encode as 0.
            return 0;
        }

        private static bool tryParseCode(string code, out ushort result)
        {
            result = 0;
            if (code != null && code.Length == 4 && code.All(c => char.IsDigit(c)))
            {
                // The four decimal digits are read as hex, so "1234" yields 0x1234.
                return ushort.TryParse(code, System.Globalization.NumberStyles.HexNumber, null, out result);
            }
            return false;
        }
    }
}
