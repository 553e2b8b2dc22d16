/*
 * Builds the reply to an access request for one device address, echoing the four-byte event id and
 * the reader number. A grant fills the payload from the reader's parameters; a denial uses fixed
 * bytes.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.Version20;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class AccessRequestResponsePacket : Packet
    {
        internal AccessRequestResponsePacket(byte address, byte[] eventId, bool allowAccess, BaseReader reader)
        {
            this.Address = address;
            // Read before the branch, but only the granting payload uses it, as its last byte.
            var inEvent = reader.Parameters.GetParamAsByte("_acc_in_event");
            if (allowAccess)
            {
                // eventId must hold at least four bytes. The casts keep only the low byte of each
                // int parameter, so an output time of 300 (0x12C) is sent as 44 (0x2C).
                this.Command = new byte[] { 0x1F, 0x02, eventId[0], eventId[1], eventId[2], eventId[3], (byte)reader.Parameters.GetParamAsInt32("_output"),
                    (byte)reader.Parameters.GetParamAsInt32("_output_time"), (byte)reader.Number, 2, (byte)reader.Parameters.GetParamAsInt32("_output_time"), 1,
                    (byte)(reader.Parameters.GetParamAsBool("_beepOnAccessGranted")?1:0), 1, 1, (byte)reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
                    (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass"), (byte)reader.Parameters.GetParamAsInt32("_access_without_pass"), (byte)reader.Parameters.GetParamAsInt32("_output_time"), inEvent};
            }
            else
            {
                this.Command = new byte[] { 0x1F, 0x02, eventId[0], eventId[1], eventId[2], eventId[3], 0x00, 0x00, (byte)reader.Number, 0x01, 0x01,
                    0x03, 0x01, 0x03, 0x00, 0x00, 0, 0, 0, 0b11000000};
            }
        }
    }
}
