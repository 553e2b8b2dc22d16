/*
 * Describes how field widths and layouts differ between panel models. PanelProtocol picks an
 * IProtocol implementation from the panel type, and the message parsers, User and LogHelper then
 * ask it for the area bitmap size, zone and user number encoding, and log record layout.
 * Protocol640 uses an 8-byte area bitmap, two-byte zone and user numbers and 16-byte log records.
 * Protocol12 uses one-byte fields and 8-byte records. Protocol168 reuses Protocol12 but with a
 * two-byte bitmap and 9-byte records.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.QuadeDor.Protocol.Consts;
using System;
using DRAREREX.QuadeDor.Intellect.Objects;
using DRAREREX.QuadeDor.Protocol.Structs;
using DRAREREX.QuadeDor.Protocol.Messages.Structs;

namespace DRAREREX.QuadeDor.Protocol
{
    internal static class PanelProtocol
    {
        /// <summary>
        /// Elite12 and any unrecognised type get Protocol12.
        /// </summary>
        internal static IProtocol GetProtocol(PanelType type)
        {
            switch (type)
            {
                case PanelType.Elite168: return new Protocol168();
                case PanelType.Elite640: return new Protocol640();
                case PanelType.Elite12:
                default:
                    return new Protocol12();
            }
        }
    }

    internal class Protocol640 : IProtocol
    {
        #region IProtocol implementation

        /// <summary>
        /// Eight bytes, giving 64 areas.
        /// </summary>
        public int AreaBitmapLength
        {
            get { return 8; }
        }

        public int ZoneNumberLength
        {
            get { return 2; }
        }

        public Int32 MaxUserNumber
        {
            get
            {
                return 0xFFFF;
            }
        }

        /// <summary>
        /// Reads AreaBitmapLength bytes from index as a little-endian 64-bit mask and returns the
        /// 1-based number of each set bit. Example: bytes 0x05, 0x01, then zeros set bits 0, 2 and
        /// 8, giving areas 1, 3 and 9.
        /// </summary>
        public byte[] GetAreaBitmap(byte[] data, int index)
        {
            var result = new List<byte>();
            long bitMask = 0;
            for (int i = 0; i < AreaBitmapLength; i++)
            {
                // The cast to long before shifting is what lets bytes beyond the fourth land in
                // the high bits.
                bitMask += (long)data[i + index] << 8 * i;
            }

            for (byte i = 0; i < AreaBitmapLength * 8; i++)
            {
                // 1L is needed so that shifts above 31 reach the high bytes.
                if ((bitMask & 1L << i) != 0)
                {
                    result.Add((byte)(i + 1));
                }
            }

            return result.ToArray();
        }


        /// <summary>
        /// Inverse of the decoder: area n sets bit (n - 1) % 8 of byte (n - 1) / 8, so area 9 sets
        /// bit 0 of byte 1. Area numbers must be 1–64, since 0 or anything above indexes outside
        /// the array and throws. Duplicate numbers are harmless.
        /// </summary>
        public IEnumerable<byte> GetAreaBitmap(params byte[] areaNumbers)
        {
            var result = new byte[AreaBitmapLength];
            foreach (byte areaNumber in areaNumbers)
            {
                result[(areaNumber - 1) / 8] |= (byte)(1 << ((areaNumber - 1) % 8));
            }

            return result;
        }

        /// <summary>
        /// Splits the data into 16-byte records and drops a trailing partial record. Parameter is
        /// little-endian from bytes 2–3, partitions big-endian from bytes 4–5, and the timestamp an
        /// Int32 from bytes 6–9.
        /// </summary>
        public IEnumerable<RawLogMessage> GetRawLogMessages(byte[] rawEventData)
        {
            for (int i = 0; i < rawEventData.Length; i += 16)
            {
                if (i + 16 > rawEventData.Length)
                {
                    yield break;
                }

                yield return new RawLogMessage
                {
                    EventType = rawEventData[i],
                    GroupType = rawEventData[i + 1],
                    Parameter = (rawEventData[i + 3] << 8) + rawEventData[i + 2],
                    Partitions = (rawEventData[i + 4] << 8) + rawEventData[i + 5],
                    DateTimeValue = BitConverter.ToInt32(rawEventData, i + 6)
                };
            }
        }

        /// <summary>
        /// User numbers are big-endian, so bytes 0x01, 0x2C give 300. The encoder below writes the
        /// same order.
        /// </summary>
        public int GetUserNumber(byte[] data, int index)
        {
            return (data[index] << 8) + data[index + 1];
        }

        public byte[] GetUserNumber(int number)
        {
            return new[] { (byte)((number >> 8) & 0xFF), (byte)(number & 0xFF) };
        }

        /// <summary>
        /// Zone numbers are read in BitConverter (machine) order, unlike user numbers.
        /// </summary>
        public int GetZoneNumber(byte[] data, int index)
        {
            return BitConverter.ToUInt16(data, index);
        }

        /// <summary>
        /// Convert.ToUInt16 throws OverflowException for numbers outside 0–65535.
        /// </summary>
        public byte[] GetZoneNumber(int zoneNumber)
        {
            return BitConverter.GetBytes(Convert.ToUInt16(zoneNumber));
        }
        #endregion
    }

    /// <summary>
    /// Same as Protocol12 except for two things. The area bitmap is two bytes (16 areas), which
    /// Protocol12's bitmap methods pick up through the virtual property. The log record layout also
    /// differs.
    /// </summary>
    internal class Protocol168 : Protocol12
    {
        public override int AreaBitmapLength
        {
            get { return 2; }
        }

        /// <summary>
        /// 9-byte records. Parameter is byte 2, partitions take their high byte from byte 8 and
        /// their low byte from byte 3, and the timestamp comes from bytes 4–7.
        /// </summary>
        public override IEnumerable<RawLogMessage> GetRawLogMessages(byte[] rawEventData)
        {
            for (int i = 0; i < rawEventData.Length; i += 9)
            {
                if (i + 9 > rawEventData.Length)
                {
                    yield break;
                }

                yield return new RawLogMessage
                {
                    EventType = rawEventData[i],
                    GroupType = rawEventData[i + 1],
                    Parameter = rawEventData[i + 2],
                    Partitions = (rawEventData[i + 8] << 8) + rawEventData[i + 3],
                    DateTimeValue = BitConverter.ToInt32(rawEventData, i + 4)
                };
            }
        }
    }

    internal class Protocol12 : IProtocol
    {
        #region IProtocol implementation

        /// <summary>
        /// Virtual so that Protocol168 can widen it.
        /// </summary>
        public virtual int AreaBitmapLength
        {
            get { return 1; }
        }

        public int ZoneNumberLength
        {
            get { return 1; }
        }

        public Int32 MaxUserNumber
        {
            get { return 0xFF; }
        }


        public byte[] GetAreaBitmap(byte[] data, int index)
        {
            // BitArray reads the bytes in order, so byte 0 supplies areas 1 to 8, as the encoder
            // below writes them.
            return new BitArray(data.Skip(index).Take(AreaBitmapLength).ToArray()).Cast<bool>()
                .Select((s, i) => new { s, i })
                .Where(e => e.s)
                .Select(e => (byte)(e.i + 1))
                .ToArray();
        }

        /// <summary>
        /// Uses the same bit layout as the decoder. Areas must be 1 through 8 × AreaBitmapLength.
        /// </summary>
        public IEnumerable<byte> GetAreaBitmap(params byte[] areaNumbers)
        {
            var result = new byte[AreaBitmapLength];
            foreach (byte areaNumber in areaNumbers)
            {
                result[(areaNumber - 1) / 8] |= (byte)(1 << ((areaNumber - 1) % 8));
            }

            return result;
        }

        /// <summary>
        /// 8-byte records. Partitions keep only the low seven bits of byte 3.
        /// </summary>
        public virtual IEnumerable<RawLogMessage> GetRawLogMessages(byte[] rawEventData)
        {
            for (int i = 0; i < rawEventData.Length; i += 8)
            {
                if (i + 8 > rawEventData.Length)
                {
                    yield break;
                }

                yield return new RawLogMessage
                {
                    EventType = rawEventData[i],
                    GroupType = rawEventData[i + 1],
                    Parameter = rawEventData[i + 2],
                    Partitions = rawEventData[i + 3] & 0x7F,
                    DateTimeValue = BitConverter.ToInt32(rawEventData, i + 4)
                };
            }
        }

        public int GetUserNumber(byte[] data, int index)
        {
            return data[index];
        }

        /// <summary>
        /// Only the low byte is kept, so 300 becomes 44.
        /// </summary>
        public byte[] GetUserNumber(int number)
        {
            return new[] { (byte)(number & 0xFF) };
        }

        public int GetZoneNumber(byte[] data, int index)
        {
            return data[index];
        }

        public byte[] GetZoneNumber(int zoneNumber)
        {
            // Only the low byte is kept, as for user numbers.
            return new[] { (byte)(zoneNumber & 0xFF) };
        }
        #endregion
    }
}
