/*
 * Static factories for the request packets sent to the KeyWatcher. Each one creates a Packet from
 * a two-byte header value and a command code, then appends its payload bytes through the Numbers
 * helpers. The commands fall into two groups by header value: the 0xA55A group, which includes
 * Logon and Logoff, and the 0x5AA5 group, which includes BdLogon and BdLogoff. Variable inputs are
 * bounded: key lists are capped at MAX_KEYS, and alarm confirmations have a fixed length of 100
 * entries.
 */
using System;
using System.Collections.Generic;
using QuadeDor.Base.Utils;
using QuadeDor.keywatcher_run.Protocol.Data;

namespace QuadeDor.keywatcher_run.Protocol
{
    internal class PacketBuilder
    {
        /// <summary>
        /// Upper bound for the key entries in RemoveKeyList and for the count in
        /// ReturnKeyAutoKeyCt; larger inputs are cut to this value without any error.
        /// </summary>
        private const byte MAX_KEYS = 20;

        // Вход KeyWatcher в режим Logon&Access
        public static Packet Logon(ushort user, ushort pin)
        {
            var packet = new Packet(0xA55A, 0x0001);
            // The payload is the user followed by the pin, two bytes each, in the byte order of
            // Numbers.To2Bytes, so four bytes in all.
            packet.Data.AddRange(Numbers.To2Bytes(user));
            packet.Data.AddRange(Numbers.To2Bytes(pin));
            return packet;
        }

        // Выход KeyWatcher из режима Logon&Access
        public static Packet Logoff()
        {
            return new Packet(0xA55A, 0x0003);
        }

        // Вход KeyWatcher в режим Setup
        public static Packet SetupStart()
        {
            return new Packet(0xA55A, 0x006A);
        }

        // Запрос текущего времени и дату KeyWatcher
        public static Packet GetSystemTimeDate()
        {
            return new Packet(0xA55A, 0x006E);
        }

        // Установка системной даты
        public static Packet UpdSystemDate(DateTime date, byte dateFormat)
        {
            var packet = new Packet(0xA55A, 0x0076);
            // The payload is day, month, two-digit year and the format byte, four bytes in all.
            packet.Data.Add((byte)date.Day);
            packet.Data.Add((byte)date.Month);
            // The year is reduced modulo 1000 so that it fits a byte; for example 2024 becomes 24.
            packet.Data.Add((byte)(date.Year % 1000));
            packet.Data.Add(dateFormat);
            return packet;
        }

        // Установка системного времени
        public static Packet UpdSystemTime(DateTime time, byte timeFormat)
        {
            var packet = new Packet(0xA55A, 0x0072);
            packet.Data.Add((byte)time.Hour);
            packet.Data.Add((byte)time.Minute);
            packet.Data.Add((byte)time.Second);
            packet.Data.Add(timeFormat);
            return packet;
        }

        // Старт обработки запроса RemoveKey
        public static Packet RemoveKeyStart()
        {
            return new Packet(0xA55A, 0x0090);
        }

        // Список ключей для RemoveKey
        public static Packet RemoveKeyList(IList<ushort> keys)
        {
            // The count is clamped before the loop, so the count byte and the number of entries
            // always match; with 25 keys, only the first 20 are sent and the count byte is 20.
            byte count = (byte)Math.Min(keys.Count, MAX_KEYS);
            var packet = new Packet(0xA55A, 0x0092);
            packet.Data.AddRange(Numbers.To2Bytes(0xffff));
            packet.Data.AddRange(Numbers.To2Bytes(0xffff));
            packet.Data.AddRange(Numbers.To2Bytes(0xffff));
            packet.Data.AddRange(Numbers.To2Bytes(0xffff));
            packet.Data.Add(count);
            for (int i = 0; i < count; i++)
            {
                // Each entry is four bytes: the key number followed by a zero word. The payload
                // length is therefore 8 + 1 + 4 × count, which is 89 bytes for 20 keys.
                packet.Data.AddRange(Numbers.To2Bytes(keys[i]));
                packet.Data.AddRange(Numbers.To2Bytes(0));
            }
            return packet;
        }

