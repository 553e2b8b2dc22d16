/*
 * Gathers small helpers shared by the controller code. They cover tick counting, gate id and user
 * offset arithmetic, trace dumps and answer-status checks. Others build time-zone maps from
 * message parameters and set the top bits of protocol bytes. The rest convert between numbers and
 * their ASCII hex-digit encodings. None of them keep state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.welvenia_run.Properties;

namespace QuadeDor
{
    static class Utils
    {
        /// <summary>
        /// Masking clears the sign bit, so the value is never negative. When TickCount passes
        /// int.MaxValue, this value wraps to 0.
        /// </summary>
        internal static int SystemTicks
        {
            get
            {
                return Environment.TickCount & int.MaxValue;
            }
        }

        /// <summary>
        /// Only "SIMULATE_ENTER" maps to Inside. Any other text, including null, maps to Outside.
        /// </summary>
        internal static UserLocation GetNewUserLocation(string action)
        {
            switch (action)
            {
                case "SIMULATE_ENTER":
                    return UserLocation.Inside;
                case "SIMULATE_EXIT":
                default:
                    return UserLocation.Outside;
            }
        }

        /// <summary>
        /// Gate ids are 192 plus eight per offset. For example, 208 gives (208-192)&gt;&gt;3 = 2.
        /// The low three bits are dropped, so 215 also gives 2.
        /// </summary>
        internal static uint GateIdToUserOffset(ushort gateId)
        {
            return (uint)((gateId - 192) >> 3);
        }

        /// <summary>
        /// This is the inverse mapping: offset 2 gives 2*8+192 = 208.
        /// </summary>
        internal static ushort UserOffsetToGateId(uint offset)
        {
            return (ushort)((offset << 3) + 192);
        }

        /// <summary>
        /// Each byte becomes a leading space plus two hex digits, so [0x0A, 0xFF] gives " 0A FF".
        /// An empty list gives an empty string.
        /// </summary>
        internal static string GetDataDump(List<byte> data)
        {
            var sb = new StringBuilder();

            data.ForEach(b => sb.AppendFormat(" {0:X2}", b));

            return sb.ToString();

        }

        internal static void Dump(List<byte> data, string pref)
        {
            Trace.WriteLine(string.Format("gate packet dump {0}: {1}", pref, GetDataDump(data)));
        }

        internal static void WriteDiagInfo(string info, string ctrlId = "unspecified", string prefix = "debug")
        {
            Trace.WriteLine(string.Format("gate {0}: ({1}) - {2}", prefix, ctrlId, info));
        }

        /// <summary>
        /// A null packet counts as no answer. A first data byte of 0xAA marks a Nack. Anything else
        /// counts as Ok.
        /// </summary>
        internal static TransportResults CheckPacket(GatePacket packet)
        {
            if (packet == null)
            {
                return TransportResults.NoAnswer;
            }

            if (packet.Data[0] == 0xAA)
            {
                return TransportResults.Nack;
            }
            return TransportResults.Ok;

        }

        /// <summary>
        /// For each index i below count, "TZ.table_number.i" supplies the dictionary key. If that
        /// key is missing, i+1 is used with a null value. The value is the IntellectTimeZones entry
        /// named by "TZ.intellect_tz.i", or null if that id is missing, not numeric or unknown.
        /// Dictionary.Add throws if two indices yield the same key.
        /// </summary>
        internal static Dictionary<byte, Timezone> ParseTzSyncLib(Msg prms, byte count)
        {
            var rez = new Dictionary<byte, Timezone>();
            var sprParser = SprParser.Get();
            for (byte i = 0; i < count; i++)
            {
                var tzKey = String.Format("TZ.table_number.{0}", i);
                if (!prms.ContainsParam(tzKey))
                {
                    rez.Add((byte)(i + 1), null);
                    continue;
                }
                var tz = byte.Parse(prms.GetParam(tzKey));

                int tzIntellectIdm;

                var intIdKey = string.Format("TZ.intellect_tz.{0}", i);
                if (!String.IsNullOrEmpty(prms.GetParam(intIdKey)) &&
                        Int32.TryParse(prms.GetParam(intIdKey), out tzIntellectIdm) &&
                        sprParser.IntellectTimeZones.ContainsKey(tzIntellectIdm)
                        )
                {
                    rez.Add(tz, sprParser.IntellectTimeZones[tzIntellectIdm]);
                }
                else
                {
                    rez.Add(tz, null);
                }

            }

            return rez;
        }

        /// <summary>
        /// Sets the top bit of each byte from index from to index to, then appends a byte recording
        /// which ones already had it set. Bit k stands for byte from+k, and the appended byte
        /// always has bit 7 set. A range of at most 7 bytes fits the 7 low bits plus the marker.
        /// For example, [0x05,0x90] gives [0x85,0x90,0x81].
        /// </summary>
        internal static void SetMasterByte(List<byte> source, int from, int to)
        {
            if (source == null || from > to || source.Count < to - from + 1 || to - from > 6)
            {
                throw new ArgumentException("Ошибка при выставлении старших бит");
            }
            byte master = 128;

            for (int i = from; i <= to; i++)
            {
                if ((source[i] & 128) > 0)
                {
                    master |= (byte)(1 << (i - from));
                }
                else
                {
                    // The byte is below 128 here, so adding 128 just sets bit 7 and cannot
                    // overflow.
                    source[i] = (byte)(source[i] + 128);
                }
            }
            source.Add(master);
        }

        /// <summary>
        /// Joins the first step dot-separated segments. For example, ("a.b.c", 2) gives "a.b". A
        /// step of 0 or less, or one larger than the number of segments, gives null.
        /// </summary>
        internal static string GetIdByStage(string id, int step)
        {
            var stages = id.Split(new char[] { '.' });
            if (stages.Length >= step && step > 0)
            {
                var result = stages[0];
                for (int i = 1; i < step; i++)
                {
                    result += "." + stages[i];
                }
                return result;
                // Return the responce for calling function
            }
            return null;
        }

        // Byte    -> BCD
        // FF      -> FF
        internal static byte[] ByteToBCDEx(byte source)
        {
            // Produces two ASCII hex-digit bytes. For example, 255 becomes "FF", which is {0x46,
            // 0x46}.
            var strByte = source.ToString("X2");
            return Encoding.ASCII.GetBytes(strByte);
        }

        // byte -> FF
        internal static byte BCDToByte(List<byte> source, byte offset)
        {
            // Reads two ASCII characters at offset as hex, the inverse of ByteToBCDEx. It throws
            // if they are not hex digits or if fewer than two bytes remain.
            var byteStr = Encoding.ASCII.GetString(source.GetRange(offset, 2).ToArray());
            return Byte.Parse(byteStr, System.Globalization.NumberStyles.HexNumber);
        }

        // int -> FF
        internal static ushort BCDToUShort(List<byte> source, byte offset)
        {
            // Reads four ASCII hex digits, the inverse of UShortToBCDEx.
            var intStr = Encoding.ASCII.GetString(source.GetRange(offset, 4).ToArray());
            return UInt16.Parse(intStr, System.Globalization.NumberStyles.HexNumber);
        }

        // int -> FF
        internal static int BCDToInt(List<byte> source, byte offset)
        {
            // Reads eight ASCII hex digits. "FFFFFFFF" parses to -1, so IntToBCD(-1) round-trips.
            var intStr = Encoding.ASCII.GetString(source.GetRange(offset, 8).ToArray());
            return Int32.Parse(intStr, System.Globalization.NumberStyles.HexNumber);
        }

        // int -> FF
        internal static byte[] IntToBCD(int source)
        {
            // X8 always gives eight digits, and negative values use two's complement, so -1
            // becomes "FFFFFFFF".
            var intBytes = source.ToString("X8");
            return Encoding.ASCII.GetBytes(intBytes);
        }

        // Short    -> BCD
        internal static byte[] UShortToBCDEx(UInt16 source)
        {
            // X4 pads to four digits, so 10 becomes "000A".
            var BCDString = source.ToString("X4");
            return Encoding.ASCII.GetBytes(BCDString);
        }
    }
}
