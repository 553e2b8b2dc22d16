/*
 * Modbus function codes and exception codes stored as bytes; a request casts its command straight
 * to the function byte of its frame, so each value must equal the code used on the wire.
 */
namespace Protocol
{
    /// <summary>
    /// Коды команд Modbus.
    /// </summary>
    internal enum Commands : byte
    {
        READ_COIL = 1,
        READ_DISCRETE_INPUT = 2,
        READ_HOLDING = 3,
        READ_INPUT = 4,
        WRITE_COIL = 5,
        WRITE_HOLDING = 6,
        READ_EXCEPTION_STATUS = 7,
        DIAGNOSTIC = 8,
        READ_EVENT_COUNTER = 11,
        READ_EVENT_LOG = 12,
        WRITE_COILS = 15,
        WRITE_HOLDINGS = 16,
        READ_SERVER_ID = 17,
        WRITE_MASK_HOLDING = 22,
        WRITE_READ_WRITE = 23,
        WRITE_READ_FIFO = 24
    }

    /// <summary>
    /// Коды ошибок Modbus.
    /// </summary>
    internal enum Errors : byte
    {
        /// <summary>
        /// Exception code values; a parsed error reply keeps this code as a raw byte in
        /// ModbusResponse.Error rather than as this enum.
        /// </summary>
        ILLEGAL_FUNCTION = 1,
        ILLEGAL_DATA_ADDRESS = 2,
        ILLEGAL_DATA_VALUE = 3,
        SLAVE_DEVICE_FAILURE = 4,
        ACKNOWLEDGE = 5,
        SLAVE_DEVICE_BUSY = 6,
        NEGATIVE_ACKNOWLEDGEMENT = 7,
        MEMORY_PARITY_ERROR = 8,
        GATEWAY_PATH_UNAVAILABLE = 10,
        GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND = 11,
        RESPONSE_CRC = 21,
        INTERPRETATION = 255
    }
}
