/*
 * Builds the two-byte 0x1D command with sub-byte 0x00, beside DecOffPacket and DecImpulsePacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1D, 0x00 };
        }
    }
}
