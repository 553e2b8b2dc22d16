/*
 * Builds the pulse form of command 0x1D, subcommand 2; for example, time 5 and count 3 give three
 * 500 ms pulses.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address,byte time,byte count)
        {
            Address = address;
            //выдать на time * 100мс сигнал count раз
            Command = new byte[] {0x1D, 02, time, count};
        }
    }
}
