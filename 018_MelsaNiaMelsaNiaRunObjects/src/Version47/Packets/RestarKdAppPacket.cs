/*
 * Defines two fixed commands for one device address. Both share the first byte 0x21 and differ
 * only in the second: 0x01 for the first class and 0x02 for the second.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x21,
                0x01
            };
        }
    }

    internal class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x21,
                0x02
            };
        }
    }
}
