/*
 * Builds 0x23, 0xFF, the same first byte that SetOutputState and InverseOutputState use.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class ReadOutputsStatus : Packet
	{
		internal ReadOutputsStatus(byte address)
		{
			Address = address;
			Command = new byte[]
			{
				0x23, 0xFF
			};
		}
	}
}
