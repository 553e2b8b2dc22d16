/*
 * Builds the two-byte command 38, followed by readerAddress, for the controller at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class ClearAlarmsPacket :Packet
    {        
        internal ClearAlarmsPacket(byte address, byte readerAddress)
        {
            Address = address;
            Command = new byte[]{38,readerAddress};
        }
    }
}
