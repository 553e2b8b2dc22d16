/*
 * Builds command 0x23, 0x01, then the output number, time's second and first bytes from ByteUtils,
 * and count; number and count are cast to one byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class SetOutputState : Packet
	{
		internal SetOutputState(byte address, int number, int time, int count)
		{
			Address = address;
			Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
		}
	}
}
