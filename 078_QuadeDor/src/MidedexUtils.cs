/*
 * Static helpers for the protocol layer. They sort event codes by source, convert clock values to
 * and from a seven-byte BCD layout, give the input and output counts for each device type, map
 * device types to node type names and decode text fields. The type names returned here must stay
 * in step with the keys of Program's createDelegate, because those keys pick the node class.
 */
using JaldeRen;
using System;
using System.Collections.Generic;

namespace QuadeDor
{
	internal static class MidedexUtils
	{
		/// <summary>
		/// Filled once in the static constructor; Dictionary.Add throws on a repeated key, so each
		/// code may appear in only one group.
		/// </summary>
		internal static Dictionary<byte, TroubleSources> _evSrcDict;
		static MidedexUtils()
		{
			_evSrcDict = new Dictionary<byte, TroubleSources>();
			// Source: Panel
			_evSrcDict.Add(0x01, TroubleSources.Panel);
			_evSrcDict.Add(0x0B, TroubleSources.Panel);
			_evSrcDict.Add(0x10, TroubleSources.Panel);
			_evSrcDict.Add(0x12, TroubleSources.Panel);
			_evSrcDict.Add(0x1F, TroubleSources.Panel);
			_evSrcDict.Add(0x20, TroubleSources.Panel);
			_evSrcDict.Add(0x21, TroubleSources.Panel);
			_evSrcDict.Add(0x22, TroubleSources.Panel);
			_evSrcDict.Add(0x23, TroubleSources.Panel);
			_evSrcDict.Add(0x24, TroubleSources.Panel);
			_evSrcDict.Add(0x25, TroubleSources.Panel);
			_evSrcDict.Add(0x26, TroubleSources.Panel);
			_evSrcDict.Add(0x27, TroubleSources.Panel);
			_evSrcDict.Add(0x29, TroubleSources.Panel);
			_evSrcDict.Add(0x2A, TroubleSources.Panel);
			_evSrcDict.Add(0x2B, TroubleSources.Panel);
			_evSrcDict.Add(0x2C, TroubleSources.Panel);
			_evSrcDict.Add(0x2D, TroubleSources.Panel);
			_evSrcDict.Add(0x2F, TroubleSources.Panel);
			_evSrcDict.Add(0x30, TroubleSources.Panel);
			_evSrcDict.Add(0x31, TroubleSources.Panel);
			_evSrcDict.Add(0x32, TroubleSources.Panel);
			_evSrcDict.Add(0xC3, TroubleSources.Panel);
			_evSrcDict.Add(0xF8, TroubleSources.Panel);
			_evSrcDict.Add(0xF9, TroubleSources.Panel);
			// Source: Zone
			_evSrcDict.Add(0x04, TroubleSources.Zone);
			_evSrcDict.Add(0x08, TroubleSources.Zone);
			_evSrcDict.Add(0x09, TroubleSources.Zone);
			_evSrcDict.Add(0x13, TroubleSources.Zone);
			// Source: Device
			_evSrcDict.Add(0x02, TroubleSources.Device);
			_evSrcDict.Add(0x03, TroubleSources.Device);
			_evSrcDict.Add(0x05, TroubleSources.Device);
			_evSrcDict.Add(0x06, TroubleSources.Device);
			_evSrcDict.Add(0x0A, TroubleSources.Device);
			_evSrcDict.Add(0x0C, TroubleSources.Device);
			_evSrcDict.Add(0x0D, TroubleSources.Device);
			_evSrcDict.Add(0x0E, TroubleSources.Device);
			_evSrcDict.Add(0x14, TroubleSources.Device);
			_evSrcDict.Add(0x15, TroubleSources.Device);
			_evSrcDict.Add(0x16, TroubleSources.Device);
			_evSrcDict.Add(0x17, TroubleSources.Device);
			_evSrcDict.Add(0x18, TroubleSources.Device);
			_evSrcDict.Add(0x19, TroubleSources.Device);
			_evSrcDict.Add(0x1A, TroubleSources.Device);
			_evSrcDict.Add(0x1B, TroubleSources.Device);
			_evSrcDict.Add(0x1C, TroubleSources.Device);
			_evSrcDict.Add(0x1D, TroubleSources.Device);
			_evSrcDict.Add(0x1E, TroubleSources.Device);
			_evSrcDict.Add(0x28, TroubleSources.Device);
			_evSrcDict.Add(0xFE, TroubleSources.Device);
			// Source: Loop
			_evSrcDict.Add(0x0F, TroubleSources.Loop);
			_evSrcDict.Add(0x11, TroubleSources.Loop);
			_evSrcDict.Add(0x2E, TroubleSources.Loop);
			_evSrcDict.Add(0xF1, TroubleSources.Loop);
			_evSrcDict.Add(0xF2, TroubleSources.Loop);
			// Source: Input
			_evSrcDict.Add(0x07, TroubleSources.Input);
		}

		internal static TroubleSources GetEventSrcTypeById(byte id)
		{
			// Codes absent from the table yield Unknown, which MidedexLoop.ProcessEvent ignores.
			if (!_evSrcDict.ContainsKey(id)) return TroubleSources.Unknown;
			return _evSrcDict[id];
		}

