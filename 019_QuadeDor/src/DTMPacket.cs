/*
 * Parses one panel reply into typed fields; a reply yields null instead of a packet if it is not
 * exactly 64 characters, does not split into 11 '#'-separated fields, or fails a field conversion.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace QuadeDor
{
	internal class DTMPacket
	{
		internal string SourceData { get; private set; }
		internal string CtrlID { get; private set; }
		internal string Responce { get; private set; }
		internal DateTime Date { get; private set; }
		internal byte Status { get; private set; }
		internal byte Param1 { get; private set; }
		internal byte Param2 { get; private set; }
		internal UInt16 Param3 { get; private set; }
		internal bool IsEventsExists { get; private set; }
		internal bool IsCmdSuccess { get; private set; }
		internal bool IsProgram { get; private set; }
		internal bool IsMainPower { get; private set; }
		internal byte InputsStates { get; private set; }
		internal byte OutputsStates { get; private set; }

		private DTMPacket(string ctrlId, string responce, byte status)
		{
			CtrlID = ctrlId;
			Responce = responce;
			Status = status;
		}

		internal static DTMPacket Parse(string text)
		{
			if (text == null || text.Length != 64)
				return null;

			var parts = text.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 11)
				return null;

			try
			{
				// The first field holds a 5-character controller id followed by a 5-character
				// reply code; field 3 is the status in hex.
				DTMPacket packet = new DTMPacket(parts[0].Substring(0, 5), parts[0].Substring(5, 5), byte.Parse(parts[3], NumberStyles.HexNumber));
				packet.Date = DateTime.ParseExact(parts[1] + parts[2], "dd-MM-yyHH:mm:ss", null, DateTimeStyles.None);

				// Field 4 is 8 hex digits split into bytes: e.g. AA020000 gives Param1 0xAA,
				// Param2 0x02 and Param3 0.
				int param = int.Parse(parts[4], NumberStyles.HexNumber, null);
				packet.Param1 = (byte)((param >> 24) & 0xff);
				packet.Param2 = (byte)((param >> 16) & 0xff);
				packet.Param3 = (ushort)(param & 0xffff);

				packet.IsEventsExists = parts[5] == "Y";
				packet.IsCmdSuccess = parts[6] == "OK";
				packet.IsProgram = parts[7] == "1";

				packet.InputsStates = 0;
				for (int i = 0; i < 8; i++)
				{
					// Character i of field 8 sets bit i, so the leftmost character is bit 0;
					// outputs use the first four characters of field 10 the same way.
					if (parts[8][i] == '1')
						packet.InputsStates |= (byte)(1 << i);
				}
				packet.IsMainPower = parts[9] == "1";

				packet.OutputsStates = 0;
				for (int i = 0; i < 4; i++)
				{
					if (parts[10][i] == '1')
						packet.OutputsStates |= (byte)(1 << i);
				}

				packet.SourceData = text;

				return packet;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("Detectomat event parse error. Source: {0}. Exception: {1}", text, ex.ToString()));
				return null;
			}
		}

	}
}
