/*
 * A single relay output. ON and OFF ask the parent module to switch relay Number, and each poll
 * answer shows that relay's bit of the module-specific state word as the Alarm sub-state.
 */
using System;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal abstract class IntrepidRelayBase : IntrepidSubObj
	{
		protected abstract ushort GetUserDataFromPacket(IntrepidPacket pollPacket);

		internal IntrepidRelayBase(Msg message) : base(message)
		{
		}

		protected override void onMessage(Msg message)
		{
			if (message.Action == "ON" || message.Action == "OFF")
				GetParent<IntrepidROM>().ChangeRelayStates(Number, message.Action == "ON");
		}

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			MultiState.ChangeSubState(SubStateMasks.Alarm, (GetUserDataFromPacket(pollPacket) & (1 << Number)) > 0);
			MultiState.ComparePrevAndProcessToCore("");
		}
	}
}
