/*
 * Static helpers for Modbus values, keeping no state: big-endian byte conversion, the Modbus
 * CRC-16, text formatting and parsing of values in decimal, hex or binary, and reading per-index
 * format settings from a Msg. It also builds a debug dump of a register value's raw and processed
 * bytes.
 */
using DRAREREX.Misc;
using QuadeDor.modbuswrapper_run.Protocol;
using QuadeDor.modbuswrapper_run.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuadeDor.modbuswrapper_run.Utility
{
    static class Utils
    {
        private const uint CRC_INIT = 0xFFFF;
        private const uint CRC_XOR_POLINOM = 0xA001;

        /// <summary>
        /// Reads big-endian; an index too close to the end returns 0 instead of throwing, so a
        /// missing value reads as 0.
        /// </summary>
        internal static UInt16 ToUint16(IEnumerable<byte> data, int index)
        {
            var lo = data.ToList();
            if (lo.Count() <= (index + 1))
            {
                return 0;
            }
            return (UInt16)((lo.ElementAt(index) << 8) | lo.ElementAt(index + 1));
        }

        internal static UInt32 ToUint32(IEnumerable<byte> data, int index, bool invert = false)
        {
            var lst = data.ToList();
            if (lst.Count() <= (index + 3))
            {
                return 0;
            }
            // By default the word at index + 2 is the high word, so bytes 00 01 00 02 give
            // 0x00020001; with invert true the word at index is high, giving 0x00010002.
            var val = (UInt32)((ToUint16(lst, invert ? index : index + 2) << 16) |
                                ToUint16(lst, invert ? index + 2 : index));
            return val;
        }

        internal static IEnumerable<byte> GetBytes(UInt16 data)
        {
            return (new List<byte> { (byte)(data >> 8), (byte)(data & 0xFF) });
        }

        /// <summary>
        /// Modbus CRC-16: starts at 0xFFFF and, for each byte, XORs it in and shifts eight times,
        /// applying the reflected polynomial 0xA001 whenever the low bit is 1; an empty list
        /// returns 0xFFFF.
        /// </summary>
        internal static UInt16 CalculateCrc(List<byte> data)
        {
            uint crc = CRC_INIT;

            foreach (var d in data)
            {
                crc ^= d;

                for (uint i = 0; i < 8; i++)
                {
                    if ((crc & 0x0001) == 0x0001)
                    {
                        crc = (crc >> 1) ^ CRC_XOR_POLINOM;
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
            }
            return (UInt16)crc;
        }
        #region ToString
        internal static string ToHexString(ushort value)
        {
            return value.ToString("X4");
        }

        internal static string ToHexString(uint value)
        {
            return value.ToString("X8");
        }

        /// <summary>
        /// Splits a value into 16 entries named name0 to name15, each holding 1 or 0; name "B" with
        /// value 5 gives B0=1, B1=0 and B2=1, and the rest are 0.
        /// </summary>
        internal static Dictionary<string, object> ToBinParams(string name, ushort value)
        {
            var resDict = new Dictionary<string, object>();
            for (var i = 0; i < 16; ++i)
            {
                var bitMask = 1 << i;
                resDict.Add($"{name}{i}", ((value & bitMask) == bitMask) ? 1 : 0);
            }

            return resDict;
        }

        /// <summary>
        /// The inverse of ToBinParams: bit i is set when the parameter name followed by i reads as
        /// true.
        /// </summary>
        internal static ushort ParseBinFormat(Msg msg, string name)
        {
            ushort res = 0;
            for (var i = 0; i < 16; ++i)
            {
                res |= (ushort)(msg.GetParamAsBool($"{name}{i}") ? (1 << i) : 0);
            }

            return res;
        }

        /// <summary>
        /// Bin has no case for uint and falls through to decimal.
        /// </summary>
        internal static string ToFormatString(uint value, ValueFormat format)
        {
            switch (format)
            {
                case ValueFormat.Hex:
                    return $"0x{ToHexString(value)}";
                default:
                    return value.ToString();
            }
        }

        internal static string ToFormatString(ushort value, ValueFormat format)
        {
            switch (format)
            {
                case ValueFormat.Bin:
                    return $"0b{ToBinString(value)}";
                case ValueFormat.Hex:
                    return $"0x{ToHexString(value)}";
                default:
                    return $"{value}";
            }
        }

        internal static string ToBinString(ushort value)
        {
            // Emits bits 15 down to 0, always 16 digits, so 5 becomes 0000000000000101.
            return String.Join("", Enumerable.Range(0, 16).Select(i => 1 << (15 - i)).Select(i => ((value & i) != i) ? 0 : 1));
        }
        #endregion


        #region GV.
        internal static Color GetFmtColor(Msg prms, int idx, string prm, string table)
        {
            return Color.FromMFCARGB(GetFmtInt(prms, idx, prm, table));
        }

        internal static int GetFmtInt(Msg prms, int idx, string prm, string table)
        {
            return prms.GetParamAs<int>(table, prm, idx, Convert.ToInt32);
        }

        internal static string GetFmtStr(Msg prms, int idx, string prm, string prefix)
        {
            return prms.GetParam(prefix, prm, idx);
        }

        /// <summary>
        /// In Bin the rightmost character is bit 0, so "101" gives 5; only 0 and 1 are accepted, at
        /// most 32 characters, and an empty string fails.
        /// </summary>
        internal static bool TryParseFmtVal(string str, ValueFormat format, out uint value)
        {
            switch (format)
            {
                case ValueFormat.Bin:
                    value = 0;
                    if (str.Length > 32)
                    {
                        return false;
                    }
                    for (int i = str.Length - 1, j = 0; i >= 0 && j < 32; --i, ++j)
                    {
                        if (str.ElementAt(i) == '1')
                        {
                            value |= (uint)(1 << j);
                        }
                        else if (str.ElementAt(i) != '0')
                        {
                            return false;
                        }
                    }
                    return str.Length > 0;
                case ValueFormat.Hex:
                    // Accepts hex digits only, without a 0x prefix, since NumberStyles.HexNumber
                    // does not allow one.
                    return UInt32.TryParse(str, System.Globalization.NumberStyles.HexNumber, null, out value);
                default:
                    return UInt32.TryParse(str, out value);
            }
        }

        /// <summary>
        /// Writes bytes from last to first, each with its most significant bit first, with an
        /// apostrophe after each; {0x01, 0x80} gives 0b'10000000'00000001'.
        /// </summary>
        private static string getBinDebug(byte[] raw)
        {
            var sb = new StringBuilder("0b'");

            for (int i = raw.Length - 1; i >= 0; --i)
            {
                var b = raw[i];
                for (int j = 7; j >= 0; --j)
                {
                    sb.Append((b >> j & 0b1) == 0b1 ? '1' : '0');
                }

                sb.Append('\'');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds six lines from resource format strings: the value, its runtime type name, both
        /// raw arrays as hex pairs, then both arrays in binary.
        /// </summary>
        internal static string GetDebugString(RegisterValue settings)
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(Resources.MDL_DEBUG_S1_FMT, settings.Value));
            sb.AppendLine(string.Format(Resources.MDL_DEBUG_S2_FMT, settings.Value.GetType().Name));
            sb.AppendLine(string.Format(Resources.MDL_DEBUG_S3_FMT, string.Join(String.Empty, settings.InitialRaw.Select(b => b.ToString("X2")))));
            sb.AppendLine(string.Format(Resources.MDL_DEBUG_S4_FMT, string.Join(String.Empty, settings.PostOperatedRaw.Select(b => b.ToString("X2")))));
            sb.AppendLine(string.Format(Resources.MDL_DEBUG_S5_FMT, getBinDebug(settings.InitialRaw)));
            sb.AppendLine(string.Format(Resources.MDL_DEBUG_S6_FMT, getBinDebug(settings.PostOperatedRaw)));

            return sb.ToString();
        }
        #endregion
    }
}
