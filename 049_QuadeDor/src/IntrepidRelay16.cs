/*
 * Sixteen-bit relay output where byte 0 is the high byte on a little-endian host, so relay 9 is
 * bit 1 of byte 0.
 */
using System;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class IntrepidRelay16 : IntrepidRelayBase
	{
		internal IntrepidRelay16(Msg message) : base(message)
		{
		}

		protected override ushort GetUserDataFromPacket(IntrepidPacket pollPacket)
		{
			return BitConverter.ToUInt16(new[] { pollPacket.PacketUserData[1], pollPacket.PacketUserData[0] }, 0);
		}
	}
}
