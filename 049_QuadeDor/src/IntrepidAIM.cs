/*
 * Sets the Tamper sub-state from bit 0 of user-data byte 2 of each poll answer, then calls
 * ComparePrevAndProcessToCore with no parameter.
 */
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	internal class IntrepidAIM : IntrepidDeviceObj
	{
		internal IntrepidAIM(Msg message) : base(message)
		{
		}

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			MultiState.ChangeSubState(SubStateMasks.Tamper, (pollPacket.PacketUserData[2] & 1) > 0);
			MultiState.ComparePrevAndProcessToCore("");
		}
	}
}
