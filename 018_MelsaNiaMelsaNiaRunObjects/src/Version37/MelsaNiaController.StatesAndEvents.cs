/*
 * Refreshes the live state of a controller's readers, IAS zones and inputs, IoxWinda modules,
 * virtual readers and EvriDor controllers by sending status packets through executeCommand, which
 * retries each command and returns null when every attempt fails. Each update method decodes
 * offsets in the reply and pushes the results into the child objects, ZoneStorage or
 * StatesManager, and returns false only when no reply arrived. readEvents drains the controller's
 * kdLogs table over the shared _dbConnection in batches. It turns each row into messages through
 * parseEvent and its helpers, drops suppressed ones, deletes the consumed rows and dispatches the
 * rest through _dataHolder. Messages with action 16 can further trigger the absent-person check,
 * which logs the person's database rows before calling onUserDynamic.
 */
using DRAREREX.Configuration;
using DRAREREX.Misc;
using log4net;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Exceptions;
using MelsaNia.MelsaNiaRun.Objects.BaseElements;
using MelsaNia.MelsaNiaRun.Objects.BaseElements.Params;
using MelsaNia.MelsaNiaRun.Objects.BaseElements.SpecialInputs;
using MelsaNia.MelsaNiaRun.Objects.BaseElements.Types;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version37.ControllerStates;
using MelsaNia.MelsaNiaRun.Objects.Version37.IoxVirtualModule;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version37.PassTimeData;
using MelsaNia.MelsaNiaRun.Objects.Version37.Schedules;
using MelsaNia.MelsaNiaRun.Objects.Version37.Drarerex;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MySql.Data.MySqlClient;
using Renci.SshNet;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using MelsaNia.MelsaNiaRun.Channel.Data_Encapsulation;
using MelsaNia.MelsaNiaRun.Objects.Version37.CyrovexV2;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    /// <summary>
    /// Реализация контроллера для версии протокола
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Обновить состояния считывателей
        /// </summary>
        /// <returns></returns>
        private bool updateReadersStates()
        {
            // Readers whose active flag is still UNKNOWN first get it from the kdReaders table:
            // the query returns the aktywny column for the matching numRdr, and its integer value
            // is cast straight to ActiveState.
            foreach (var reader in findAllReaders())
            {
                if (reader.Active == ActiveState.UNKNOWN)
                {
                    var sqlCommand = _dbConnection.CreateCommand();
                    sqlCommand.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders",
                        "numRdr", reader.Number);
                    // A failed query is only logged at info level, so the reader keeps its UNKNOWN
                    // flag and is queried again on the next call. The packet request below still
                    // runs either way.
                    try
                    {
                        using (var sqlReader = sqlCommand.ExecuteReader())
                        {
                            sqlReader.Read();
                            reader.UpdateState((ActiveState) int.Parse(sqlReader[0].ToString()));
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}",
                            sqlCommand.CommandText, ex.ToString());
                    }
                }
            }
            var command = new GetReaderStatesPacket(1);
            

            // Three attempts are made; a null result means every attempt failed.
            var packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);

            if (packet == null)
            {
                Program.Log.Error("Failed to update states of readers.");
                // Only a missing reply is reported as failure to the caller.
                return false;
            }
            else if(packet.Command.Length < 92)
            {
                // A reply shorter than 92 bytes is logged but still reported as success, and every
                // reader, IoxWinda and virtual reader keeps its previous state. The offsets read
                // below are taken straight from the reply, and this length is the only bound
                // checked before them.
                Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
                return true;
            }
            
            foreach (Reader reader in findAllReaders())
            {
                List<ReaderState> newReaderStates = new List<ReaderState>();
                // Each physical reader owns two bytes, the main state at (n-1)*2 and the
                // additional state at n*2-1. Reader 1 uses bytes 0 and 1, and reader 3 uses bytes
                // 4 and 5.
                byte readerMainState = packet.Command[(reader.Number.Value - 1)*2];
                byte readerAddState = packet.Command[reader.Number.Value*2 - 1];

                // Bit 7 of the main byte always yields exactly one of ONLINE or OFFLINE. The other
                // flags are added only when their bits are set.
                newReaderStates.Add(BitUtils.GetBit(readerMainState, 7) ? ReaderState.ONLINE : ReaderState.OFFLINE);
                if (BitUtils.GetBit(readerMainState, 6))
                {
                    newReaderStates.Add(ReaderState.SLUICE_LOCKED);
                }
                if (BitUtils.GetBit(readerMainState, 5))
                {
                    newReaderStates.Add(ReaderState.DOOR_LOCKED);
                }
                if (BitUtils.GetBit(readerMainState, 3))
                {
                    newReaderStates.Add(ReaderState.ALARM);
                }
                if (BitUtils.GetBit(readerMainState, 1))
                {
                    newReaderStates.Add(ReaderState.DOOR_OPEN);
                }
                if (BitUtils.GetBit(readerMainState, 0))
                {
                    newReaderStates.Add(ReaderState.EXIT_BUTTON);
                }
                // Main bit 2 together with additional bit 3 is reported as the single
                // UNLOCKED_TO_LONG state. Only when the two bits are not both set are RELAY_UNLOCK
                // and DOOR_HOLD added separately, each for its own bit.
                if (BitUtils.GetBit(readerMainState, 2) && BitUtils.GetBit(readerAddState, 3))
                {
                    newReaderStates.Add(ReaderState.UNLOCKED_TO_LONG);
                }
                else
                {
                    if (BitUtils.GetBit(readerMainState, 2))
                    {
                        newReaderStates.Add(ReaderState.RELAY_UNLOCK);
                    }
                    if (BitUtils.GetBit(readerAddState, 3))
                    {
                        newReaderStates.Add(ReaderState.DOOR_HOLD);
                    }
                }
                // Bits 5, 4 and 2 of the additional byte map to emergency button, tamper and door
                // cracked, independently of the main byte.
                if (BitUtils.GetBit(readerAddState, 5))
                {
                    newReaderStates.Add(ReaderState.EMERGENCY_BUTTON);
                }
                if (BitUtils.GetBit(readerAddState, 4))
                {
                    newReaderStates.Add(ReaderState.READER_TAMPER);
                }
                if (BitUtils.GetBit(readerAddState, 2))
                {
                    newReaderStates.Add(ReaderState.DOOR_CRACKED);
                }

                // The full set of states built for this poll is handed to the reader in one call.
                reader.UpdateReaderState(newReaderStates);
            }

            // This step does not read the packet; it runs after all readers have been decoded from
            // the reply.
            foreach (BaseChild child in findReadersWithBadConfig())
            {
                child.UpdateState(LinkState.UNKNOWN);
            }
            
            foreach (BaseChild winda in findAllIoxWindas())
            {
                if (winda.Number != null)
                {
                    // An IoxWinda module's status byte sits at 35 plus its number, so module 2
                    // reads byte 37. Only the exact value 0x80 counts as link set; any other value
                    // means the link is lost. Modules without a number are skipped and keep their
                    // state.
                    bool state = (packet.Command[35 + winda.Number.Value] == 0x80);
                    winda.UpdateState(state ? LinkState.LINK_SET : LinkState.LINK_LOST);
                }
            }

            foreach (BaseChild virtualReader in findAllVirtualReaders())
            {
                // A virtual reader reads the byte at 40 plus its offset from
                // MIN_VIRTUAL_READER_NUMBER, so the lowest-numbered one reads byte 40. Only 0x01
                // is passed as true. A virtual reader with no number is set to UNKNOWN instead.
                if(virtualReader.Number != null)
                {
                    ((VirtualReader)virtualReader).UpdateState(packet.Command[40 + ((int)virtualReader.Number) - MIN_VIRTUAL_READER_NUMBER] == 0x01);
                }
                else
                {
                    ((VirtualReader)virtualReader).UpdateState(LinkState.UNKNOWN);
                }
            }
            return true;
        }

        /// <summary>
        /// Обновить состояния входов
        /// </summary>
        /// <returns></returns>
        private bool updateZonesStates()
        {
            GetIASStatusPacket command = new GetIASStatusPacket(1, 0);
            // The IAS status reply is a variable-length list, so it is walked below with a running
            // index rather than fixed offsets.
            var packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);

            if (packet == null)
            {
                Program.Log.Error("Failed to update zones of inputs.");
                return false;
            }

            
            // Byte 2 holds the zone count and the records start at byte 3. Each zone record is a
            // 4-byte number, a state byte and an input count byte, followed by 5 bytes per input
            // (a 4-byte number and a state byte). A zone with 2 inputs therefore takes 6 + 10 = 16
            // bytes, and the next zone starts at byte 19.
            int zoneCount = packet.Command[2];
            int index = 3;
            // Entries are keyed by zone number, and a zone repeated in the reply overwrites its
            // earlier entry. The tuple holds the raw zone state byte and whether any of the zone's
            // inputs was in fire or in alarm.
            var zoneStates = new Dictionary<uint, System.Tuple<byte, bool, bool>>();
            for (int i = 0; i < zoneCount; i++)
            {
                uint zoneNumber = ByteUtils.ConvertArrayToUInt32LH(packet.Command, index, 4);
                index += 4;
                byte zoneState = packet.Command[index];
                index++;
                int inputCount = packet.Command[index];
                index++;
                bool isFire = false, isAlarm = false;
                for (int k = 0; k < inputCount; k++)
                {
                    uint inputNumber = ByteUtils.ConvertArrayToUInt32LH(packet.Command, index, 4);
                    // Only the last four decimal digits identify the input, so 30005 becomes 5;
                    // parseIASInputEvent applies the same reduction.
                    inputNumber %= 10000;
                    index += 4;
                    byte inputState = packet.Command[index];
                    index++;
                    // The quality flag is bit 0 of the zone's state byte, so every input of a zone
                    // receives the same value.
                    bool qualityBit = (zoneState & 1) > 0;
                    
                    // An input without a matching child object gets no update but still counts
                    // toward the zone's fire and alarm flags.
                    Input input = findObjectByAddress<Input>((int)inputNumber);
                    if (input != null)
                    {
                        input.UpdateIASState(inputState, qualityBit);
                    }

                    // Bit 7 of the input state marks fire. Alarm requires the low seven bits to
                    // equal 2 with bit 7 clear, so 0x02 counts as alarm while 0x82 counts as fire
                    // only.
                    if ((inputState & 0x80) > 0)
                    {
                        isFire = true;
                    }

                    if ((inputState & 0x7f) == 2 && (inputState & 0x80) == 0)
                    {
                        isAlarm = true;
                    }
                }

                zoneStates[zoneNumber] = Tuple.Create(zoneState, isFire, isAlarm);
            }

            // The event is published even when zoneCount is 0, carrying an empty dictionary. It is
            // tagged with this controller's SourceId.
            ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, zoneStates));

            return true;
        }

        /// <summary>
        /// Polls the EvriDor controllers listed in the group settings named by this controller's
        /// group parameter. It publishes an action list for each controller whose state byte
        /// changed. With no group settings the poll is skipped and counts as success; only a
        /// missing reply returns false.
        /// </summary>
        private bool updateEvriDorsStates()
        {
            var settings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (settings == null)
            {// No KONE groups
                return true;
            }
            
            Packet response = executeCommand(new GetEvriDorsStatesPacket(1), 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to get KONE state.");
                return false;
            }

            // Byte 0 holds the record count. Each 5-byte record holds a 4-byte controller number
            // followed by a state byte, so record i=1 has its number in bytes 6 to 9 and its state
            // in byte 10.
            int countOfControllers = response.Command[0];
            for (int i = 0; i < countOfControllers; i++)
            {
                uint controllerNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, i * 5 + 1, 4);

                // The number in the reply is matched against getControllerNumber of each
                // configured controller's SourceId. Numbers with no configured controller are
                // ignored.
                var controllerMsg = settings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == controllerNumber);
                if (controllerMsg != null)
                {
                    // The stored object is looked up by the SourceId of the first group entry
                    // together with the matched controller's SourceId.
                    KoneObject controller = Storage.Inst.GetEvriDor(settings["MELSANIA_KONE_GROUP"][0].SourceId, controllerMsg.SourceId);
                    byte state = response.Command[i * 5 + 5];
                    // Only a change of the state byte produces an update, so repeated polls that
                    // return the same byte publish nothing.
                    if(controller.State != state)
                    {
                        controller.State = state;
                        List<string> userActions = new List<string>();
                        // Bit 0 set means LINK_LOST and clear means LINK_SET; bit 1 adds
                        // NO_HEARTBEAT.
                        userActions.Add(BitUtils.GetBit(state, 0) ? "LINK_LOST" : "LINK_SET");
                        if (BitUtils.GetBit(state, 1))
                        {
                            userActions.Add("NO_HEARTBEAT");
                        }

                        StatesManager.Inst.UpdateState(controllerMsg.SourceType, controllerMsg.SourceId, userActions.ToArray());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Выполняет указанную команду
        /// </summary>
        /// <param name="command">Команда, которую необходимо выполнить.</param>
        /// <param name="numberOfAttempts">Количество попыток выполнения команды.</param>
        /// <returns>Если команда выполнена успешно - возвращает <see cref="Packet"/>, полученный при чтении из порта. В противном случае - null.</returns>
        private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
        {
            

            // Attempts are numbered from 1. With numberOfAttempts of 0 or less the loop never runs
            // and null is returned at once.
            int attempt = 1;
            for (; attempt <= numberOfAttempts; attempt++)
            {
                try
                {
                    // The sequence counter in _dataHolder is passed by reference, and attempt == 1
                    // tells the writer whether this is the first try of the command.
                    CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, attempt == 1, _dataHolder.IsAllLogLevel);
                    var res = readResponse(command);
                    // A null response and a thrown exception are handled alike: the failure is
                    // logged and the next attempt writes the command again.
                    if (res == null)
                    {
                        Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", attempt);
                        continue;
                    }
                    if (isAllLogLevel)
                    {
                        Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", attempt, command.ToString());
                    }
                    // The first non-null response is returned, and no further attempts are made.
                    return res;
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", attempt, ex.ToString());
                    continue;
                }
            }
            // Reached only after every attempt produced no response or threw.
            Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
            return null;
        }
        
        /// <summary>
        /// Попытаться безопасно закрыть соединение с контроллером и сгенерировать событие об отвале связи. 
        /// 
        /// Используется при обновлении состояния.
        /// </summary>
        private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
        {
            // Closes the command channel, then the database connection if one exists, then the SSH
            // tunnel if requested. Only after that does it report LINK_LOST, with the current
            // Updating flag and addInfo.
            safeCloseComChannel();
            _dbConnection?.Close();
            if (closeSSHTunel)
            {
                safeCloseSSHTunnel();
            }

            _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, addInfo);
        }
        
        /// <summary>
        /// Читает события с контроллера. Количество прочитанных событий ограничено константой.
        /// </summary>
        /// <returns></returns>
        private bool readEvents()
        {
            // Holds the id of the last row read. Because rows come in ascending id order, this is
            // also the highest id in the batch. It stays null when the table is empty.
            int? maxEventId = null;
            List<Msg> msgList = new List<Msg>();

            try
            {
                int counter = 0;
                using (var sqlCommand = _dbConnection.CreateCommand())
                {
                    // At most READ_EVENT_COUNT of the oldest rows are read per call.
                    sqlCommand.CommandText = string.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}", "kdLogs",
                        READ_EVENT_COUNT);
                    using (var sqlReader = sqlCommand.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            maxEventId = Convert.ToInt32(sqlReader["id"].ToString());
                            // One row may produce zero, one or several messages. Suppressed
                            // messages are dropped here, but their row is still counted and later
                            // deleted.
                            var currMsgs = parseEvent(sqlReader);
                            foreach (var msg in currMsgs)
                            {
                                if (!suppressEvent(msg))
                                {
                                    msgList.Add(msg);
                                }
                            }

                            counter++;
                        }
                    }
                }

                // A full batch means more rows may be waiting, which _hasEventsToRead reports; a
                // shorter batch clears the flag. The counter counts rows, not messages.
                _hasEventsToRead = counter == READ_EVENT_COUNT;

                // An empty table returns success without deleting or sending anything.
                if (maxEventId == null)
                {
                    return true;
                }
                using (var sqlCommand = _dbConnection.CreateCommand())
                {
                    // Every row up to the last id read is deleted before any message is
                    // dispatched. If parsing throws earlier, the catch returns false before this
                    // point, so the same rows are read again on the next call.
                    sqlCommand.CommandText = string.Format("DELETE FROM {0} where id<={1}", "kdLogs", maxEventId.Value);
                    sqlCommand.ExecuteNonQueryAndLog();
                }

                // Messages go out in row order. Action 16 also runs the absent-person check,
                // unless the message has notAbsentPerson set to 1 or the controller is updating.
                msgList.ForEach(ne =>
                {
                    _dataHolder.SendEvent(ne);
                    if(ne.Action == "16" && 
                        ne.GetParamAsInt32("notAbsentPerson") != 1 &&
                        !_dataHolder.Updating)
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

        /// <summary>
        /// Finds the owner of the card in the event. Only when access at the event's source is
        /// Allowed and today is not a holiday does it log the person's database rows and call
        /// onUserDynamic with the user as both arguments. An unknown card stops the check without
        /// logging anything.
        /// </summary>
        private void runAbsentPersonLogic(Msg ev)
        {
            ulong fascility;
            ulong card;
            SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out fascility, out card);
            var user = SprParser.Get().FindUserByCard(fascility, card);
            if (user == null)
            {
                return;
            }
            var state = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true);
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, state);

            if (state != AccessState.Allowed)
            {
                return;
            }

            if (isHolidayToday())
            {
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
                return;
            }

            dumpPersonData(user);

            onUserDynamic(user, user, true, true);
        }

        private void dumpPersonData(User user)
        {
            Program.Log.InfoFormat("Dump person data. Person: {0}", user.Id);
            dumpAxxPersonTable(user);
            dumpAxxPerson2AccessLevelTable(user);
            dumpKdCardsTable(user);
        }

        private void dumpAxxPersonTable(User user)
        {
            try
            {
                var sqlCommand = _dbConnection.CreateCommand();
                // The person id is bound as the @personId parameter; the table and column names
                // are fixed strings.
                sqlCommand.CommandText = string.Format("select {0},{1},{2},{3} from {4} WHERE {5} = @personId",
                    "Id",
                    "Begin",
                    "End",
                    "PinCode",
                    "axxPerson",
                    "Id");
                sqlCommand.Parameters.AddWithValue("@personId", user.Id);
                using (var sqlReader = sqlCommand.ExecuteReader())
                {
                    while(sqlReader.Read())
                    {
                        // PinCode is selected but written to the log only as ***, so its value
                        // never appears there.
                        string msg = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8}", "axxPerson",
                            "Id", sqlReader["Id"].ToString(),
                            "Begin", sqlReader["Begin"].ToString(),
                            "End", sqlReader["End"].ToString(),
                            "PinCode", "***");
                        Program.Log.Info(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                var sqlCommand = _dbConnection.CreateCommand();
                // Logs every row linking the person to an access level, with its Begin and End
                // columns.
                sqlCommand.CommandText = string.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId",
                    "id",
                    "AccessLevelId",
                    "PersonId",
                    "Begin",
                    "End",
                    "axxPerson2AccessLevel",
                    "PersonId");
                sqlCommand.Parameters.AddWithValue("@personId", user.Id);
                using (var sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        string msg = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}", "axxPerson2AccessLevel",
                            "id", sqlReader["id"].ToString(),
                            "AccessLevelId", sqlReader["AccessLevelId"].ToString(),
                            "PersonId", sqlReader["PersonId"].ToString(),
                            "Begin", sqlReader["Begin"].ToString(),
                            "End", sqlReader["End"].ToString());
                        Program.Log.Info(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        private void dumpKdCardsTable(User user)
        {
            try
            {
                var sqlCommand = _dbConnection.CreateCommand();
                // Logs each card row of the person with the number and prefix as stored.
                sqlCommand.CommandText = string.Format("select {0},{1},{2} from {3} WHERE {4} = @personId",
                    "PersonId",
                    "cardNum",
                    "cardPrx",
                    "kdCards",
                    "PersonId");
                sqlCommand.Parameters.AddWithValue("@personId", user.Id);
                using (var sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        string msg = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6}", "kdCards",
                            "PersonId", sqlReader["PersonId"].ToString(),
                            "cardNum", sqlReader["cardNum"].ToString(),
                            "cardPrx", sqlReader["cardPrx"].ToString());
                        Program.Log.Info(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        private bool isHolidayToday()
        {
            // Returns true on the first entry of IntellectHolidays whose Date compares equal to
            // today's date; an empty list gives false.
            foreach (var holiday in SprParser.Get().IntellectHolidays)
            {
                if (DateTime.Today.Date.CompareTo(holiday.Date) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool suppressEvent(Msg msg)
        {
            
            // Messages from other source types, and from readers not found among the children, are
            // never suppressed.
            if (msg.SourceType != "MELSANIA_READER")
            {
                return false;
            }

            var reader = findChild<Reader>(msg.SourceId);
            if (reader == null)
            {
                return false;
            }

            // Per-reader suppression uses parameters named _suppress_<action>, for example
            // _suppress_16 = 1. Only events from MELSANIA_READER sources can be suppressed.
            var paramName = $"_suppress_{msg.Action}";
            if (!reader.Parameters.ContainsParam(paramName))
            {
                return false;
            }

            // Only a value of exactly 1 suppresses, so a parameter present with value 0 lets the
            // event through. Each suppression is logged at info level.
            var res = reader.Parameters.GetParamAsInt32(paramName) == 1;
            if (res)
            {
                Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
            }
            return res;
        }

        /// <summary>
        /// Парсит поступившее событие в связный список интелектовских сообщений
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private List<Msg> parseEvent(MySqlDataReader reader)
        {
            // The event code is parsed with Int32.Parse, so a non-numeric code throws and aborts
            // the whole batch in readEvents.
            var eventType = Int32.Parse(reader["kod_zdarzenia"].ToString());

            // Codes 5000 to 5029 are IAS events and are routed before the switch, so no case below
            // handles them.
            if (eventType >= 5000 && eventType <= 5029)
            {
                return parseIASEvent(reader);
            }

            // Each case group picks one parser by code. The two reader-and-card groups differ only
            // in the flag passed, and 8033 alone goes to parseControllerEvent with true.
            switch (eventType)
            {
                case 192:
                case 219:
                case 245:
                case 254:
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
                case 8079:
                case 8082:
                    {
                        return parseReaderAndCardEvent(reader, true);
                    }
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
                    {
                        return parseReaderAndCardEvent(reader, false);
                    }
                case 215:
                case 216:
                case 290:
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
                case 8100:
                case 8509:
                case 8510:
                case 8511:
                case 8512:
                case 8077:
                case 9000:
                case 9100:
                case 10001:
                case 10002:
                    {
                        return new List<Msg>() { parseControllerEvent(reader, false) };
                    }
                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    {
                        return new List<Msg>() { parseSpecialInputsEvents(reader) };
                    }
                case 8030:
                case 8031:
                    {
                        return parseIoxWindaEvent(reader);
                    }
                case 8033:
                    {
                        return new List<Msg>() { parseControllerEvent(reader, true) };
                    }
                case 8074:
                case 8075:
                    {
                        return parseCloseDopCopEvent(reader);
                    }
                case 8076:
                    {
                        return parseTransportRcgifEvent(reader);
                    }

                default:
                    {
                        // Any unlisted code still yields one INFO message on the controller
                        // itself, with the code in param0 and the row's date and time set.
                        var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                        msg.SetParam("param0", string.Format(Resources.UnknownEventCode, eventType.ToString()));
                        setDateAndTime(reader, msg);
                        return new List<Msg>() { msg };
                    }
            }
        }

        private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            int eventCode = Int32.Parse(sqlReader["kod_zdarzenia"].ToString());
            // Codes 5002 to 5008, 5017, 5018 and 5024 concern a single input. Every other IAS
            // code, including 5000 and 5001, is handled as a zone event.
            if ((eventCode >= 5002 && eventCode <= 5008) || eventCode == 5017 || eventCode == 5018 || eventCode == 5024)
            {
                return parseIASInputEvent(sqlReader);
            }
            else
            {
                return parseIASZoneEvent(sqlReader);
            }
        }

        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            int zoneNumber;
            // A non-numeric zone id, or a zone unknown to ZoneStorage, yields an empty list, so
            // the row is deleted without producing a message.
            if (!Int32.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneNumber))
            {
                Program.Log.InfoFormat("Failed to parse IAS zone event. Incorrect zone: {0}",
                    sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }

            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(zoneNumber, out zoneSettings))
            {
                Program.Log.InfoFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneNumber);
                return new List<Msg>();
            }

            string action = sqlReader["kod_zdarzenia"].ToString();

            // The message takes its source from the zone's settings and uses the raw event code as
            // its action.
            Msg msg = new Msg(zoneSettings.SourceType, zoneSettings.SourceId, action);

            User user = null;
            // For 5000 and 5001 the card number and prefix columns are converted to facility and
            // card. Both are written onto the message and used to look up the owner.
            if (action == "5000" || action == "5001")
            {// ACCESS GRANTED / DENIED
                string cardNumString = sqlReader["numer"].ToString();
                string cardPrx = sqlReader["prefix"].ToString();
                ulong fascility;
                ulong cardNum;
                SprParser.Get().CardConverter.FromController(cardNumString, cardPrx, out fascility, out cardNum);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, cardNum, fascility);

                user = SprParser.Get().FindUserByCard(cardNum, fascility);
                if (user != null)
                {
                    msg.SetParam("param0", string.Format(Resources.ByCard, user.Name, user.Id));
                    msg.SetParam("param1", user.Id);
                }
            }

            // The osoba_id column is tried when no user was found by card, and for every other
            // zone code. An unknown id is only logged as a warning, and the message is returned
            // without param0.
            if (user == null)
            {
                string userId = sqlReader["osoba_id"].ToString();
                if (!String.IsNullOrEmpty(userId))
                {
                    if (!SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                    else
                    {
                        // The text is the name, the id in brackets, then the controller's name
                        // parameter, for example Name [12] - Gate.
                        msg.SetParam("param0", string.Format("{1} [{0}] - {2}", user.Id, user.Name, _dataHolder.Params.Value.GetParam("name")));
                    }
                }
            }

            return new List<Msg>() { msg };
        }

        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputNumber;
            if (!Int32.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputNumber))
            {
                Program.Log.InfoFormat("Failed to parse IAS input event. Incorrect input {0}",
                    sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }

            // Keeps only the last four decimal digits, so 12345 becomes 2345, matching the
            // reduction in updateZonesStates.
            inputNumber %= 10000;

            var input = findInputByAddress(inputNumber);
            // An input with no matching child yields an empty list.
            if (input == null)
            {
                Program.Log.InfoFormat("Failed to parse IAS input event. Cannot find input: {0}", inputNumber);
                return new List<Msg>();
            }

            string action = sqlReader["kod_zdarzenia"].ToString();

            Msg msg = new Msg(input.IntellectType, input.IntellectId, action);

            // For 5017 and 5018 the user id comes from the dane2 column, and param0 becomes the
            // name followed by the id in brackets.
            if (action == "5017" || action== "5018")
            {
                User user;
                string userId = sqlReader["dane2"].ToString();
                if (!String.IsNullOrEmpty(userId))
                {
                    if (!SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                    else
                    {
                        msg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
                    }
                }
            }

            return new List<Msg>() { msg };
        }

        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            string kodZdarzenia = sqlReader["kod_zdarzenia"].ToString();
            // The reader address column is shifted by one and its low two bits select the module.
            // Address 1 gives 2 & 3 = 2, and address 3 gives 4 & 3 = 0.
            int readerNum = int.Parse(sqlReader["adres_czytnika"].ToString()) + 1;
            int numOfModule = readerNum & 3;
            IoxWinda child = findObjectByAddress<IoxWinda>(numOfModule);
            // No module at that address yields an empty list; otherwise a single message carries
            // the raw event code as its action.
            if (child == null)
            {
                return new List<Msg>();
            }

            return new List<Msg>()
            {
                new Msg(child.IntellectType, child.IntellectId, kodZdarzenia)
            };
        }
    }
}
