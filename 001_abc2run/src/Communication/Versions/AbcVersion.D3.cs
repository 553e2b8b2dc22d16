/*
 * Extends the C3 packet handling for controllers that report version D3. It adds UART line
 * control, configuration and status of Grc units addressed below 32, Gip configuration and status,
 * Grc mask and unmask, output on and off, and the guard level table, and it re-encodes the card
 * write and card descriptor requests. Build methods validate input, set the command byte and fill
 * Data in a fixed byte order. Parse methods call checkPacket with the reply commands they accept,
 * then either decode bit fields from Data or return true only for 06h. Per-zone status decoding is
 * handed to toAbcGrcZoneStatus, and the options object is one static instance shared by all D3
 * objects.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication.Utils;

namespace abc_2_run.Communication.Versions
{
    /// <summary>
    /// AbcVersion.D3
    /// Расширяет AbcVersion.C3
    /// Поддерживаются:
    /// CFh - Управление UART
    /// B0h - Запись ГРЦ
    /// B1h - Чтение состояния ГРЦ
    /// B2h - Запись контроллера 
    /// B3h - Чтение состояния контроллера
    /// B4h - Снятие МК с пост. центра
    /// B5h - Установка МК с пост. центра
    /// B6h - Включение ИУ
    /// B7 - Выключение ИУ
    /// BFh - Чтение / запись уровней доступа
    /// </summary>
    internal class AbcVersionD3 : AbcVersionC3
    {
        // implementation:
        private static AbcOptionsD3 _abcOptions = new AbcOptionsD3();
        // interface:
        // public:
        public override IAbcOptions Options
        {
            get
            {
                // All D3 instances return this one static options object.
                return _abcOptions;
            }
        }

        public override Tuple<bool, byte> ParseCheckVersion(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            var version = this.ParseGetVersion(packet);
            // Reports a match only for version byte D3h and returns the byte either way.
            return Tuple.Create(version == 0xD3, version);
        }

        public override AbcPacket BuildSetUsartLine(AbcUsartLine uartLine)
        {
            if (uartLine == null) throw new ArgumentNullException("uartLine");

            var result = new AbcPacket
            {
                Command = 0xCF,
                Data =
                {
                    (byte)((uartLine.UseLine0 ? 1 : 0) |
                           (uartLine.UseLine1 ? 2 : 0))
                }
            };
            return result;
        }

        public override bool ParseSetUsartLine(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // This parser accepts 02h and 15h as well as 06h, and only 06h gives true.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x02, 0x00 }, { 0x15, 0x00 } });

            return packet.Command == 0x06;
        }

        public override AbcPacket BuildSetGrc(AbcGrc grc)
        {
            if (grc == null) throw new ArgumentNullException("grc");

            var result = new AbcPacket();
            result.Command = 0xB0;
            // Grc addresses must be below 32.
            if (grc.Address >= 32)
                throw new ArgumentException(
                    String.Format("grc.Address greater than or equal to {0}", 32),
                    "grc");
            result.Data.Add(grc.Address);
            // Flag byte: Use is bit 7, UseGlobalAccessBlockade bit 6, UseRdrControl bit 1 and
            // Line1 bit 0, and UseIndivAccessBlockade adds 0b0100000.
            result.Data.Add((byte)((grc.Use                        ? (byte)0b10000000 : (byte)0) |
                                   (grc.UseGlobalAccessBlockade    ? (byte)0b01000000 : (byte)0) |
                                   (grc.UseIndivAccessBlockade     ? (byte) 0b0100000 : (byte)0) |
                                   (grc.UseRdrControl              ? (byte)0b00000010 : (byte)0) |
                                   (grc.Line1                      ? (byte)0b00000001 : (byte)0)));
            result.Data.Add(grc.DelayInOut);
            // ZoneList must have exactly six entries, although index 3 is never read while
            // encoding.
            if (grc.ZoneList.Count != 6)
                throw new ArgumentException(
                    String.Format("grc.ZoneList.Count is not equal to {0}", 6), "grc");
            // Zone 0's type takes bits 0-1 (Undefined 00, Moment 01, WithDelayIO 10, Internal 11).
            // ButtonA is bit 2, BlockA bit 3 and BlockB bit 4.
            result.Data.Add((byte)((grc.ZoneList[0].Type == AbcGrcZoneType.Undefined   ? 0b00000000 : (byte)0) |
                                   (grc.ZoneList[0].Type == AbcGrcZoneType.Moment      ? 0b00000001 : (byte)0) |
                                   (grc.ZoneList[0].Type == AbcGrcZoneType.WithDelayIO ? 0b00000010 : (byte)0) |
                                   (grc.ZoneList[0].Type == AbcGrcZoneType.Internal    ? 0b00000011 : (byte)0) |
                                   (grc.ButtonA                                        ? 0b00000100 : (byte)0) |
                                   (grc.BlockA                                         ? 0b00001000 : (byte)0) |
                                   (grc.BlockB                                         ? 0b00010000 : (byte)0)));
            // Zones 1, 2, 4 and 5 are packed two bits each into bits 0-1, 2-3, 4-5 and 6-7, using
            // the same type codes. Zone 1 WithDelayIO and zone 2 Moment, with the rest Undefined,
            // give 06h.
            result.Data.Add((byte)((grc.ZoneList[1].Type == AbcGrcZoneType.Undefined   ? 0b00000000 : (byte)0) |
                                   (grc.ZoneList[1].Type == AbcGrcZoneType.Moment      ? 0b00000001 : (byte)0) |
                                   (grc.ZoneList[1].Type == AbcGrcZoneType.WithDelayIO ? 0b00000010 : (byte)0) |
                                   (grc.ZoneList[1].Type == AbcGrcZoneType.Internal    ? 0b00000011 : (byte)0) |
                                   (grc.ZoneList[2].Type == AbcGrcZoneType.Undefined   ? 0b00000000 : (byte)0) |
                                   (grc.ZoneList[2].Type == AbcGrcZoneType.Moment      ? 0b00000100 : (byte)0) |
                                   (grc.ZoneList[2].Type == AbcGrcZoneType.WithDelayIO ? 0b00001000 : (byte)0) |
                                   (grc.ZoneList[2].Type == AbcGrcZoneType.Internal    ? 0b00001100 : (byte)0) |
                                   (grc.ZoneList[4].Type == AbcGrcZoneType.Undefined   ? 0b00000000 : (byte)0) |
                                   (grc.ZoneList[4].Type == AbcGrcZoneType.Moment      ? 0b00010000 : (byte)0) |
                                   (grc.ZoneList[4].Type == AbcGrcZoneType.WithDelayIO ? 0b00100000 : (byte)0) |
                                   (grc.ZoneList[4].Type == AbcGrcZoneType.Internal    ? 0b00110000 : (byte)0) |
                                   (grc.ZoneList[5].Type == AbcGrcZoneType.Undefined   ? 0b00000000 : (byte)0) |
                                   (grc.ZoneList[5].Type == AbcGrcZoneType.Moment      ? 0b01000000 : (byte)0) |
                                   (grc.ZoneList[5].Type == AbcGrcZoneType.WithDelayIO ? 0b10000000 : (byte)0) |
                                   (grc.ZoneList[5].Type == AbcGrcZoneType.Internal    ? 0b11000000 : (byte)0)));
            // The Eol flags of zones 1, 2, 4 and 5 go in bits 0-3, and their NormalOpen flags go
            // in bits 4-7 in the same zone order.
            result.Data.Add((byte)((grc.ZoneList[1].Eol          ? 0b00000001 : 0) |
                                   (grc.ZoneList[2].Eol          ? 0b00000010 : 0) |
                                   (grc.ZoneList[4].Eol          ? 0b00000100 : 0) |
                                   (grc.ZoneList[5].Eol          ? 0b00001000 : 0) |
                                   (grc.ZoneList[1].NormalOpen   ? 0b00010000 : 0) |
                                   (grc.ZoneList[2].NormalOpen   ? 0b00100000 : 0) |
                                   (grc.ZoneList[4].NormalOpen   ? 0b01000000 : 0) |
                                   (grc.ZoneList[5].NormalOpen   ? 0b10000000 : 0)));
            // Eight relay bytes follow. Each needs a non-null entry whose Zone is below 8.
            if (grc.RelayList.Count != 8)
                throw new ArgumentException(
                    String.Format("grc.RelayList.Count is not equal to {0}", 8), "grc");
            for (int i = 0; i < 8; i++)
            {
                if (grc.RelayList[i] == null)
                    throw new ArgumentException(
                        String.Format("grc.RelayList[{0}] is equal to null", i), "grc");
                if (grc.RelayList[i].Zone >= 8)
                    throw new ArgumentException(
                        String.Format("grc.RelayList[{0}].Zone greater than or equal to 0x08", i), "grc");
                // Each relay byte puts Zone in bits 0-2, the effect code in bits 3-4 and the cause
                // code in bits 5-7. For Zone 3 with effect ProgrammTime (10h) and cause ZoneNorm
                // (A0h), and no other tested flag reported by HasFlag, the byte is B3h.
                result.Data.Add((byte)(grc.RelayList[i].Zone |
                                       (!grc.RelayList[i].Effect.HasFlag(AbcGrcRelayEffect.Permanently)                ? 0b00000000 : (byte)0) |
                                       ( grc.RelayList[i].Effect.HasFlag(AbcGrcRelayEffect.PermanentlyWithProlongation)? 0b00001000 : (byte)0) |
                                       ( grc.RelayList[i].Effect.HasFlag(AbcGrcRelayEffect.ProgrammTime)               ? 0b00010000 : (byte)0) |
                                       ( grc.RelayList[i].Effect.HasFlag(AbcGrcRelayEffect.ProgrammTimeWithRestart)    ? 0b00011000 : (byte)0) |
                                       (!grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.GroupAlarm)                   ? 0b00000000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.GroupUmmask)                  ? 0b00100000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.GroupMask)                    ? 0b01000000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.ZoneAlarm)                    ? 0b01100000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.ZoneNotNorm)                  ? 0b10000000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.ZoneNorm)                     ? 0b10100000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.ZoneUnmask)                   ? 0b11000000 : (byte)0) |
                                       ( grc.RelayList[i].Cause.HasFlag(AbcGrcRelayCause.ZoneMask)                     ? 0b11100000 : (byte)0)));
            }
            // The request ends with AlarmTime, ProlongationTime and a zero byte. That makes Data
            // 17 bytes: address, flags, delay, three zone bytes, eight relay bytes and these last
            // three.
            result.Data.Add(grc.AlarmTime);
            result.Data.Add(grc.ProlongationTime);
            result.Data.Add((byte)0);
            return result;
        }

        public override bool ParseSetGrc(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Accepts 06h or 15h, and only 06h gives true.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }

        public override AbcPacket BuildSetGip(AbcGip gip)
        {
            if (gip == null) throw new ArgumentNullException("gip");

            // Use is bit 0 and Line1 is bit 7 of the only data byte.
            var result = new AbcPacket
            {
                Command = 0xB2,
                Data =
                {
                    (byte)((gip.Use ? 0b00000001 : 0) |
                           (gip.Line1 ? 0b10000000 : 0))
                }
            };
            return result;
        }

        public override bool ParseSetGip(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }

        public override AbcPacket BuildSetGuardLevelList(System.Collections.Generic.List<AbcGuardLevel> guardLevelList)
        {
            if (guardLevelList == null) throw new ArgumentNullException("guardLevelList");
            // The table must hold exactly 32 levels, each with exactly 32 group flags, and the
            // request has no address byte.
            if (guardLevelList.Count != 32)
                throw new ArgumentException(
                    String.Format("guardLevelList.Count is not equal to {0}", 32),
                    "guardLevelList");

            var result = new AbcPacket();
            result.Command = 0xBF;
            for (int i = 0; i < 32; i++)
            {
                if (guardLevelList[i] == null)
                    throw new ArgumentException(
                        String.Format("guardLevelList[{0}] is equal to null", i),
                        "guardLevelList");
                if (guardLevelList[i].GroupList.Count != 32)
                    throw new ArgumentException(
                        String.Format("guardLevelList[{0}].Count is not equal to {1}", i, 32),
                        "guardLevelList");
                // Each level becomes four bytes, with group j*8+p going to bit p of byte j, so 32
                // levels give 128 data bytes. A level with only group 9 set is sent as 00h 02h 00h
                // 00h.
                for (int j = 0; j < 4; j++)
                {
                    int v = 0;
                    for (int p = 0; p < 8; p++)
                        v |= (guardLevelList[i].GroupList[j * 8 + p] ? (1 << p) : 0);
                    result.Data.Add((byte)v);
                }
            }
            return result;
        }

        public override bool ParseSetGuardLevelList(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Accepts 06h or 15h, and returns true only for 06h.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }

        public override AbcPacket BuildCardRegister(byte bank, byte record, AbcCard card)
        {
            if( card == null ) throw new ArgumentNullException("card");

            // Same layout as the C3 card write, plus GrcBriefProcedure in bit 7 of the status byte
            // and CardGuardLevel appended after the last date.
            var result = new AbcPacket
            {
                Command = 0x20,
                Data =
                {
                    card.Facility,
                    (byte)(card.Code >> 8),
                    (byte)(card.Code & 0xFF),
                    (byte)((card.GrcBriefProcedure  ? (byte)0b10000000 : (byte)0) |
                           (card.UseLastDate        ? (byte)0b00100000 : (byte)0) |
                           (card.Guest              ? (byte)0b00010000 : (byte)0) |
                           (card.Lost               ? (byte)0b00001000 : (byte)0) |
                           (card.Antipassback       ? (byte)0b00000100 : (byte)0) |
                           (card.Always             ? (byte)0b00000010 : (byte)0) |
                           (card.Active             ? (byte)0b00000001 : (byte)0)),
                    bank,
                    record,
                    card.AccessLevel,
                    card.CurrentZone
                }
            };
            result.Data.AddRange(BCD.PinToBCD(card.PinCode, 2));
            result.Data.Add(card.LiftAccessLevel);
            result.Data.AddRange(BCD.DateToYYMMDD(card.LastDate));
            result.Data.Add(card.CardGuardLevel);
            return result;
        }

        public override bool ParseCardRegister(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }

        public override AbcPacket BuildCardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard card)
        {
            if (card == null) throw new ArgumentNullException("card");

            // The change mask is sent as the enum's raw value rather than rebuilt bit by bit. The
            // request stops at CardGuardLevel and leaves out the PIN, lift access level and last
            // date that the C3 form carries.
            var result = new AbcPacket
            {
                Command = 0x2D,
                Data =
                {
                    card.Facility,
                    (byte)(card.Code >> 8),
                    (byte)(card.Code & 0xFF),
                    (byte)cardChangeMask,
                    (byte)((card.UseLastDate                    ? 0b00100000 : 0b00000000) |
                           (card.Guest                          ? 0b00010000 : 0b00000000) |
                           (card.Lost                           ? 0b00001000 : 0b00000000) |
                           (card.Antipassback                   ? 0b00000100 : 0b00000000) |
                           (card.Always                         ? 0b00000010 : 0b00000000) |
                           (card.Active                         ? 0b00000001 : 0b00000000)),
                    card.AccessLevel,
                    card.CurrentZone,
                    card.CardGuardLevel
                }
            };
            return result;
        }

        public override bool ParseCardDescriptChangeMask(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 }, { 0x15, 0x00 } });

            if (packet.Command != 0x06) return false;
            return true;
        }

        public override AbcPacket BuildGetGrcStatus(byte address)
        {
            // Addresses of 32 and above are rejected with ArgumentException before any packet is
            // built.
            if (address >= 32) throw new ArgumentException(
                            String.Format("address greater than or equal to {0}", 32),
                            "address");
            var result = new AbcPacket
            {
                Command = 0xB1,
                Data = { address }
            };
            return result;
        }

        public override AbcGrcStatus ParseGetGrcStatus(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Only a B1h reply is accepted, paired with 7. The code below reads Data[1] through
            // Data[5] and never reads Data[0].
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0xB1, 0x07 } });

            var result = new AbcGrcStatus();

            // Data[1] carries the unit flags: bit 6 Group, bit 5 AlarmMemory, bit 4 Connect, bit 1
            // SysopCommandCode and bit 0 SysopCommandWait.
            result.Group = ((packet.Data[1] & 0b01000000) == 0b01000000);
            result.AlarmMemory = ((packet.Data[1] & 0b00100000) == 0b00100000);
            result.Connect = ((packet.Data[1] & 0b00010000) == 0b00010000);
            result.SysopCommandCode = ((packet.Data[1] & 0b00000010) == 0b00000010);
            result.SysopCommandWait = ((packet.Data[1] & 0b00000001) == 0b00000001);
            // Zones 1 to 3 read bits 1 to 3 of four status bytes: Data[2] alarm memory, Data[3]
            // mode, and Data[4] and Data[5] as the two state bits.
            result.ZoneStatus.Add(this.toAbcGrcZoneStatus(packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5], 1));
            result.ZoneStatus.Add(this.toAbcGrcZoneStatus(packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5], 2));
            result.ZoneStatus.Add(this.toAbcGrcZoneStatus(packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5], 3));
            // Position 3 gets a fixed Unknown entry. This keeps ZoneStatus indexed like the
            // six-entry ZoneList in BuildSetGrc, whose index 3 is also skipped, and zones 4 and 5
            // then read bits 4 and 5.
            result.ZoneStatus.Add(new AbcGrcZoneStatus { AlarmMemory = false, Type = AbcGrcZoneStatusType.Unknown });
            result.ZoneStatus.Add(this.toAbcGrcZoneStatus(packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5], 4));
            result.ZoneStatus.Add(this.toAbcGrcZoneStatus(packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5], 5));
            // Relay flags come from bits 0 to 7 of Data[5], with relay i taken from bit i.
            for (int i = 0; i < 8; i++)
            {
                int ch = (1 << i);
                result.RelayStatus.Add((packet.Data[5] & ch) == ch);
            }
            return result;
        }
        /// <summary>
        /// Reads bit number index of each byte. When the b1 bit is set, the zone is ShortSc if b0
        /// is clear and Disrupt if b0 is set, whatever the mode bit. When b1 is clear, mode clear
        /// gives Guard or Alarm and mode set gives Ready or NotReady, depending on b0. Every bit
        /// combination therefore gets a type; for example, index 2 with mode 04h, b1 00h and b0 04h
        /// gives NotReady.
        /// </summary>
        private AbcGrcZoneStatus toAbcGrcZoneStatus(byte am, byte mode, byte b1state, byte b0state, int index)
        {
            int ch = (1 << index);
            var result = new AbcGrcZoneStatus();
            result.AlarmMemory = ((am & ch) == ch);
            if(((mode & ch) != ch) && ((b1state & ch) != ch) && ((b0state & ch) != ch))
                result.Type = AbcGrcZoneStatusType.Guard;
            else if(((mode & ch) != ch) && ((b1state & ch) != ch) && ((b0state & ch) == ch))
                result.Type = AbcGrcZoneStatusType.Alarm;
            else if(((b1state & ch) == ch) && ((b0state & ch) != ch))
                result.Type = AbcGrcZoneStatusType.ShortSc;
            else if(((b1state & ch) == ch) && ((b0state & ch) == ch))
                result.Type = AbcGrcZoneStatusType.Disrupt;
            else if(((mode & ch) == ch) && ((b1state & ch) != ch) && ((b0state & ch) != ch))
                result.Type = AbcGrcZoneStatusType.Ready;
            else if(((mode & ch) == ch) && ((b1state & ch) != ch) && ((b0state & ch) == ch))
                result.Type = AbcGrcZoneStatusType.NotReady;
            return result;
        }

        /// <summary>
        /// The Gip status request carries no data bytes.
        /// </summary>
        public override AbcPacket BuildGetGipStatus()
        {
            var result = new AbcPacket
            {
                Command = 0xB3
            };
            return result;
        }

        public override AbcGipStatus ParseGetGipStatus(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // Only a B3h reply paired with 1 is accepted. Data[0] supplies InitRequest in bit 7,
            // Connect in bit 3, DC in bit 2, AC in bit 1 and Tamper in bit 0.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0xB3, 0x01 } });

            var result = new AbcGipStatus
            {
                InitRequest = ((packet.Data[0] & 0b10000000) == 0b10000000),
                Connect = ((packet.Data[0] & 0b00001000) == 0b00001000),
                DC = ((packet.Data[0] & 0b00000100) == 0b00000100),
                AC = ((packet.Data[0] & 0b00000010) == 0b00000010),
                Tamper = ((packet.Data[0] & 0b00000001) == 0b00000001)
            };
            return result;
        }

        public override void ParseGrcUnmask(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            // The four Grc acknowledgement parsers return nothing. They only pass the reply to
            // checkPacket with 06h as the single accepted command, so what happens with any other
            // reply is up to checkPacket.
            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 } });
        }

        public override void ParseGrcMask(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 } });
        }

        public override void ParseGrcRocOn(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 } });
        }

        public override void ParseGrcRocOff(AbcPacket packet)
        {
            if (packet == null) throw new ArgumentNullException("packet");

            checkPacket(packet,
                        new Dictionary<byte, int> { { 0x06, 0x00 } });
        }
        public override AbcPacket BuildGrcUnmask(byte address)
        {
            // B4h and B5h carry the Grc address, which must be below 32, as their only data byte.
            if (address >= 32) throw new ArgumentOutOfRangeException("address",
                            String.Format("address greater than or equal to {0}", 32));
            var result = new AbcPacket
            {
                Command = 0xB4,
                Data = { address }
            };
            return result;
        }

        public override AbcPacket BuildGrcMask(byte address)
        {
            if (address >= 32) throw new ArgumentOutOfRangeException("address",
                            String.Format("address greater than or equal to {0}", 32));
            var result = new AbcPacket
            {
                Command = 0xB5,
                Data = { address }
            };
            return result;
        }

        /// <summary>
        /// Outputs are numbered from 0 to 7. This method sends B6h, which the class summary lists
        /// as switching the output on.
        /// </summary>
        public override AbcPacket BuildGrcRocOn(byte address)
        {
            if (address >= 8) throw new ArgumentOutOfRangeException("address",
                            String.Format("address greater than or equal to {0}", 8));
            var result = new AbcPacket
            {
                Command = 0xB6,
                Data = { address }
            };
            return result;
        }

        /// <summary>
        /// This method sends B7h, which the class summary lists as switching the output off.
        /// </summary>
        public override AbcPacket BuildGrcRocOff(byte address)
        {
            if (address >= 8) throw new ArgumentOutOfRangeException("address",
                            String.Format("address greater than or equal to {0}", 8));
            var result = new AbcPacket
            {
                Command = 0xB7,
                Data = { address }
            };
            return result;
        }
    }
}
