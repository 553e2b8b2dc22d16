/*
 * Builds the reply to an access request as a 20-byte command starting 0x1F, 2, with the four event
 * id bytes at offsets 2 to 5 and the reader number at offset 8. An allowed request fills the
 * remaining fields from the reader's parameters; a refused one uses a fixed template.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class AccessRequestResponsePacket : Packet
	{
		internal AccessRequestResponsePacket(byte address, byte[] eventId, bool allowAccess, BaseReader reader)
		{
			Address = address;

			// Read before the branch, but only the granted command uses it, at offset 19.
			byte beepAsByte = reader.Parameters.GetParamAsByte("_acc_in_event");

			if (allowAccess)
			{
				Command = new byte[] { 0x1F, 2, 0, 0, 0, 0, 0, 0, 0, 2, 0, 1, 0, 1, 1, 0, 0, 0, 0, 0 };
				// eventId needs at least four bytes; a shorter array throws
				// IndexOutOfRangeException.
				Command[2] = eventId[0];
				Command[3] = eventId[1];
				Command[4] = eventId[2];
				Command[5] = eventId[3];
				// Each (byte) cast keeps only the low eight bits, so 300 becomes 44; _output_time
				// fills offsets 7, 10 and 18.
				Command[6] = (byte)reader.Parameters.GetParamAsInt32("_output");
				Command[7] = (byte)reader.Parameters.GetParamAsInt32("_output_time");
				// A null Number throws InvalidOperationException on this cast.
				Command[8] = (byte)reader.Number;
				Command[10] = (byte)reader.Parameters.GetParamAsInt32("_output_time");
				Command[12] = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
				Command[15] = (byte)reader.Parameters.GetParamAsInt32("_enable_pass_wait");
				Command[16] = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");
				Command[17] = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");
				Command[18] = (byte)reader.Parameters.GetParamAsInt32("_output_time");
				Command[19] = beepAsByte;
			}
			else
			{
				Command = new byte[] { 0x1F, 2, 0, 0, 0, 0, 0, 0, 0, 0x1, 0x01, 0x03, 0x01, 0x03, 0, 0, 0, 0, 0, 0xC0 };
				Command[2] = eventId[0];
				Command[3] = eventId[1];
				Command[4] = eventId[2];
				Command[5] = eventId[3];
				Command[8] = (byte)reader.Number;
			}
		}

	}
}
