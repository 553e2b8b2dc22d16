/*
 * Decodes big-endian integers from byte arrays and uses them to parse two structures: a device's
 * IMEI login packet and a counted list of AVL properties. The overloads that take `ref int offset`
 * advance the caller's cursor as they read. That lets `IMEIPacket` and `AVLProperty.Parse` walk
 * through one buffer in sequence. The integer readers do no bounds checking, so an index past the
 * end throws `IndexOutOfRangeException`. `AVLProperty.Parse` checks the remaining length before
 * every read and throws `ArgumentOutOfRangeException` when the data runs short.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal static class ByteArrayExtension
    {
        /// <summary>
        /// Combines eight bytes with the most significant byte first. For example, bytes 00 00 00
        /// 00 00 00 01 02 give 0x0102 = 258.
        /// </summary>
        internal static ulong GetUInt64Reversed(this byte[] source, int offset = 0)
        {
            return ((ulong)source[offset]     << 56) |
                   ((ulong)source[offset + 1] << 48) |
                   ((ulong)source[offset + 2] << 40) |
                   ((ulong)source[offset + 3] << 32) |
                   ((ulong)source[offset + 4] << 24) |
                   ((ulong)source[offset + 5] << 16) |
                   ((ulong)source[offset + 6] <<  8) | 
                                 source[offset + 7];
        }

        /// <summary>
        /// Each `offset++` is evaluated left to right, so the bytes are taken in order and `offset`
        /// ends eight past its starting value.
        /// </summary>
        internal static ulong GetUInt64Reversed(this byte[] source, ref int offset)
        {
            return ((ulong)source[offset++] << 56) |
                   ((ulong)source[offset++] << 48) |
                   ((ulong)source[offset++] << 40) |
                   ((ulong)source[offset++] << 32) |
                   ((ulong)source[offset++] << 24) |
                   ((ulong)source[offset++] << 16) |
                   ((ulong)source[offset++] <<  8) |
                                 source[offset++];
        }

        /// <summary>
        /// The first byte lands in bit 63, so a leading byte of 0x80 or more gives a negative
        /// result.
        /// </summary>
        internal static long GetInt64Reversed(this byte[] source, int offset = 0)
        {
            return  ((long)source[offset]     << 56) |
                    ((long)source[offset + 1] << 48) |
                    ((long)source[offset + 2] << 40) |
                    ((long)source[offset + 3] << 32) |
                    ((long)source[offset + 4] << 24) |
                    ((long)source[offset + 5] << 16) |
                    ((long)source[offset + 6] <<  8) | 
                                  source[offset + 7];
        }

        /// <summary>
        /// Each byte is promoted to `int` before the shift, so 0x80 &lt;&lt; 24 is a negative
        /// `int`; the cast to `uint` keeps the bit pattern and yields 0x80000000.
        /// </summary>
        internal static uint GetUInt32Reversed(this byte[] source, int offset = 0)
        {
            return (uint)(source[offset]     << 24) |
                   (uint)(source[offset + 1] << 16) |
                   (uint)(source[offset + 2] <<  8) |
                                 source[offset + 3];
        }

        internal static uint GetUInt32Reversed(this byte[] source, ref int offset)
        {
            return (uint)(source[offset++] << 24) |
                                   (uint)(source[offset++] << 16) |
                                   (uint)(source[offset++] <<  8) |
                                             source[offset++];
        }

        /// <summary>
        /// A first byte of 0x80 or more gives a negative `int`; for example, FF FF FF FE gives -2.
        /// </summary>
        internal static int GetInt32Reversed(this byte[] source, int offset = 0)
        {
            return (source[offset]     << 24) |
                           (source[offset + 1] << 16) |
                           (source[offset + 2] <<  8) |
                                         source[offset + 3];
        }

        internal static ushort GetUInt16Reversed(this byte[] source, int offset = 0)
        {
            return (ushort)((source[offset] << 8) | source[offset + 1]);
        }

        /// <summary>
        /// In the default unchecked context the cast wraps, so FF FE (65534) becomes -2.
        /// </summary>
        internal static short GetInt16Reversed(this byte[] source, int offset = 0)
        {
            return (short)((source[offset] << 8) | source[offset + 1]);
        }

        /// <summary>
        /// Reads the high byte and then the low byte, and leaves `offset` two past its start.
        /// </summary>
        internal static ushort GetUInt16Reversed(this byte[] source, ref int offset)
        {
            return (ushort)((source[offset++] << 8) | source[offset++]);
        }
    }

    /// <summary>
    /// Holds the IMEI string a client sends as its first, login, packet.
    /// </summary>
    internal sealed class IMEIPacket
    {
        private const ushort IMEI_LENGTH_OLD = 15;
        private const ushort IMEI_LENGTH_NEW = 17;

        internal readonly string IMEI;

        private IMEIPacket(string imei) { IMEI = imei; }

        /// <summary>
        /// Reads a 2-byte length that must be 15 or 17, then that many bytes as text. For example,
        /// 00 0F followed by 15 bytes leaves `offset` at 17. If the length is wrong or the text is
        /// short, it returns false, but `offset` has already moved past the length field.
        /// </summary>
        internal static bool TryParseIMEI(byte[] raw, ref int offset, out string imei)
        {
            imei = null;

            if (raw.Length - offset < 2) return false;
            ushort length = raw.GetUInt16Reversed(ref offset);
            switch (length)
            {
                case IMEI_LENGTH_OLD:
                if (raw.Length - offset < 15) return false;
                break;
                case IMEI_LENGTH_NEW:
                if (raw.Length - offset < 17) return false;
                break;
                default: return false;
            }

            // The text is decoded with `Encoding.Default`, so the characters produced depend on
            // the runtime's default encoding.
            imei = System.Text.Encoding.Default.GetString(raw, offset, length);
            offset += length;
            return true;
        }

        /// <summary>
        /// Always starts at the beginning of `raw`; any bytes after the IMEI are ignored.
        /// </summary>
        internal static bool TryParse(byte[] raw, out IMEIPacket result)
        {
            int offset = 0;
            if (TryParseIMEI(raw, ref offset, out string imei))
            {
                result = new IMEIPacket(imei);
                return true;
            }

            result = null;
            return false;
        }
    }
    /// <summary>
    /// One IO element of an AVL record: its event id and its raw value bytes.
    /// </summary>
    internal class AVLProperty : IComparable<AVLProperty>
    {
        internal readonly EventIOIDs EventIOID;
        internal readonly IReadOnlyList<byte> Data;

        private AVLProperty(EventIOIDs eventIOID, IEnumerable<byte> data)
        {
            EventIOID = eventIOID;
            // `ToList` enumerates the lazy `Skip`/`Take` sequence at once, so `Data` holds its own
            // copy and does not depend on the source array later.
            Data = data.ToList();
        }

        /// <summary>
        /// Reads a 2-byte count followed by that many elements. When `elementSize` is null, each
        /// element has a 2-byte id, a 2-byte length and then the data; otherwise each has a 2-byte
        /// id and exactly `elementSize` data bytes. For example, with `elementSize` 1 the bytes 00
        /// 02 00 15 03 00 01 00 give ids 0x15=[03] and 0x01=[00], and `index` moves forward 8.
        /// </summary>
        internal static List<AVLProperty> Parse(byte[] raw, ushort? elementSize, ref int index)
        {
            List<AVLProperty> result = new List<AVLProperty>();
            if (index < 0 || raw.Length - index < 2)
                throw new ArgumentOutOfRangeException(nameof(raw), "AVL property count exceeds packet length.");
            ushort elementCount = raw.GetUInt16Reversed(ref index);
            // A count of zero returns an empty list, but `index` has already moved past the count.
            if (elementCount == 0) return result;
            // The header is the id alone when the size is fixed, or the id plus the length when it
            // is not.
            int headerSize = (elementSize == null) ? 4 : 2;
            for (int i = 0; i < elementCount; i++)
            {
                if (raw.Length - index < headerSize)
                    throw new ArgumentOutOfRangeException(nameof(raw), "AVL property header exceeds packet length.");
                var eventIOID = (EventIOIDs)raw.GetUInt16Reversed(ref index);
                var size = (elementSize == null) ? raw.GetUInt16Reversed(ref index) : elementSize.Value;
                if (raw.Length - index < size)
                    throw new ArgumentOutOfRangeException(nameof(raw), "AVL property data exceeds packet length.");
                
                result.Add(new AVLProperty(eventIOID, raw.Skip(index).Take(size)));
                index += size;
            }

            return result;
        }

        /// <summary>
        /// When formatting parameters are registered for this id, they render the value; otherwise
        /// the bytes are shown as space-separated hex.
        /// </summary>
        public override string ToString()
        {
            if (EventIOSync.TryGetParametersSync(EventIOID, out EventIOParamsBase opts))
            {
                string value = opts.GetStringValue(Data);
                return $"AVL ID: {EventIOID} ({(ushort)EventIOID}). Value: {value}";
            }
            else
            {
                return $"AVL ID: {EventIOID} ({(ushort)EventIOID}). Value: {String.Join(" ", Data.Select(b => b.ToString("X2")))}";
            }
        }

        /// <summary>
        /// Returns 0 only when the ids match and the data bytes are equal. It returns -1 for null,
        /// a different id or a different length, and 1 for the same id and length with different
        /// bytes.
        /// </summary>
        public int CompareTo(AVLProperty other)
        {
            if (other == null || EventIOID != other.EventIOID || Data.Count != other.Data.Count) return -1;
            if (!Data.SequenceEqual(other.Data)) return 1;
            return 0;
        }
    }
}
