/*
 * Eight-bit relay output whose state bits come from user-data byte 0 alone.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class IntrepidRelay8 : IntrepidRelayBase
	{
		internal IntrepidRelay8(Msg message) : base(message)
		{
		}

		protected override ushort GetUserDataFromPacket(IntrepidPacket pollPacket)
		{
			return pollPacket.PacketUserData[0];
		}
	}
}
