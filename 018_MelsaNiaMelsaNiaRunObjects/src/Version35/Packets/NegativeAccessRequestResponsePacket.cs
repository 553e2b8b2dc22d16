using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class NegativeAccessRequestResponsePacket : Packet
    {
        /// <summary>
        /// blocked is false when an alarm is active. It is also false when the door was cracked and
        /// either door-cracked is already active or _cancelAlarmsIfPossible is off. When false,
        /// every output flag byte is 0x00, meaning no changes.
        /// </summary>
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, byte b23, byte b24, byte b25, byte b26, bool DoorWasCracked)
        {
            Address = address;

            //common flags between positive and negative access responses
            //Byte 8: Output flags for LOCK state. Bits indicates: 0 - no changes, 1 - activate, 2 - deactivate, 3 - pulse activation and deactivation
            //Byte 9: Output flags for ACCESS state, the same set of bits as for byte 8
            //Byte 10: Output flags for WAIT_FOR_PIN state, the same set of bits as for byte 8
            //Byte 11, 12, 13, 14, 15: Reserved

            //battery and power off state
            //Byte 17: Reserved
            //Byte 18:
            //b7    IGNORE: 0x00 - no ignore, 0x01 ignore input 1, 0x02 - ignore input 2, 0x04 - ignore all inputs for battery and power off
            //b6:b0 Input timeout in seconds. After this time specified bit in B7 will be reset automatically. 
            //Byte 19:
            //b7    STATE: 0x00 - no information or unknown, 0x01 - the specified input (b0:b1 is zero)
            //                 has been shorted for 200 ms. (0x01 is set every 200ms if input remains shorted)
            //      USER_DATA: 0x00 - reserved
            //b6:b0 EVENT: RET_OK(0x64), INPUT_1 (0x65), INPUT_2 (0x66)
            //Byte 20-21: Reserved

            bool blocked = !(reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))));

            // The packet is 24 bytes, ending with b23..b26. reader.Number.Value throws
            // InvalidOperationException when the reader has no number. The _output value keeps
            // only its low byte.
            Command = new byte[] { 0x1F /*ACCESS*/, 0x02 /*Результат обработки запроса доступа*/, eventId[0], eventId[1], eventId[2], eventId[3], (byte)reader.Parameters.GetParamAsInt32("_output"), 0x00 /*Флаг для перевода на конкретный уровень доступа, равный байту 3 в позитивном ответе */,
                                        (byte)reader.Number.Value, blocked ? (byte)0x03 : (byte)0x00, blocked ? (byte)0x01 : (byte)0x00, blocked ? (byte)0x03 : (byte)0x00, blocked ? (byte)0x01 : (byte)0x00, blocked ? (byte)0x03 : (byte)0x00, 0x00, 0x00, 0x00, 0x00 ,0x00, 0xC0, /* 0x22('OK') or 0x21('ALARM') */ b23, b24, b25, b26 };
        }
    }
}
