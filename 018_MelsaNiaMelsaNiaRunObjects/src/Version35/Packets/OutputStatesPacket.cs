/*
 * Three packets share the leading byte 0x23 and a second byte picks the action: 1 sets an output
 * with a time and count, 2 inverts one output, 0xFF reads output status.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count) 
        {
            Address = address;
            // The byte casts keep only the low eight bits, so number 300 is sent as 44; time is
            // split into two bytes, second byte first.
            Command = new byte[] {0x23, 1 /*команда установки флагов Output*/, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
        }
    }
    class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            Command = new byte[] { 0x23, 2 /*команда инверсии Output*/, (byte)number };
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
