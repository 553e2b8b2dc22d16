/*
 * Sends 0x25 plus a two-byte SEQ. Any other SEQ length throws ArgumentException before any field
 * is set.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class ClearStatusBytePacket : Packet
	{
		internal ClearStatusBytePacket(byte address, byte[] SEQ)
		{
			if (SEQ.Length != 2) throw new ArgumentException("SEQ");
			Address = address;
			Command = new byte[] {0x25, SEQ[0], SEQ[1]};
		}
	}
}
