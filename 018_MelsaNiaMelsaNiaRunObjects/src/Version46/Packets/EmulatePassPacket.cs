/*
 * Builds an 11-byte command: 0x22, readerAddress, cardBits, then exactly the first eight bytes of
 * card; a shorter card array throws IndexOutOfRangeException.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class EmulatePassPacket : Packet
    {
        internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, readerAddress, cardBits, card[0], card[1], card[2], card[3], card[4], card[5], card[6], card[7] };
        }
    }
}
