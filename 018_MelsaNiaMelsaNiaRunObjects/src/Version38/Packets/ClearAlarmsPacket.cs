/*
 * Builds a two-byte command for one controller: 0x26 followed by the reader address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class ClearAlarmsPacket : Packet
	{
		internal ClearAlarmsPacket(byte address, byte readerAddress)
		{
			Address = address;
			Command = new byte[] {0x26, readerAddress};
		}	
	}
}
