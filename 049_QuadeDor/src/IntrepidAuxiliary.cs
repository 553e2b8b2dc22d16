/*
 * Reports an alarm when bit Number is set in user-data byte 54 of the poll answer.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class IntrepidAuxiliary : IntrepidArmedSubObj
	{
		internal IntrepidAuxiliary(Msg message) : base(message)
		{
		}

		protected override bool IsAlarmPacket(IntrepidPacket pollPacket)
		{
			return (pollPacket.PacketUserData[54] & 1 << Number) > 0;
		}
	}
}
