/*
 * Encodes and decodes the byte frames used to talk to a device. A DeviceRequest holds an address,
 * a command and a payload, and GetRawData turns them into a frame: address, command, payload and
 * checksum, with marker bytes escaped and start and end markers around it. DeviceAnswer.TryParse
 * reverses this. It removes the markers and escapes, checks the checksum, and reads the command,
 * an optional result byte and the payload into a DeviceAnswer. Any malformed frame makes it return
 * false with a null packet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QuadeDor
{
    /// <summary>
    /// Request frame model; the three fields are fixed at construction and Data is exposed
    /// read-only.
    /// </summary>
    class DeviceRequest
    {
        /// <summary>
        /// Frame marker bytes. Any payload byte in the range 0x81..0x83 is written with ESC_BYTE in
        /// front, so a bare START or END byte can only mean a frame border.
        /// </summary>
        protected const Byte START_BYTE  = 0x81;
        protected const Byte END_BYTE    = 0x82;
        protected const Byte ESC_BYTE    = 0x83;

        internal readonly UInt32 Address;
        internal readonly DeviceCommands Command;
        internal readonly ReadOnlyCollection<Byte> Data;

        internal DeviceRequest(UInt32 address, DeviceCommands command)
        {
            Address = address;
            Command = command;
            Data = new ReadOnlyCollection<byte>(new List<byte>());
        }
        internal DeviceRequest(UInt32 address, DeviceCommands command, List<Byte> data)
        {
            Address = address;
            Command = command;
            Data = new ReadOnlyCollection<byte>(data);
        }
        internal DeviceRequest(UInt32 dstAddress, DeviceCommands command, params Byte[] dataBytes)
        {
            Address = dstAddress;
            Command = command;
            Data = new ReadOnlyCollection<Byte>(dataBytes);
        }

        internal List<byte> GetRawData()
        {
            var dataWithoutBorders = new List<Byte>();

            // The address goes in as four bytes in the machine's byte order, which is
            // little-endian on usual PCs. TryParse reads it back with BitConverter the same way.
            dataWithoutBorders.AddRange(System.BitConverter.GetBytes(Address));
            dataWithoutBorders.Add((Byte)Command);
            dataWithoutBorders.AddRange(Data);
            // The checksum covers address, command and payload but not the markers. TryParse reads
            // it back as the last two unescaped bytes.
            dataWithoutBorders.AddRange(
                Crc16.ComputeChecksumBytes(dataWithoutBorders.ToArray(), 0, dataWithoutBorders.Count)
                );

            var data = new List<Byte>() { START_BYTE };
            foreach (var b in dataWithoutBorders)
            {
                // Escaping runs after the checksum is added, so checksum bytes get escaped too.
                // Example: address 0x82 gives bytes 82 00 00 00, which are written as 83 82 00 00
                // 00.
                if (b >= START_BYTE && b <= ESC_BYTE)
                {
                    data.Add(ESC_BYTE);
                }

                data.Add(b);            
            }
            data.Add(END_BYTE);

            return data;
        }
    }

    /// <summary>
    /// Reply frame, which adds a result code to the request fields. Instances are built only
    /// through TryParse.
    /// </summary>
    class DeviceAnswer : DeviceRequest
    {
        internal readonly ResultCodes ResultCode;

        DeviceAnswer(UInt32 address, DeviceCommands command, ResultCodes resultCode, params Byte[] data)
            : base(address, command, data)
        {
            ResultCode = resultCode;
        }

        /// <returns> True  -- all ok
        ///           False -- otherwise </returns>
        internal static bool TryParse(List<Byte> raw, out DeviceAnswer packet)
        {
            packet = null;

            // Nine bytes is the shortest possible frame: start marker, four address bytes,
            // command, two checksum bytes and end marker. The check counts escape bytes too, so it
            // is only a first filter.
            if (raw == null || raw.Count < 9 ||
               raw.First() != START_BYTE || raw.Last() != END_BYTE)
            {
                return false;
            }

            var pair = new List<Byte>();
            for (int i = 1; i < raw.Count - 1; i++)
            { 
                //двойное экранирование?
                if (raw[i] == ESC_BYTE)
                {
                    // Skips the escape byte so that the byte after it is copied as data, whatever
                    // its value. For example, 83 81 becomes 81.
                    i++;
                }
                
                pair.Add(raw[i]);
            }

            // At least 4 address bytes, 1 command byte and 2 CRC bytes are required, plus
            // 1 result byte for commands that have a result.
            if (pair.Count < 7)
            {
                return false;
            }

            //Проверка на CRC16
            var checkSum = Crc16.ComputeChecksum(pair.ToArray(), 0, pair.Count - 2);
            // The stored checksum is the last two bytes, read in machine byte order. The computed
            // one covers everything before them.
            var crc = System.BitConverter.ToUInt16(pair.ToArray(), pair.Count - 2);
            if (checkSum != crc)
            {
                return false;
            }
         
            // The command byte sits right after the four address bytes. Whether a result byte
            // follows at index 5 depends on the command.
            var command = (DeviceCommands)pair[4];
            var hasResult = ProtocolUtils.IsCommandHasResult(command);
            if (hasResult && pair.Count < 8)
            {
                return false;
            }

            //проверяем код результата на валидность
            ResultCodes rc;
            // Result codes in the SPECIFIC range all collapse to SPECIFIC_FIRST. Other known
            // values are cast directly, and unknown values become UNSUPPORTED instead of failing
            // the parse.
            if (!hasResult)
            {
                //команда не имеет резуьтата => писать такой код не имело смысла, поэтомуна всякий случай ставим SUCCESS
                rc = ResultCodes.SUCCESS;
            }
            else if (pair[5] >= (byte)ResultCodes.SPECIFIC_FIRST && pair[5] <= (byte)ResultCodes.SPECIFIC_LAST)
            {
                //это специфический код, его проверять на Enum не нужно, он кастится в SPECIFIC_FIRST.
                rc = ResultCodes.SPECIFIC_FIRST;
            }
            else if (Enum.IsDefined(typeof(ResultCodes), pair[5]))
            {
                rc = (ResultCodes)pair[5];
            }
            else
            {
                rc = ResultCodes.UNSUPPORTED;
            }

            // An unknown command byte rejects the whole frame. The check comes after the result
            // code has been worked out, so packet stays null.
            if (!Enum.IsDefined(typeof(DeviceCommands), pair[4]))
            {
                return false;
            }

            if (command == DeviceCommands.BS4_IDENT_CARD)
            { 
                // For this command only two address bytes, at positions 2 and 3, form the address.
                // The payload is then the four bytes starting at index 5.
                var address = BitConverter.ToUInt16(pair.GetRange(2, 2).ToArray(),0);

                packet = new DeviceAnswer(address, 
                                      command, 
                                      rc, 
                                      pair.GetRange(5, 4).ToArray());            
            }
            else
            { 
                // The payload is everything between the header and the checksum. Example: with a
                // result byte and 10 unescaped bytes, the payload starts at 6 and is 10 − 8 = 2
                // bytes long.
                packet = new DeviceAnswer(BitConverter.ToUInt32(pair.ToArray(), 0),
                                      command,
                                      rc,
                                      pair.GetRange(hasResult ? 6 : 5, pair.Count - (hasResult ? 8 : 7)).ToArray());
            }
            
            return true;
        }
    }
}
