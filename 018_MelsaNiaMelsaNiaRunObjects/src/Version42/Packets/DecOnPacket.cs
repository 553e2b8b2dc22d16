/*
 * Three packets share command byte 0x1D and differ by subcommand: 0x00 for on, 0x01 for off, and
 * 0x02 for impulse, which also carries a time byte and a count byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1D, 0x00 };
        }
    }

    class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1D, 0x01 };
        }
    }

    class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {
            Address = address;
            Command = new byte[] { 0x1D, 0x02, time, count };
        }
    }
}
