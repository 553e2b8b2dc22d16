/*
 * Builds the two-byte command 0x1D, 0x00, which differs from DecOffPacket only in its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;
using DRAREREX.Tools;
using log4net;
using System.Net.Sockets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
    class DecOnPacket : Packet
    {
		internal DecOnPacket(byte address)
        {
			Address = address;
			Command = new byte[] { 0x1D, 0x00 };
		}
		
    }
}
