/*
 * Holds shared helpers for reading and writing the type-length-value frames of SNMP messages,
 * along with conversions for integers, IP addresses, floating opaque values and OID names.
 * checkFrame is the single frame reader: it reads a tag, a short or long length and the data, and
 * advances a caller's index so frames can be read one after another. CreateFrame is the matching
 * writer. Integers travel big-endian in minimal form, so each Get helper pads and reverses into
 * the little-endian order BitConverter reads, and each Set helper reverses and trims. The static
 * constructor loads a MIB name tree once; if that fails it throws, and every later use of the
 * class fails.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Collections.ObjectModel;
using QuadeDor.snmpwrapper_run.Properties;

using DRAREREX.Misc;

namespace QuadeDor
{
    internal static class Utils
    {
        private static MIBTreeItem _mibRootItem;

        /// <summary>
        /// Engine ids are octet strings kept one character per byte (ISO-8859-1), in packets and
        /// key localization alike, so bytes above 127 survive.
        /// </summary>
        internal static readonly Encoding EngineIdEncoding = Encoding.GetEncoding(28591);

        static Utils()
        {
            _mibRootItem = MIBTreeHelper.XmlToItem(Resources.MIBTree);
            if (_mibRootItem == null)
            {
                throw new System.InvalidProgramException("Unable to parse MIB tree");
            }
        }

        internal static string GetNearestKnownName(ReadOnlyCollection<uint> data, bool insertNewLines = false)
        {
            // OIDs whose first arc is not 1 are returned as plain numbers, joined by '.' or by
            // '\r'; an empty collection makes First throw.
            if (data.First() != 0x01) return string.Join(insertNewLines ? "\r" : ".", data);           
            var currItem = _mibRootItem;
            var i = 1;
            for(; i < data.Count;++i)
            {
                var found = currItem.Children.FirstOrDefault(c => c.Index == data[i]);
                if (found == null) break;
                currItem = found;
            }            
            return string.Format("{0}{1}{2}", insertNewLines ? currItem.ToStairsString() : currItem.ToString(), insertNewLines ? "\r" : ".", string.Join(insertNewLines ? "\r" : ".", data.Skip(i)));              
        }

        internal static IPAddress GetIPAddress(List<byte> data)
        {
            // Any length other than four bytes yields IPAddress.None instead of an error.
            if (data.Count != 4)
            {
                return IPAddress.None;
            }
            return new IPAddress(data.ToArray());
        }

        internal static List<byte> SetIPAddress(IPAddress ipAddress)
        {
            // Non-IPv4 addresses are written as the bytes of IPAddress.None, 255.255.255.255.
            var ip = (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork ? ipAddress : IPAddress.None);
            return ip.GetAddressBytes().ToList();
        }

        internal static int GetReversedInt(List<byte> data)
        {
            var d = new List<byte>(data);
            d.Reverse();
            // After reversal, the most significant byte is last, and its top bit sets the fill.
            // For example, FF 38 reverses to 38 FF, pads to 38 FF FF FF and reads as -200.
            var isNegative = (d.Last() & 0x80) != 0;
            while (d.Count < 4)
            {
                d.Insert(d.Count, (byte)(isNegative ? 0xFF : 0x00));
            }
            return BitConverter.ToInt32(d.ToArray(), 0);
        }

        internal static List<byte> SetReversedInt(int value)
        {
            var d = BitConverter.GetBytes(value).Reverse().ToArray();
            // Leading FF or 00 bytes are dropped while the next byte keeps the same sign bit, and
            // at least one byte always remains. So -200 gives FF 38, 128 gives 00 80 and 0 gives
            // 00.
            return (value < 0 ? d.SkipWhile((b, i) => b == 0xFF && i < 3 && (d[i+1] & 0x80) == 0x80) : d.SkipWhile((b, i) => b == 0x00 && i < 3 && (d[i+1] & 0x80) == 0x00)).ToList();
        }

        internal static UInt64 GetReversedUInt64(List<byte> data)
        {
            var d = new List<byte>(data);
            // Short values are zero-padded at the front, and a nine-byte value with a leading 00
            // sign byte still reads correctly, because BitConverter takes the first eight,
            // low-order, bytes after reversal.
            while (d.Count < 8)
            {
                d.Insert(0, (byte)0x00);
            }
            d.Reverse();
            return BitConverter.ToUInt64(d.ToArray(), 0);
        }
		
		internal static object GetOpaque(List<byte> data, out SNMPFrame customType)
        {
		    customType = 0;
            var index = 1;
            // The opaque body is a 9F prefix byte followed by an inner frame, as SetOpaque writes,
            // so reading starts at index 1 on the inner tag. A body shorter than four bytes, or
            // one with an undefined inner tag, yields null.
            if (data.Count <= 3 || !Enum.IsDefined(typeof(SNMPFrame), data[index]))
            {
                return null;
            }

            customType = (SNMPFrame)data[1];
            List<byte> rawValue;

            // The expected tag is the one just peeked, so the tag check always agrees; the out
            // argument rewrites customType with the same value.
            if (CheckFrame(data, customType, ref index, out customType, out rawValue))
            {
                // The bytes are reversed into little-endian order; too few data bytes, such as
                // three for a Float, make BitConverter throw.
                rawValue.Reverse();
                switch (customType)
                {
                    case SNMPFrame.Float:
                        return BitConverter.ToSingle(rawValue.ToArray(), 0);
                    case SNMPFrame.Double:
                        return BitConverter.ToDouble(rawValue.ToArray(), 0);
                    default:
                        // Other defined inner types throw rather than return null; TryParse's
                        // catch turns this into a failed parse.
                        throw new Exception(string.Format("Custom type {0} is not supported", customType));
                }
            }
            return null;
        }
		
		internal static List<byte> SetOpaque(double value)
        {
            //9F 79 08 [ DATA ]
            var data = new List<byte> { 0x9F, 0x79, 0x08 };
            // The IEEE-754 bytes are written big-endian, so 1.0 gives 3F F0 00 00 00 00 00 00.
            data.AddRange(BitConverter.GetBytes(value).Reverse());
            return data;
        }

        internal static List<byte> SetOpaque(float value)
        {
            //9F 78 04 [DATA]
            var data = new List<byte> { 0x9F, 0x78, 0x04 };
            // 1.0f gives 3F 80 00 00 after the prefix.
            data.AddRange(BitConverter.GetBytes(value).Reverse());
            return data;
        }

        internal static uint GetReversedUInt(List<byte> data)
        {
            var d = new List<byte>(data);
            while (d.Count < 4)
            {
                // As with the 64-bit reader, a five-byte value with a leading 00 still reads
                // correctly from its four low-order bytes.
                d.Insert(0, (byte)0x00);
            }
            d.Reverse();
            return BitConverter.ToUInt32(d.ToArray(), 0);
        }

        internal static List<byte> SetReversedUInt64(UInt64 value)
        {
            var cut = BitConverter.GetBytes(value).Reverse().ToArray();
            // The sign-bit rule keeps a leading 00 when the next byte is 80 or above, and at least
            // one byte stays. So 200 gives 00 C8 and 0 gives 00.
            return cut.SkipWhile((b, i) => b == 0x00 && i < 7 && (cut[i+1] & 0x80) == 0x00).ToList();
        }

        private static bool checkFrame(List<byte> raw, SNMPFrame? expectedFrame, ref int index, out SNMPFrame frame, out List<byte> frameData, out int indexOfDataBegin)
        {
            frame = 0;
            indexOfDataBegin = 0;
            frameData = null;
            // The tag and the first length byte must both be present.
            if (raw.Count < index + 2)
            {
                return false;
            }

            if (!Enum.IsDefined(typeof(SNMPFrame), raw[index]))
            {
                return false;
            }
            frame = (SNMPFrame)raw[index++];

            int lengthLength = raw[index++];
            // In long form, 0x8N means the next N bytes hold the length big-endian, so 82 01 2C is
            // 300. The byte 0x80 itself is read as a plain length of 128.
            if (lengthLength > 0x80)
            {
                var lengthBytes = lengthLength & 0x7F;
                if (raw.Count - index < lengthBytes)
                {
                    return false;
                }
                var s = new List<byte>(raw.GetRange(index, lengthBytes));
                s.Reverse();
                index += (byte)(lengthLength & 0x7F);
                // More than four length bytes are allowed only if the extra high-order bytes,
                // which sit past position 4 after reversal, are all zero.
                if (s.Skip(4).Any(b => b != 0))
                {
                    return false;
                }
                while (s.Count < 4)
                {
                    s.Add((byte)0);
                }
                lengthLength = BitConverter.ToInt32(s.ToArray(), 0);
            }
		    // A four-byte length with its top bit set comes out negative and is rejected, as is
		    // any length longer than the bytes remaining.
		    if (lengthLength < 0 || raw.Count - index < lengthLength)
		    {
		        return false;
		    }

		    indexOfDataBegin = index;
		    frameData = raw.GetRange(index, lengthLength);
		    index += lengthLength;
            // The tag is checked only after the frame is consumed, so on a mismatch the index has
            // already moved past the frame and frameData is filled.
            if (expectedFrame.HasValue && expectedFrame.Value != frame)
		    {
		        return false;
		    }
		    return true;
        }

        internal static bool CheckFrame(List<byte> raw, SNMPFrame? expectedFrame, ref int index, out SNMPFrame frame, out List<byte> frameData)
        {
            int indexOfDataBegin;
            return checkFrame(raw, expectedFrame, ref index, out frame, out frameData, out indexOfDataBegin);
        }

        /// <summary>
        /// Also reports where the frame's data begins in raw; GetSNMPVersion uses this to locate
        /// the message body.
        /// </summary>
        internal static bool CheckFrame(List<byte> raw, SNMPFrame? expectedFrame, ref int index, out SNMPFrame frame, out List<byte> frameData, out int indexOfDataBegin)
        {
            return checkFrame(raw, expectedFrame, ref index, out frame, out frameData, out indexOfDataBegin);
        }

        internal static SNMPVersion GetSNMPVersion(List<byte> data, out List<byte> snmpSequence, out int indexOfSequence)
        {
            var index = 0;
            indexOfSequence = 0;
            SNMPFrame frame;
            List<byte> value;
            // The whole datagram must be one Sequence frame, and the first frame inside it must be
            // the version integer.
            if (!CheckFrame(data, SNMPFrame.Sequence, ref index, out frame, out snmpSequence, out indexOfSequence))
            {
                return SNMPVersion.Bad;
            }
            index = 0;
            if (!CheckFrame(snmpSequence, SNMPFrame.Integer,
                      ref index, out frame, out value) ||
                      value.Count == 0 ||
                      !Enum.IsDefined(typeof(SNMPVersion), value[0]))
            {
                // Only the first data byte is cast to the version, so only values defined in
                // SNMPVersion are accepted.
                return SNMPVersion.Bad;
            }
            return (SNMPVersion)value[0];
        }

        internal static List<byte> CreateFrame(SNMPFrame frameType, IEnumerable<byte> frameData = null)
        {
            if (frameData == null || !frameData.Any())
            {
                // Null or empty data gives just the tag and a zero length.
                return new List<byte> { (byte)frameType, 0x00 };
            }
            var result = frameData.ToList();
            // Lengths of 128 and up use long form: 300 data bytes become 82 01 2C before the data,
            // with leading zero bytes of the count removed.
            if (frameData.Count() >= 128)
            {
                var count = BitConverter.GetBytes(frameData.Count()).Reverse().SkipWhile(i => i == 0).ToList();
                count.Insert(0, (byte)(count.Count | 0x80));
                result.InsertRange(0, count);
            }
            else
            {
                // Shorter lengths fit the short form as a single byte.
                result.Insert(0, (byte)frameData.Count());
            }
            result.Insert(0, (byte)frameType);
            return result;
        }

        internal static List<byte> CreateFrame(SNMPFrame frameType, byte frameData)
        {
            return CreateFrame(frameType, new List<byte>() { frameData });
        }

        internal static int GetFmtInt(Msg prms, int idx, string prm, string table)
        {
            return prms.GetParamAs<int>(table, prm, idx, Convert.ToInt32);
        }
        internal static string GetFmtStr(Msg prms, int idx, string prm, string prefix)
        {
            return prms.GetParam(prefix, prm, idx);
        }

        internal static string GetMIBFromOID(string strOID)
        {
            // Blank text, or text with anything but digits and dots, yields an empty string. An
            // empty or oversized arc, as in "1..3", returns the input unchanged.
            if (string.IsNullOrWhiteSpace(strOID) || !strOID.All(c => char.IsDigit(c) || c == '.'))
                return string.Empty;

            var splitted = strOID.Split('.');
            var lstOID = new List<uint>();
            for (int i = 0; i < splitted.Length; i++)
            {
                uint currNum;
                if (!uint.TryParse(splitted[i], out currNum))
                    return strOID;

                lstOID.Add(currNum);
            }
            return new SNMPOID(lstOID).ToStairsString();
        }
    }
}
