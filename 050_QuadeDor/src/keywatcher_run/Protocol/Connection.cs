/*
 * Drives a device over a serial port using a request/reply protocol. Each public method sends one
 * or more command packets in a fixed order and returns what the replies carry. Every exchange goes
 * through sendPacket, which sends on the shared port, turns an 0xF0 reply into an exception, and
 * accepts a reply only if it matches one of the caller's AskVariant entries and passes that
 * entry's status-byte check. Multi-record reads open a mode with a start command, then repeat one
 * request until a marker byte (0x45, 0x44 or 0x2E) arrives in the first data byte.
 */
#region

using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using QuadeDor.Base.ComPort;
using QuadeDor.Base.Utils;
using QuadeDor.keywatcher_run.Protocol.Data;

#endregion

namespace QuadeDor.keywatcher_run.Protocol
{
    internal class Connection
    {
        /// <summary>
        /// Created once in the constructor and used by every command. PacketConverter turns Packet
        /// objects to bytes and back.
        /// </summary>
        private Port<Packet, Packet, PacketConverter> _port;

        internal float Revision { get; set; }

        internal bool IsConnect => _port.IsConnect;

        public Connection()
        {
            _port = new Port<Packet, Packet, PacketConverter>();
            // Serial settings are fixed at 38400 baud, 8 data bits, no parity and one stop bit.
            // WaitTime is set to 5000 on the port.
            _port.BaudRate = 38400;
            _port.DataBits = 8;
            _port.Parity = Parity.None;
            _port.StopBits = StopBits.One;
            _port.WaitTime = 5000;
            Revision = 1f;
        }

        public void Connect(int port) { _port.Connect(port); }

        public void Disconnect() { _port.Disconnect(); }

        #region Стандартные команды

        public void Logon(ushort user, ushort pin)
        {
            // The reply must be command 0x02 with at least two data bytes and a zero first byte;
            // otherwise sendPacket throws.
            Logging.Log.Debug("Logon");
            //send logon
            sendPacket(PacketBuilder.Logon(user, pin),
                new List<AskVariant> {new AskVariant(0x02, 0x02, HandlingError.ERRORS_USE_NOTUSE)});
        }

        public void Logoff()
        {
            Logging.Log.Debug("Logoff");
            // A failed logoff exchange is swallowed after a 30-second pause, so the error never
            // reaches the caller.
            try
            {
                sendPacket(PacketBuilder.Logoff(),
                    new List<AskVariant> {new AskVariant(0x04, 0x02, HandlingError.ERRORS_USE_NOTUSE)});
            }
            catch
            {
                Thread.Sleep(30000);
            }
        }

        public void SetDateTime(DateTime time)
        {
            // There are four exchanges in order: setup start, read the current date/time, write
            // the date, write the time. The setup reply may carry 9 or 8 data bytes; the 9-byte
            // entry is tried first, so an 8-byte reply falls to the second entry.
            Logging.Log.Debug("SetDateTime");
            //21
            sendPacket(PacketBuilder.SetupStart(), new List<AskVariant>
            {
                new AskVariant(0x6B, 0x09, HandlingError.ERRORS_USE_NOTUSE),
                new AskVariant(0x6B, 0x08, HandlingError.ERRORS_USE_NOTUSE)
            });
            //getUpdSysDate
            var mod = sendPacket(PacketBuilder.GetSystemTimeDate(),
                new List<AskVariant> {new AskVariant(0x6F, 0x07, HandlingError.ERRORS_NOTUSE)});
            // Bytes 5 and 6 of the device's own date/time reply are passed back into the time and
            // date writes, so those fields keep their device values. The 0x07 minimum size
            // guarantees both indexes exist, and ERRORS_NOTUSE skips the status check.
            var todAndHours = mod.Data[5];
            var currentMode = mod.Data[6];
            //setupSysDate
            sendPacket(PacketBuilder.UpdSystemDate(time, currentMode),
                new List<AskVariant> {new AskVariant(0x77, 0x02, HandlingError.ERRORS_USE_NOTUSE)});
            //setupSysTime
            sendPacket(PacketBuilder.UpdSystemTime(time, todAndHours),
                new List<AskVariant> {new AskVariant(0x73, 0x02, HandlingError.ERRORS_USE_NOTUSE)});
        }

