/*
 * Builds command 0x22, the reader address and the card bit count, then the first eight bytes of
 * card; a shorter array throws IndexOutOfRangeException.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class EmulatePassPacket : Packet
    {
        internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card)
        {
            Address = address;
            Command = new byte[] { 0x22, readerAddress, cardBits, card[0], card[1], card[2], card[3], card[4], card[5], card[6], card[7] };
        }
    }
}
