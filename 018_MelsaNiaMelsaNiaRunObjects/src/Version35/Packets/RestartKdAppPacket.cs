using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class RestartKdAppPacket : Packet
    {
        /// <summary>
        /// Restarts the application only; RestartFullPacket sends 0x02 instead.
        /// </summary>
        internal RestartKdAppPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x01 };//param 0x01 =  restart KD app; 0x02 =  restart app and system
        }
    }
}