        public void RemoveKey(IList<ushort> keys)
        {
            // The key-list reply uses ERRORS_USE_USE, so both its first and second data bytes must
            // be zero.
            Logging.Log.Debug("RemoveKey");
            //1201	КАРТА_ИЗЪЯТИЯ 
            sendPacket(PacketBuilder.RemoveKeyStart(), new List<AskVariant>
            {
                new AskVariant(0x91, 0x08, HandlingError.ERRORS_USE_NOTUSE)
            });

            //1203	КЛЮЧ_ИЗЪЯТИЯ
            sendPacket(PacketBuilder.RemoveKeyList(keys), new List<AskVariant>
            {
                new AskVariant(0x93, 0x03, HandlingError.ERRORS_USE_USE),
                new AskVariant(0x93, 0x02, HandlingError.ERRORS_USE_USE)
            });

            //SmStatusSlashCont
            SmStatusData sm;
            // Polls the status command every 500 ms. The loop ends only when the record reports
            // Terminate or ToRecord yields null; an exception from sendPacket propagates out.
            do
            {
                sm = getSmStatusSlashCont();
                Thread.Sleep(500);
            } while (sm != null && !sm.Terminate);
        }

        public void ReturnKeyAutoMode(byte count)
        {
            // Same shape as RemoveKey: a start command, then the key count, then status polling
            // until Terminate.
            Logging.Log.Debug("ReturnKeyAutoMode");
            //161	КЛЮЧ_АВТОВОЗВРАТА
            sendPacket(PacketBuilder.ReturnKeyAutoStart(), new List<AskVariant>
            {
                new AskVariant(0xa1, 0x08, HandlingError.ERRORS_USE_NOTUSE)
            });

            //163	КОЛ-ВО КЛЮЧЕЙ, ПЕРЕХОДЯЩ.У КА БЛОК В ОЖИДАНИЕ ВОЗВРАТА
            sendPacket(PacketBuilder.ReturnKeyAutoKeyCt(count), new List<AskVariant>
            {
                new AskVariant(0xA3, 0x02, HandlingError.ERRORS_USE_NOTUSE)
            });

            //SmStatusSlashCont
            SmStatusData sm;
            do
            {
                sm = getSmStatusSlashCont();
                Thread.Sleep(500);
            } while (sm != null && !sm.Terminate);
        }

        public bool GetHasAlarm()
        {
            Logging.Log.Debug("GetHasAlarm");
            //193	ЗАПРОС ЗАПИСИ ЗАХВАТА ТРЕВОГ
            sendPacket(PacketBuilder.GetAlarmListStart(), new List<AskVariant>
            {
                new AskVariant(0xc1, 0x08, HandlingError.ERRORS_USE_NOTUSE)
            });

            //195	ЗАПИСЬ ЗАХВАТА ТРЕВОГ
            var reply = sendPacket(PacketBuilder.GetAlarmRecord(true), buildAskVariantsAlarms());
            // The first record reply is either a record of 19 or more bytes, or a short end reply
            // whose 0x45 first byte passes through the ignore list. Only the 'E' byte makes this
            // false.
            return (char) reply.Data[0] != 'E'; //69 = "E"
        }