        // Старт обработки команды ReturnKeyAuto
        public static Packet ReturnKeyAutoStart()
        {
            return new Packet(0xA55A, 0x00A0);
        }

        // Запрос количества ключей на возврат
        public static Packet ReturnKeyAutoKeyCt(byte count)
        {
            var packet = new Packet(0xA55A, 0x00A2);
            // A request for 30 keys is sent as 20.
            packet.Data.Add((byte)Math.Min(count, MAX_KEYS));
            return packet;
        }

        // Старт обработки команды GetAlarmList.
        public static Packet GetAlarmListStart()
        {
            return new Packet(0xA55A, 0x00C0);
        }

        // Получение записи тревоги
        public static Packet GetAlarmRecord(bool firstAlarm)
        {
            var packet = new Packet(0xA55A, 0x00C2);
            // The flag byte is 1 to request the first record and 0 for each following one.
            packet.Data.Add((byte)(firstAlarm ? 0x01 : 0x00));
            return packet;
        }

        // Подтверждение приема тревог
        public static Packet CancelAlarmListReq(IList<AlarmData> alarms)
        {
            // The payload always has 100 two-byte slots (200 bytes); with 3 alarms, 3 ids are
            // followed by 97 zero words, and ids beyond the hundredth are dropped.
            int count = Math.Min(alarms.Count, 100);
            var packet = new Packet(0xA55A, 0x00C4);
            // i is shared by both loops, so the zero padding starts exactly where the ids end.
            int i = 0;
            for (; i < count; i++)
                packet.Data.AddRange(Numbers.To2Bytes(alarms[i].Id));
            for (; i < 100; i++)
                packet.Data.AddRange(Numbers.To2Bytes(0));
            return packet;
        }

        // Logon для BD
        public static Packet BdLogon()
        {
            return new Packet(0x5AA5, 0x1000);
        }

        // Logoff для BD
        public static Packet BdLogoff()
        {
            return new Packet(0x5AA5, 0x1002);
        }

        // Старт загрузки транзакций
        public static Packet ReqTransactionDlStart(uint serial)
        {
            var packet = new Packet(0x5AA5, 0x1006);
            // The serial is sent as four bytes, in the byte order of Numbers.To4Bytes.
            packet.Data.AddRange(Numbers.To4Bytes(serial));
            return packet;
        }

        // Получения транзакции
        public static Packet GetTransaction()
        {
            return new Packet(0x5AA5, 0x1008);
        }

        // Подтверждение загрузки транзакции в ТВ
        public static Packet PcArchiveConfirm(uint serial)
        {
            var packet = new Packet(0x5AA5, 0x100B);
            packet.Data.AddRange(Numbers.To4Bytes(serial));
            return packet;
        }

        // Запрос типа устройства и прошики
        public static Packet Identify()
        {
            return new Packet(0x5AA5, 0x100F);
        }

        // Старт чтения Key_Live
        public static Packet LiveKeyStart()
        {
            return new Packet(0x5AA5, 0x11E0);
        }

        // Запрос информации о ключах в инвентаре
        public static Packet KeyInventoryGet()
        {
            return new Packet(0x5AA5, 0x11E2);
        }

        // Запрос состояния устройства
        public static Packet GetSmStatusSlashCont()
        {
            return new Packet(0xA55A, 0x00F1);
        }

        // Старт Backup
        public static Packet BackupStart(uint serial)
        {
            var packet = new Packet(0xA55A, 0x00B0);
            // Uses the same four-byte serial payload as ReqTransactionDlStart.
            packet.Data.AddRange(Numbers.To4Bytes(serial));
            return packet;
        }

        // Старт формирования файла
        public static Packet BuStartfile(byte type)
        {
            var packet = new Packet(0xA55A, 0x00B2);
            packet.Data.Add(type);
            return packet;
        }

        // Запрос следущей записи
        public static Packet BuGetNextRecord()
        {
            return new Packet(0xA55A, 0x00B4);
        }        
    }
}
