/*
 * A PM device takes Tamper and Trap from bits 2 and 3 of user-data byte 55, and Util from bit 0 of
 * byte 56.
 */
using JaldeRen;

namespace QuadeDor
{
	internal class IntrepidDevicePM : IntrepidDeviceObj
	{
		internal IntrepidDevicePM(DRAREREX.Misc.Msg message) : base(message)
		{
		}

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			MultiState.ChangeSubState(SubStateMasks.Tamper, (pollPacket.PacketUserData[55] & 4) > 0);
			MultiState.ChangeSubState(SubStateMasks.Trap, (pollPacket.PacketUserData[55] & 8) > 0);
			MultiState.ChangeSubState(SubStateMasks.Util, (pollPacket.PacketUserData[56] & 1) > 0);
			MultiState.ComparePrevAndProcessToCore("");
		}

		protected override void onInit(DRAREREX.Misc.Msg message)
		{
			base.onInit(message);
			// Also registers through AddMTP, on the window's thread via Invoke, keyed by CoreId
			// and name.
			Program.PerformanceFormInst.Invoke(new System.Action<string, string>(Program.PerformanceFormInst.AddMTP), CoreId, message.GetParam("name"));
		}
	}
}
