/*
 * Three commands with the 0x1D prefix for the device at an address: DecOnPacket uses subcode 0x00
 * and DecOffPacket uses 0x01.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x00 };
        }
    }
    class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x01 };
        }
    }
    class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time)
        {
            this.Address = address;
            // DecImpulsePacket uses subcode 0x02 and sends time as one raw byte, so only values
            // from 0 to 255 fit.
            this.Command = new byte[] { 0x1D, 0x02, time };
        }
    }
}
