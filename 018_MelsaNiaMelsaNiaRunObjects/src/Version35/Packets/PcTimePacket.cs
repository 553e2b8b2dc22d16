/*
 * Three argument-free requests share the leading byte 0x27 and differ only in the sub-code: 1 for
 * PcInfoPacket, 2 for PcTimePacket and 3 for PcUpTimePacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class PcInfoPacket : Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 1 /*код команды*/ };
        }
    }

    class PcTimePacket : Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 2 /*код команды*/ };
        }
    }
    class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 3 /*код команды*/ };
        }
    }
}
