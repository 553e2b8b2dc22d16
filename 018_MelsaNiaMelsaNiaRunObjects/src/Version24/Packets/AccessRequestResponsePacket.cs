/*
 * Builds the reply to an access event for one reader. The four event-id bytes and the reader
 * number are written into a fixed 20-byte template. A granted reply also fills output, timing,
 * beep, pass-wait and LED bytes from the reader's parameters.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class AccessRequestResponsePacket : Packet
	{
		internal AccessRequestResponsePacket(byte address, byte[] eventId, bool allowAccess, BaseReader reader)
		{
			Address = address;
			var ledColor = reader.Parameters.GetParamAsByte("_acc_in_event");
			// ledColor is read before the branch but only used when access is allowed.
			if (allowAccess)
			{
				// 0x1f 0x02 EID EID EID EID T1 T2 N BCD  Verdict
				Command = new byte[] { 0x1f, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x02, 0x00, 0x01, 0x00, 0x01, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 };
				// Bytes 2–5 copy the first four bytes of eventId, so a shorter array throws
				// IndexOutOfRangeException.
				Command[2] = eventId[0];
				Command[3] = eventId[1];
				Command[4] = eventId[2];
				Command[5] = eventId[3];
				// Int32 parameters are cast to byte and keep only their low 8 bits; for example,
				// 300 becomes 44. _output_time is written into slots 7, 10 and 18.
				Command[6] = (byte)reader.Parameters.GetParamAsInt32("_output");
				Command[7] = (byte)reader.Parameters.GetParamAsInt32("_output_time");
				// Casting the nullable Number to byte throws InvalidOperationException when it is
				// null.
				Command[8] = (byte)reader.Number;
				Command[10] = (byte)reader.Parameters.GetParamAsInt32("_output_time");//vstacount
				Command[12] = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)0x01 : (byte)0x00;//blcnt
				Command[15] = (byte)reader.Parameters.GetParamAsInt32("_enable_pass_wait");//enpasswait
				Command[16] = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");//pausetime
				Command[17] = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");//nopasscount
				Command[18] = (byte)reader.Parameters.GetParamAsInt32("_output_time");//resultpause
				Command[19] = ledColor;//ledcolor
			}
			else
			{
				// A denied reply keeps every template byte except the event id and reader number.
				Command = new byte[] { 0x1f, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01, 0x01, 0x03, 0x01, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0xc0 };
				Command[2] = eventId[0];
				Command[3] = eventId[1];
				Command[4] = eventId[2];
				Command[5] = eventId[3];
				Command[8] = (byte)reader.Number;
			}
		}
	}
}
