/*
 * An MTP device maps bits 2, 3 and 0 of user-data byte 36 to Tamper, Trap and Util.
 */
using JaldeRen;

namespace QuadeDor
{
	internal class IntrepidDeviceMTP : IntrepidDeviceObj
	{
		internal IntrepidDeviceMTP(DRAREREX.Misc.Msg message) : base(message)
		{
		}

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{	
			MultiState.ChangeSubState(SubStateMasks.Tamper, (pollPacket.PacketUserData[36] & 4) > 0);
			MultiState.ChangeSubState(SubStateMasks.Trap, (pollPacket.PacketUserData[36] & 8) > 0);
			MultiState.ChangeSubState(SubStateMasks.Util, (pollPacket.PacketUserData[36] & 1) > 0);
			MultiState.ComparePrevAndProcessToCore("");
		}

		protected override void  onInit(DRAREREX.Misc.Msg message)
		{
			base.onInit(message);
			// Registers this device with the performance window by CoreId and name, marshalled to
			// the window's thread through Invoke.
			Program.PerformanceFormInst.Invoke(new System.Action<string, string>(Program.PerformanceFormInst.AddMTP), CoreId, message.GetParam("name"));
		}
	}
}
