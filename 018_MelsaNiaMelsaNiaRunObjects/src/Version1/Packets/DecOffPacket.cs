/*
 * Builds command 0x1D, 0x01; DecOnPacket and DecImpulsePacket use sub-codes 0x00 and 0x02 of this
 * group.
 */
using MelsaNia.MelsaNiaRun.Packets;
using DRAREREX.Tools;
using log4net;
using System.Net.Sockets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
    class DecOffPacket : Packet
    {
		internal DecOffPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1D, 0x01 };
		}

    }
}
