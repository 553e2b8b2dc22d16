/*
 * Builds a two-byte command, code 44, whose second byte is timeOfReconnection passed through
 * unchanged, so its range is the full 0 to 255.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// 0х2c
    /// </summary>
    internal class DisconnectWithControllersPacket : Packet
    {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
        {
            this.Address = address;
            this.Command = new byte[2]
            {
                44,
                timeOfReconnection
            };
        }
    }
}
