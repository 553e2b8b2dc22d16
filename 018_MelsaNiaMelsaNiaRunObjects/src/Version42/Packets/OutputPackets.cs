/*
 * Three output commands under code 0x23: subcommand 0x01 sets an output for a time and count, 0x02
 * inverts one output, and 0xFF reads output status.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            Address = address;
            // number and count are cut to one byte each, and time is split by ByteUtils with its
            // second byte sent before its first.
            Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
        }
    }

    class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            Command = new byte[] { 0x23, 0x02, (byte)number };
        }
    }

    class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            Address = address;
            Command = new byte[] { 0x23, 0xFF };
        }
    }
}
