/*
 * Sixteen-relay module with two relay bytes; the tamper flag is in byte 2.
 */
using System;
using System.Collections.Generic;
using JaldeRen;

namespace QuadeDor
{
	internal class IntrepidROM16 : IntrepidROM
	{
		protected override byte DataRequestPacketSize
		{
			get { return 2; }
		}

		internal IntrepidROM16(DRAREREX.Misc.Msg message) : base(message)
		{
		}

		protected override ushort GetUserDataFromPacket(IntrepidPacket pollPacket)
		{
			// Swapping the bytes makes byte 0 the high byte on a little-endian host, so 0x01, 0x02
			// gives 0x0102.
			return BitConverter.ToUInt16(new[] { pollPacket.PacketUserData[1], pollPacket.PacketUserData[0] }, 0);
		}

		protected override void UpdateExtPollData(IntrepidPacket pollPacket)
		{
			ExtPollData[0] = pollPacket.PacketUserData[0];
			ExtPollData[1] = pollPacket.PacketUserData[1];
		}

		protected override List<byte> ConvertRelayStatesToByteList()
		{
			List<byte> retval = new List<byte>();
			// Produces the two outgoing bytes of relay states through IntrepidUtils.AppendUShort.
			IntrepidUtils.AppendUShort(retval, RelayStates);
			return retval;
		}
	}
}
