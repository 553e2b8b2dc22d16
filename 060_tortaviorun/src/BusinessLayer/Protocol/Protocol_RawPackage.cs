/*
 * Defines command, device-type and return codes and the frame that carries them. RawPackage builds
 * outgoing frames with ToBytes and splits received frames with TryParse. Outgoing packages hold a
 * command and optional data; received ones also hold the sender's MAC, device type and return
 * code.
 */
using tortavio.run.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace tortavio.run.BusinessLayer.Protocol
{
    // перечисление команд
    internal enum Command : UInt16
    {
        /// <summary>
        /// Each code travels as the two-byte field at offsets 10-11. A received code missing from
        /// this list still casts and parses.
        /// </summary>
        ReadHardwareVersion = 0x3100,    	
        SetDeviceTime = 0x3200,               
        ReadDeviceTime = 0x3300,
        SetUDPServerSettings = 0x4406,
        SetTCPServerSettings = 0x4407,
        RecordActiveUploads	= 0x4511,
        RecordUploadResponse = 0x4512,
        HeartBeepCodeFromDevice	= 0x4518,
        HeartBeepCodeFromServer	= 0x4508,
        DownloadNetParameterCode = 0x5400,
        ReadLoadNetParameterCode = 0x5500,
        DoorAlwaysOpen = 0x5502,
        RestoreDoorStatus = 0x5601,
        RemoteOpenDoor = 0x5000,
        RemoteCloseDoor = 0x5001,
        ReadRunStatus = 0x4100,
        ClearAllCards = 0x4202,
        DownloadSingleCard = 0x4200,
        EnableQrAnalysis = 0x4221,
        ReadQrAnalysis = 0x4b07,
        ReadCardInformation = 0x4300,
        QRCodeUpload = 0x5506,
        DownloadOpenSchedule = 0x5c00,
        RealTimeCardUpload = 0x5525,
        ReadQR = 0x4b0b
    }
    // типы контроллеров
    internal enum DevTypes : byte
    {
        /// <summary>
        /// Read from byte 9 of a received frame. ToBytes always writes AccessControl, whatever
        /// DevType holds.
        /// </summary>
        AccessControl = 0x11,
        Elevator = 0x20,
        Parking = 0x30,
        Consumer = 0x40,
        Sender = 0x51,
        Bluetooth = 0x81
    }
    // коды возвратов
    internal enum ReturnValues : byte
		{
			/// <summary>
			/// Read from byte 12 of a received frame. Outgoing packages carry Unsupported, which
			/// ToBytes never writes.
			/// </summary>
			SuccessCommand	= 0x00,
			InvalidCommand	= 0x01,
			InvalidParam	= 0x02,
			SortError		= 0x03,
			BadAddress		= 0x04,
			NoAuthority		= 0x05,
			DeviceDamage	= 0x06,
			CommandFailed	= 0x07,
			NoAccept		= 0x08,
			FlashError      = 0x09,
			NoHistoryRecord	= 0x0A,
			UnknownCard	    = 0x0B,
			NoRecords		= 0x0C,
			Unsupported		= 0xFF
		}

    // контейнер сетевого пакета обмена
    internal sealed class RawPackage
    {
        // начальный синхронизирующий байт
        private static readonly byte START_BYTE	= 0x02;	
        // конечный синхронизирующий байт
        private static readonly byte END_BYTE = 0x03;		
        // минимальный размер сетевого пакета
        private const int SIZE = 13;

        internal readonly DevTypes DevType;
        internal readonly ReturnValues ReturnValue;
        internal readonly Command Command;
        internal readonly PhysicalAddress Mac;
        internal readonly IReadOnlyList<byte> Data;

        internal RawPackage(Command command) : this(command, Enumerable.Empty<byte>()) { }

        /// <summary>
        /// A null MAC becomes FF-FF-FF-FF-FF-FF and null data an empty list. Data is copied into a
        /// new list, so later changes to the source do not reach the package.
        /// </summary>
        private RawPackage(
            Command          command, 
            PhysicalAddress  mac, 
            DevTypes         devType, 
            ReturnValues     returnValue, 
            IEnumerable<byte> data)
        {
            Command = command;
            Mac = mac ?? new PhysicalAddress(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
            Data = data == null ? new List<byte>() : data.ToList();
            DevType = devType;
            ReturnValue = returnValue;
        }

        internal RawPackage(
            Command          command, 
            IEnumerable<byte> data) : 
            this(command, null, DevTypes.AccessControl, ReturnValues.Unsupported, data) { }

        // преобразование в список байт для отправки по сети
        internal IEnumerable<byte> ToBytes(PhysicalAddress mac = null)
        {
            var raw = new List<byte> { START_BYTE };
            // The length field is Data.Count + 11, high byte first on a little-endian host, and
            // the whole frame is Data.Count + 15 bytes. For example, RemoteOpenDoor with one data
            // byte gives a 16-byte frame with length bytes 0x00 0x0C.
            raw.AddRange(BitConverter.GetBytes((UInt16)(Data.Count + 11)).Reverse());
            // A MAC passed in replaces the stored one for this frame only.
            raw.AddRange((mac ?? Mac).GetAddressBytes());
            raw.Add((byte)DevTypes.AccessControl);
            // Written in the byte order of GetBytes(true), which TryParse reads back with
            // ToUInt16(10, true).
            raw.AddRange(((UInt16)Command).GetBytes(true));
            // PWD
            raw.Add(0xFF);
            raw.AddRange(Data);
            // check sum
            raw.Add(0xFF);
            raw.Add(END_BYTE);
            return raw;
        }
        // парсинг сетевого пакета из сетевых байт
        public static bool TryParse(byte[] source, out RawPackage package)
        {
            // Only the size and the two sync bytes are checked; the length field and checksum are
            // not read. Offsets match ToBytes: MAC at 3-8, type at 9, command at 10-11 and return
            // code at 12, where outgoing frames hold the password byte. Data runs from byte 13 up
            // to the last two bytes, so frames of 13 to 15 bytes give empty data and a 16-byte
            // frame gives one data byte.
            if (source.Length < SIZE || source.First() != START_BYTE || source.Last() != END_BYTE)
            {
                package = null;
                return false;
            }
            package = new RawPackage(
                (Command)source.ToUInt16(10, true),
                new PhysicalAddress(source.Skip(3).Take(6).ToArray()),
                (DevTypes)source[9],
                (ReturnValues)source[12],
                source.Skip(SIZE).Take(source.Length - SIZE - 2));
            return true;
        }
    }
}
