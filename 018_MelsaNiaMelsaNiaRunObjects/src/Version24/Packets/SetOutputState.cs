/*
 * Builds the 0x23 0x01 command from the output number byte, then ByteUtils' second and first bytes
 * of time, then the count byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class SetOutputState : Packet
	{
		internal SetOutputState(byte address, int number, int time, int count)
		{
			Address = address;
			Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
		}
	}
}
