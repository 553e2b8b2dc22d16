/*
 * Polls a controller and its local MySQL database, turning replies and log rows into state updates
 * and messages for the rest of the system. The three update methods each send a request packet
 * through executeCommand, which retries the write and read, then decode fixed byte offsets of the
 * reply into reader, input, zone, lift-group and virtual-reader states. readEvents drains the
 * kdLogs table in batches: parseEvent routes each row by its event code to a parser, suppressEvent
 * filters the results, the read rows are deleted, and then the messages are sent. Some card events
 * also run the absent-person check, which logs the person's database rows before calling
 * onUserDynamic. All of this shares _dbConnection, _comChannel and _dataHolder, so these fields
 * must be open before any of these methods is called.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    using System;
    using System.Collections.Generic;
    using DRAREREX.Misc;
    using MelsaNia.MelsaNiaRun.Channel;
    using MelsaNia.MelsaNiaRun.Objects.IAS;
    using MelsaNia.MelsaNiaRun.Objects.KONE;
    using MelsaNia.MelsaNiaRun.Objects.Version35.Packets;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.UsersStorage;
    using MelsaNia.MelsaNiaRun.Utils;
    using JaldeRen;

    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Private Methods

        // ReSharper disable once UnusedMethodReturnValue.Local
        private bool updateReadersStates()
        {
            // Readers whose active flag is still UNKNOWN are looked up one by one in kdReaders
            // before the packet is sent. A failed query is logged and the loop moves on, so one
            // bad reader does not stop the others.
            foreach (var reader in findAllReaders())
            {
                if (reader.Active == ActiveState.UNKNOWN)
                {
                    var sqlCommand = _dbConnection.CreateCommand();
                    sqlCommand.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders", "numRdr", reader.Number);
                    try
                    {
                        using (var dbResponse = sqlCommand.ExecuteReader())
                        {
                            // The result of Read() is not checked, so if no row comes back,
                            // reading column 0 throws and the catch below logs it.
                            dbResponse.Read();
                            // The stored column is parsed as an int and cast straight to
                            // ActiveState, so the column's numbers must match the enum values.
                            reader.UpdateState((ActiveState)int.Parse(dbResponse[0].ToString()));
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", sqlCommand.CommandText, e.ToString());
                    }
                }
            }

            var getReaderStatesPacket = new GetReaderStatesPacket(1);
            // The request gets three attempts. A null reply means all three failed, and every
            // reader keeps its previous state.
            var response = executeCommand(getReaderStatesPacket, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to update states of readers.");
                return false;
            }
            // The offsets read below go up to byte 40 plus the virtual-reader span, so a reply
            // shorter than 92 bytes is logged and nothing is decoded. The method still returns
            // true in that case.
            if (response.Command.Length < 92)
            {
                Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
                return true;
            }

            foreach (var reader in findAllReaders())
            {
                var states = new List<ReaderState>();
                // Each reader owns two consecutive bytes, found from its 1-based number. For
                // reader 3 the first byte is index (3-1)*2 = 4 and the second is 3*2-1 = 5.
                // Number.Value is read without a HasValue check.
                var firstStateByte = response.Command[(reader.Number.Value - 1) * 2];
                var secondStateByte = response.Command[reader.Number.Value * 2 - 1];
                // Bit 7 of the first byte chooses between ONLINE and OFFLINE, so every reader gets
                // exactly one of these two. The flags after it are added only when their bits are
                // set.
                states.Add(BitUtils.GetBit(firstStateByte, 7) ? ReaderState.READER_ONLINE : ReaderState.READER_OFFLINE);
                if (BitUtils.GetBit(firstStateByte, 6))
                {
                    states.Add(ReaderState.SLUICE_LOCKED);
                }
                if (BitUtils.GetBit(firstStateByte, 5))
                {
                    states.Add(ReaderState.DOOR_LOCKED);
                }
                if (BitUtils.GetBit(firstStateByte, 3))
                {
                    states.Add(ReaderState.ALARM);
                }
                if (BitUtils.GetBit(firstStateByte, 1))
                {
                    states.Add(ReaderState.DOOR_OPEN);
                }
                if (BitUtils.GetBit(firstStateByte, 0))
                {
                    states.Add(ReaderState.EXIT_BUTTON);
                }
                // When bit 2 of the first byte and bit 3 of the second byte are both set, the
                // single UNLOCKED_TO_LONG state replaces RELAY_UNLOCK and DOOR_HOLD. Only when
                // just one of the two bits is set is the matching separate state added.
                if (BitUtils.GetBit(firstStateByte, 2) && BitUtils.GetBit(secondStateByte, 3))
                {
                    states.Add(ReaderState.UNLOCKED_TO_LONG);
                }
                else
                {
                    if (BitUtils.GetBit(firstStateByte, 2))
                    {
                        states.Add(ReaderState.RELAY_UNLOCK);
                    }
                    if (BitUtils.GetBit(secondStateByte, 3))
                    {
                        states.Add(ReaderState.DOOR_HOLD);
                    }
                }
                if (BitUtils.GetBit(secondStateByte, 5))
                {
                    states.Add(ReaderState.EMERGENCY_BUTTON);
                }
                if (BitUtils.GetBit(secondStateByte, 4))
                {
                    states.Add(ReaderState.READER_TAMPER);
                }
                if (BitUtils.GetBit(secondStateByte, 2))
                {
                    states.Add(ReaderState.DOOR_CRACKED);
                }
                // The whole list is handed over at once, so a state whose bit is now clear is
                // simply missing from the new list.
                reader.UpdateReaderState(states);
            }

            // This runs after the decode loop, so readers that findReadersWithBadConfig returns
            // end this poll with LinkState.UNKNOWN.
            foreach (var bChild in findReadersWithBadConfig())
            {
                bChild.UpdateState(LinkState.UNKNOWN);
            }

            foreach (var bChild in findAllIoxWindas())
            {
                if (bChild.Number.HasValue)
                {
                    // IoxWinda units are read from index 35 plus their number, so unit 2 reads
                    // byte 37. Only a byte of exactly 128 maps to LINK_SET; any other value maps
                    // to LINK_LOST.
                    var isDown = response.Command[35 + bChild.Number.Value] == 128;
                    bChild.UpdateState(isDown ? LinkState.LINK_SET : LinkState.LINK_LOST);
                }
            }
            foreach (var vReader in findAllVirtualReaders())
            {
                if (vReader.Number.HasValue)
                {
                    // Virtual reader numbers start at MIN_VIRTUAL_READER_NUMBER, so the reader
                    // with that number reads byte 40 and the next one byte 41. A byte equal to 1
                    // is passed as true to the bool overload of UpdateState.
                    vReader.UpdateState(response.Command[40 + vReader.Number.Value - MIN_VIRTUAL_READER_NUMBER] == 1);
                }
                else
                {
                    // A virtual reader with no number cannot be placed in the reply, so it is set
                    // to UNKNOWN instead.
                    vReader.UpdateState(LinkState.UNKNOWN);
                }
            }
            return true;
        }

        // ReSharper disable once UnusedMethodReturnValue.Local
        private bool updateZonesStates()
        {
            // IAS status request. The reply starts with a zone count at byte 2, and the zone
            // records follow from byte 3.
            var getIASStatusPacket = new GetIASStatusPacket(1, 0);
            var response = executeCommand(getIASStatusPacket, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to update zones of inputs.");
                return false;
            }
            var numberOfZones = response.Command[2];
            var pos = 3;
            var iasZoneLightState = new Dictionary<uint, Tuple<byte, bool, bool>>();
            // Each zone record is a 4-byte zone id, a state byte, an input count, and then 5 bytes
            // per input (a 4-byte address and a mask byte). pos advances by exactly these sizes,
            // so a zone with 2 inputs takes 4+1+1+2*5 = 16 bytes.
            for (var i = 0; i < numberOfZones; i++)
            {
                var zoneId = ByteUtils.ConvertArrayToUInt32LH(response.Command, pos, 4);
                pos += 4;
                var zoneState = response.Command[pos];
                pos++;
                var numberOfInputs = response.Command[pos];
                pos++;
                var hasActiveAlarmInfo = false;
                var hasFauls = false;
                for (var j = 0; j < numberOfInputs; j++)
                {
                    var address = ByteUtils.ConvertArrayToUInt32LH(response.Command, pos, 4);
                    // Only the last four decimal digits of the address are used for the lookup, so
                    // 10023 and 23 find the same input.
                    address = address % 10000;
                    pos += 4;
                    var stateMask = response.Command[pos];
                    pos++; 
                    // Bit 0 of the zone state is the guard flag, and every input in the zone
                    // receives the same value.
                    var isGuard = (zoneState & 1) > 0;
                    var input = findObjectByAddress<Input>((int)address);
                    // Inputs not found by address are skipped, but their mask still counts toward
                    // the zone's alarm and fault flags.
                    input?.UpdateIASState(stateMask, isGuard);
                    if ((stateMask & 128) > 0)
                    {
                        hasActiveAlarmInfo = true;
                    }
                    // A fault is counted only when the low seven bits equal 2 and bit 7 is clear.
                    // A mask of 0x02 sets hasFauls, while 0x82 sets only hasActiveAlarmInfo.
                    if ((stateMask & 127) == 2 && (stateMask & 128) == 0)
                    {
                        hasFauls = true;
                    }
                }
                // The zone state is stored together with the two flags. If a zone id appears twice
                // in the reply, the later record replaces the earlier one.
                iasZoneLightState[zoneId] = Tuple.Create(zoneState, hasActiveAlarmInfo, hasFauls);
            }

            // All zones from this reply go to ZoneStorage in one event, tagged with this
            // controller's SourceId.
            var iasEvent = new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, iasZoneLightState);
            ZoneStorage.Instance.OnNewEvent(iasEvent);
            return true;
        }

        private bool updateEvriDorsStates()
        {
            // The group is found through this controller's "_kone_group" parameter. Without group
            // settings there is nothing to poll, so no packet is sent and the method counts as
            // successful.
            var kone = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (kone == null)
            {
                return true;
            }
            
            var getEvriDorsStatesPacket = new GetEvriDorsStatesPacket(1);
            var response = executeCommand(getEvriDorsStatesPacket, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to get KONE state.");
                return false;
            }
            // Byte 0 is the number of 5-byte records. Record i keeps its controller number in
            // bytes i*5+1 to i*5+4 and its state in byte i*5+5, so record 0 uses bytes 1 to 5 and
            // record 1 uses bytes 6 to 10.
            int controllers = response.Command[0];
            for (var i = 0; i < controllers; i++)
            {
                var controllerNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, i * 5 + 1, 4);
                // The reply's controller number is matched against the number that
                // getControllerNumber derives from each group controller's SourceId. Records with
                // no match are ignored.
                var childController = kone["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == controllerNumber);
                if (childController != null)
                {
                    var evriDor = KONE.Storage.Inst.GetEvriDor(kone["MELSANIA_KONE_GROUP"][0].SourceId, childController.SourceId);
                    var state = response.Command[i * 5 + 5];
                    // The last state is cached on the EvriDor object, so StatesManager is called
                    // only when the byte changes, not on every poll.
                    if (evriDor.State != state)
                    {
                        evriDor.State = state;
                        var events = new List<string>();
                        // Bit 0 chooses between LINK_LOST and LINK_SET, so every update carries
                        // exactly one link event. NO_HEARTBEAT is added only when bit 1 is set.
                        if (BitUtils.GetBit(state, 0))
                        {
                            events.Add("LINK_LOST");
                        }
                        else
                        {
                            events.Add("LINK_SET");
                        }
                        if (BitUtils.GetBit(state, 1))
                        {
                            events.Add("NO_HEARTBEAT");
                        }
                        StatesManager.Inst.UpdateState(childController.SourceType, childController.SourceId, events.ToArray());
                    }    
                }
            }
            return true;
        }

        private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
        {
            // Each attempt writes the packet and waits for a reply. An exception or a null reply
            // moves on to the next attempt, and null is returned only after all numberOfAttempts
            // attempts fail. The write is given whether this is the first attempt and the shared
            // sequence counter by ref.
            for (var mainAttempt = 1; mainAttempt <= numberOfAttempts; mainAttempt++)
            {
                try
                {
                    // Write logging follows _dataHolder.IsAllLogLevel, while the isAllLogLevel
                    // argument controls only the success debug line below.
                    CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, mainAttempt == 1, _dataHolder.IsAllLogLevel);
                    var response = readResponse(command);
                    if (response == null)
                    {
                        Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", mainAttempt);
                        continue;
                    }
                    if (isAllLogLevel)
                    {
                        Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", mainAttempt, command.ToString());
                    }
                    return response;
                }
                catch (Exception e)
                {
                    Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", mainAttempt, e.ToString());
                }
            }
            Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
            return null;
        }

        private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
        {
            // Each channel is closed before the link state is published. The SSH tunnel stays open
            // only when the caller passes false.
            safeCloseComChannel();
            if (_dbConnection != null)
            {
                _dbConnection.Close();
            }
            if (closeSSHTunel)
            {
                safeCloseSSHTunnel();
            }
            // The current Updating value is passed through unchanged, so only the link state and
            // the extra info change.
            _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, addInfo);
        }

        private bool readEvents()
        {
            int? lastUnreadEventId = null;
            var events = new List<Msg>();
            try
            {
                var numberOfReadRows = 0;
                using (var sqlCommand = _dbConnection.CreateCommand())
                {
                    // Rows are read oldest first, at most READ_EVENT_COUNT at a time.
                    sqlCommand.CommandText =
                        $@"SELECT * FROM kdLogs ORDER BY id ASC LIMIT {READ_EVENT_COUNT}";
                    using (var sqlResponse = sqlCommand.ExecuteReader())
                    {
                        while (sqlResponse.Read())
                        {
                            // The id is taken before parsing, so a row whose messages are all
                            // suppressed, or which yields none, is still deleted with the batch.
                            lastUnreadEventId = Convert.ToInt32(sqlResponse["id"].ToString());
                            var eventMessages = parseEvent(sqlResponse);
                            events.AddRange(eventMessages.FindAll(m => suppressEvent(m) == false));
                            numberOfReadRows++;
                        }
                    }
                }
                // A full batch means more rows may be waiting, and _hasEventsToRead signals that
                // another read is needed. With a limit of 100, reading 100 rows sets it and
                // reading 37 clears it.
                _hasEventsToRead = numberOfReadRows == READ_EVENT_COUNT;
                if (lastUnreadEventId == null)
                {
                    return true;
                }
                using (var deleteCommand = _dbConnection.CreateCommand())
                {
                    // Rows are deleted up to the last id read, before any message is sent. An
                    // exception while sending returns false, but those rows are not read again.
                    deleteCommand.CommandText = $@"DELETE FROM kdLogs where id<={lastUnreadEventId.Value}";
                    deleteCommand.ExecuteNonQueryAndLog();
                }
                events.ForEach(ne =>
                {
                    _dataHolder.SendEvent(ne);
                    // The absent-person check runs only for action "16", only when the message's
                    // notAbsentPerson parameter is not 1, and never while _dataHolder is Updating.
                    if (ne.Action == "16" && 
                        ne.GetParamAsInt32("notAbsentPerson") != 1 &&
                        _dataHolder.Updating == false)
                    {
                        runAbsentPersonLogic(ne);
                    }
                });
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", e.ToString());
                return false;
            }

            return true;
        }

        private void runAbsentPersonLogic(Msg ev)
        {
            ulong card;
            ulong facility;
            // The card and facility are taken from the message itself. Without a matching user
            // nothing further happens.
            SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out facility, out card);
            var user = SprParser.Get().FindUserByCard(card, facility);
            if (user == null)
            {
                return;
            }

            // The check continues only for ACCESS_ALLOWED, and on a holiday it stops before any
            // data is dumped.
            var state = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true, "");
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, state);
            if (state != AccessState.ACCESS_ALLOWED)
            {
                return;
            }
            
            if (isHolidayToday())
            {
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
                return;
            }
            
            // The person's database rows are logged before onUserDynamic is called with the same
            // user in both user arguments.
            dumpPersonData(user);

            onUserDynamic(user, user, true, true);
        }

        private void dumpPersonData(User user)
        {
            Program.Log.InfoFormat("Dump person data. Person: {0}", user.Id);
            // Each dump catches its own exceptions, so a failing table does not stop the other two
            // dumps or the onUserDynamic call.
            dumpAxxPersonTable(user);
            dumpAxxPerson2AccessLevelTable(user);
            dumpKdCardsTable(user);
        }

        private void dumpAxxPersonTable(User user)
        {
            try
            {
                var sqlCommand = _dbConnection.CreateCommand();
                sqlCommand.CommandText =
                    @"select Id,Begin,End,PinCode from axxPerson WHERE Id = @personId";
                sqlCommand.Parameters.AddWithValue("@personId", user.Id);
                using (var dbResponse = sqlCommand.ExecuteReader())
                {
                    while (dbResponse.Read())
                    {
                        // The PIN is never written to the log; it shows as "***" when present and
                        // as empty otherwise.
                        var pinCode = string.IsNullOrEmpty(dbResponse["PinCode"].ToString()) ? "" : "***";
                        var debugMessage = $@"axxPerson: Id:{dbResponse["Id"]} Begin:{dbResponse["Begin"]} End:{dbResponse["End"]} PinCode:{pinCode}";
                        Program.Log.InfoFormat(debugMessage);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }

        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                var sqlCommand = _dbConnection.CreateCommand();
                sqlCommand.CommandText =
                    @"select id,AccessLevelId,PersonId,Begin,End from axxPerson2AccessLevel WHERE PersonId = @personId";
                sqlCommand.Parameters.AddWithValue("@personId", user.Id);
                using (var dbResponse = sqlCommand.ExecuteReader())
                {
                    while (dbResponse.Read())
                    {
                        var debugMessage = $@"axxPerson2AccessLevel: id:{dbResponse["id"]} AccessLevelId:{dbResponse["AccessLevelId"]} PersonId:{dbResponse["PersonId"]} Begin:{dbResponse["Begin"]} End:{dbResponse["End"]}";
                        Program.Log.InfoFormat(debugMessage);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }

        private void dumpKdCardsTable(User user)
        {
            try
            {
                var sqlCommand = _dbConnection.CreateCommand();
                sqlCommand.CommandText =
                    @"select PersonId,cardNum,cardPrx from kdCards WHERE PersonId = @personId";
                sqlCommand.Parameters.AddWithValue("@personId", user.Id);
                using (var dbResponse = sqlCommand.ExecuteReader())
                {
                    while (dbResponse.Read())
                    {
                        var debugMessage = $@"kdCards: PersonId:{dbResponse["PersonId"]} cardNum:{dbResponse["cardNum"]} cardPrx:{dbResponse["cardPrx"]}";
                        Program.Log.InfoFormat(debugMessage);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }

        private bool isHolidayToday()
        {
            var today = DateTime.Today;
            foreach (var holiday in SprParser.Get().IntellectHolidays)
            {
                // Only the date part is compared, against each holiday's Date. The first match
                // returns true.
                if (today.Date.CompareTo(holiday.Date) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool suppressEvent(Msg msg) 
        {
            bool suppress = false;
            // Only reader messages can be suppressed. The reader's parameter name is "_suppress_"
            // followed by the action, so action "16" is looked up as "_suppress_16", and only the
            // value 1 suppresses.
            if ("MELSANIA_READER" == msg.SourceType)
            {
                var rd = this.findChild<Reader>(msg.SourceId);
                if (rd != null)
                {
                    var paramName = "_suppress_" + msg.Action;
                    if (rd.Parameters.ContainsParam(paramName))
                    {
                        suppress = rd.Parameters.GetParamAsInt32(paramName) == 1;
                        if (suppress)
                        {
                            Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
                        }
                    }
                }
            }
            return suppress;
        }
        
        private List<Msg> parseEvent(MySql.Data.MySqlClient.MySqlDataReader reader)
        {
            var eventCode = int.Parse(reader["kod_zdarzenia"].ToString());
            // Codes 5000 to 5029 are checked before the switch and always go to the IAS parsers,
            // whatever the switch lists.
            if (5000 <= eventCode && eventCode <= 5029)
            {
                return parseIASEvent(reader);
            }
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
                case 8079:
                case 8082:
                    // The bool passed to parseReaderAndCardEvent is the only difference between
                    // this group of codes and the next.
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
                    return new List<Msg> {parseControllerEvent(reader, false)};
                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    return new List<Msg> {parseSpecialInputsEvents(reader)};
                case 8030:
                case 8031:
                    return parseIoxWindaEvent(reader);
                case 8033:
                    return new List<Msg> {parseControllerEvent(reader, true)};
                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);
                case 8076:
                    return parseTransportRcgifEvent(reader);
                default:
                    // Unknown codes are not dropped. They become an INFO message from the
                    // controller itself, with the code in the text and the row's date and time, so
                    // they still reach the event stream.
                    var genericMessage = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    genericMessage.SetParam("param0", string.Format(Properties.Resources.UnknownEventCode, eventCode.ToString()));
                    setDateAndTime(reader, genericMessage);
                    return new List<Msg> {genericMessage};
            }
        }

        private List<Msg> parseIASEvent(MySql.Data.MySqlClient.MySqlDataReader sqlReader)
        {
            var eventType = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            // Codes 5002 to 5008, 5017, 5018 and 5024 are input events; every other code in the
            // IAS range is treated as a zone event.
            if ((eventType >= 5002 && eventType <= 5008) || eventType == 5017 || eventType == 5018 || eventType == 5024)
            {
                return parseIASInputEvent(sqlReader);
            }
            else
            {
                return parseIASZoneEvent(sqlReader);
            }
        }

        private List<Msg> parseIASZoneEvent(MySql.Data.MySqlClient.MySqlDataReader sqlReader) 
        {
            int iasZoneId;
            // A zone id that cannot be parsed, or one that ZoneStorage does not know, yields an
            // empty list, and only a log line records the row.
            if (int.TryParse(sqlReader["strefa_sswin_id"].ToString(), out iasZoneId)) 
            {
                Msg IAASZoneSettings;
                if (ZoneStorage.Instance.TryGetZoneSettings(iasZoneId, out IAASZoneSettings))
                {
                    var eventType = sqlReader["kod_zdarzenia"].ToString();
                    var ev = new Msg(IAASZoneSettings.SourceType, IAASZoneSettings.SourceId, eventType);
                    User user = null;
                    // For codes 5000 and 5001 the person is first resolved by card, from the row's
                    // numer and prefix columns. The card and facility are set on the message even
                    // when no user matches.
                    if ("5000" == eventType || "5001" == eventType)
                    {
                        var sqlPerson = sqlReader["numer"].ToString();
                        var sqlPrefix = sqlReader["prefix"].ToString();
                        ulong facility;
                        ulong card;
                        SprParser.Get().CardConverter.FromController(sqlPerson, sqlPrefix, out facility, out card);
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(ev, card, facility);
                        user = SprParser.Get().FindUserByCard(card, facility);
                        if (user != null)
                        {
                            ev.SetParam("param0", string.Format(Properties.Resources.ByCard, user.Name, user.Id));
                            ev.SetParam("param1", user.Id);
                        }
                    }
                    // When the card gave no user, or the code is not a card code, osoba_id is
                    // looked up among the known users. Here param0 also carries the controller's
                    // name, and param1 is left unset.
                    if (user == null)
                    {
                        string userId = sqlReader["osoba_id"].ToString();
                        if (string.IsNullOrEmpty(userId) == false)
                        {
                            if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                            {
                                ev.SetParam("param0", string.Format("{1} [{0}] - {2}", user.Id, user.Name, _dataHolder.Params.Value.GetParam("name")));
                            }
                            else
                            {
                                Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                            }
                        }
                    }
                    return new List<Msg> { ev };
                }
                else
                {
                    Program.Log.InfoFormat("Failed to parse IAS zone event. Cannot find zone: {0}", iasZoneId);
                }
            }
            else
            {
                Program.Log.InfoFormat("Failed to parse IAS zone event. Incorrect zone: {0}", sqlReader["strefa_sswin_id"].ToString());
            }
            return new List<Msg>();
        } 

        private List<Msg> parseIASInputEvent(MySql.Data.MySqlClient.MySqlDataReader sqlReader) 
        {
            int inputAddress;
            if (int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputAddress)) 
            {

                // The same four-digit reduction as in updateZonesStates keeps the row's address
                // matching the input addresses used there.
                inputAddress = inputAddress % 10000;
                var input = findInputByAddress(inputAddress);
                if (input != null) 
                {
                    var eventType = sqlReader["kod_zdarzenia"].ToString();
                    var iasInputEvent = new Msg(input.IntellectType, input.IntellectId, eventType);
                    // Only codes 5017 and 5018 carry a user, read from the dane2 column. An
                    // unknown user id is logged but the event is still returned.
                    if ("5017" == eventType || "5018" == eventType) 
                    {
                        string userId = sqlReader["dane2"].ToString();
                        if (string.IsNullOrEmpty(userId) == false)
                        {
                            User user;
                            if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                            {
                                iasInputEvent.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
                            }
                            else
                            {
                                Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                            }
                        }
                    }
                    return new List<Msg> { iasInputEvent };
                }
                else
                {
                    Program.Log.InfoFormat("Failed to parse IAS input event. Cannot find input: {0}", inputAddress);
                }
            }
            else
            {
                Program.Log.InfoFormat("Failed to parse IAS input event. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
            }
            return new List<Msg>();
        }
        
        private List<Msg> parseIoxWindaEvent(MySql.Data.MySqlClient.MySqlDataReader sqlReader) 
        {
            var eventType = sqlReader["kod_zdarzenia"].ToString();
            // The reader address is shifted by one and masked to its low two bits, so it wraps
            // into 0 to 3. An address of 2 gives 3, and 3 gives 0.
            var address = (((int.Parse(sqlReader["adres_czytnika"].ToString()) + 1) & 3));
            var iox = this.findObjectByAddress<IoxWinda>(address);
            // An unknown unit yields an empty list, so the row is deleted without producing any
            // message.
            if (iox == null) 
            {
                return new List<Msg>();
            }
            return new List<Msg> { new Msg(iox.IntellectType, iox.IntellectId, eventType)};
        }

        #endregion
    }
}
