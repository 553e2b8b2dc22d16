/*
 * Builds a command for one output; number and count are cast to single bytes, and ByteUtils splits
 * time into two bytes, second byte first.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
        }
    }
}
