/*
 * Builds a clock command whose bytes are recomputed on each read of Command. The bytes are 0x1b,
 * then the year minus 2000, month, day, hour, minute and second, each passed through
 * BSDParser.toBCD.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class SetTimePacket : Packet
	{
		internal SetTimePacket(byte address, DateTime dt)
		{
			Address = address;
		}

		internal override byte[] Command
		{
			get
			{
				// The local clock is read on every get, so two reads of Command can give different
				// bytes.
				var dt = DateTime.Now;
				return new byte[]
				{
					0x1b,
					(byte)BSDParser.toBCD((byte)(dt.Year - 2000)),
					(byte)BSDParser.toBCD((byte)dt.Month),
					(byte)BSDParser.toBCD((byte)dt.Day),
					(byte)BSDParser.toBCD((byte)dt.Hour),
					(byte)BSDParser.toBCD((byte)dt.Minute),
					(byte)BSDParser.toBCD((byte)dt.Second)
				};
			}

			set { base.Command = value; }
		}
	}
}
