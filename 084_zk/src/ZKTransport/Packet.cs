using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZKTransport
{
    /// <summary>
    /// One frame of the controller protocol: START_BYTE, address 1, command, data length (2 bytes,
    /// little-endian), data, CRC-16 (poly 0xA001, from 0) of address..data, END_BYTE. After
    /// authentication the data starts with the session id and the reply counter (2 bytes each).
    /// </summary>
    internal sealed class Packet
    {
        internal const byte START_BYTE = 0xAA;
        internal const byte END_BYTE = 0x55;
        private const byte ADDRESS = 0x01;

        internal readonly Commands Command;
        internal readonly IReadOnlyList<byte> Data;
        internal ushort SessionId;
        internal ushort Counter;

        internal Packet(Commands command, IEnumerable<byte> data = null)
        {
            Command = command;
            Data = (data ?? Enumerable.Empty<byte>()).ToList();
        }

        internal Packet(Commands command, string data) : this(command, Encoding.ASCII.GetBytes(data)) { }

        internal static ushort Crc16(IEnumerable<byte> bytes)
        {
            ushort crc = 0;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        internal byte[] GetRawData(bool authenticated)
        {
            var body = new List<byte>();
            if (authenticated)
            {
                body.AddRange(BitConverter.GetBytes(SessionId));
                body.AddRange(BitConverter.GetBytes(Counter));
            }
            body.AddRange(Data);
            var frame = new List<byte> { ADDRESS, (byte)Command };
            frame.AddRange(BitConverter.GetBytes((ushort)body.Count));
            frame.AddRange(body);
            frame.AddRange(BitConverter.GetBytes(Crc16(frame)));
            frame.Insert(0, START_BYTE);
            frame.Add(END_BYTE);
            return frame.ToArray();
        }

        internal static bool TryParse(byte[] raw, bool authenticated, out Packet result)
        {
            result = null;
            if (raw == null || raw.Length < 8 || raw[0] != START_BYTE || raw[raw.Length - 1] != END_BYTE)
                return false;
            int length = BitConverter.ToUInt16(raw, 3);
            if (raw.Length != length + 8 || (authenticated && length < 4) ||
                BitConverter.ToUInt16(raw, raw.Length - 3) != Crc16(raw.Skip(1).Take(length + 4)))
                return false;
            int skip = authenticated ? 4 : 0;
            result = new Packet((Commands)raw[2], raw.Skip(5 + skip).Take(length - skip));
            if (authenticated)
            {
                result.SessionId = BitConverter.ToUInt16(raw, 5);
                result.Counter = BitConverter.ToUInt16(raw, 7);
            }
            return true;
        }

        /// <summary>Text data as rows ("\r\n") of "name=value" pairs (","), in their order.</summary>
        internal List<Dictionary<string, string>> GetDataAsParamsList()
        {
            return Encoding.ASCII.GetString(Data.ToArray())
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(row => row.Split(',').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0], p => p[1]))
                .ToList();
        }
    }
}
