/*
 * Sets the Cable substate from bit 0x01 of poll-reply byte 55 when Number is 0, or from bit 0x02
 * otherwise, then reports the change.
 */
namespace QuadeDor
{
	internal class IntrepidLinePM : IntrepidSubObj
	{
		internal IntrepidLinePM(DRAREREX.Misc.Msg message) : base(message) { }

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			this.MultiState.ChangeSubState(SubStateMasks.Cable, ((pollPacket.PacketUserData[55] & (Number == 0x00 ? 0x01 : 0x02)) > 0));
			this.MultiState.ComparePrevAndProcessToCore(string.Empty);
		}
	}
}
