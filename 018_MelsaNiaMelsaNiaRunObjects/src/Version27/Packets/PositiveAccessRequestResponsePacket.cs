/*
 * Builds a response with the same leading layout as the negative one, but fills the slots from the
 * reader's parameters: _output, _output_time (used three times), the reader number, the
 * access-granted beep flag, the pass-wait settings and, last, _acc_in_event. Each integer
 * parameter is truncated to one byte, so an _output_time of 300 is sent as 44.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class PositiveAccessRequestResponsePacket : Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader)
        {
            this.Address = address;
            byte b = reader.Parameters.GetParamAsByte("_acc_in_event");
            this.Command = new byte[]
            {
                0x1F,0x02, eventId[0], eventId[1], eventId[2], eventId[3],
                (byte)reader.Parameters.GetParamAsInt32("_output"),
                (byte)reader.Parameters.GetParamAsInt32("_output_time"),
                (byte)reader.Number.Value,
                0x02,
                (byte)reader.Parameters.GetParamAsInt32("_output_time"),
                0x01,
                (reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? ((byte)1) : ((byte)0)),
                0x01,
                0x01,
                (byte)reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
                (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass"),
                (byte)reader.Parameters.GetParamAsInt32("_access_without_pass"),
                (byte)reader.Parameters.GetParamAsInt32("_output_time"),
                b
            };
        }
    }
}
