/*
 * Three output commands share the 0x23 prefix and differ in the second byte. SetOutputState sends
 * a number, a time and a count, InverseOutputState sends a number, and ReadOutputsStatus sends
 * none of these.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            this.Address = address;
            // The time goes out as two bytes, with GetSecondByte before GetFirstByte. Number and
            // count are cut to one byte each.
            this.Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };            
        }
    }
    class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0x02, (byte)number };
        }
    }
    class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0xFF };
        }
    }
}
