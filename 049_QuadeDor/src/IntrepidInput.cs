/*
 * Alarm test for inputs. Numbers 0 to 7 use byte 0 and higher numbers use byte 1, testing bit
 * Number % 8, so Number 10 reads bit 2 of byte 1.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class IntrepidInput : IntrepidArmedSubObj
	{
		internal IntrepidInput(Msg message) : base(message)
		{
		}

		protected override bool IsAlarmPacket(IntrepidPacket pollPacket)
		{
			return (pollPacket.PacketUserData[Number < 8 ? 0 : 1] & 1 << (Number % 8)) > 0;
		}
	}
}