		internal static List<byte> GetCurDateTimeMidedexBytes()
		{
			// The layout is second, minute, hour, day of week, day, month and two-digit year, each
			// in BCD; e.g. 14:05:09 gives 0x09, 0x05, 0x14. DayOfWeek counts Sunday as 0.
			var urrDt = DateTime.Now;
			return new List<byte>
			{
				BSDParser.toBCD((byte)urrDt.Second),
				BSDParser.toBCD((byte)urrDt.Minute),
				BSDParser.toBCD((byte)urrDt.Hour),
				BSDParser.toBCD((byte)urrDt.DayOfWeek),
				BSDParser.toBCD((byte)urrDt.Day),
				BSDParser.toBCD((byte)urrDt.Month),
				BSDParser.toBCD((byte)(urrDt.Year - 2000))
			};
		}

		internal static bool TryParseMidedexDateTime(List<byte> data, out DateTime dt)
		{
			if (data.Count != 7)
			{
				dt = DateTime.Now;
				return false;
			}
			try
			{
				// Reads the layout written by GetCurDateTimeMidedexBytes but ignores index 3, the
				// day of week.
				dt = new DateTime(2000 + BSDParser.fromBCD(data[6]), BSDParser.fromBCD(data[5]), BSDParser.fromBCD(data[4]), BSDParser.fromBCD(data[2]), BSDParser.fromBCD(data[1]), BSDParser.fromBCD(data[0]));
				return true;
			}
			catch
			{
				// Field values the DateTime constructor rejects, such as month 0, end up here and
				// fall back to the current time.
				dt = DateTime.Now;
				return false;
			}
		}

		internal static Tuple<byte, string, byte, string> GetIODeviceInOutParams(DeviceTypes type)
		{
			// The result is (input count, input type, output count, output type); missing sides
			// keep 0 and an empty string, e.g. FD7203R gives (0, empty, 1, MIDEDEX_FD7203R_OUT).
			byte inCount = 0, outCount = 0;
			string inType = string.Empty, outType = string.Empty;
			switch (type)
			{
				case DeviceTypes.FD7203:
					inCount = 3; inType = "MIDEDEX_FD7203_IN";
					outCount = 5; outType = "MIDEDEX_FD7203_OUT";
					break;
				case DeviceTypes.FD7203IO:
					inCount = 1; inType = "MIDEDEX_FD7203IO_IN";
					outCount = 1; outType = "MIDEDEX_FD7203IO_OUT";
					break;
				case DeviceTypes.FD7203O:
					inCount = 8; inType = "MIDEDEX_FD7203O_IN";
					outCount = 14; outType = "MIDEDEX_FD7203O_OUT";
					break;
				case DeviceTypes.FD7203R:
					outCount = 1; outType = "MIDEDEX_FD7203R_OUT";
					break;
				case DeviceTypes.FD7203OC:
					outCount = 1; outType = "MIDEDEX_FD7203OC_OUT";
					break;
				// Both FD7204 variants share one output type name.
				case DeviceTypes.FD7204S:
				case DeviceTypes.FD7204A:
					outCount = 1; outType = "MIDEDEX_FD7204_OUT";
					break;
				default:
					break;
			}
			return new Tuple<byte, string, byte, string>(inCount, inType, outCount, outType);
		}

		internal static bool IsSimpleDeviceType(DeviceTypes type)
		{
			// Types in neither this list nor the one in IsIODeviceType make both checks return
			// false.
			if (type == DeviceTypes.FD71 || type == DeviceTypes.FD7201 || type == DeviceTypes.FD7202 ||
				type == DeviceTypes.FD7203T || type == DeviceTypes.FD7204T || type == DeviceTypes.FD72 ||
				type == DeviceTypes.FD7202R || type == DeviceTypes.FD7202L)
				return true;
			return false;
		}

		internal static bool IsIODeviceType(DeviceTypes type)
		{
			switch (type)
			{
				case DeviceTypes.FD7204S:
				case DeviceTypes.FD7203R:
				case DeviceTypes.FD7203OC:
				case DeviceTypes.FD7204A:
				case DeviceTypes.FD7203IO:
				case DeviceTypes.FD7203:
				case DeviceTypes.FD7203O:
					return true;
				default:
					return false;
			}
		}

		internal static string GetIntellectTypeByMidedexType(DeviceTypes type)
		{
			switch (type)
			{
				case DeviceTypes.FD7203: return "MIDEDEX_FD7203";
				case DeviceTypes.FD7203IO: return "MIDEDEX_FD7203IO";
				case DeviceTypes.FD7203O: return "MIDEDEX_FD7203O";
				case DeviceTypes.FD7203R: return "MIDEDEX_FD7203R";
				case DeviceTypes.FD7203OC: return "MIDEDEX_FD7203OC";
				case DeviceTypes.FD7204S:
				case DeviceTypes.FD7204A: return "MIDEDEX_FD7204";
				// Every type not listed above, simple or unknown, maps to the FD71 node type.
				default: return "MIDEDEX_FD71";
			}
		}

		internal static string DecodeMidedexString(List<byte> coded)
		{
			var charCodes = new List<byte>();
			for (int i = 0; i < coded.Count; i++)
			{
				var b = coded[i];
				// A zero byte ends the string, and any bytes after it are ignored.
				if (b == 0) break;
				// Bytes at or above 0xB0 are shifted up by 0x30 before code page 866 is applied,
				// and lower bytes pass through unchanged; e.g. 0xB0 becomes 0xE0.
				charCodes.Add((byte)(b + (b >= 0xB0 ? 0x30 : 0x0)));
			}
			return System.Text.Encoding.GetEncoding(866).GetString(charCodes.ToArray());
		}
	}
}
