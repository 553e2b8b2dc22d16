/*
 * Polls a group of linked controllers for their link and heartbeat state, and drains this
 * controller's MySQL event table into Msg objects that are sent onward. The state poll goes
 * through executeCommand, which retries the packet exchange over _comChannel; if every attempt
 * fails, both the channel and _dbConnection are closed and LINK_LOST is raised. readEvents reads
 * one batch of rows in id order and routes each row by its kod_zdarzenia code through parseEvent
 * to a specialised parser. It drops suppressed messages, deletes the rows it read, and then sends
 * the rest. Some messages also trigger the absent-person check, which logs the person's database
 * rows and calls onUserDynamic.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Configuration;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using JaldeRen.Extentions;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Returns true when no group is configured or the poll succeeds, and false only when the
        /// request fails on every attempt. The response holds a count byte followed by one 5-byte
        /// record per controller: 4 bytes read by ConvertArrayToUInt32LH, then a state byte. For
        /// example, at controllerIndex 1 the number is read from bytes 6..9 and the state from byte
        /// 10.
        /// </summary>
        private bool updateEvriDorsStates()
        {
            var groupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            // A null result means no group settings exist for this controller's "_kone_group"
            // parameter, so there is nothing to poll and the call still counts as success.
            if (groupSettings == null)
                return true;

            // The packet is built with argument 1 and sent with up to 3 attempts. A null result
            // means all 3 attempts failed.
            Packet response = executeCommand(new GetEvriDorsStatesPacket(1), 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to get KONE state.");
                // Closing both connections and raising LINK_LOST makes the false return match the
                // state that readEvents also produces on failure.
                safeCloseAllConnectionsAndGenerateLinkLost();
                return false;
            }
            var controllersCount = response.Command[0];
            for (int controllerIndex = 0; controllerIndex < controllersCount; controllerIndex++)
            {
                var controllerNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, controllerIndex * 5 + 1, 4);
                // A controller number in the response with no matching configured child is skipped
                // silently.
                var childController = groupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == controllerNumber);
                if (childController != null)
                {
                    // The stored object keeps the last state byte, so the comparison below fires
                    // only when the byte differs from the previous poll.
                    var koneObject = Storage.Inst.GetEvriDor(groupSettings["MELSANIA_KONE_GROUP"][0].SourceId, childController.SourceId);
                    var newState = response.Command[controllerIndex * 5 + 5];

                    // Publishing only on change stops the same state from being sent to
                    // StatesManager on every poll.
                    if (koneObject.State != newState)
                    {
                        koneObject.State = newState;
                        var states = new List<string>();
                        // If bit 0 is set, the state is LINK_LOST; otherwise it is LINK_SET. Bit 1
                        // adds NO_HEARTBEAT alongside either one, so one or two state names are
                        // sent.
                        states.Add(BitUtils.GetBit(newState, (byte)0) ? "LINK_LOST" : "LINK_SET");
                        if (BitUtils.GetBit(newState, (byte)1))
                            states.Add("NO_HEARTBEAT");
                        StatesManager.Inst.UpdateState(childController.SourceType, childController.SourceId, states.ToArray());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs attempts 1 through numberOfAttempts. A null response and a thrown exception each
        /// use up one attempt. The first non-null response is returned; after all attempts fail,
        /// null is returned. If numberOfAttempts is 0 or less, the loop never runs and null is
        /// returned at once.
        /// </summary>
        private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
        {
            for (int i = 1; i <= numberOfAttempts; i++)
            {
                try
                {
                    // _seq is passed by reference, so the sequence number kept in _dataHolder
                    // carries over between attempts and calls. The fourth argument is true only on
                    // the first attempt.
                    CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, i == 1, _dataHolder.IsAllLogLevel);
                    var response = readResponse(command);
                    if (response == null)
                    {
                        Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", i);
                        continue;
                    }
                    if (isAllLogLevel)
                        Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", i, command.ToString());
                    return response;
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed so the next attempt can run. Only the
                    // final null tells the caller about the failure.
                    Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", i, ex.ToString()); 
                    continue;
                }
            }
            Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
            return null;
        }

        /// <summary>
        /// Closes the com channel, then the database connection if one exists, then raises
        /// LINK_LOST while keeping the current Updating flag.
        /// </summary>
        private void safeCloseAllConnectionsAndGenerateLinkLost()
        {
            safeCloseComChannel();
            if (_dbConnection != null)
                _dbConnection.Close();
            _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating);
        }

        /// <summary>
        /// Handles one batch per call. It returns false only when an exception was thrown, after
        /// the link has been marked lost; an empty table returns true. _hasEventsToRead tells the
        /// caller whether another batch is likely waiting.
        /// </summary>
        private bool readEvents()
        {
            // Stays null when the table has no rows. In that case the delete and send steps are
            // skipped.
            int? lastMsgRead = null;
            List<Msg> msgs = new List<Msg>();
            try
            {
                var countOfReadedEvents = 0;
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    // Reads the oldest rows first and limits the batch to READ_EVENT_COUNT, so the
                    // last id read is the highest id in the batch.
                    cmd.CommandText = string.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}", "kdLogs", READ_EVENT_COUNT);
                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lastMsgRead = Convert.ToInt32(reader["id"].ToString());
                            // One row can yield zero, one or several messages. The row is counted
                            // and later deleted even when no message survives parsing or
                            // suppression.
                            foreach (Msg msg in parseEvent(reader))
                            {
                                if (!suppressEvent(msg))
                                    msgs.Add(msg);
                            }
                            countOfReadedEvents++;
                        }
                    }
                }

                // A full batch suggests more rows remain. For example, if READ_EVENT_COUNT rows
                // were read the flag is true, and if fewer were read it is false.
                _hasEventsToRead = countOfReadedEvents == READ_EVENT_COUNT;
                if (lastMsgRead == null)
                    return true;
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    // Deletes every row up to the last id read, which covers the whole batch. This
                    // happens before any message is sent, so a row is gone even if sending its
                    // message throws later. That exception then goes to the catch below.
                    cmd.CommandText = string.Format("DELETE FROM {0} where id<={1}", "kdLogs", lastMsgRead.Value);
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
                // Action is still the raw event code unless parseReaderAndCardEvent replaced it
                // with ACCESS_IN. notAbsentPerson is set to 1 there when the row's d1 is "1". The
                // absent-person check is skipped while _dataHolder.Updating is true.
                msgs.ForEach(  ne =>
                {
                    _dataHolder.SendEvent(ne);
                    if (ne.Action == "16" && ne.GetParamAsInt32("notAbsentPerson") != 1)
                    {
                        if (!_dataHolder.Updating)
                            runAbsentPersonLogic(ne);
                    }
                });
            }
            catch (Exception ex)
            {
                // Cleanup has its own try block, so a failure while closing does not escape the
                // method. If cleanup does fail, the link is still marked lost and false is returned.
                try
                {
                    Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
                    safeCloseComChannel();
                    _dbConnection.Close();
                    _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating);
                    return false;
                }
                catch (Exception exc)
                {
                    Program.Log.ErrorFormat("!!!failed {0}", exc.ToString());
                    // не обращаем внимания на ошибку закрытия порта. к этому моменту его скорее всего не существует.
                    _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating);
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Goes on only when the event's card belongs to a known user, that user's access state at
        /// the event's source is Ok, and today is not a holiday. Only then are the person's rows
        /// logged and onUserDynamic called, with the person passed twice and both flags true. Every
        /// other case returns without doing anything.
        /// </summary>
        private void runAbsentPersonLogic(Msg ev)
        {
            ulong facility;
            ulong card;
            SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out facility, out card);
            User person = SprParser.Get().FindUserByCard(card, facility);
            if (person == null)
                return;

            // The access check uses the event's own source, so the same person can pass at one
            // reader and fail at another.
            AccessState state = person.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true);
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", person.Id, state);
            if (state != AccessState.Ok)
                return;

            if (isHolidayToday())
            {
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", person.Id);
                return;
            }

            dumpPersonData(person);

            onUserDynamic(person, person, true, true);
        }

        /// <summary>
        /// Each dump catches its own exceptions, so a failing query on one table does not stop the
        /// other two from being logged.
        /// </summary>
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
                MySqlCommand cmd = _dbConnection.CreateCommand();
                cmd.CommandText = string.Format("select {0},{1},{2},{3} from {4} WHERE {5} = {6}", "Id", "Begin", "End", "PinCode", "axxPerson", "Id", "@personId");
                cmd.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string text = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8}",
                            "axxPerson",
                            "Id", reader["Id"].ToString(),
                            "Begin", reader["Begin"].ToString(),
                            "End", reader["End"].ToString(),
                            "PinCode", string.IsNullOrEmpty(reader["PinCode"].ToString()) ? "" : "****");
                        Program.Log.InfoFormat(text);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged at Info level and swallowed, so dumping never interrupts the
                // absent-person flow.
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString()); 
            }
        }

        /// <summary>
        /// Logs one line per access-level link row whose PersonId matches, with its validity Begin
        /// and End values as the reader returns them.
        /// </summary>
        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                MySqlCommand cmd = _dbConnection.CreateCommand();
                cmd.CommandText = string.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = {7}", "id", "AccessLevelId", "PersonId", "Begin", "End", "axxPerson2AccessLevel", "PersonId", "@personId");
                cmd.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string text = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}",
                            "axxPerson2AccessLevel",
                            "id", reader["id"].ToString(),
                            "AccessLevelId", reader["AccessLevelId"].ToString(),
                            "PersonId", reader["PersonId"].ToString(),
                            "Begin", reader["Begin"].ToString(),
                            "End", reader["End"].ToString());
                        Program.Log.InfoFormat(text);
                    }
                }

            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString()); 
            }
        }

        /// <summary>
        /// Logs one line per card row for the person, with cardNum and cardPrx as stored.
        /// </summary>
        private void dumpKdCardsTable(User user)
        {
            try
            {
                MySqlCommand cmd = _dbConnection.CreateCommand();
                cmd.CommandText = string.Format("select {0},{1},{2} from {3} WHERE {4} = {5}", "PersonId", "cardNum", "cardPrx", "kdCards", "PersonId", "@personId");
                cmd.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string text = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6}",
                            "kdCards",
                            "PersonId", reader["PersonId"].ToString(),
                            "cardNum", reader["cardNum"].ToString(),
                            "cardPrx", reader["cardPrx"].ToString());
                        Program.Log.InfoFormat(text);
                    }
                }

            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString()); 
            }
        }

        /// <summary>
        /// Compares only the date part of DateTime.Today and of each holiday, so a holiday stored
        /// with a time of day still matches. An empty holiday list always returns false.
        /// </summary>
        private bool isHolidayToday()
        {
            foreach (DateTime holiday in SprParser.Get().IntellectHolidays)
            {
                if (DateTime.Today.Date.CompareTo(holiday.Date) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An event is suppressed only when it comes from a known MELSANIA_READER whose
        /// "_suppress_&lt;Action&gt;" parameter exists and equals 1. Every other case lets the
        /// event through.
        /// </summary>
        private bool suppressEvent(Msg msg)
        {
            if (msg.SourceType != "MELSANIA_READER")
                return false;
            Reader reader = findChild<Reader>(msg.SourceId);
            if (reader == null)
                return false;
            // Suppression runs after parsing, so the name uses the final action. For example, an
            // event remapped to ACCESS_IN is checked against "_suppress_ACCESS_IN", not against
            // its numeric code.
            string settingName = "_suppress_" + msg.Action;
            if (!reader.Parameters.ContainsParam(settingName))
                return false;

            bool res = reader.Parameters.GetParamAsInt32(settingName) == 1;
            if (res)
                Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
            return res;
        }
    
        /// <summary>
        /// Dispatches on the row's kod_zdarzenia code. Codes 5000 to 5029 go to the IAS parsers
        /// before the switch runs. A non-numeric code makes int.Parse throw, and that exception
        /// reaches the catch in readEvents. An empty result list drops the row's event.
        /// </summary>
        private List<Msg> parseEvent(MySqlDataReader reader)
        {
            int eventCode = int.Parse(reader["kod_zdarzenia"].ToString());
            if (5000 <= eventCode && eventCode <= 5029)
                return parseIASEvent(reader);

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
                    // The reader parser is called with true, which adds the facility, the card and
                    // the "(facility) card" text to the message.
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
                    // The same parser is called without card parameters. The card is still
                    // converted, because pass tracking and the clone-card check need it.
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
                    // Controller events always produce exactly one message.
                    return new List<Msg>{parseControllerEvent(reader, false)};
                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    return new List<Msg>{parseSpecialInputsEvents(reader)};
                case 8030:
                case 8031:
                    return parseIoxWindaEvent(reader);
                case 8033:
                    // Code 8033 uses the same controller parser as the group above, but with its
                    // flag set to true.
                    return new List<Msg> { parseControllerEvent(reader, true)};
                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);
                case 8076:
                     return parseTransportRcgifEvent(reader);
                default:
                    // An unknown code is not dropped. It becomes an INFO message sourced at this
                    // controller, with the code in the resource text and the row's date and time.
                    Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    msg.SetParam("param0", string.Format(Resources.UnknownEventCode, eventCode.ToString()));
                    setDateAndTime(reader, msg);
                    return new List<Msg>{msg};
            }
        }

        /// <summary>
        /// Codes 5002 to 5008, 5017, 5018 and 5024 are input events; every other code in the 5000
        /// to 5029 range is a zone event. For example, 5010 goes to the zone parser and 5017 goes
        /// to the input parser.
        /// </summary>
        private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            int eventId = int.Parse(sqlReader["kod_zdarzenia"].ToString());

            if ((5002 <= eventId && eventId <= 5008) ||
                eventId == 5017 ||
                eventId == 5018 ||
                eventId == 5024)
                return parseIASInputEvent(sqlReader);
            return parseIASZoneEvent(sqlReader);
        }

        /// <summary>
        /// If the zone id cannot be parsed or is not in ZoneStorage, the event is logged and
        /// dropped. Its row is still deleted by readEvents. The message is sourced at the zone's
        /// settings, with the event code as its action.
        /// </summary>
        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            int zoneId;
            if (!int.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneId))
            {
                Program.Log.InfoFormat("Failed to parse IAS zone event. Incorrect zone: {0}", sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }

            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(zoneId, out zoneSettings))
            {
                Program.Log.InfoFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneId);
                return new List<Msg>();
            }

            var eventId = sqlReader["kod_zdarzenia"].ToString();
            var msg = new Msg(zoneSettings.SourceType, zoneSettings.SourceId, eventId);

            User user = null;

            // Only codes 5000 and 5001 carry a card. The card is converted, written to the message
            // and used to find a user; a match fills param0 with the resource text and param1 with
            // the user id.
            if (eventId == "5000" || eventId == "5001")
            {
                var code = sqlReader["numer"].ToString();
                var facility = sqlReader["prefix"].ToString();
                ulong prefixOut, cardOut;

                SprParser.Get().CardConverter.FromController(code, facility, out cardOut, out prefixOut);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, prefixOut, cardOut);

                user = SprParser.Get().FindUserByCard(cardOut, prefixOut);
                if (user != null)
                {
                    msg.SetParam("param0", string.Format(Resources.ByCard, user.Name, user.Id));
                    msg.SetParam("param1", user.Id);
                }
            }

            // When no user was found by card, osoba_id is used instead. This path sets param0 with
            // the controller's "name" parameter appended, and leaves param1 unset.
            if (user == null)
            {
                var inputUserId = sqlReader["osoba_id"].ToString();
                if (!string.IsNullOrEmpty(inputUserId))
                {
                    if (SprParser.Get().IntellectUsers.TryGetValue(inputUserId, out user))
                        msg.SetParam("param0", string.Format("{1} [{0}] - {2}", user.Id, user.Name, _dataHolder.Params.Value.GetParam("name")));
                    else
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", inputUserId);
                }
            }

            return new List<Msg>{msg};
        }

        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputId;
            if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
            {
                Program.Log.InfoFormat("Failed to parse IAS input event. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }
            // Only the remainder after dividing by 10000 is used as the address. For example,
            // 120034 becomes 34.
            inputId %= 10000;
            
            var input = findInputByAddress(inputId);
            if (input == null)
            {
                Program.Log.InfoFormat("Failed to parse IAS input event. Cannot find input: {0}", inputId);
                return new List<Msg>();
            }

            string eventId = sqlReader["kod_zdarzenia"].ToString();
            Msg msg = new Msg(input.IntellectType, input.IntellectId, eventId); 

            // Only codes 5017 and 5018 carry a user id, which is read from dane2.
            if (eventId == "5017" || eventId == "5018")
            {
                var inputUserId = sqlReader["dane2"].ToString();
                if (!string.IsNullOrEmpty(inputUserId))
                {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(inputUserId, out user))
                        msg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
                    else
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", inputUserId);
                }
            }

            return new List<Msg>{msg};
        }

        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            var eventId = sqlReader["kod_zdarzenia"].ToString();
            int address = int.Parse(sqlReader["adres_czytnika"].ToString());
            // Incrementing and then keeping the two low bits maps addresses 0, 1, 2 and 3 to 1, 2,
            // 3 and 0. A lift that is not found drops the event.
            address++;
            address &= 0x3;
            IoxWinda lift = findObjectByAddress<IoxWinda>(address);
            if (lift == null)
                return new List<Msg>();
            return new List<Msg> {new Msg(lift.IntellectType, lift.IntellectId, eventId)};
        }

        /// <summary>
        /// Finds the reader from adres_czytnika, builds a message with the code as its action, and
        /// enriches it with card, time, user and access-denied details. Codes 16 and 192 can return
        /// extra USED_CARD_BY_LOCKED_PERSON copies before the main message. An empty list is
        /// returned for an unknown reader, an ignored link-lost code, or a card in the reader's
        /// suppression list.
        /// </summary>
        private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
        {
            ulong facility;
            ulong card;

            var id = int.Parse(sqlReader["id"].ToString());
            var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());

            BaseReader reader = findReaderByAddress(readerAddress);
            if (reader == null)
            {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", id, readerAddress, eventCode);
                return new List<Msg>();
            }

            // With _ignore_link_lost set to 1 on the reader, only codes 217 and 244 are dropped;
            // every other code goes on.
            if (reader.Parameters.GetParamAsInt32("_ignore_link_lost") == 1)
            {
                if (eventCode == 217 || eventCode == 244)
                {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", readerAddress, eventCode);
                    return new List<Msg>();
                }
            }

            string eventIdStr = eventCode.ToString();
            Msg msg = new Msg(reader.IntellectType, reader.IntellectId, eventIdStr);
            // A code found in _accessInEventCodeToDescr turns the message into ACCESS_IN. The
            // description goes into param0 and the original code into user_param_double.
            if (_accessInEventCodeToDescr.ContainsKey(eventCode))
            {
                msg.Action = "ACCESS_IN";
                msg.SetParam("param0", _accessInEventCodeToDescr[eventCode]);
                msg.SetParam("user_param_double", eventCode);
            }

            string code = sqlReader["numer"].ToString();
            string facilityStr = sqlReader["prefix"].ToString();
            SprParser.Get().CardConverter.FromController(code, facilityStr, out card, out facility);

            if(addCardInfo)
            {
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facility, card);
                msg.SetParam("param3", string.Format("({0}) {1}", facility, card));
            }
            // The time written to the message is reused for the suspicious-behaviour check, so
            // both use the row's time rather than the current time.
            DateTime time = setDateAndTime(sqlReader, msg);

            if (msg.Action == "ACCESS_IN")
            {
                // Passes are reported with the card pair and the reader's "region_in" parameter.
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(facility, card, reader.Parameters.GetParam("region_in"));

                SuspiciousBehaviorChecker.Instance.OnPass(facility, card, reader, time);
            }

            // Codes 230 to 232, 8036 and 8037 take the user from sess_id. A known user overwrites
            // any param0 set earlier.
            if ((eventCode >= 230 && eventCode <= 232) || eventCode == 8036 || eventCode == 8037)
            {
                var userId = sqlReader["sess_id"].ToString();
                if (!string.IsNullOrEmpty(userId))
                {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        msg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
                        msg.SetParam("param1", user.Id);
                    }
                    else
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                }
            }

            if (eventCode == 207)
                msg.SetParam("param0", sqlReader["card_bits"].ToString());
            if (eventCode == 8032)
                msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));

            var needGenerateCloneCardWarning = eventCode == 16 || eventCode == 192;

            List<Msg> result = new List<Msg>();
            if (needGenerateCloneCardWarning)
            {
                // The filter strips all spaces and splits on ';', then compares each entry with
                // "(prefix)number" built from the raw row values. For example, "(12) 345; (1)2"
                // matches prefix "12" with number "345". On a match an empty list is returned, so
                // not even the original message is sent.
                var skipCloneCard = reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList().Contains(string.Format("({0}){1}", facilityStr, code));
                if (skipCloneCard)
                {
                    Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", facilityStr, code, reader.Parameters.GetParam("_supress_cards"));
                    return result;
                }

                // Every user who owns the card is handled. Each one builds a fresh reason list,
                // but it starts from the current param0. A second owner's bracket therefore wraps
                // the first owner's bracketed text.
                foreach (KeyValuePair<string, User> pair in SprParser.Get().IntellectUsers)
                {
                    if (pair.Value.Cards.Any(c => c.Facility == facility && c.Code == card))
                    {
                        //подозрительное обстоятельство. был отмечено сканирование карты заблокированного сотрудника.
                        if (pair.Value.IsBlocked)
                        {
                            // The copy is taken from the message as it is at this point, so it
                            // does not include the reasons added further down.
                            Msg suspMsg = new Msg(msg.ToString());
                            suspMsg.Action = "USED_CARD_BY_LOCKED_PERSON";
                            result.Add(suspMsg);
                        }

                        var accessDeniedReason = sqlReader["d1"].ToString();
                        var resultReason = new List<string>();

                        // When d1 is "1", the reason is NoRightsToDisarm and the message is marked
                        // notAbsentPerson. That mark makes readEvents skip the absent-person
                        // check, and no accessState parameter is set.
                        if (accessDeniedReason == "1")
                        {
                            resultReason.Add(Resources.NoRightsToDisarm);
                            msg.SetParamInt("notAbsentPerson", 1);
                        }
                        else
                        {
                            var accessState = pair.Value.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true);
                            switch (accessState)
                            {
                                case AccessState.UserBlocked:
                                    resultReason.Add(Resources.AccessStateUserBlocked);
                                    break;
                                case AccessState.DateHasNotCome:
                                    resultReason.Add(Resources.AccessStateDateHasNotCome);
                                    break;
                                case AccessState.CardExpired:
                                    resultReason.Add(Resources.AccessStateCardExpired);
                                    break;
                                case AccessState.WrongAccessPoint:
                                    resultReason.Add(Resources.AccessStateWrongAccessPoint);
                                    break;
                                case AccessState.WrongTimezone:
                                    resultReason.Add(Resources.AccessStateWrongTimezone);
                                    break;
                                case AccessState.NeverLevel:
                                    resultReason.Add(Resources.AccessStateNeverLevel);
                                    break;
                                case AccessState.WrongLevel:
                                    resultReason.Add(Resources.AccessStateWrongLevel);
                                    break;
                                case AccessState.Antipassback:
                                    resultReason.Add(Resources.AccessStateAntipassback);
                                    break;
                                case AccessState.IsHolidayToday:
                                    resultReason.Add(Resources.AccessStateHoliday);
                                    break;
                                default:
                                    // For code 192, the break below leaves the outer switch, so
                                    // AccessStateUnknownReason is added only for other codes. With
                                    // _onlineComEnable 1, dane1 values 1 and 3 get their own
                                    // reasons, and any other value, including an unparsable one,
                                    // gets Antipassback. With _onlineComEnable 2, only values 1
                                    // and 2 add a reason. Any other _onlineComEnable value adds
                                    // nothing.
                                    if (eventCode == 192)
                                    {
                                        var comEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                                        switch (comEnable)
                                        {
                                        case 1:
                                            int dane1;
                                            if (!int.TryParse(sqlReader["dane1"].ToString(), out dane1))
                                            {
                                                resultReason.Add(Resources.AccessStateAntipassback);
                                                break;
                                            }
                                            switch (dane1)
                                            {
                                            case 1:
                                                resultReason.Add(Resources.AccessStateSuspiciousBehavior);
                                                break;
                                            case 3:
                                                resultReason.Add(Resources.AccessStateAccessDeniedNoPin);
                                                break;
                                            default:
                                                resultReason.Add(Resources.AccessStateAntipassback);
                                                break;
                                            }
                                            break;
                                        case 2:
                                            if (!int.TryParse(sqlReader["dane1"].ToString(), out dane1))
                                                break;
                                            switch (dane1)
                                            {
                                            case 1:
                                                resultReason.Add(Resources.AccessStateSuspiciousBehavior);
                                                break;
                                            case 2:
                                                resultReason.Add(Resources.RepeatedRequestCancelled);
                                                break;
                                            }
                                            break;
                                        }
                                        break;
                                    }
                                    resultReason.Add(Resources.AccessStateUnknownReason);
                                    break;
                            }
                            msg.SetParam<AccessState>("accessState", accessState);
                        }

                        // Any existing param0 is appended after the reasons. For example, reasons
                        // ["A"] with param0 "B" become "[A B]". If there are no reasons and no
                        // param0, param0 is left unchanged.
                        var descr = msg.GetParam("param0");
                        if (!string.IsNullOrEmpty(descr))
                            resultReason.Add(descr);
                        if(resultReason.Count != 0)
                            msg.SetParam("param0", "[" + string.Join(" ", resultReason.ToArray()) + "]");

                    }
                }
            }

            // The original message is always added last, after any USED_CARD_BY_LOCKED_PERSON
            // copies.
            result.Add(msg);
            return result;
        }
    }
}
