/*
 * Builds command 0x1f 0x05, then the first four eventId bytes and delay; a shorter eventId throws
 * IndexOutOfRangeException.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
	class DelayAccessPacket : Packet
	{
	    internal DelayAccessPacket(byte address, byte[] eventId, byte delay)
	    {
		    this.Address = address;
		    this.Command = new byte[] { 0x1f, 0x05, eventId[0], eventId[1], eventId[2], eventId[3], delay };
	    }
	}
}
