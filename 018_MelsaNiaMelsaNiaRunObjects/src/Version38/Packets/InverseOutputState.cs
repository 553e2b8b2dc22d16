/*
 * Builds 0x23, 0x02 and the output number cast to a byte, so only its low eight bits are sent.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class InverseOutputState : Packet
	{
		internal InverseOutputState(byte address, int number)
		{
			Address = address;
			Command = new byte[]
			{
				0x23, 0x02, (byte) number
			};
		}
	}
}