        public List<AlarmData> GetAlarms()
        {
            Logging.Log.Debug("GetAlarms");
            //193	ЗАПРОС ЗАПИСИ ЗАХВАТА ТРЕВОГ
            var reply = sendPacket(PacketBuilder.GetAlarmListStart(), new List<AskVariant>
            {
                new AskVariant(0xc1, 0x08, HandlingError.ERRORS_USE_NOTUSE)
            });

            //195	ЗАПИСЬ ЗАХВАТА ТРЕВОГ
            reply = sendPacket(PacketBuilder.GetAlarmRecord(true), buildAskVariantsAlarms());

            // The first record is requested with GetAlarmRecord(true). All later ones reuse a
            // single GetAlarmRecord(false) packet until a reply starts with 'E'.
            var result = new List<AlarmData>();
            var req = PacketBuilder.GetAlarmRecord(false);
            while ((char) reply.Data[0] != 'E')
            {
                // A record reply has at least 0x13 = 19 data bytes: one status byte, then the 18
                // bytes parsed here.
                var alarmData = AlarmData.Parse(reply.Data.GetRange(1, 18));
                result.Add(alarmData);

                reply = sendPacket(req, buildAskVariantsAlarms());
            }

            return result;
        }

        /// <summary>
        /// Order matters because sendPacket takes the first matching entry. A reply of 19 or more
        /// bytes is checked as a record; a 2- to 18-byte reply is checked as the end reply, which
        /// also accepts 0x45 in byte 0.
        /// </summary>
        private List<AskVariant> buildAskVariantsAlarms()
        {
            var variants = new List<AskVariant>();
            variants.Add(new AskVariant(0xc3, 0x13, HandlingError.ERRORS_USE_NOTUSE));
            variants.Add(new AskVariant(0xc3, 0x02, HandlingError.ERRORS_USE_NOTUSE, new ushort[] {0x45}));
            return variants;
        }

        public void ResetAlarms(List<AlarmData> alarms)
        {
            Logging.Log.Debug("ResetAlarms");
            //193	ЗАПРОС ЗАПИСИ ЗАХВАТА ТРЕВОГ
            sendPacket(PacketBuilder.GetAlarmListStart(), new List<AskVariant>
            {
                new AskVariant(0xc1, 0x08, HandlingError.ERRORS_USE_NOTUSE)
            });
            // Reset reopens the alarm list and then sends the cancel list. The reply must be
            // command 0xC5 with at least 0xC8 = 200 data bytes and a zero first byte.
            sendPacket(PacketBuilder.CancelAlarmListReq(alarms), new List<AskVariant>
            {
                new AskVariant(0xc5, 0xc8, HandlingError.ERRORS_USE_NOTUSE)
            });
        }

        #endregion

        #region Служебные команды

        public void BackDoorLogon()
        {
            Logging.Log.Debug("BackDoorLogon");
            sendPacket(PacketBuilder.BdLogon(), new List<AskVariant>
            {
                new AskVariant(0x1001, 0x02, HandlingError.ERRORS_USE_NOTUSE)
            });
        }

        public void BackDoorLogoff()
        {
            Logging.Log.Debug("BackDoorLogoff");
            // As in Logoff, a failed exchange is absorbed after a 30-second pause.
            try
            {
                sendPacket(PacketBuilder.BdLogoff(), new List<AskVariant>
                {
                    new AskVariant(0x1003, 0x02, HandlingError.ERRORS_USE_NOTUSE)
                });
            }
            catch
            {
                Thread.Sleep(30000);
            }
        }

