/*
 * Builds the MSG_RESULT reply that grants access. Its bytes come from the reader's parameters, and
 * each int parameter is cast to a byte, so 300 becomes 44.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class PositiveAccessRequestResponsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, Assistants.BaseReader reader, byte userAuthenticatedNumber = 1) {
            Address = address;
            // _acc_in_event is read as a byte and becomes the last of the 20 command bytes.
            byte b24 = reader.Parameters.GetParamAsByte("_acc_in_event");
            // _output_time appears three times. The pass-wait byte is userAuthenticatedNumber
            // (default 1) only when _enable_pass_wait is set, otherwise 0.
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSESSTOUCH,
                (byte) ONE_E_FORMAT.MSG_RESULT, eventId[0], eventId[1],
                eventId[2], eventId[3], (byte) reader.Parameters.GetParamAsInt32("_output"), (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                (byte) (int) reader.Number, 2,
                (byte) reader.Parameters.GetParamAsInt32("_output_time"), 1,
                (byte) (reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? 1 : 0),
                (byte) (reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? 1 : 0),
                1,
                (byte) (reader.Parameters.GetParamAsBool("_enable_pass_wait") ? userAuthenticatedNumber : 0),
                (byte) reader.Parameters.GetParamAsInt32("_wait_for_pass"), (byte) reader.Parameters.GetParamAsInt32("_access_without_pass"), (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                b24
            };
        }
    }
}
