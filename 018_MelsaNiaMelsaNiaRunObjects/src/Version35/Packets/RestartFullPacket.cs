using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class RestartFullPacket : Packet
    {
        /// <summary>
        /// Sends 0x02; RestartKdAppPacket sends 0x01 for the application alone.
        /// </summary>
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x02 };//param 0x01 =  restart KD app; 0x02 =  restart app and system
        }
    }
}
