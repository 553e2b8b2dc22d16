/*
 * Builds the 11-byte command 34: reader address, cardBits, then the first eight card bytes. card
 * must have at least eight elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class EmulatePassPacket : Packet
    {
        internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card)
        {            
            Address = address;
            Command = new byte[] { 34,readerAddress,cardBits, card[0],card[1],card[2],card[3],card[4],card[5],card[6],card[7]};
        }
    }
}
