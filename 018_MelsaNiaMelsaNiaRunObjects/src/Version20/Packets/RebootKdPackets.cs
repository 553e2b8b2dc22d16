/*
 * Two restart commands for the device at an address, both prefixed 0x21: subcode 0x01 for
 * RestartKdAppPacket and 0x02 for RestartFullPacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x21, 0x01 };
        }
    }
    class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x21, 0x02 };
        }
    }
}
