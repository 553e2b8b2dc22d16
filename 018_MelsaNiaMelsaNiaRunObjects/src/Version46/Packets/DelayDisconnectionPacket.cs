/*
 * Builds the two-byte command 0x2e followed by time for the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
	class DelayDisconnectionPacket : Packet
	{
	    internal DelayDisconnectionPacket(byte address, byte time)
	    {
		    this.Address = address;
		    this.Command = new byte[] {0x2e, time};
	    }
	}
}
