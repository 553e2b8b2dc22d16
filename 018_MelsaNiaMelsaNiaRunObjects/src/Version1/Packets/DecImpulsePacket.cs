/*
 * Builds command 0x1D, 0x02 followed by the caller's time byte, so time ranges from 0 to 255.
 */
using MelsaNia.MelsaNiaRun.Packets;
using DRAREREX.Tools;
using log4net;
using System.Net.Sockets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
    class DecImpulsePacket : Packet
    {
		internal DecImpulsePacket(byte address, byte time)
        {
			Address = address;
			Command = new byte[] { 0x1D, 0x02, time };
        }
    }
}
