/*
 * A 330 device reads its status from user-data byte 0. Bit 0 is the alarm, and bits 1 to 4 set
 * Tamper, Path, Aux and Service.
 */
using JaldeRen;

namespace QuadeDor
{
	internal class IntrepidDevice330 : IntrepidArmedDeviceObj
	{
		internal IntrepidDevice330(DRAREREX.Misc.Msg message) : base(message)
		{
		}

		protected override bool IsAlarmPacket(IntrepidPacket pollPacket)
		{
			return ((pollPacket.PacketUserData[0] & 1) > 0);
		}

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			MultiState.ChangeSubState(SubStateMasks.Tamper, (pollPacket.PacketUserData[0] & 2) > 0);
			MultiState.ChangeSubState(SubStateMasks.Path, (pollPacket.PacketUserData[0] & 4) > 0);
			MultiState.ChangeSubState(SubStateMasks.Aux, (pollPacket.PacketUserData[0] & 8) > 0);
			MultiState.ChangeSubState(SubStateMasks.Service, (pollPacket.PacketUserData[0] & 16) > 0);
			MultiState.ComparePrevAndProcessToCore("");
			// The sub-states are set first; the base then marks the link normal and runs the alarm
			// cycle.
			base.processPoolEvent(pollPacket);
		}
	}
}
