/*
 * Builds outgoing gate frames and parses incoming ones. getRawData takes the command and data,
 * appends an XOR checksum and puts the target address in front. It then byte-stuffs 0xFA, 0xF5 and
 * 0xFF and wraps the result between 0xFA 0x01 and 0xF5. TryParse and TryParseRequest reverse this:
 * they cut out the last frame, undo the stuffing, check the checksum and fill a packet through the
 * private constructor. Each failure is reported as a TransportResults value rather than thrown,
 * and ToString gives a one-line log summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace QuadeDor
{
    class GatePacket
    {
        internal byte Command { get; private set; }
        internal byte AddressTo { get; private set; }
        internal byte AddressFrom { get; private set; }
        internal List<byte> Data { get; private set; }
        /// <summary>
        /// Приватный конструктор для создания пустого пакета.
        /// Используется встроенным в класс распознавателем
        /// принятых данных
        /// </summary>
        private GatePacket()
        {
            // Starts empty so the parsers can append the payload; a received packet with no
            // payload keeps an empty list rather than null.
            Data = new List<byte>();
        }
        /// <summary>
        /// Основной конструктор
        /// </summary>
        /// <param name="address"></param>
        /// <param name="command"></param>
        internal GatePacket(byte address, GateCommand command) : this(address, command, new List<byte>()) { }
        /// <summary>
        /// Основной конструктор
        /// </summary>
        /// <param name="address"></param>
        /// <param name="command"></param>
        /// <param name="data"></param>
        internal GatePacket(byte address, GateCommand command, List<byte> data)
        {
            this.AddressTo = address;
            // Packets built by these constructors give 1 as the sender; parsed packets take it
            // from the frame instead.
            this.AddressFrom = 1;
            this.Command = (byte)command;
            this.Data = data;
        }
        /// <summary>
        /// Вычисление и вставка КС
        /// </summary>
        /// <param name="source"></param>
        private void addCrc(List<byte> source)
        {
            byte crc = 0x00;
            // XOR of every byte, appended as one extra byte; an empty list yields 0x00.
            source.ForEach(x => crc ^= x);
            source.Add(crc);
        }
        /// <summary>
        /// Формирование сырых данных для отправки в транспортное средство
        /// </summary>
        /// <returns></returns>
        internal virtual byte[] GetRawData()
        {
            return getRawData(Data);
        }
        /// <summary>
        /// Lets subclasses frame their own body without touching Data. The checksum covers only
        /// command and body, because the address is inserted after it. Example: address 0x05,
        /// command 0x21, body {0xFA} gives checksum 0x21^0xFA = 0xDB and the frame FA 01 05 21 FF
        /// 01 DB F5.
        /// </summary>
        protected byte[] getRawData(List<byte> body)
        {
            List<byte> raw = new List<byte> { Command };
            raw.AddRange(body);
            addCrc(raw);
            raw.Insert(0, AddressTo);
            // Only an initial capacity; each stuffed byte adds one more and the list grows as
            // needed.
            List<byte> res = new List<byte>(raw.Count + 3);
            res.Add(0xFA); // STX
            res.Add(0x01);
            // Stuffing covers address, command, body and checksum, so no bare 0xFA or 0xF5 can be
            // mistaken for a frame boundary.
            for (int i = 0; i < raw.Count; i++)
                switch (raw[i])
                {
                    case 0xFA: res.Add(0xFF); res.Add(0x01); break;
                    case 0xF5: res.Add(0xFF); res.Add(0x02); break;
                    case 0xFF: res.Add(0xFF); res.Add(0x03); break;
                    default: res.Add(raw[i]); break;
                }
            res.Add(0xF5); // ETX
            return res.ToArray();
        }

        /// <summary>
        /// Short layout: index 1 is taken as the sender, the target is at 2, the command at 3, then
        /// payload, checksum and ETX. Any exception while cutting or reading the frame is logged
        /// with a hex dump and returned as Exception.
        /// </summary>
        internal static TransportResults TryParseRequest(byte[] raw, out GatePacket packet)
        {
            packet = null;
            try
            {
                if (raw == null || raw.Length == 0)
                    return TransportResults.NoAnswer;
                List<byte> source = new List<byte>(raw);
                // The last 0xFA and last 0xF5 bound the frame, so earlier frames or noise in the
                // buffer are dropped.
                int start = source.LastIndexOf(0xFA);
                int stop = source.LastIndexOf(0xF5);
                if (start == -1)
                    return TransportResults.NoStart;
                source = source.GetRange(start, stop - start + 1);
                // были ли byte stuffing
                for (int i = 0; i < source.Count; i++)
                    if (source[i] == 0xFF)
                    {
                        // The escape byte is removed and the next byte decoded in place, and the
                        // loop then moves past it, so a decoded 0xFF is not read as a new escape.
                        // Any other follower gives BadStuff.
                        source.RemoveAt(i);
                        switch (source[i])
                        {
                            case 0x01: source[i] = 0xFA; break;
                            case 0x02: source[i] = 0xF5; break;
                            case 0x03: source[i] = 0xFF; break;
                            default: return TransportResults.BadStuff;
                        }
                    }

                //           всегда      ин-я   ADDR    CMD    xxXX yyYY cc ETX
                // вычисляем КС
                byte crc = 0;
                // XOR from index 3 to just before the checksum, which is the command plus payload
                // that getRawData covers.
                for (int i = 3; i < source.Count - 2; i++)
                    crc ^= source[i];

                // и сравниваем с присланной
                if (crc != source[source.Count - 2])
                    return TransportResults.BadCrc;

                // можно и пакет прочитать
                packet = new GatePacket();
                packet.AddressFrom = source[1];
                packet.AddressTo = source[2];
                packet.Command = source[3];
                // Six bytes are framing; a 9-byte frame yields 3 data bytes from index 4.
                if (source.Count > 6)
                    packet.Data.AddRange(source.GetRange(4, source.Count - 6));

                return TransportResults.Ok;
            }
            catch
            {
                List<byte> dump = raw.ToList();
                Utils.WriteDiagInfo("packet dump exception", string.Empty, "debug");
                Utils.Dump(dump, "gate debug: dump: ");
                return TransportResults.Exception;
            }
        }
        /// <summary>
        /// Same framing, unstuffing and checksum as TryParseRequest, but with a longer header:
        /// target at index 2, sender at 4, command at 5 and payload from 6. The checksum still
        /// starts at index 3.
        /// </summary>
        internal static TransportResults TryParse(byte[] raw, out GatePacket packet)
        {
            packet = null;
            try
            {
                if (raw == null || raw.Length == 0)
                    return TransportResults.NoAnswer;
                List<byte> source = new List<byte>(raw);
                int start = source.LastIndexOf(0xFA);
                int stop = source.LastIndexOf(0xF5);
                if (start == -1)
                    return TransportResults.NoStart;
                source = source.GetRange(start, stop - start + 1);
                // были ли byte stuffing
                for (int i = 0; i < source.Count; i++)
                    if (source[i] == 0xFF)
                    {
                        source.RemoveAt(i);
                        switch (source[i])
                        {
                            case 0x01: source[i] = 0xFA; break;
                            case 0x02: source[i] = 0xF5; break;
                            case 0x03: source[i] = 0xFF; break;
                            default: return TransportResults.BadStuff;
                        }
                    }

                //           всегда      ин-я   00      00     len    ver   ADDR    CMD    xxXX yyYY cc ETX
                // вычисляем КС
                byte crc = 0;
                for (int i = 3; i < source.Count - 2; i++)
                    crc ^= source[i];

                // и сравниваем с присланной
                if (crc != source[source.Count - 2])
                    return TransportResults.BadCrc;

                // можно и пакет прочитать
                packet = new GatePacket();
                packet.AddressFrom = source[4];
                packet.AddressTo = source[2];
                packet.Command = source[5];
                // Eight bytes are header and trailer; a 10-byte frame carries 2 data bytes.
                if (source.Count > 8)
                {
                    packet.Data.AddRange(source.GetRange(6, source.Count - 8));
                    // An acknowledgement whose first data byte is 0xAA is still parsed but
                    // reported as Nack, so callers waiting for Ok count it as a failed attempt.
                    if (packet.Command == Commands.ACK_NACK && packet.Data[0] == 0xAA)
                        return TransportResults.Nack;
                }
                return TransportResults.Ok;
            }
            catch
            {
                List<byte> dump = raw.ToList();
                Utils.WriteDiagInfo("packet dump exception", string.Empty, "debug");
                Utils.Dump(dump, "gate debug: dump: ");
                return TransportResults.Exception;
            }
        }
        public override string ToString()
        {
            // Hex columns cut or padded with blanks to exactly five so log lines align.
            List<string> b = Data.Select(d => d.ToString("X2")).ToList();
            string bs;
            if (b.Count > 5)
                b = new List<string>(b.Take(5));
            else if (b.Count < 5)
                for (int i = b.Count; i < 5; i++)
                    b.Add("  ");
            switch (Command)
            {
                case (byte)GateCommand.WriteMemory:
                case (byte)GateCommand.ReadMemory:
                    // For memory commands to a nonzero address, the first five data bytes are
                    // decoded: bank at 0, chip at 1, pa at 2, and a big-endian address at 3 and 4.
                    if (AddressTo != 0)
                    {
                        string dev, chip;
                        byte pa = Data[2];
                        // Example: Data[3]=0x01, Data[4]=0x20 gives add = 0x0120.
                        ushort add = (ushort)(Data[3] << 8 | Data[4]);
                        switch (Data[0])
                        {
                            case 0x00: dev = "First bank"; break;
                            case 0x01: dev = "Second bank"; break;
                            case 0x02: dev = "Event buffer"; break;
                            default: dev = "Unknown"; break;
                        }
                        switch (Data[1])
                        {
                            case 0xA0: chip = "FALSH"; break;
                            // pa 4 with add 8 is labelled event bounds; other cases print pa and
                            // add, e.g. "RTC [04:0010]".
                            case 0xD0: if ((pa == 4) && (add == 8)) { dev = "Event bounds"; chip = string.Empty; } else { dev = string.Format("RTC [{0:D2}:{1:X4}]", pa, add); chip = string.Empty; } break;
                            case 0xC0: dev = string.Empty; chip = "EEPROM"; break;
                            default: chip = "Unknown"; break;
                        }
                        bs = string.Format("{0} {1}", dev, chip);
                    }
                    else
                        bs = string.Join<string>(" ", b);
                    break;
                case Commands.ACK_NACK:
                    // Expects at least one data byte; only 0x55 prints ACK, and any other value
                    // prints NACK.
                    bs = Data.First() == 0x55 ? "ACK         " : "NACK!       ";
                    break;
                default:
                    bs = string.Join<string>(" ", b);
                    break;
            }
            return string.Format("{0:D3}->{1:D3}: {2:X2}, {3}", AddressFrom, AddressTo, Commands.GetCmdShortDescription(Command), bs);
        }
    }
}
