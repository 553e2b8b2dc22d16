/*
 * Builds command 0x1B followed by six clock fields, year minus 2000, month, day, hour, minute and
 * second, each passed through BSDParser.toBCD.
 */
using MelsaNia.MelsaNiaRun.Packets;
using DRAREREX.Tools;
using log4net;
using JaldeRen;
using System;
using System.Net.Sockets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class SetTimePacket : Packet
	{
		internal SetTimePacket(byte address, DateTime dt)
		{
			Address = address;
		}
		internal override byte[] Command
		{
			get
			{
				// DateTime.Now is read on every access to Command, so each read returns a new
				// array holding the local time at that moment.
				DateTime dt = DateTime.Now;
				return new byte[] { 0x1B, BSDParser.toBCD((byte)(dt.Year - 2000)), BSDParser.toBCD((byte)dt.Month), BSDParser.toBCD((byte)dt.Day), BSDParser.toBCD((byte)dt.Hour), BSDParser.toBCD((byte)dt.Minute), BSDParser.toBCD((byte)dt.Second) };
			}

			set
			{
				// Assignments are stored in the base Command, which this getter does not return.
				base.Command = value;
			}
		}
	}
}
