/*
 * Builds command 0x23 0x01, number as a byte, then the two bytes ByteUtils takes from time (second
 * byte first), then count as a byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
        }
    }
}
