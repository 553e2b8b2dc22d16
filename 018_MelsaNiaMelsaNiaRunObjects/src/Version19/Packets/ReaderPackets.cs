/*
 * Command packets for a controller at a given bus address. Each class sets Address in its
 * constructor and stores a fixed or computed byte array in Command. Most arrays are constant.
 * AccessRequestResponsePacket builds its array from a reader's parameters, and SetTimePacket
 * builds its array from the clock each time Command is read.
 */
using System;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version19.Packets
{
    /// <summary>
    /// Ответ на запрос доступа.
    /// </summary>
    internal class AccessRequestResponsePacket : Packet
    {
        /// <summary>
        /// eventId must hold at least four bytes, or indexing throws. reader.Number must have a
        /// value, or .Value throws, as it does for a VirtualReader configured below 1000.
        /// </summary>
        internal AccessRequestResponsePacket(byte address, byte[] eventId, bool allowAccess, BaseReader reader)
        {
            this.Address = address;

            // The value is read before the branch but is placed only into the array built when
            // access is allowed.
            var inEventAccess = reader.Parameters.GetParamAsByte("_acc_in_event");

            // Both arrays are 20 bytes and copy eventId[0..3] into positions 2 to 5. The allowed
            // array takes most bytes from reader parameters, with _output_time written three
            // times. The denied array is fixed except for the event id and the reader number. Each
            // int cast to byte keeps only the low 8 bits, so 300 becomes 44.
            if (allowAccess)
                this.Command = new Byte[] {
                    0x1f, 0x02,
                    eventId[0], eventId[1], eventId[2], eventId[3],
                    (byte)reader.Parameters.GetParamAsInt32("_output"),//0
                    (byte)reader.Parameters.GetParamAsInt32("_output_time"),
                    (byte)reader.Number.Value,
                    0x02,
                    (byte)reader.Parameters.GetParamAsInt32("_output_time"),//4
                    0x01,
                    reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)0x01 : (byte)0x00,
                    0x01,
                    0x01,//8
                    (byte)reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
                    (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass"),
                    (byte)reader.Parameters.GetParamAsInt32("_access_without_pass"),
                    (byte)reader.Parameters.GetParamAsInt32("_output_time"),//12
                    inEventAccess
                };
            else
                this.Command = new Byte[] {
                    0x1f, 0x02,
                    eventId[0], eventId[1], eventId[2], eventId[3],
                    0x00,
                    0x00,
                    (byte)reader.Number.Value,
                    0x01,
                    0x01,//5
                    0x03,
                    0x01,
                    0x03,
                    0x00,
                    0x00,//10
                    0x00,
                    0x00,
                    0x00,
                    0xc0
                };
        }
    }

    /// <summary>
    /// Сбросить информацию о текущем доступе.
    /// </summary>
    internal class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            this.Address = address;
            // This copies the same four eventId bytes in the same order as the access response,
            // and the array needs at least four bytes.
            this.Command = new Byte[] { 0x1f, 0x04,
                eventId[0], eventId[1], eventId[2], eventId[3] };
        }
    }

    /// <summary>
    /// Включить / выключить функцию онлайн доступа.
    /// </summary>
    internal class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            Address = address;
            // True is sent as 1 and false as 0 in the third byte.
            Command = new Byte[] { 0x1f, 0x01, (byte)(enable ? 1 : 0) };
        }
    }

    /// <summary>
    /// Считать состояния входов.
    /// </summary>
    internal class GetInputStatesPacket : Packet
    {
        internal GetInputStatesPacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x1c };
        }
    }

    /// <summary>
    /// Считать состояния клеммника.
    /// </summary>
    internal class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x1e };
        }
    }

    /// <summary>
    /// Включить выход.
    /// </summary>
    internal class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)
        {
            Address = address;
            // The time is split by ByteUtils, and the GetSecondByte result comes before the
            // GetFirstByte result. The number and count are truncated to their low 8 bits.
            Command = new Byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
        }
    }

    /// <summary>
    /// Инвертировать состояние выхода.
    /// </summary>
    internal class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            // The output number is cast to byte, so only its low 8 bits are sent.
            Command = new Byte[] { 0x23, 0x02, (byte)number };
        }
    }

    /// <summary>
    /// Считать состояния выходов.
    /// </summary>
    internal class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x23, 0xff };
        }
    }

    /// <summary>
    /// Стереть область flash для даальнейшей записи туда хекса.
    /// </summary>
    internal class ClearFlashPacket : Packet
    {
        internal ClearFlashPacket(byte address)
        {
            Address = address;
            // The flash-related packets here all begin with 0x22 and differ only in the second
            // byte. UpdateReaderFirmwarePacket also appends the reader number.
            Command = new Byte[] { 0x22, 0x01 };
        }
    }

    /// <summary>
    /// Проверить завершилась ли операция Flash.
    /// </summary>
    internal class CheckFlashOperationStatusPacket : Packet
    {
        internal CheckFlashOperationStatusPacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x22, 0xff };
        }
    }

    /// <summary>
    /// Переносим ранее загруженный хек в flash.
    /// </summary>
    internal class MoveHexToFlashPacket : Packet
    {
        internal MoveHexToFlashPacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x22, 0x02 };
        }
    }

    /// <summary>
    /// Проверить прогресс переноса хека в flash.
    /// </summary>
    internal class CheckProgressMovingHexToFlashPacket : Packet
    {
        internal CheckProgressMovingHexToFlashPacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x22, 0x03 };
        }
    }

    /// <summary>
    /// Пакет с запросом обновить прошивку считывателя.
    /// </summary>
    internal class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new Byte[] { 0x22, 0x04, readerNumber };
        }
    }

    /// <summary>
    /// Пакет с запросом проверить прогресс обновления прошивки считывателя.
    /// </summary>
    internal class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x22, 0x05 };
        }
    }

    /// <summary>
    /// Перезапустить приложение.
    /// </summary>
    internal class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            this.Address = address;
            // The two restart packets share the first byte 0x21 and differ only in the second
            // byte.
            this.Command = new Byte[] { 0x21, 0x01 };
        }
    }

    /// <summary>
    /// Перезапустить полностью.
    /// </summary>
    internal class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            this.Address = address;
            this.Command = new Byte[] { 0x21, 0x02 };
        }
    }

    /// <summary>
    /// Установить системное время контроллера.
    /// </summary>
    internal class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            // Only the address is stored here, because Command is computed when it is read.
            Address = address;
        }

        internal override byte[] Command
        {
            get
            {
                // The time is taken at each read of Command, so two reads can give different
                // bytes. For example, the year 2024 is passed to toBCD as 24.
                var now = DateTime.Now;

                return new Byte[] { 0x1b,
                    BSDParser.toBCD((byte)(now.Year - 2000)), BSDParser.toBCD((byte)now.Month), BSDParser.toBCD((byte)now.Day),
                    BSDParser.toBCD((byte)now.Hour), BSDParser.toBCD((byte)now.Minute), BSDParser.toBCD((byte)now.Second)
                };
            }
            set
            {
                // The setter writes to the base storage, but the getter above never reads that
                // stored value.
                base.Command = value;
            }
        }
    }

    /// <summary>
    /// Включить ИЭП.
    /// </summary>
    internal class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            Address = address;
            // The Dec packets share the first byte 0x1d. The second byte selects on, off or
            // impulse.
            Command = new Byte[] { 0x1d, 0x00 };
        }
    }

    /// <summary>
    /// Выключить ИЭП.
    /// </summary>
    internal class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            Address = address;
            Command = new Byte[] { 0x1d, 0x01 };
        }
    }

    /// <summary>
    /// Импульс ИЭП.
    /// </summary>
    internal class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time)
        {
            Address = address;
            // The impulse time is appended as given, with no conversion.
            Command = new Byte[] { 0x1d, 0x02, time };
        }
    }
}
