/*
 * Builds Modbus request frames: a subclass supplies the bytes that follow the function code
 * through getRequestData, and ToBytes wraps them with the device address and function byte, then
 * adds either the TCP header or the RTU checksum. Read requests carry a start address and a count,
 * write requests a single coil or holding value. 16-bit fields are put high byte first by
 * reversing BitConverter output, which holds on a little-endian host.
 */
using Protocol;
using QuadeDor.modbuswrapper_run.Utility;
using System.Collections.Generic;
using System.Linq;
using System;

namespace QuadeDor.modbuswrapper_run.Protocol
{
    /// <summary>
    /// Базовый класс запросов.
    /// </summary>
    internal class ModbusRequest
    {
        /// <summary>
        /// Код команды.
        /// </summary>
        internal readonly Commands Command;

        /// <summary>
        /// Метод возвращает данные запроса.
        /// </summary>
        protected virtual IEnumerable<byte> getRequestData()
        {
            // The base request has no payload, so its frame is only the address and function code.
            return Enumerable.Empty<byte>();
        }

        /// <summary>
        /// Конструктор запроса.
        /// </summary>
        internal ModbusRequest(Commands command)
        {
            Command = command;
        }

        /// <summary>
        /// Метод возвращает бинарное представление запроса. TCP
        /// </summary>
        internal List<byte> ToBytes(byte deviceAddress, ushort transactionId)
        {
            // Start with the unit id and function byte, so that the length field computed next
            // counts exactly these plus the payload.
            List<byte> result = new List<byte> { deviceAddress, (byte)Command };
            result.AddRange(getRequestData());
            // Each InsertRange at index 0 pushes earlier inserts to the right, so the final order
            // is transaction id, protocol id 0, then length. Example: ReadRegistersRequest(100, 2,
            // READ_HOLDING) with device 1 and transaction 1 gives 00 01 00 00 00 06 01 03 00 64 00
            // 02.
            result.InsertRange(0, BitConverter.GetBytes((ushort)result.Count).Reverse());
            result.InsertRange(0, BitConverter.GetBytes((ushort)0).Reverse());
            result.InsertRange(0, BitConverter.GetBytes(transactionId).Reverse());
            return result;
        }

        /// <summary>
        /// Метод возвращает бинарное представление запроса. RTU
        /// </summary>
        internal List<byte> ToBytes(byte deviceAddress)
        {
            List<byte> result = new List<byte> { deviceAddress, (byte)Command };

            result.AddRange(this.getRequestData());
            // The checksum covers the address, function and payload, and it is appended without
            // Reverse, unlike the big-endian fields.
            result.AddRange(BitConverter.GetBytes(Utils.CalculateCrc(result)));

            return result;
        }
    }
    /// <summary>
    /// Запрос чтения регистра coil/holding/input/discret.
    /// </summary>
    internal class ReadRegistersRequest : ModbusRequest
    {
        /// <summary>
        /// Адрес первого регистра.
        /// </summary>
        private readonly ushort _register;
        /// <summary>
        /// Кол-во регистров в запросе.
        /// </summary>
        private readonly ushort _regCount;

        /// <summary>
        /// Конструктор запроса.
        /// </summary>
        internal ReadRegistersRequest(ushort register, ushort regCount, Commands command)
            : base(command)
        {
            this._register = register;
            this._regCount = regCount;
        }

        /// <summary>
        /// Метод возвращает данные запроса.
        /// </summary>
        protected override IEnumerable<byte> getRequestData()
        {
            List<byte> result = new List<byte>();
            result.AddRange(BitConverter.GetBytes(this._register).Reverse());
            result.AddRange(BitConverter.GetBytes(this._regCount).Reverse());
            return result;
        }
    }

    internal class WriteRegistersRequest : ModbusRequest
    {
        private readonly ushort _register;
        private readonly IReadOnlyList<byte> _data;

        internal WriteRegistersRequest(ushort register, bool flagValue) : base(Commands.WRITE_COIL)
        {
            this._register = register;
            // A coil write sends FF 00 for on and 00 00 for off as its value field.
            this._data = new List<byte> { flagValue ? (byte)0xff : (byte)0x00, 0x00 };
        }

        internal WriteRegistersRequest(ushort register, ushort holdingValue) : base(Commands.WRITE_HOLDING)
        {
            this._register = register;
            // The holding value goes high byte first; for example, 1000 becomes 03 E8.
            this._data = BitConverter.GetBytes(holdingValue).Reverse().ToList();
        }

        protected override IEnumerable<byte> getRequestData()
        {
            List<byte> result = new List<byte>();
            result.AddRange(BitConverter.GetBytes(this._register).Reverse());
            result.AddRange(this._data);
            return result;
        }
    }
}
