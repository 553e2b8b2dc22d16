/*
 * Sets an external output: number and count are cast to single bytes, and time is sent as
 * GetSecondByte followed by GetFirstByte.
 */
using MelsaNia.MelsaNiaRun.Assistants;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class SetOutputState : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal SetOutputState(byte address, int number, int time, int count) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_SETEXTOUT, (byte) MHOUT.MHOutSetState,
                (byte) number, time.GetSecondByte(), time.GetFirstByte(), (byte) count
            };
        }
    }
}
