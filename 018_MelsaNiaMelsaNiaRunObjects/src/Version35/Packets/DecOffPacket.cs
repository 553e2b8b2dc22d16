/*
 * Builds the two-byte 0x1D command with sub-byte 0x01, beside DecOnPacket and DecImpulsePacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1D, 0x01 };
        }
    }
}
