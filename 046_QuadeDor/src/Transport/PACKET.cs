using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuadeDor.Transport
{

    #region Класс, описывающий элементарный пакет данных
    /// <summary>
    /// Пакет данных, полученных из связи
    /// </summary>
    internal sealed class Packet
    {
        /// <summary>
        /// Тип пакета
        /// </summary>
        internal readonly Protocol.PacketType PacketType;
        /// <summary>
        /// Полезный последовательный байтовый массив данных пакета
        /// </summary>
        internal readonly IReadOnlyList<byte> Data;
        /// <summary>
        /// Строка данных в ANSI-кодировке
        /// </summary>
        internal readonly string DataString;

        /// <summary>
        /// Возвращает TRUE если это пакет-полседовательность
        /// событий.
        /// </summary>
        internal bool IsEvent
        {
            get
            {
                switch (PacketType)
                {
                    case Protocol.PacketType.ID:
                    case Protocol.PacketType.ASCII:
                    case Protocol.PacketType.NEW_EVENT:
                    case Protocol.PacketType.OLD_EVENT:
                        return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Размер корзины данных
        /// </summary>
        private static readonly int MAX_DATA_LENGTH = 63;

        internal static Packet CreateControl(string format, int address)
        {
            return new Packet(Protocol.PacketType.CONTROL, string.Format(format, address));
        }

        /// <summary>
        /// Конструктор пакета состоящего из ASCII и RAW-частей
        /// </summary>
        /// <param name="packetType">Тип пакета</param>
        /// <param name="ascii">ASCII часть данных</param>
        /// <param name="rawPart">Сырая часть данных</param>
        internal Packet(Protocol.PacketType packetType, string ascii, IEnumerable<byte> rawPart)
        {
            // ASCII text then raw bytes, cut to 63 bytes in total, so raw bytes are lost first
            // when the payload is too long.
            var asciiBytes = new List<byte>(System.Text.Encoding.ASCII.GetBytes(ascii));
            asciiBytes.AddRange(rawPart);
            var resultBytes = asciiBytes.Take(MAX_DATA_LENGTH).ToArray();

            PacketType = packetType;
            Data = resultBytes;
            DataString = System.Text.Encoding.ASCII.GetString(resultBytes);
        }

        internal Packet(Protocol.PacketType packetType, string ascii)
        {
            // A null string gives an empty payload and a null DataString.
            string asciiCorrectLength = ascii == null || ascii.Length <= MAX_DATA_LENGTH ?
                ascii : ascii.Substring(0, MAX_DATA_LENGTH);

            PacketType = packetType;
            Data = ascii == null ? new List<byte>() : Encoding.ASCII.GetBytes(asciiCorrectLength).ToList();
            DataString = asciiCorrectLength;
        }

        /// <summary>
        /// Конструктор произовлньного пакета данных
        /// </summary>
        /// <param name="packetType">Тип пакета</param>
        /// <param name="data">Данные любой кодировки</param>
        internal Packet(Protocol.PacketType packetType, IEnumerable<byte> data)
        {
            PacketType = packetType;
            Data = data == null ? new List<byte>() : new List<byte>(data.Take(MAX_DATA_LENGTH));
            // DataString is decoded from the whole input, not the cut Data, so it can be longer
            // than 63 bytes.
            DataString = data == null ? string.Empty : System.Text.Encoding.ASCII.GetString(data.ToArray());
        }

        internal Packet(Protocol.PacketType packetType)
            : this(packetType, Enumerable.Empty<byte>()) { }

        /// <summary>
        /// Перевод пакета в последовательность байтов для трансляции
        /// в шину линка
        /// </summary>
        /// <returns></returns>
        internal byte[] ToRaw()
        {
            // Frame layout: length, type, payload, checksum. E.g. an empty payload gives 3 bytes.
            var rawContent = new List<byte>(MAX_DATA_LENGTH + 3)
            {
                (byte)Data.Count, //длина корзины данных, не больше 63 байт, нулевая в случае подтверждения
                (byte)PacketType //тип пакета 
            };
            rawContent.AddRange(Data);
            // The checksum is 0xFF XORed with every earlier byte, including length and type.
            rawContent.Add(rawContent.Aggregate((byte)0xFF, (s, v) => s ^= v));
            return rawContent.ToArray();
        }


        /// <summary>
        /// Takes frames off the front of the buffer, which is changed in place, and leaves any
        /// incomplete tail for the next call. Returns null for fewer than 3 bytes.
        /// </summary>
        internal static List<Packet> Parse(List<byte> data)
        {
            var result = new List<Packet>();
            if (data == null || data.Count < 3) return null;

            do
            {
                var act = (data[0] & 0x3F);
                // A length that runs past the buffered bytes may just be incomplete or may be
                // garbage; the code drops one byte and resynchronises.
                if (act > (data.Count - 3))
                {
                    data.RemoveRange(0, 1);
                    continue;
                }

                // On a checksum mismatch one byte is dropped, so the next possible frame start is
                // tried.
                if (data.Take(act + 2).Aggregate((byte)0xFF, (s, v) => (byte)(s ^ v)) != data[act + 2])
                {
                    data.RemoveRange(0, 1);
                    continue;
                }

                var packetType = (char)data[1];
                // A frame with an unknown type is consumed but not returned.
                if (Enum.IsDefined(typeof(Protocol.PacketType), (int)packetType))
                {
                    result.Add(new Packet((Protocol.PacketType)packetType, data.Skip(2).Take(act)));
                }
                data.RemoveRange(0, act + 3);

            } while (data.Count >= 3);

            return result;
        }
    }
    #endregion
}
