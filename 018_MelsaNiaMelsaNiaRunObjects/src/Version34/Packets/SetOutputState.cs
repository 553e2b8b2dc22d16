/*
 * Builds command 0x23 subcommand 1 to drive one output. number and count are cut to their low
 * byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            Address = address;
            //выдать на time * 100мс сигнал count раз
            Command = new byte[]
            {
                0x23,
                01,
                (byte) number,
                ByteUtils.GetSecondByte(time),
                ByteUtils.GetFirstByte(time),
                (byte) count
            };
        }
    }
}
