/*
 * Builds a 20-byte 0x1F 0x02 reply that grants an access request, filled mostly from the reader's
 * parameters. After the event id's first four bytes come _output, _output_time, the reader number
 * and fixed bytes, including the beep flag. The pass-wait byte is userAuthenticatedNumber only
 * when _enable_pass_wait is true, else 0. Then come _wait_for_pass, _access_without_pass and
 * _output_time again. Integer parameters keep only their low eight bits, so 300 becomes 44.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class PositiveAccessRequestResponsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader, byte userAuthenticatedNumber = 0x01) {
            Address = address;
            // The _acc_in_event value becomes the final byte of the command.
            byte inputPollTime = reader.Parameters.GetParamAsByte("_acc_in_event");
            Command = new byte[] { 
                0x1F, 0x02, 
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                (byte) reader.Parameters.GetParamAsInt32("_output"),
                (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                (byte) reader.Number, // Номер считывателя.
                0x02,
                (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                0x01,
                reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte) 1 : (byte) 0,
                0x01,
                0x01,
                reader.Parameters.GetParamAsBool("_enable_pass_wait") ? userAuthenticatedNumber : (byte) 0,
                (byte) reader.Parameters.GetParamAsInt32("_wait_for_pass"),
                (byte) reader.Parameters.GetParamAsInt32("_access_without_pass"),
                (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                inputPollTime
            };
        }
    }
}
