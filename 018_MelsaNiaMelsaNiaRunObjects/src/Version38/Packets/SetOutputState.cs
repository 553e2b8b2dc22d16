/*
 * Builds 0x23, 0x01, the output number, then time as two bytes (ByteUtils.GetSecondByte before
 * GetFirstByte), then count.
 */
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class SetOutputState : Packet
	{
		internal SetOutputState(byte address, int number, int time, int count)
		{
			Address = address;
			Command = new byte[]
			{
				0x23, 0x01, (byte) number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte) count
			};
		}
	}
}
