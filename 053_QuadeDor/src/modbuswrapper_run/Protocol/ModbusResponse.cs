using System.Collections.Generic;
using System.Linq;
using Protocol;
using QuadeDor.modbuswrapper_run.Utility;
using System;

namespace QuadeDor.modbuswrapper_run.Protocol
{
    /// <summary>
    /// Базовый класс ответов.
    /// </summary>
    internal class ModbusResponse
    {
        /// <summary>
        /// Id устройства.
        /// </summary>
        internal readonly byte DeviceAddress;
        /// <summary>
        /// Код команды.
        /// </summary>
        internal readonly Commands Command;
        /// <summary>
        /// Данные ответа.
        /// </summary>
        internal readonly IReadOnlyList<byte> Data;
        /// <summary>
        /// Код ошибки.
        /// </summary>
        internal readonly byte? Error;

        /// <summary>
        /// Метод преобразует базовый класс ответа к типовому ответу на запрос.
        /// </summary>
        internal static ModbusResponse Convert(ModbusResponse baseResponse)
        {
            return baseResponse;
        }

        /// <summary>
        /// Конструктор обычного ответа.
        /// </summary>
        protected ModbusResponse(byte deviceAddress, Commands command, IEnumerable<byte> data)
        {
            DeviceAddress = deviceAddress;
            Command = command;
            // ToList copies now; TryParse passes a lazy Skip/Take over the receive buffer.
            Data = data.ToList();
            Error = null;
        }

        /// <summary>
        /// Конструктор ответа с кодом ошибки.
        /// </summary>
        protected ModbusResponse(byte error)
        {
            // Error replies carry no address or command; 0 is not a defined Commands value.
            DeviceAddress = 0;
            Command = 0;
            Data = null;
            Error = error;
        }
    }

    /// <summary>
    /// Базовый класс ответа для TCP.
    /// </summary>
    internal class TcpResponse : ModbusResponse
    {
        /// <summary>
        /// Идентификатор транзакции запроса.
        /// </summary>
        internal readonly ushort TransactionId;
        /// <summary>
        /// Конструктор обычного ответа.
        /// </summary>
        protected TcpResponse(byte deviceAddress, ushort transactionId, Commands command, IEnumerable<byte> data)
            : base(deviceAddress, command, data)
        {
            TransactionId = transactionId;
        }

        /// <summary>
        /// Конструктор ответа с кодом ошибки.
        /// </summary>
        private TcpResponse(byte error) : base(error)
        {
        }

        /// <summary>
        /// Попытка создать ответ из полученных данных.
        /// </summary>
        internal static bool TryParse(byte[] source, int dataLength, out ModbusResponse response)
        {
            response = null;
            if (dataLength < 2)
            {
                return false;
            }

            // A 2-byte buffer whose first byte has the high bit set is read as function code plus
            // exception code.
            if (dataLength == 2 && (source[0] & 0x80) == 0x80)
            {
                response = new TcpResponse(source[1]);
                return true;
            }

            // Eight bytes is the smallest frame: a 7-byte header plus the function code.
            if (dataLength < 8)
            {
                return false;
            }

            var dataLen = ByteArrayExtension.ExtractUInt16(source, 4);
            // The length field counts from the unit id, after the first 6 bytes; a length of 5
            // means an 11-byte frame.
            if (dataLength != dataLen + 6)
            {
                return false;
            }

            if ((source[7] & 0x80) == 0x80)
            {
                // An error reply keeps no transaction id, so it cannot be matched to its request;
                // a missing code byte yields 0.
                response = new TcpResponse(dataLength >= 9 ? source[8] : (byte)0);
                return true;
            }

            response = new TcpResponse(
                source[6], source.ExtractUInt16(0), (Commands)source[7],
                source.Skip(8).Take(dataLength - 8));
            return true;
        }
    }
    /// <summary>
    /// Ответ на запрос чтения регистра.
    /// </summary>
    internal class ReadRegisterResponse : ModbusResponse
    {
        /// <summary>
        /// Конструктор обычного ответа.
        /// </summary>
        private ReadRegisterResponse(byte deviceAddress, Commands command, IEnumerable<byte> data)
            : base(deviceAddress, command, data)
        {

        }

        /// <summary>
        /// Конструктор ответа с кодом ошибки.
        /// </summary>
        private ReadRegisterResponse(byte error) : base(error)
        {
        }

        /// <summary>
        /// Метод преобразует базовый класс ответа к типовому ответу на запрос.
        /// </summary>
        internal static new ReadRegisterResponse Convert(ModbusResponse baseResponse)
        {
            // Checked first because error responses have null Data.
            if (baseResponse.Error.HasValue)
            {
                return new ReadRegisterResponse(baseResponse.Error.Value);
            }

            // The first byte is the byte count and must equal the bytes after it, e.g. [4, a, b,
            // c, d]; Count < 1 keeps First() off empty data. A mismatch returns null, not an error
            // response.
            if (baseResponse.Data.Count < 1 || baseResponse.Data.Count - 1 != baseResponse.Data.First())
            {
                return null;
            }

            return new ReadRegisterResponse(baseResponse.DeviceAddress, baseResponse.Command,
                baseResponse.Data.Skip(1));
        }
    }
}
