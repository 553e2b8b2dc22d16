/*
 * Builds a seven-byte clock command each time Command is read. The bytes are 0x1b followed by the
 * local year minus 2000, month, day, hour, minute and second, each passed through BSDParser.toBCD.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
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
				// Reading the clock inside the getter means a queued packet carries the time of
				// the read, not of construction.
				var curTime = DateTime.Now;
				var packet = new byte[]
				{
					0x1b,
					BSDParser.toBCD((byte) (curTime.Year - 2000)),
					BSDParser.toBCD((byte) curTime.Month), BSDParser.toBCD((byte) curTime.Day),
					BSDParser.toBCD((byte) curTime.Hour), BSDParser.toBCD((byte) curTime.Minute),
					BSDParser.toBCD((byte) curTime.Second)
				};
				return packet;
			}
			set { base.Command = value; }
		}
	}
}
