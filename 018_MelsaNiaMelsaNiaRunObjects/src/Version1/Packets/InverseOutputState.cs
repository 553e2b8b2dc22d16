/*
 * Builds command 0x23, 0x02 with the output number cast to its low byte, so 257 becomes 1.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class InverseOutputState : Packet
	{
		internal InverseOutputState(byte address, int number)
		{
			Address = address;
			Command = new byte[] { 0x23, 0x02, (byte)number };
		}
	}
}