        public List<TransactionData> BackDoorGetTransactions(uint serial)
        {
            Logging.Log.Debug("BackDoorGetTransactions");
            var result = new List<TransactionData>();

            //Переход в режим передачи транзакций (0x1005 → 0x1007)
            var reply = sendPacket(PacketBuilder.ReqTransactionDlStart(serial), new List<AskVariant>
            {
                new AskVariant(0x1007, 0x02, HandlingError.ERRORS_USE_NOTUSE)
            });

            var req = PacketBuilder.GetTransaction();
            // Both entries share command 0x1009 and the 2-byte one is listed first, so every reply
            // of two or more bytes is checked against it. A first byte of 0 or 0x44 passes;
            // anything else throws.
            while (true)
            {
                reply = sendPacket(req, new List<AskVariant>
                {
                    new AskVariant(0x1009, 0x02, HandlingError.ERRORS_USE_NOTUSE, new ushort[] {0x44}),
                    new AskVariant(0x1009, 0x42, HandlingError.ERRORS_USE_NOTUSE)
                });

                // A first byte of 0x44 ends the transfer. Otherwise bytes 1..65 hold one
                // transaction, and records that Parse returns as null are dropped.
                if (reply.Data[0] == 0x44)
                    break;
                var transactionData = TransactionData.Parse(reply.Data.GetRange(1, 65));
                if (transactionData != null)
                {
                    result.Add(transactionData);
                }
            }

            //Подтверждение корректного переноса данных из сейфа на ПК (0x100C)
            reply = sendPacket(PacketBuilder.PcArchiveConfirm(serial), new List<AskVariant>
            {
                new AskVariant(0x100C, 0x02, HandlingError.ERRORS_USE_NOTUSE)
            });
            // The list is returned only after the confirmation exchange succeeds with the same
            // serial.
            return result;
        }

        public IdentifyData BackDoorIdentify()
        {
            Logging.Log.Debug("BackDoorIdentify");
            var reply = sendPacket(PacketBuilder.Identify(), new List<AskVariant>
            {
                new AskVariant(0x1010, 0x1F, HandlingError.ERRORS_USE_NOTUSE)
            });

            // The reply needs at least 0x1F = 31 data bytes: two status bytes, then the 29-byte
            // identity record at offsets 2..30.
            return IdentifyData.ToRecord(reply.Data.GetRange(2, 29));
        }

        public List<ushort> BackDoorGetInventoryKeys()
        {
            Logging.Log.Debug("BackDoorGetInventoryKeys");
            //переход в режим контроля количества ключей в сейфе
            var reply = sendPacket(PacketBuilder.LiveKeyStart(), new List<AskVariant>
            {
                new AskVariant(0x11E1, -1, HandlingError.ERRORS_USE_NOTUSE)
            });
            // Size -1 accepts any data length, so the key count is validated below instead.
            var req = PacketBuilder.KeyInventoryGet();
            reply = sendPacket(req, new List<AskVariant>
            {
                new AskVariant(0x11E3, -1, HandlingError.ERRORS_USE_NOTUSE, new ushort[] {0x2E})
            });
            // 0x2E passes the status check through the ignore list and means the result is empty.
            if (reply.Data[0] == 0x2E) //нет ключей
            {
                return new List<ushort>();
            }
            var amount = reply.Data[1];
            // Each key takes 4 bytes after a 2-byte prefix of status and count. For example, an
            // amount of 3 needs 3*4+2 = 14 bytes, with keys read from offsets 2, 6 and 10. Any
            // other length throws with code 0x100.
            if (amount * 4 + 2 != reply.Data.Count)
            {
                throw new SendPacketException(req, reply, 0x100);
            }
            var result = new List<ushort>(amount);
            for (var i = 0; i < amount; i++)
            {
                // Only the first two bytes of each 4-byte entry form the key number; the other two
                // are skipped.
                result.Add(Numbers.ToUShort(reply.Data[2 + i * 4], reply.Data[2 + i * 4 + 1]));
            }
            return result;
        }

        /// <summary>
        /// Error bytes are not checked here (ERRORS_NOTUSE); only the 0xF2 command and a 6-byte
        /// minimum are required. Interpreting the status is left to SmStatusData.ToRecord.
        /// </summary>
        private SmStatusData getSmStatusSlashCont()
        {
            Logging.Log.Debug("getSmStatusSlashCont");
            var reply = sendPacket(PacketBuilder.GetSmStatusSlashCont(), new List<AskVariant>
            {
                new AskVariant(0xF2, 0x06, HandlingError.ERRORS_NOTUSE)
            });
            return SmStatusData.ToRecord(reply.Data);
        }

