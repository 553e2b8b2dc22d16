/*
 * Builds a fixed-layout response for one reader: two command bytes, four bytes of eventId, mostly
 * constant bytes with the reader number as one byte, then 0xC0 followed by the caller's beep,
 * relay, red LED and green LED masks. reader.Number must have a value, or reading Value throws.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader, 
            byte beepMask, byte relayMask, byte redLedMask, byte greenLedMask)
        {
            this.Address = address;
            this.Command = new byte[]
            {
                0x1F,0x02, eventId[0], eventId[1], eventId[2], eventId[3],
                0x00,
                0x00,
                (byte)reader.Number.Value,
                0x01,
                0x01,
                0x03,
                0x01,
                0x03,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0xC0, beepMask, relayMask, redLedMask, greenLedMask
            };
        }
    }
}
