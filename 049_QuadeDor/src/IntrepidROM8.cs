/*
 * Eight-relay module with one relay byte; the tamper flag is in byte 1.
 */
using System.Collections.Generic;
using JaldeRen;

namespace QuadeDor
{
	internal class IntrepidROM8 : IntrepidROM
	{
		protected override byte DataRequestPacketSize
		{
			get { return 1; }
		}

		internal IntrepidROM8(DRAREREX.Misc.Msg message) : base(message)
		{
		}

		protected override ushort GetUserDataFromPacket(IntrepidPacket pollPacket)
		{
			return pollPacket.PacketUserData[0];
		}

		protected override void UpdateExtPollData(IntrepidPacket pollPacket)
		{
			ExtPollData[0] = pollPacket.PacketUserData[0];
		}

		protected override List<byte> ConvertRelayStatesToByteList()
		{
			// Only the low eight bits are sent; bits 8 to 15 of RelayStates are dropped.
			return new List<byte> { (byte)(RelayStates & 0xFF) };
		}
	}
}
