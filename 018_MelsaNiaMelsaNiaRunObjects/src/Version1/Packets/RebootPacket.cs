/*
 * Defines two packets sharing command byte 0x21: sub-code 0x01 for RestartKdAppPacket and 0x02 for
 * RestartFullPacket, neither with further arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
    class RestartKdAppPacket : Packet
    {
		internal RestartKdAppPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x21, 0x01 };
		}

    }

    class RestartFullPacket : Packet
    {
		internal RestartFullPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x21, 0x02 };
		}

    }

}
