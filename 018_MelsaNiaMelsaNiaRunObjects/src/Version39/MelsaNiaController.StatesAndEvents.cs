/*
 * Polls a controller for the states of its inputs, readers, IAS zones and group controllers, and
 * drains its event log. Each state update sends a request packet through executeCommand and maps
 * bits or bytes of the reply onto child objects. Some updates also read settings from the
 * controller's MySQL database through _dbConnection. readEvents reads kdLogs rows in batches,
 * turns each row into messages through parseEvent, drops suppressed ones, deletes the rows it
 * read, then sends the messages and runs the absent-person logic on access events. The methods
 * share _state, _dataHolder (sequence number, log level, Updating flag), _comChannel,
 * _dbConnection and _hasEventsToRead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Bwl.Framework;
using DRAREREX.Frontier;
using DRAREREX.Misc;
using DRAREREX.Objects;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Components;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Utils;
using JaldeRen;
using JaldeRen.Ssh;
using System.IO;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region update states
        /// <summary>
        ///     Обновление состояний входов
        /// </summary>
        /// <returns></returns>
        private bool updateInputsStates()
        {
            var packet = new GetInputStatesPacket(1);
            // Three attempts are made. A null reply means every attempt failed, so no input is
            // touched and the caller gets false.
            var response = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to update states of inputs.");
                return false;
            }

            // The first three reply bytes form a 24-bit mask, with byte 0 as the high byte. For
            // example, bytes 0x00, 0x01, 0x02 give 0x000102.
            var inputsState = (response.Command[2] << 0) + (response.Command[1] << 8) + (response.Command[0] << 16);

            foreach (Input input in this.findAllInputs())
            {
                // Input n is tested against bit n-1 of the mask, so input 3 uses 0b100.
                var pos = 1 << ((input.Number)-1);
                // A cleared bit means the input is active (true). With mask 0x000102, input 1
                // gives 0x102 & 1 = 0, so true; input 2 hits a set bit, so false.
                bool newInputState = ((inputsState & pos) == 0);
                // Обновляем состояние входа
                input.UpdateState(newInputState);
                // Inputs 21 to 24 also drive the controller-wide flags, but only when they are not
                // blocked (a null Blocked also passes) and their _mode is between 107 and 112.
                if (input.Number >= 21 && input.Number <= 24)
                { // состояния для входов питания, тампера, двери
                    // Будем обновлять состояния дополнительно по данным из БД (Пока используется только для визуального обновления состояний)
                    if (input.Blocked != true && input.Parameters.GetParamAsInt32("_mode") >= 107 && input.Parameters.GetParamAsInt32("_mode") <= 112)
                    {
                        // The state value is changed for one flag and then passed back through
                        // updateMelsaNiaState, so that method sees each change.
                        var state = this._state;

                        // The mapping is 21 to Bat, 22 to Ac, 23 to Tmp and 24 to Dr. Other
                        // numbers cannot reach this point.
                        switch (input.Number)
                        {
                            case 21:
                                state.Bat = newInputState;
                                break;
                            case 22:
                                state.Ac = newInputState;
                                break;
                            case 23:
                                state.Tmp = newInputState;
                                break;
                            case 24: state.Dr = newInputState;
                                break;
                        }

                        this.updateMelsaNiaState(state);
                    }
                }
                // The blocked flag is re-read from sensorsNas.konfWej for this input's id, but
                // only while _blocked is 1 and the input asks for it. A value of 0 passes true to
                // UpdateBlocked.
                if (input.Parameters.GetParamAsInt32("_blocked") == 1 && input.NeedToUpdateBlocked)
                {
                    var query = _dbConnection.CreateCommand();
                    query.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "konfWej", "sensorsNas",
                      "id", input.Number);
                    try
                    {
                        using (var reader = query.ExecuteReader())
                        {
                            // If no row comes back, reading column 0 throws. The exception is
                            // caught below, logged, and the loop moves on to the next input.
                            reader.Read();
                            input.UpdateBlocked(int.Parse(reader[0].ToString()) == 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}"
                                              , query.CommandText, ex.Message);
                    }
                }
                // This runs inside the loop, once per input. It re-applies the data holder's
                // current state and Updating flag with no extra info.
                this._dataHolder.UpdateState(this._dataHolder.State, this._dataHolder.Updating, null);
            }

            // Runs after the loop, so inputs with bad config end up UNKNOWN whatever the mask
            // said.
            foreach (var input in findInputsWithBadConfig())
            {
                input.UpdateState(LinkState.UNKNOWN);
            }

            return true;
        }
        /// <summary>
        /// Uses the same pattern as inputs 21 to 24: change one flag, then pass the state through
        /// updateMelsaNiaState.
        /// </summary>
        private void updateDecState(bool newDecState)
        {
            MelsaNiaState state = _state;
            state.Dec = newDecState;
            updateMelsaNiaState(state);
        }

        /// <summary>
        ///     Обновление состояния считывателей
        /// </summary>
        /// <returns></returns>
        private bool updateReadersStates()
        {
            // Readers whose Active state is still UNKNOWN take it from kdReaders.aktywny, looked
            // up by reader number. The integer is cast straight to ActiveState. A failure is
            // logged for that reader only and does not stop the packet request that follows.
            foreach (Reader reader in this.findAllReaders())
            {
                if (reader.Active == ActiveState.UNKNOWN)
                {
                    var query = _dbConnection.CreateCommand();
                    query.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders", "numRdr",
                                                      reader.Number);
                    try
                    {
                        using (var reader1 = query.ExecuteReader())
                        {
                            reader1.Read();
                            reader.UpdateState((ActiveState)int.Parse(reader1[0].ToString()));
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}"
                                              , query.CommandText, ex.ToString());
                    }
                }
            }

            var packet = new GetReaderStatesPacket(1);
            // A null reply after three attempts returns false, and no reader, IoxWinda or virtual
            // reader state changes.
            var packetResult = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
            if (packetResult == null)
            {
                Program.Log.Error("Failed to update states of readers.");
                return false;
            }
            // A reply shorter than 92 bytes is logged but still returns true. The caller sees
            // success even though no states were applied.
            if (packetResult.Command.Length < 92)
            {
                Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
                return true;
            }

            foreach (Reader reader in findAllReaders())
            {
                List<ReaderState> readerStates = new List<ReaderState>();
                // Each reader owns two bytes: reader n uses bytes 2n-2 and 2n-1. Reader 3, for
                // example, reads bytes 4 and 5.
                var firstByte = packetResult.Command[(reader.Number.Value - 1) * 2];
                var secondByte = packetResult.Command[reader.Number.Value * 2 - 1];
                // Bit 7 of the first byte always adds either DOOR_CLOSED or DOOR_LOCKED. Bit 5
                // below can then add DOOR_LOCKED a second time.
                readerStates.Add(firstByte.GetBit(7) ? ReaderState.DOOR_CLOSED : ReaderState.DOOR_LOCKED);
                if (firstByte.GetBit(6))
                {
                    readerStates.Add(ReaderState.SLUICE_LOCKED);
                }
                if (firstByte.GetBit(5))
                {
                    readerStates.Add(ReaderState.DOOR_LOCKED);
                }
                if (firstByte.GetBit(3))
                {
                    // Предупреждающая сигнализация
                    readerStates.Add(ReaderState.ALARM);
                }
                if (firstByte.GetBit(1))
                {
                    // Дверь открыта
                    readerStates.Add(ReaderState.DOOR_OPEN);
                }
                if (firstByte.GetBit(0))
                {
                    // Кнопка выхода нажата
                    readerStates.Add(ReaderState.EXIT_BUTTON);
                }
                // When relay bit 2 of the first byte and hold bit 3 of the second byte are both
                // set, they are reported as UNLOCKED_TO_LONG only. RELAY_UNLOCK and DOOR_HOLD are
                // added only when just one of the two bits is set.
                if (firstByte.GetBit(2) && secondByte.GetBit(3))
                {
                    // Заклинено
                    readerStates.Add(ReaderState.UNLOCKED_TO_LONG);
                } else
                {
                    if (firstByte.GetBit(2))
                    {
                        readerStates.Add(ReaderState.RELAY_UNLOCK);
                    }
                    if (secondByte.GetBit(3))
                    {
                        readerStates.Add(ReaderState.DOOR_HOLD);
                    }
                }
                if (secondByte.GetBit(5))
                {
                    readerStates.Add(ReaderState.EMERGENCY_BUTTON);
                }
                if (secondByte.GetBit(4))
                {
                    readerStates.Add(ReaderState.READER_TAMPER);
                }
                if (secondByte.GetBit(2))
                {
                    readerStates.Add(ReaderState.DOOR_CRACKED);
                }
                ((Reader)reader).UpdateReaderState(readerStates);
            }

            // Readers with bad config are forced to UNKNOWN after the per-reader decoding, so this
            // overrides it.
            foreach (var reader in findReadersWithBadConfig())
            {
                reader.UpdateState(LinkState.UNKNOWN);
            }

            foreach (BaseChild ioxWinda in findAllIoxWindas())
            {
                if (ioxWinda.Number == null)
                {
                    continue;
                }
                // IoxWinda number n is read from byte 35+n, so number 1 reads byte 36. Only the
                // exact value 0x80 counts as LINK_SET; any other value means LINK_LOST.
                var ioxWindaState = packetResult.Command[35 + ioxWinda.Number.Value] == 0x80;
                ioxWinda.UpdateState(ioxWindaState ? LinkState.LINK_SET : LinkState.LINK_LOST);
            }

            foreach (BaseChild reader in findAllVirtualReaders())
            {
                var number = reader.Number;
                // A virtual reader's byte is 40 plus its number minus MIN_VIRTUAL_READER_NUMBER,
                // so the lowest number reads byte 40. The value 0x01 means true. A reader with a
                // null number is set to UNKNOWN instead.
                if (number != null)
                {
                    ((VirtualReader)reader).UpdateState(packetResult.Command[40 + number.Value - MIN_VIRTUAL_READER_NUMBER] == 0x01);
                } else
                {
                    ((BaseChild)((VirtualReader)reader)).UpdateState(LinkState.UNKNOWN);
                }
            }
            return true;
        }

        private bool updateZonesStates()
        {
            var zonePacket = new GetIASStatusPacket(1, 0);
            var response = executeCommand(zonePacket, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to update zones of inputs.");
                return false;
            }

            // Reply layout: byte 2 holds the zone count, and zone records start at byte 3. Each
            // zone has a 4-byte address, a lock byte, a sensor count, and then 5 bytes per sensor
            // (4-byte address plus state byte). A zone with 2 sensors therefore takes 6 + 10 = 16
            // bytes, so the next zone starts at byte 19.
            var zonesCount = response.Command[2];
            var index = 3;

            var gotZonesStates = new Dictionary<uint, Tuple<byte, bool, bool>>();
            for (int i = 0; i < zonesCount; i++)
            {
                uint zoneAddress = response.Command.ConvertArrayToUInt32LH(index, 4);
                index += 4;
                byte zonelock = response.Command[index];
                index++;
                int sensorCount = response.Command[index];
                index++;

                var wasAlarmed = false;
                var wasFire = false;

                // датчики
                for (int j = 0; j < sensorCount; j++)
                {
                    uint sensorAddress = response.Command.ConvertArrayToUInt32LH(index, 4);
                    // Only the last four decimal digits are used to find the input. For example,
                    // 1230045 becomes 45.
                    sensorAddress = sensorAddress % 10000;
                    index += 4;
                    byte sensorState = response.Command[index];
                    index++;

                    // состояние контакта зоны должно быть взятым
                    bool isZoneTaken = (zonelock & 0x01) > 0;
                    // состояние IAS-датчика в зоне
                    Input input = this.findObjectByAddress<Input>((int)sensorAddress);
                    // A sensor with no matching input is not applied, but it still counts toward
                    // the zone's alarm and fire flags.
                    if (input != null)
                    {
                        input.UpdateIASState(sensorState, isZoneTaken);
                    }

                    // The high bit 0x80 marks an alarm. One alarmed sensor is enough to flag the
                    // whole zone.
                    if ((sensorState & 0x80) > 0)
                    {
                        wasAlarmed = true;
                    }

                    // Fire means the low seven bits equal 2 and the alarm bit is clear. So 0x02 is
                    // fire, while 0x82 is alarm only.
                    if (((sensorState & 0x7f) == 0x02) && ((sensorState & 0x80) == 0))
                    {
                        wasFire = true;
                    }
                }

                // Entries are keyed by zone address, so a repeated address overwrites the earlier
                // entry.
                gotZonesStates[zoneAddress] = Tuple.Create(zonelock, wasAlarmed, wasFire);
            }
            // All zones from this reply go out as one event under the controller's source id. This
            // happens even when the zone count is zero.
            ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, gotZonesStates));
            return true;
        }

        private bool updateEvriDorsStates()
        {
            // The group settings are found by the _kone_group parameter. With no settings there is
            // nothing to poll, so the method returns true without sending any packet.
            var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null)
            {
                return true;
            }

            var curPack = new GetEvriDorsStatesPacket(1);
            var packetResult = executeCommand(curPack, 3, _dataHolder.IsAllLogLevel);
            if (packetResult == null)
            {
                Program.Log.Error("Failed to get KONE state.");
                return false;
            }
            // Reply layout: byte 0 holds the record count, and each record is 5 bytes. The 4-byte
            // controller number sits at 1+5i and the state byte at 1+5i+4. For i = 1 that is
            // number bytes 6 to 9 and state byte 10.
            var controllersCount = packetResult.Command[0];
            for (int i = 0; i < controllersCount; i++)
            {
                //контроллер
                var controllerNumber = packetResult.Command.ConvertArrayToUInt32LH(1 + 5 * i, 4);
                // Reply records are matched to configured controllers through getControllerNumber
                // on each SourceId. Records with no configured match are skipped.
                var controllerMsg = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == controllerNumber);
                if (controllerMsg == null)
                {
                    continue;
                }

                // The object is looked up using the first entry of the group list, so that list
                // needs at least one entry.
                var kone = Storage.Inst.GetEvriDor(koneGroupSettings["MELSANIA_KONE_GROUP"][0].SourceId, controllerMsg.SourceId);
                //состояние контроллера
                var controllerState = packetResult.Command[1 + 5 * i + 4];
                // The new state byte is stored on the object, so only changes are sent to
                // StatesManager and each change is sent once.
                if (kone.State != controllerState)
                {
                    kone.State = controllerState;

                    List<string> states = new List<string>();
                    // Bit 0 picks LINK_LOST or LINK_SET. Bit 1 adds NO_HEARTBEAT.
                    states.Add(controllerState.GetBit(0) ? "LINK_LOST" : "LINK_SET");
                    if (controllerState.GetBit(1))
                    {
                        states.Add("NO_HEARTBEAT");
                    }
                    StatesManager.Inst.UpdateState(controllerMsg.SourceType, controllerMsg.SourceId, states.ToArray());
                }
            }

            return true;
        }

        #endregion
        #region General methods

        private MelsaNiaRun.Packets.Packet executeCommand(MelsaNiaRun.Packets.Packet command, int numberOfAttempts, bool isAllLogLevel)
        {
            // Attempts are numbered from 1. With numberOfAttempts of zero or less, nothing is sent
            // and null is returned.
            for (int index = 1; index <= numberOfAttempts; index++)
            {
                try
                {
                    // The sequence counter is passed by ref, so WritePacket can advance the shared
                    // _dataHolder._seq. The flag is true only on the first attempt, so retries are
                    // marked differently.
                    CommandExecuter.WritePacket(this._comChannel, command, ref _dataHolder._seq, index == 1, isAllLogLevel);
                    Packet packetResult = readResponse(command);
                    
                    // Both a null response and an exception lead to the next attempt. Only a
                    // non-null packet ends the loop early.
                    if (packetResult == null)
                    {
                        Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", index);
                        continue;
                    }
                    if (isAllLogLevel)
                    {
                        Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", index, command.ToString());
                    }
                    return packetResult;

                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", index, ex.Message);
                }
            }
            //не смогли выполнить команду
            Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);

            return null;
        }

        private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
        {
            // Order: command channel first, then the database, then the SSH tunnel if asked.
            // LINK_LOST is reported last, keeping the current Updating flag and attaching addInfo.
            safeCloseComChannel();
            if (_dbConnection != null)
            {
                _dbConnection.Close();
            }
            if (closeSSHTunel)
            {
                safeCloseSSHTunnel();
            }
            this._dataHolder.UpdateState(LinkState.LINK_LOST, this._dataHolder.Updating, addInfo);
        }
        #endregion
        #region DataBase
        /// <summary>
        ///     Чтение событий
        /// </summary>
        private bool readEvents()
        {
            // posid holds the id of the last row read and is the upper bound for the delete below.
            int? posid = null;
            var msgs = new List<DRAREREX.Misc.Msg>();
            try
            {
                int recordCount = 0;
                using (var query = _dbConnection.CreateCommand())
                {
                    // Reads at most READ_EVENT_COUNT rows, oldest id first. One row may produce
                    // several messages.
                    query.CommandText = string.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}"
                                                     , "kdLogs", READ_EVENT_COUNT);
                    using (MySqlDataReader reader = query.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // If id or kod_zdarzenia cannot be parsed, the exception jumps to the
                            // catch before the delete. The rows stay in kdLogs and the method
                            // returns false.
                            posid = Convert.ToInt32(reader["id"].ToString());
                            foreach (DRAREREX.Misc.Msg msg in parseEvent(reader))
                            {
                                if (suppressEvent(msg))
                                {
                                    //Если событие подвеленно подавлению, то просто пропускаем его
                                    continue;
                                }
                                msgs.Add(msg);
                            }
                            recordCount++;
                        }
                    }
                }

                // A full batch means more rows may be waiting, so _hasEventsToRead asks the caller
                // to read again.
                this._hasEventsToRead = (recordCount == READ_EVENT_COUNT);
                if (posid != null)
                {
                    using (MySqlCommand command = _dbConnection.CreateCommand())
                    {
                        // Deletes every row up to the last id read, including rows whose messages
                        // were suppressed. This runs before any message is sent.
                        command.CommandText = string.Format("DELETE FROM {0} where id<={1}", "kdLogs", posid.Value);
                        DbUtils.ExecuteNonQueryAndLog(command);
                    }
                }

                // Only events with action "16" run the absent-person logic, and only when
                // notAbsentPerson is not 1 and the data holder is not updating.
                msgs.ForEach(ne =>
                {
                    this._dataHolder.SendEvent(ne);

                    //выполняем АУО только события от считывателей

                    if (ne.Action == "16" /*EP_READER_ACCESS*/                              //ну и естественно только события проходов
                        && ne.GetParamAsInt32("notAbsentPerson") != 1 //если проверку отсутствия делать не надо то и не суётся в принцип
                        && !this._dataHolder.Updating)
                    {
                        runAbsentPersonLogic(ne);
                    }
                });
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
                return false;
            }
            return true;
        }

        private void clearIntegrationTable()
        {
            // The table is left alone when any child reader has _isTNAReader set.
            if (_children.Where(r => r is Reader && r.Parameters.GetParamAsBool("_isTNAReader")).FirstOrDefault() != null)
            {
                return;
            }
            
            // Runs before the delete. Its arguments are passed as they stand.
            delayDissconnection(30, true);

            try
            {
                using (MySqlCommand command = _dbConnection.CreateCommand())
                {
                    command.CommandText = string.Format("DELETE FROM {0}"
                      , "integration");
                    int cnt = DbUtils.ExecuteNonQueryAndLog(command);
                    // The count is logged only when more than one row was removed.
                    if (cnt > 1)
                        Program.Log.InfoFormat("Deleted from integration table: {0}", cnt);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers cannot tell whether the table was
                // cleared.
                Program.Log.ErrorFormat("Failed to clear integration table. Exception was thrown. {0}", ex.Message);
            }

        }
        #endregion

        #region АУО

        /// <summary>
        /// Запуск АУО логики
        /// </summary>
        /// <param name="ev">Проверяемое событие</param>
        private void runAbsentPersonLogic(Msg ev) {
            // Ищем пользователя по карте и коду предприятия
            ulong cardNum, facility;
            
            // Card number and facility come from the event, and the user is looked up by both.
            // With no match, nothing further happens.
            SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out cardNum, out facility);

            User user = SprParser.Get().FindUserByCard(cardNum, facility);

            if (user == null)
            {
                return;
            }
            
            //Проверяем пользователя на возможность прохода
            AccessState state = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true, "");
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, state);

            if (state != AccessState.AS_ALLOWED) {
                return;
            }

            // Если сегодня не праздник, то запускаем АУО
            if (!isHolidayToday()) {
                // The steps run in order: dump the person's rows, run onUserDynamic, then reset
                // the disconnection delay. On a holiday none of them run.
                dumpPersonData(user);
                onUserDynamic(user, user, true, true);
                restoreDelayDisconnectionToDefault();
            }
            else {
                // Нам не надо включаться при первом проходе в праздник
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
            }
        }

        private void dumpPersonData(User user) {
            Program.Log.InfoFormat("Dump person data. Person: {0}", user.Id);
            // Each dump catches its own errors, so one failing table does not stop the other two
            // from being logged.
            dumpAxxPersonTable(user);
            dumpAxxPerson2AccessLevelTable(user);
            dumpKdCardsTable(user);
        }

        private void dumpAxxPersonTable(User user) {
            try {
                MySqlCommand query = _dbConnection.CreateCommand();
                query.CommandText = string.Format("select {0},{1},{2},{3} from {4} WHERE {5} = @personId", "Id", "Begin", "End", "PinCode", "axxPerson", "Id");
                // The person id is passed as a query parameter, not formatted into the text.
                query.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = query.ExecuteReader()) {
                    while (reader.Read()) {
                        // A non-empty PinCode is logged as "***". An empty one is logged as empty.
                        var s_axxPerson = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8}", "axxPerson", "Id", reader["Id"].ToString(), "Begin", reader["Begin"].ToString(), "End", reader["End"].ToString(), "PinCode", string.IsNullOrEmpty(reader["PinCode"].ToString()) ? "" : "***");
                        Program.Log.InfoFormat(s_axxPerson);
                    }
                }
            }
            catch (Exception ex) {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        private void dumpAxxPerson2AccessLevelTable(User user) {
            try {
                MySqlCommand query = _dbConnection.CreateCommand();
                query.CommandText = string.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId", "id", "AccessLevelId", "PersonId", "Begin", "End", "axxPerson2AccessLevel", "PersonId");
                query.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = query.ExecuteReader()) {
                    while (reader.Read()) {
                        // One line is logged per access-level row of the person. No rows means
                        // nothing is logged.
                        var s_axxPerson2AccessLevel = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}", "axxPerson2AccessLevel", "id", reader["id"].ToString(), "AccessLevelId", reader["AccessLevelId"].ToString(), "PersonId", reader["PersonId"].ToString(), "Begin", reader["Begin"].ToString(), "End", reader["End"].ToString());
                        Program.Log.InfoFormat(s_axxPerson2AccessLevel);
                    }
                }
            }
            catch (Exception ex) {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        private void dumpKdCardsTable(User user) {
            try {
                MySqlCommand query = _dbConnection.CreateCommand();
                query.CommandText = string.Format("select {0},{1},{2} from {3} WHERE {4} = @personId", "PersonId", "cardNum", "cardPrx", "kdCards", "PersonId");
                query.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = query.ExecuteReader()) {
                    while (reader.Read()) {
                        // Logs every card row linked to the person through PersonId.
                        var s_kdCards = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6}", "kdCards", "PersonId", reader["PersonId"].ToString(), "cardNum", reader["cardNum"].ToString(), "cardPrx", reader["cardPrx"].ToString());
                        Program.Log.InfoFormat(s_kdCards);
                    }
                }
            }
            catch (Exception ex) {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        private bool isHolidayToday() {
            // Only the date parts are compared, and the first match returns true. An empty holiday
            // list means it is never a holiday.
            foreach (DateTime holiday in SprParser.Get().IntellectHolidays) {
                DateTime today = DateTime.Today.Date;
                if (today.CompareTo(holiday.Date) == 0) {
                    return true;
                }
            }
            return false;
        }
        #endregion АУО

        /// <summary>
        ///     Определяем, нужно ли подавить данное событие
        /// </summary>
        /// <returns></returns>
        private bool suppressEvent(Msg msg)
        {
            // Only reader events can be suppressed. Messages from any other source type pass
            // through.
            if (msg.SourceType != "MELSANIA_READER")
            {
                return false;
            }
            //В компоненте есть считыватель с таким номером ?
            var reader = findChild<Reader>(msg.SourceId);
            if (reader == null)
            {
                return false;
            }
            //Есть у него у него параметр _suppress_[код события]
            var paramName = string.Concat("_suppress_", msg.Action);
            if (!reader.Parameters.ContainsParam(paramName))
            {
                return false;
            }
            //Проверяем, включено ли подавление этого события
            var result = reader.Parameters.GetParamAsInt32(paramName) == 1;
            if (result)
            {
                Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
            }
            return result;
        }

        /// <summary>
        /// Разбор события
        /// </summary>
        /// <returns></returns>
        private List<DRAREREX.Misc.Msg> parseEvent(MySqlDataReader reader)
        {
            //Код события
            int eventCode = int.Parse(reader["kod_zdarzenia"].ToString());
            // Codes 5000 to 5033 and 5059 go to the IAS parser before the switch runs.
            if ((5000 <= eventCode && eventCode <= 5033) ||
                eventCode == 5059)
            {
                return parseIASEvent(reader);
            }
            // Each group of codes goes to its own parser. The bool passed to
            // parseReaderAndCardEvent and parseControllerEvent differs between groups.
            switch (eventCode)
            {
                case 1:
                case 2:
                case 5:
                case 6:
                case 9:
                case 10:
                case 11:
                case 12:
                case 16:
                case 143:
                case 144:
                case 192:
                case 219:
                case 245:
                case 254:
                case 8021:
                case 8022:
                case 8032:
                case 8034:
                case 8035:
                case 8038:
                case 8040:
                case 8041:
                case 8042:
                case 8045:
                case 8046:
                case 8051:
                case 8052:
                case 8078:
                case 8079:
                case 8080:
                case 8081:
                case 8082:
                    return parseReaderAndCardEvent(reader, true);

                case 132:
                case 134:
                case 135:
                case 207:
                case 217:
                case 230:
                case 231:
                case 232:
                case 244:
                case 261:
                case 262:
                case 263:
                case 264:
                case 273:
                case 274:
                case 8036:
                case 8037:
                case 8039:
                case 8043:
                case 8044:
                case 8047:
                case 8048:
                case 8049:
                case 8050:
                case 9001:
                case 9002:
                    return parseReaderAndCardEvent(reader, false);

                case 215:
                case 216:
                case 290:
                case 2001:
                case 2002:
                case 2003:
                case 2004:
                case 8053:
                case 8054:
                case 8055:
                case 8056:
                case 8057:
                case 8058:
                case 8059:
                case 8060:
                case 8061:
                case 8062:
                case 8063:
                case 8064:
                case 8065:
                case 8066:
                case 8067:
                case 8068:
                case 8069:
                case 8070:
                case 8071:
                case 8072:
                case 8073:
                case 8077:
                case 8100:
                case 8509:
                case 8510:
                case 8511:
                case 8512:
                case 9000:
                case 9100:
                case 10001:
                case 10002:
                    // parseControllerEvent returns one message, which is wrapped in a list to
                    // match the other branches.
                    return new List<DRAREREX.Misc.Msg>() { parseControllerEvent(reader, false) };

                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    return new List<DRAREREX.Misc.Msg>() { parseSpecialInputsEvents(reader) };

                case 8030:
                case 8031:
                    // Codes 8030 and 8031 go to the IoxWinda parser, which returns its own list.
                    return parseIoxWindaEvent(reader);
                case 8033:
                    // 8033 uses the same controller parser as the group above, but with true.
                    return new List<DRAREREX.Misc.Msg>() { parseControllerEvent(reader, true) };
                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);

                case 8076:
                    return parseTransportRcgifEvent(reader);

                default:
                    {
                        // Unknown codes are not dropped. They become an INFO message from the
                        // controller carrying the code and the row's date and time.
                        var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                        msg.SetParam("param0", string.Format(Resources.UnknownEventCode, eventCode));
                        setDateAndTime(reader, msg);
                        return new List<DRAREREX.Misc.Msg>() { msg };
                    }
            }
        }

        private List<DRAREREX.Misc.Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            // The code is parsed again from the row. Listed codes go to the input parser; every
            // other code in the IAS range, such as 5000, 5001 or 5059, goes to the zone parser.
            switch (eventCode)
            {
                case 5002:
                case 5003:
                case 5004:
                case 5005:
                case 5006:
                case 5007:
                case 5008:
                case 5017:
                case 5018:
                case 5024:
                case 5030:
                case 5031:
                case 5032:
                case 5033:
                    return parseIASInputEvent(sqlReader);
                default:
                    return parseIASZoneEvent(sqlReader);
            }
        }
    }
}