        /// <summary>
        /// Opens backup mode for the given serial, selects database 1, then reads records until a
        /// 0x2E end reply arrives.
        /// </summary>
        public List<DBKeyRecord> GetListKeys(uint serial)
        {
            Logging.Log.Debug("GetListKeys");
            var result = new List<DBKeyRecord>();

            //переход в режим передачи выбранной БД
            var reply = sendPacket(PacketBuilder.BackupStart(serial), new List<AskVariant>
            {
                new AskVariant(0xB1, 0x12, HandlingError.ERRORS_USE_NOTUSE)
            });

            //номер передаваемой БД
            reply = sendPacket(PacketBuilder.BuStartfile(1), new List<AskVariant>
            {
                new AskVariant(0xB3, 0x02, HandlingError.ERRORS_USE_NOTUSE)
            });

            var req = PacketBuilder.BuGetNextRecord();
            var isend = false;
            while (!isend)
            {
                // A reply of 0x31 = 49 or more bytes is a record: a status byte plus 48 bytes at
                // offsets 1..48. A 2- to 48-byte reply matches the end entry, which lets 0x2E
                // through the status check.
                reply = sendPacket(req, new List<AskVariant>
                {
                    new AskVariant(0x51, 0x31, HandlingError.ERRORS_USE_NOTUSE),
                    new AskVariant(0x51, 0x02, HandlingError.ERRORS_USE_NOTUSE, new ushort[] {0x2E}) //нет данных в БД
                });
                if (reply.Data[0] == 0x2E)
                {
                    isend = true;
                }
                else
                {
                    var dbKeyRecord = DBKeyRecord.Parse(reply.Data.GetRange(1, 48));
                    // Records that Parse returns as null are skipped, and reading continues.
                    if (dbKeyRecord != null)
                    {
                        result.Add(dbKeyRecord);
                    }
                }
            }
            return result;
        }

        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Every exchange passes through here. The request is sent and logged, and a send exception
        /// is logged with the request and rethrown. Then device error replies are rejected, the
        /// matching expected-reply entry is chosen, and that entry's status check is applied. Code
        /// 0x100 marks malformed or unexpected replies.
        /// </summary>
        private Packet sendPacket(Packet req, List<AskVariant> askVariants)
        {
            Packet ask = null;
            try
            {
                Logging.Log.DebugFormat("REQ: [{0}]", req);
                ask = _port.SendPacket(req);
                Logging.Log.DebugFormat("ASK: [{0}]", ask);
            }
            catch (Exception ex)
            {
                Logging.Log.ErrorFormat("{0} req: [{1}]", ex.Message, req);
                throw;
            }

            // Command 0xF0 is an error reply whatever askVariants holds. It must carry exactly two
            // bytes, and both go into the exception as error codes; any other size throws 0x100.
            if (ask.Command == 0xF0)
            {
                if (ask.Data.Count != 2)
                {
                    Logging.Log.ErrorFormat("{0} req: [{1}] ask: [{2}]", ProtocolConsts.GetErrorCode(0x100), req, ask);
                    throw new SendPacketException(req, ask, 0x100);
                }
                Logging.Log.ErrorFormat("{0} {1} req: [{2}] ask: [{3}]", ProtocolConsts.GetErrorCode(ask.Data[0]), ProtocolConsts.GetErrorCode(ask.Data[1]), req, ask);
                throw new SendPacketException(req, ask, ask.Data[0], ask.Data[1]);
            }
            // A null list skips both the matching and the status checks.
            if (askVariants == null)
            {
                return ask;
            }

            // Picks the first entry whose Command equals the reply's and whose Size is -1 or at
            // most the data count, so Size is a minimum, not an exact length. For example, with
            // entries (0x6B, 9) and (0x6B, 8), an 8-byte reply skips the first and matches the
            // second.
            var askVariant = askVariants.Find(x => x.Command == ask.Command && (x.Size <= ask.Data.Count || x.Size == -1));
            if (askVariant == null)
            {
                Logging.Log.ErrorFormat("{0} req: [{1}] ask: [{2}]", ProtocolConsts.GetErrorCode(0x100), req, ask);
                throw new SendPacketException(req, ask, 0x100);
            }

            switch (askVariant.HandlerError)
            {
                // No status check: the reply is returned once it has matched.
                case HandlingError.ERRORS_NOTUSE:
                    return ask;
                // Requires at least one byte; byte 0 must be 0 or appear in IgnoreError.
                case HandlingError.ERRORS_USE:
                    if (ask.Data.Count < 1)
                    {
                        throw new SendPacketException(req, ask, 0x100);
                    }
                    if (ask.Data[0] == 0 || askVariant.IgnoreError != null && askVariant.IgnoreError.Contains(ask.Data[0]))
                    {
                        return ask;
                    }
                    Logging.Log.ErrorFormat("{0} req: [{1}] ask: [{2}]", ProtocolConsts.GetErrorCode(ask.Data[0]), req, ask);
                    throw new SendPacketException(req, ask, ask.Data[0]);
                // Same test as ERRORS_USE, but at least two bytes are required; byte 1 is not
                // examined.
                case HandlingError.ERRORS_USE_NOTUSE:
                    if (ask.Data.Count < 2)
                    {
                        throw new SendPacketException(req, ask, 0x100);
                    }
                    if (ask.Data[0] == 0 || askVariant.IgnoreError != null && askVariant.IgnoreError.Contains(ask.Data[0]))
                    {
                        return ask;
                    }
                    Logging.Log.ErrorFormat("{0} req: [{1}] ask: [{2}]", ProtocolConsts.GetErrorCode(ask.Data[0]), req, ask);
                    throw new SendPacketException(req, ask, ask.Data[0]);
                // Byte 0 must pass as above and byte 1 must also be 0; otherwise both go into the
                // exception.
                case HandlingError.ERRORS_USE_USE:
                    if (ask.Data.Count < 2)
                    {
                        throw new SendPacketException(req, ask, 0x100);
                    }
                    if (ask.Data[0] == 0 || askVariant.IgnoreError != null && askVariant.IgnoreError.Contains(ask.Data[0]))
                    {
                        if (ask.Data[1] == 0)
                        {
                            return ask;
                        }
                    }
                    Logging.Log.ErrorFormat("{0} {1} req: [{2}] ask: [{3}]", ProtocolConsts.GetErrorCode(ask.Data[0]), ask.Data[1], req, ask);
                    throw new SendPacketException(req, ask, ask.Data[0], ask.Data[1]);
                default:
                    Logging.Log.ErrorFormat("{0} req: [{1}] ask: [{2}]", ProtocolConsts.GetErrorCode(0x100), req, ask);
                    throw new SendPacketException(req, ask, 0x100);
            }
        }

        /// <summary>
        ///     Для правильного разбора ответов на команды.
        /// </summary>
        private class AskVariant
        {
            /// <summary>
            /// Command is the expected reply command and Size is the minimum data length, with -1
            /// meaning any length. IgnoreError lists byte-0 status codes that count as success.
            /// </summary>
            public AskVariant(ushort command, int size, HandlingError handlerError, ushort[] ignoreError = null)
            {
                Command = command;
                Size = size;
                HandlerError = handlerError;
                IgnoreError = ignoreError;
            }

            internal ushort Command { get; set; }

            internal int Size { get; set; }

            internal HandlingError HandlerError { get; set; }

            internal IList<ushort> IgnoreError { get; set; }
        }

        /// <summary>
        /// Selects which leading data bytes sendPacket checks as status codes.
        /// </summary>
        private enum HandlingError
        {
            ERRORS_NOTUSE = 0,
            ERRORS_USE,
            ERRORS_USE_NOTUSE,
            ERRORS_USE_USE
        }

        #endregion
    }
}
