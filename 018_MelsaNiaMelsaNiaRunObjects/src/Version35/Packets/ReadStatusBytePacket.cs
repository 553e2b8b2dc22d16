/*
 * Builds a one-byte, argument-free request addressed to the given device.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class ReadStatusBytePacket : Packet
    {
        internal ReadStatusBytePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x24 };
        }
    }
}
