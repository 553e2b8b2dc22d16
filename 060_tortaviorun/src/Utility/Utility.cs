// Helpers of namespace tortavio.run.Utility that 061's copy of the namespace lacks, written from
// their callers (the frame codec, the audit records, TCPServer.SyncTime, DeviceInfo.GetHashCode).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace tortavio.run.Utility
{
    /// <summary>
    /// The controller's date and time: six bytes, year (from 2000), month, day, hour, minute, second.
    /// </summary>
    internal static class TortavioDateTime
    {
        internal const int SIZE = 6;

        internal static DateTime Parse(byte[] data, int index)
        {
            return new DateTime(2000 + data[index], data[index + 1], data[index + 2],
                data[index + 3], data[index + 4], data[index + 5]);
        }

        internal static byte[] ToBytes(DateTime time)
        {
            return new[] { (byte)(time.Year - 2000), (byte)time.Month, (byte)time.Day,
                (byte)time.Hour, (byte)time.Minute, (byte)time.Second };
        }
    }

    internal static class HashCodeUtility
    {
        /// <summary>Combines the hashes in order; a sequence (not a string) adds its items' hashes.</summary>
        internal static int GetHashForObjects(params object[] objects)
        {
            unchecked
            {
                int hash = 17;
                foreach (var item in objects)
                {
                    var items = item as IEnumerable;
                    hash = hash * 31 + (item is string || items == null ? (item == null ? 0 : item.GetHashCode()) : GetHashForObjects(items.Cast<object>().ToArray()));
                }
                return hash;
            }
        }
    }

    internal static class ByteOrderExtensions
    {
        internal static ushort ToUInt16(this IList<byte> data, int index, bool bigEndian)
        {
            return bigEndian
                ? (ushort)(data[index] << 8 | data[index + 1])
                : (ushort)(data[index + 1] << 8 | data[index]);
        }

        internal static ushort ToUInt16(this byte[] data, int index, bool bigEndian)
        {
            return ToUInt16((IList<byte>)data, index, bigEndian);
        }

        internal static ushort ToUInt16(this List<byte> data, int index, bool bigEndian)
        {
            return ToUInt16((IList<byte>)data, index, bigEndian);
        }

        internal static byte[] GetBytes(this ushort value, bool bigEndian)
        {
            return bigEndian
                ? new[] { (byte)(value >> 8), (byte)value }
                : new[] { (byte)value, (byte)(value >> 8) };
        }
    }
}
