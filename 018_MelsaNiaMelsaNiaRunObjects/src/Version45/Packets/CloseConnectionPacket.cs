/*
 * Builds a one-byte command, code 49, for the device at the given address; the command carries no
 * parameters.
 */
using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class CloseConnectionPacket : Packet
    {
        internal CloseConnectionPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[1]
            {
                49
            };
        }
    }
}
