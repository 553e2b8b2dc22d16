/*
 * Builds a 24-byte MSG_RESULT reply that refuses access, ending with MSGPicErrKonLink and the four
 * caller-supplied bytes.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Assistants;
using MelsaNia.MelsaNiaRun.Packets;
using MSG = MelsaNia.MelsaNiaRun.Packets.MSG;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class NegativeAccessRequestResponsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, byte b23, byte b24, byte b25, byte b26, bool DoorWasCracked) {
            Address = address;
            // By precedence this reads "no alarm AND (door not cracked OR (cracked state inactive
            // AND _cancelAlarmsIfPossible))". No alarm and DoorWasCracked false gives bytes
            // 3,1,3,1,3. An active alarm makes all five zero.
            bool beepOnAlarm = !reader.IsAlarmActive() && (!DoorWasCracked || !reader.IsDoorCrackedActive() &&
                                                           reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible")) ? true : false;
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSESSTOUCH,
                (byte) ONE_E_FORMAT.MSG_RESULT, eventId[0], eventId[1],
                eventId[2], eventId[3], (byte) reader.Parameters.GetParamAsInt32("_output"), 0,
                (byte) (int) reader.Number, (byte) (beepOnAlarm ? 3 : 0), (byte) (beepOnAlarm ? 1 : 0),
                (byte) (beepOnAlarm ? 3 : 0), (byte) (beepOnAlarm ? 1 : 0), (byte) (beepOnAlarm ? 3 : 0), 0, 0, 0, 0, 0,
                (byte) MSG.MSGPicErrKonLink, b23, b24, b25, b26
            };
        }
    }
}
