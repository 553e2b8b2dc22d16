/*
 * Builds the relay-off command for the given address: code 29 then subcommand 0x01; unlike the
 * impulse form, no time or count follows.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// (0x01 - выключить реле)
    /// </summary>
    internal class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[2]
            {
                29,
                0x01                
            };
        }
    }
}
