/*
 * Builds command 0x23, 0xFF, the argument-free query in the 0x23 group.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class ReadOutputsStatus : Packet
	{
		internal ReadOutputsStatus(byte address)
		{
			Address = address;
			Command = new byte[] { 0x23, 0xFF };
		}
	}
}
