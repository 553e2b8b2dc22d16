/*
 * Builds request packets and reads reply packets for controllers that report version C3. It keeps
 * the AbcVersion13 behaviour and overrides the access level, day schedule, time zone, time zone
 * corrector, card write and card descriptor commands. Each Build method checks its argument, sets
 * the command byte and appends fields to Data in a fixed order. The matching Parse method passes
 * the reply to checkPacket along with the reply commands it accepts, and returns true only for
 * 06h. One static AbcOptionsC3 instance is shared by every object of the class.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication.Utils;

namespace abc_2_run.Communication.Versions
{
    /// <summary>
    /// Расширяет AbcVersion13
    /// Поддерживаются:
    /// 00h - Положение замка
    /// 01h - Время
    /// 02h - Подтверждение приёма
    /// 03h - Вход / Выход из режима УТПД
    /// 06h - Подтверждение передачи
    /// 08h - Управление релейными выходами
    /// 60h - Установка уровня доступа
    /// 62h - Установка суточного расписания
    /// 61h - Установка временной зоны
    /// 63h - Установка корректора временных зон
    /// 20h - Запись карты
    /// 1Dh - Чтение регистраций
    /// 2Dh - Чтение / Изменение дескриптора карты
    /// 58h - версия
    /// </summary>
    internal class AbcVersionC3 : AbcVersion13
    {
        // implementation:
        private static AbcOptionsC3 _abcOptions = new AbcOptionsC3();
        // interface:
        // public:
        public override IAbcOptions Options
        {
            get
            {
                // Every C3 instance returns this same static object.
                return _abcOptions;
            }
        }

        public override Tuple<bool, byte> ParseCheckVersion(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // ParseGetVersion extracts the version byte. The tuple pairs whether that byte equals
            // C3h with the byte itself, so a caller can still report the actual version when it
            // does not match.
            var version = this.ParseGetVersion(packet);
            return Tuple.Create(version == 0xC3, version);
        }

        public override AbcPacket BuildSetAccessLevel(AbcAccessLevel abcAccessLevel)
        {
            if (abcAccessLevel == null) throw new ArgumentNullException("accessLevel");

            var result = new AbcPacket();
            result.Command = 0x60;
            // Data starts with the level's address and is followed by exactly 64 bytes, one per
            // access point, so the request holds 65 data bytes.
            result.Data.Add(abcAccessLevel.Address);

            if (abcAccessLevel.AccessPoints.Count != 64)
                throw new ArgumentException(
                    String.Format("accessLevel.AccessPoints.Count is not equal to {0}", 64));
            for (byte level = 0; level < 64; level++)
            {
                var accessPoint = abcAccessLevel.AccessPoints[level];
                if (accessPoint == null) throw new ArgumentException(
                    String.Format("accessLevel.AccessPoints[{0}] is equal to null", level),
                    "abcAccessLevel");
                // Each access point byte keeps the time zone in bits 0-5, sets bit 6 for
                // AlwaysOrNever and sets bit 7 for Always. AlwaysOrNever with time zone 5 gives
                // 0x45, and a time zone of 70 is masked down to 6.
                result.Data.Add((byte)((accessPoint.AlwaysOrNever ? (byte)0b01000000 : (byte)0) | (accessPoint.Always ? (byte)0b10000000 : (byte)0) | (accessPoint.TimeZone & 0b00111111)));
            }
            return result;
        }

        public override bool ParseSetAccessLevel(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // The reply may be 06h or 02h. Both are given to checkPacket with 0 as their paired
            // value, but only 06h counts as success.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x02, 0x00 } });

            return packet.Command == 0x06;
        }

        public override AbcPacket BuildSetDaySchedule(AbcDaySchedule daySchedule)
        {
            if (daySchedule == null) throw new ArgumentNullException("daySchedule");

            var result = new AbcPacket();
            result.Command = 0x62;
            result.Data.Add(daySchedule.Address);
            // Data holds the address, then four intervals, each written as start time and then
            // stop time through BCD.TimeToHHMM. The list must hold exactly four non-null
            // intervals.
            if (daySchedule.Intervals.Count != 4) throw new ArgumentException(String.Format("daySchedule.Intervals.Count is not equal to {0}", 4), "daySchedule");
            for (byte level = 0; level < 4; level++)
            {
                var interval = daySchedule.Intervals[level];
                if (interval == null) throw new ArgumentException(
                    String.Format("daySchedule.Intervals[{0}] is equal to null", level),
                    "daySchedule");
                result.Data.AddRange(BCD.TimeToHHMM(interval.StartTime));
                result.Data.AddRange(BCD.TimeToHHMM(interval.StopTime));
            }
            return result;
        }

        public override bool ParseSetDaySchedule(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Reply handling matches ParseSetAccessLevel: 06h gives true, while 02h passes
            // checkPacket but gives false.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x02, 0x00 } });

            return packet.Command == 0x06;
        }

        public override AbcPacket BuildSetTimeZone(AbcTimeZone timeZone)
        {
            if (timeZone == null) throw new ArgumentNullException("timeZone");

            // Data holds the address, period and day schedule index as given, followed by the
            // start date produced by BCD.DateToDDMMYY.
            var result = new AbcPacket
            {
                Command = 0x61,
                Data =
                {
                    timeZone.Address,
                    timeZone.Period,
                    timeZone.IndexDaySchedule
                }
            };
            result.Data.AddRange(BCD.DateToDDMMYY(timeZone.StartDate));
            return result;
        }

        public override bool ParseSetTimeZone(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Accepts 06h and 02h, and only 06h yields true.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x02, 0x00 } });

            return packet.Command == 0x06;
        }

        public override AbcPacket BuildSetTimeZoneCorrect(AbcTimeZoneCorrect timeZoneCorrect)
        {
            if (timeZoneCorrect == null) throw new ArgumentNullException("timeZoneCorrect");

            var result = new AbcPacket();
            result.Command = 0x63;
            // The corrector address must be below 64 or the request is refused.
            if (timeZoneCorrect.Address >= 64)
                throw new ArgumentException(
                    String.Format("timeZoneCorrect.Address greater than or equal to {0}",
                                  64),
                    "timeZoneCorrect");
            result.Data.Add(timeZoneCorrect.Address);

            if (timeZoneCorrect.DaySheduleCorrects.Count > 8)
                throw new ArgumentException(
                    String.Format("timeZoneCorrect.DaySheduleCorrects.Count greater than {0}",
                                  8),
                    "timeZoneCorrect");
            // The payload is always eight 4-byte slots, 32 bytes, whatever the list length. With
            // three corrections, slots 3 to 7 get the empty pattern.
            byte[] data = new byte[8 * 4];
            for (int i = 0; i < 8; i++)
            {
                // A slot is filled only when the list has that entry and its Use flag is set. An
                // entry whose Use is false is written as empty, like a missing one.
                if (i < timeZoneCorrect.DaySheduleCorrects.Count && timeZoneCorrect.DaySheduleCorrects[i].Use)
                {
                    // DaySchedule must be below 128.
                    if (timeZoneCorrect.DaySheduleCorrects[i].DaySchedule >= 128)
                        throw new ArgumentException(
                            String.Format("timeZoneCorrect.DaySheduleCorrects[{0}].DaySchedule greater than or equal to {1}",
                                          i, 8),
                            "timeZoneCorrect");
                    // Slot layout: day, month and year, each taken from Date by the BCD helper,
                    // then the schedule index.
                    data[4 * i + 0] = BCD.DateToDay(timeZoneCorrect.DaySheduleCorrects[i].Date);
                    data[4 * i + 1] = BCD.DateToMonth(timeZoneCorrect.DaySheduleCorrects[i].Date);
                    data[4 * i + 2] = BCD.DateToYear(timeZoneCorrect.DaySheduleCorrects[i].Date);
                    data[4 * i + 3] = timeZoneCorrect.DaySheduleCorrects[i].DaySchedule;
                }
                else
                {
                    // Empty slots carry FFh in the three date bytes and 0 as the schedule.
                    data[4 * i + 0] = 0xFF;
                    data[4 * i + 1] = 0xFF;
                    data[4 * i + 2] = 0xFF;
                    data[4 * i + 3] = 0;
                }
            }
            // Data ends up 33 bytes long: the address plus 32 slot bytes.
            result.Data.AddRange(data);
            return result;
        }

        public override bool ParseSetTimeZoneCorrect(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Same handling as the other C3 acknowledgements: 06h or 02h is accepted, and only 06h
            // returns true.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x02, 0x00 } });

            return packet.Command == 0x06;
        }

        public override AbcPacket BuildCardRegister(byte bank, byte record, AbcCard card)
        {
            if (card == null) throw new ArgumentNullException("card");

            // The card code is split high byte first, so 0x1234 is sent as 12h then 34h. The
            // status byte holds Active in bit 0, Always in 1, Antipassback in 2, Lost in 3, Guest
            // in 4 and UseLastDate in 5, with bits 6 and 7 left clear. Bank and record follow the
            // status byte.
            var result = new AbcPacket
            {
                Command = 0x20,
                Data =
                {
                    card.Facility,
                    (byte)(card.Code >> 8),
                    (byte)(card.Code & 0xFF),
                    (byte)((card.UseLastDate  ? (byte)0b00100000 : (byte)0) |
                           (card.Guest        ? (byte)0b00010000 : (byte)0) |
                           (card.Lost         ? (byte)0b00001000 : (byte)0) |
                           (card.Antipassback ? (byte)0b00000100 : (byte)0) |
                           (card.Always       ? (byte)0b00000010 : (byte)0) |
                           (card.Active       ? (byte)0b00000001 : (byte)0)),
                    bank,
                    record,
                    card.AccessLevel,
                    card.CurrentZone
                }
            };
            // After the fixed fields come the PIN from BCD.PinToBCD with 2 as its second argument,
            // then the lift access level, then the last date in year-month-day order from the BCD
            // helper.
            result.Data.AddRange(BCD.PinToBCD(card.PinCode, 2));
            result.Data.Add(card.LiftAccessLevel);
            result.Data.AddRange(BCD.DateToYYMMDD(card.LastDate));
            return result;
        }

        public override bool ParseCardRegister(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Here the accepted replies are 06h and 15h rather than 06h and 02h, and only 06h
            // yields true.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }

        public override AbcPacket BuildCardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard card)
        {
            if (card == null) throw new ArgumentNullException("card");

            // This descriptor request carries no bank or record. The fourth byte selects the
            // fields to change: Status bit 0, AccessLevel 1, CurrentZone 2, LiftAccessLevel 3,
            // PinCodeChange 4, LastSate 5 and GuardLevel 6. The fifth byte has the same status
            // layout as in BuildCardRegister.
            var result = new AbcPacket
            {
                Command = 0x2D,
                Data =
                {
                    card.Facility,
                    (byte)(card.Code >> 8),
                    (byte)(card.Code & 0xFF),
                    (byte)(( cardChangeMask.HasFlag(AbcCardChangeMask.Status)          ? 0b00000001 : 0 ) |
                           ( cardChangeMask.HasFlag(AbcCardChangeMask.AccessLevel)     ? 0b00000010 : 0 ) |
                           ( cardChangeMask.HasFlag(AbcCardChangeMask.CurrentZone)     ? 0b00000100 : 0 ) |
                           ( cardChangeMask.HasFlag(AbcCardChangeMask.LiftAccessLevel) ? 0b00001000 : 0 ) |
                           ( cardChangeMask.HasFlag(AbcCardChangeMask.PinCodeChange)   ? 0b00010000 : 0 ) |
                           ( cardChangeMask.HasFlag(AbcCardChangeMask.LastSate)        ? 0b00100000 : 0 ) |
                           ( cardChangeMask.HasFlag(AbcCardChangeMask.GuardLevel)      ? 0b01000000 : 0 )),
                    (byte)((card.UseLastDate  ? 0b00100000 : 0b00000000) |
                           (card.Guest        ? 0b00010000 : 0b00000000) |
                           (card.Lost         ? 0b00001000 : 0b00000000) |
                           (card.Antipassback ? 0b00000100 : 0b00000000) |
                           (card.Always       ? 0b00000010 : 0b00000000) |
                           (card.Active       ? 0b00000001 : 0b00000000)),
                    card.AccessLevel,
                    card.CurrentZone
                }
            };
            result.Data.AddRange(BCD.PinToBCD(card.PinCode, 2));
            result.Data.Add(card.LiftAccessLevel);
            // The last date is written as plain binary year modulo 100, month and day, not through
            // the BCD helper used by BuildCardRegister, so a year ending in 07 gives the byte 7.
            result.Data.Add((byte)(card.LastDate.Year % 100));
            result.Data.Add((byte)(card.LastDate.Month));
            result.Data.Add((byte)(card.LastDate.Day));
            return result;
        }

        public override bool ParseCardDescriptChangeMask(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Accepts 06h or 15h, and returns true only for 06h.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }


    }
}
