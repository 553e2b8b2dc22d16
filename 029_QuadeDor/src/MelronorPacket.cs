using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
	/// <summary>
	/// One frame of the line: bus address, command (or answer) code, data, and a CRC-8 over all of
	/// them. A request carries five data bytes; an answer as many as Proto.GetAnswerLength gives for
	/// its code, less the address, code and CRC bytes.
	/// </summary>
	internal class MelronorPacket
	{
		internal const int DataLength = 5;

		internal byte Address { get; private set; }
		internal Proto.Commands Command { get; private set; }
		internal List<byte> Data { get; private set; }

		internal MelronorPacket(byte address, Proto.Commands command, List<byte> data = null)
		{
			Address = address;
			Command = command;
			Data = data ?? new List<byte>(new byte[DataLength]);
		}

		internal byte[] ToBytes()
		{
			var frame = new List<byte> { Address, (byte)Command };
			frame.AddRange(Data);
			frame.Add(Crc(frame, frame.Count));
			return frame.ToArray();
		}

		/// <summary>
		/// Reads an answer frame (address, answer code, data, CRC) of the length its code gives.
		/// </summary>
		internal static ParseResult TryParse(IList<byte> frame, out MelronorPacket packet)
		{
			packet = null;
			if (frame == null || frame.Count < 2)
				return ParseResult.Null;
			var length = Proto.GetAnswerLength((Proto.Answers)frame[1]);
			if (length == 0xFF || frame.Count != length)
				return ParseResult.BadLength;
			if (Crc(frame, frame.Count - 1) != frame[frame.Count - 1])
				return ParseResult.BadCrc;
			packet = new MelronorPacket(frame[0], (Proto.Commands)frame[1], frame.Skip(2).Take(frame.Count - 3).ToList());
			return ParseResult.Ok;
		}

		/// <summary>CRC-8 (polynomial 0x31, reflected 0x8C, initial 0) of the first count bytes.</summary>
		internal static byte Crc(IList<byte> bytes, int count)
		{
			byte crc = 0;
			for (int i = 0; i < count; i++)
			{
				crc ^= bytes[i];
				for (int b = 0; b < 8; b++)
					crc = (byte)((crc & 1) != 0 ? (crc >> 1) ^ 0x8C : crc >> 1);
			}
			return crc;
		}
	}
}
