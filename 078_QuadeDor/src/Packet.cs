/*
 * Frames protocol packets. GetRawData turns a command, address and payload into an ASCII-hex frame
 * between start and end bytes, and Parse reverses this while checking the framing, the checksum
 * and the declared payload length. Parse returns null for any frame that fails these checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace QuadeDor
{
	internal class Packet
	{
		internal ushort Address { get; private set; }
		internal byte Command { get; private set; }
		internal List<byte> Data { get; private set; }

		private Packet() { }

		private Packet(byte cmd, ushort addr, List<byte> data)
		{
			Command = cmd; Address = addr; Data = data;
		}

		private static void addByteBcd(byte source, List<byte> dest)
		{
			dest.Add(JaldeRen.BSDParser.toBCD(source));
		}

		internal List<byte> GetRawData()
		{
			var rawNoBcd = new List<byte> { 3 };
			// The address splits into two BCD bytes by hundreds; e.g. 1234 becomes 0x12, 0x34.
			addByteBcd((byte)((Address / 100) & 0xFF), rawNoBcd);
			addByteBcd((byte)((Address % 100) & 0xFF), rawNoBcd);
			rawNoBcd.Add(0x5B);
			rawNoBcd.Add(Command);
			rawNoBcd.Add(0x00);
			// The length is a single byte, so payloads must stay under 256 bytes.
			rawNoBcd.Add((byte)Data.Count);
			Data.ForEach(x => rawNoBcd.Add(x));
			ushort crc = 0;
			// The checksum is the 16-bit wrapping sum of every byte so far, the leading 3
			// included, and it is appended high byte first.
			rawNoBcd.ForEach(x => crc = (ushort)(crc + x));
			rawNoBcd.Add((byte)((crc >> 8) & 0xFF));
			rawNoBcd.Add((byte)(crc & 0xFF));
			var bcd = string.Empty;
			// Each byte becomes two uppercase hex characters, which are then sent as ASCII.
			rawNoBcd.ForEach(x => bcd += x.ToString("X2"));
			var result = Encoding.ASCII.GetBytes(bcd).ToList();
			result.Add(4);
			result.Insert(0, 2);
			return result;
		}

		internal static Packet CreateRequest(ushort addr, byte cmd, byte param1 = 0, byte param2 = 0, byte param3 = 0)
		{
			return new Packet(cmd, addr, new List<byte> { param1, param2, param3 });
		}

		internal static Packet Parse(List<byte> source, bool debug = false)
		{
			var result = new Packet();

			if (source == null || source.Count == 0 || source.First() != 2 || source.Last() != 4) return null;
			var encoded = source.GetRange(1, source.Count - 2);
			if (encoded.Count < 6 || encoded.Count % 2 != 0) return null;
			var asciiStr = Encoding.ASCII.GetString(encoded.ToArray());
			if (debug)
				Trace.WriteLine(string.Format("midedex packet debug: " + asciiStr));
			var decoded = new List<byte>();
			for (var i = 0; i < asciiStr.Length; i += 2)
				decoded.Add(byte.Parse(asciiStr.Substring(i, 2), NumberStyles.HexNumber));
			// The last two decoded bytes are the big-endian checksum, which is compared with the
			// sum of all bytes before them.
			var crc = (ushort)((decoded[decoded.Count - 2] << 8) | decoded[decoded.Count - 1]);
			decoded.RemoveRange(decoded.Count - 2, 2);
			ushort calcCrc = 0;
			decoded.ForEach(x => calcCrc = (ushort)(calcCrc + x));
			if (calcCrc != crc) return null;
			if (decoded.Count < 7) return null;
			result.Address = (ushort)(JaldeRen.BSDParser.fromBCD(decoded[1]) * 100 + JaldeRen.BSDParser.fromBCD(decoded[2]));
			result.Command = decoded[4];
			// Byte 6 must equal the payload length; bytes 0, 3 and 5 are not checked.
			if (decoded[6] != decoded.Count - 7) return null;
			result.Data = decoded.GetRange(7, decoded.Count - 7);
			return result;
		}
	}
}
