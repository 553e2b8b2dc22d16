/*
 * Turns rows read from the controller's MySQL event log into lists of Msg objects and handles the
 * absent-person check that follows a card read. parseEvent reads the numeric kod_zdarzenia column
 * and hands the row to one of several parsers, each of which finds the matching child object or
 * zone and stamps the message with the row's date and time. An empty list means the row produced
 * no event. The absent-person path checks the card holder's access, skips holidays, writes the
 * person's database rows to the log, then updates the user and resets the disconnection delay.
 * Shared state is _dbConnection, _dataHolder (the controller's own source type, id and name), the
 * SprParser singleton (users, holidays, card conversion), ZoneStorage.Instance and
 * Server.Intstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.Common;
using DRAREREX;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;

using MelsaNia.MelsaNiaRun.Objects.IAS;
using JaldeRen;

using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController: IVersionSpecific
    {
//Автоматическое изменение состояния каждого AbsentPerson
            private void runAbsentPersonLogic(Msg ev)
            {
                ulong facility, number;
                // Turns the reader and card data carried by the message into a card number and
                // facility code, which are then used to look up the card holder; no holder means
                // nothing more is done.
                SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out number, out facility);
                User user;
                user = SprParser.Get().FindUserByCard(number, facility);
                if (user == null)
                    return;
                // Only an AccessState of AccessAllowed goes on to the dump and state change. Any other
                // result leaves the person untouched.
                AccessState state = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType);
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, state);
                if (state != AccessState.AccessAllowed)
                    return;
                // The holiday check comes after the access check, so an allowed card on a holiday
                // is logged as allowed and then stops here without changing any state.
                if (isHolidayToday())
                {
                    Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
                    return;
                }

                // The dump runs before onUserDynamic, so the table rows written to the log are
                // read before that call acts on the user.
                dumpPersonData(user);
                onUserDynamic(user, user, true, true);

                restoreDelayDisconnectionToDefault();
                //сбросить задержку размыкания.
            }

            /// <summary>
            /// Writes the person's rows from three tables to the info log in a fixed order. Each
            /// dump catches its own exceptions, so a failed query on one table is logged and the
            /// next table is still dumped.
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
                    var commandText = _dbConnection.CreateCommand();
                    commandText.CommandText = string.Format("select {0},{1},{2},{3},{4},{5} from {6} WHERE {7} = @personId",
                        "Id", "Begin", "End", "PinCode", "passMode", "tag", "axxPerson", "Id");
                    commandText.Parameters.AddWithValue("@personId", user.Id);
                    using (MySqlDataReader reader = commandText.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The PinCode column is selected but written as a fixed "***", so the
                            // PIN value never reaches the log.
                            string info = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10} {11}:{12}",
                                "axxPerson",
                                "Id", reader["Id"].ToString(),
                                "Begin", reader["Begin"].ToString(),
                                "End", reader["End"].ToString(),
                                "PinCode", "***",
                                "passMode", reader["passMode"].ToString(),
                                "tag", reader["tag"].ToString()
                                );
                            Program.Log.InfoFormat(info);
                        }
                    }
                }

                catch (Exception e)
                {

                    // Every exception from the query or the reader ends up here and is logged at
                    // info level, not rethrown, so runAbsentPersonLogic carries on.
                    Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
                }
            }

        /// <summary>
        /// Logs every access-level link of the person (one line per row matched on PersonId),
        /// including each link's validity window; a person with no links logs nothing.
        /// </summary>
        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                var commandText = _dbConnection.CreateCommand();
                commandText.CommandText = string.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId",
                    "id", "AccessLevelId", "PersonId", "Begin", "End", "axxPerson2AccessLevel", "PersonId");
                commandText.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = commandText.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string info = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}",
                            "axxPerson2AccessLevel",
                            "id", reader["id"].ToString(),
                            "AccessLevelId", reader["AccessLevelId"].ToString(),
                            "PersonId", reader["PersonId"].ToString(),
                            "Begin", reader["Begin"].ToString(),
                            "End", reader["End"].ToString()
                            );
                        Program.Log.InfoFormat(info);
                    }
                }
            }

            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }

        }
        
        /// <summary>
        /// Logs the card number and prefix of each card linked to the person; several cards give
        /// several lines.
        /// </summary>
        private void dumpKdCardsTable(User user)
        {
            try
            {
                var commandText = _dbConnection.CreateCommand();
                commandText.CommandText = string.Format("select {0},{1},{2} from {3} WHERE {4} = @personId",
                    "PersonId", "cardNum", "cardPrx", "kdCards", "PersonId");
                commandText.Parameters.AddWithValue("@personId", user.Id);
                using (MySqlDataReader reader = commandText.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string info = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6}",
                            "kdCards",
                            "PersonId", reader["PersonId"].ToString(),
                            "cardNum", reader["cardNum"].ToString(),
                            "cardPrx", reader["cardPrx"].ToString());
                        Program.Log.InfoFormat(info);
                    }
                }
            }

            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }

        }

            /// <summary>
            /// Compares only the date parts, so a holiday stored as 2 PM still matches any time of
            /// that day. An empty holiday list returns false.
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
        /// Decides whether a message from one of this controller's readers is dropped. Messages
        /// from other source types, or from readers that aren't children of this controller, are
        /// never suppressed.
        /// </summary>
        private bool suppressEvent(Msg msg)
            {
                //Проверка на подавление событий
                if (msg.SourceType != "MELSANIA_READER")
                    return false;
                Reader childReader = findChild<Reader>(msg.SourceId);
                if (childReader == null)
                    return false;
                // The parameter name is built from the action, so action X on a reader is
                // suppressed through a reader parameter named "_suppress_X".
                string param = "_suppress_" + msg.Action;
                if (!childReader.Parameters.ContainsParam(param))
                    return false;
                // Only the value 1 suppresses; 0 or any other number lets the event through.
                bool suppressed = childReader.Parameters.GetParamAsInt32(param) == 1;
                if (suppressed)
                    Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
                return suppressed;
            }

        /// <summary>
        /// Maps one event log row to the messages it produces. Most codes give one message, and
        /// some parsers may return an empty list when the row can't be tied to a known object.
        /// </summary>
        private List<Msg> parseEvent(MySqlDataReader reader)
            {

                // int.Parse throws on a non-numeric code, and this method has no catch, so such a
                // row fails the whole call to the caller.
                int eventCode = int.Parse(reader["kod_zdarzenia"].ToString());

                // Codes 5000 through 5033 (the IAS codes parseIASEvent lists) are checked before
                // the switch, so they never reach it.
                if (5000 <= eventCode && eventCode <= 5033)
                    return parseIASEvent(reader);
                // Codes are grouped by which parser handles them; adding a new code means adding a
                // case to the right group, or it falls to the default INFO message.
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
                    case 192: // Предопоставленный идентификатор в точке прохода. (Локальный электроразопчр)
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
                    case 8086:
                    case 8087:
                    case 8088:
                    case 8200:
                    case 9001:
                        //В этих событиях считывается id считывателя и карта. На основе этих параметров считывается схема доступа.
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
                    case 273://Закрывается дверь I
                    case 274://Закрывается дверь II
                    case 8036:
                    case 8037:
                    case 8039:
                    case 8043:
                    case 8044:
                    case 8047:
                    case 8048:
                    case 8049:
                    case 8050:
                    case 8089:
                    case 9002:
                        // В этих событиях считывается id считывателя.
                        return parseReaderAndCardEvent(reader, false);

                    case 215: // Oпопвещение-входа начато.
                    case 216: // Oпопвещение-входа отжато.
                    case 290://Извещение о состоянии входов(в норме) Тревожные входы отжаты
                    case 2001://Включен-реж.2 – р.сщ (доп.клапан закрыт)
                    case 2002://Включен-реж.2 – р.сщ (доп.клапан открыт)
                    case 2003://Включен-реж.2 – р.сщ (доп.клапан неисправен)
                    case 2004://Пуск системы, режим 2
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
                        //Объект-контроллер
                        return new List<Msg> { parseControllerEvent(reader, false) };
                    case 8001:
                    case 8002:
                    case 8003:
                    case 8004:
                        return new List<Msg> { parseSpecialInputsEvents(reader) };
                    //iox winda
                    case 8030:
                    case 8031:
                        return parseIoxWindaEvent(reader);
                    case 8033: // Задействован сторожевой вход.
                        // 8033 is the only code that calls parseControllerEvent with true; the
                        // other controller codes pass false.
                        return new List<Msg> { parseControllerEvent(reader, true) };

                    case 8074:
                    case 8075:
                        return parseCloseDopCopEvent(reader);
                    case 8076:  // Transport event
                        return parseTransportRcgifEvent(reader);
                    case 500100: // Custom  event from Integration API
                        return parseJsCustomEvent(reader);
                    default:
                    // An unknown code still yields one message, an INFO on the controller itself
                    // whose param0 is the UnknownEventCode resource filled with the code, e.g.
                    // 7777.
                    var msgIn = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    msgIn.SetParam("param0", string.Format(Properties.Resources.UnknownEventCode, eventCode));
                        setDateAndTime(reader, msgIn);
                        return new List<Msg> { msgIn };
                }
            }

        /// <summary>
        /// Handles the custom event code 500100. adres_czytnika holds the element address, fileName
        /// the element kind, dane2 the action sent as the message action, and dane1 extra text. A
        /// non-numeric address gives an empty list.
        /// </summary>
        private List<Msg> parseJsCustomEvent(MySqlDataReader sqlReader)
        {
            int childId;
            if (!int.TryParse(sqlReader["adres_czytnika"].ToString(), out childId))
            {
                Program.Log.WarnFormat("Failed to parse JS custom event. Incorrect element address {0}", sqlReader["adres_czytnika"].ToString());
                return new List<Msg>();
            }

            // Only "READER", "INPUT" and "OUTPUT" are looked up; any other kind leaves
            // controllerChild null and goes to the unknown-object path.
            string childType = sqlReader["fileName"].ToString();
            string action = sqlReader["dane2"].ToString();
            string addInfo = sqlReader["dane1"].ToString();

            BaseChild controllerChild = null;
            switch (childType)
            {
                case "READER":
                    controllerChild = findObjectByAddress<Reader>(childId);
                    break;
                case "INPUT":
                    controllerChild = findObjectByAddress<Input>(childId);
                    break;
                case "OUTPUT":
                    controllerChild = findObjectByAddress<Output>(childId);
                    break;
            }
            // Both an unrecognised kind and an address with no matching child end here, so the
            // event is reported and not dropped.
            if (controllerChild == null)
                return GenerateUnknownObjectEvent(childType, childId, action, addInfo);

            var msgIn = new Msg(controllerChild.IntellectType, controllerChild.IntellectId, action);
            // The literal text "undefined" in dane1 means there is no extra info, so param0 is
            // left unset.
            if (addInfo != "undefined")
                msgIn.SetParam("param0", addInfo);
            setDateAndTime(sqlReader, msgIn);
            return new List<Msg> { msgIn };
        }

        /// <summary>
        /// Builds one INFO message on the controller itself whose param0 describes the kind,
        /// address, action and extra text of an element that could not be found.
        /// </summary>
        private List<Msg> GenerateUnknownObjectEvent(string sourceType, int sourceId, string action, string addInfo)
        {
            var msgIn = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
            msgIn.SetParam("param0", string.Format(Properties.Resources.EventFromUnknownObject, sourceType, sourceId, action, addInfo));
            return new List<Msg> { msgIn };
        }

            /// <summary>
            /// Sends the listed input codes to parseIASInputEvent; every other code in 5000..5033,
            /// such as 5000, 5001, 5019, 5022, 5023 and 5027, goes to parseIASZoneEvent.
            /// </summary>
            private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
            {
                var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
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

            /// <summary>
            /// Builds a message on the zone's own source, with the event code as the action. Card
            /// codes add card data and the user, 5027 and 5019 add input names, and a fallback
            /// finds the user by person id. An unparsable or unknown zone yields an empty list.
            /// </summary>
            private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
            {
                int zoneId;
                // strefa_sswin_id must be an integer zone id; ZoneStorage then supplies the zone's
                // settings message, whose source type and id become the event's source.
                if (!int.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneId))
                {
                    Program.Log.WarnFormat("Failed to parse IAS zone event. Incorrect zone: {0}",sqlReader["strefa_sswin_id"].ToString());
                    return new List<Msg>();
                }
                Msg zoneMsg;
                if (!ZoneStorage.Instance.TryGetZoneSettings(zoneId,out zoneMsg))
                {
                    Program.Log.WarnFormat("Failed to parse IAS zone event. Cannot find zone: {0}",zoneId);
                    return new List<Msg>();
                }

                string eventCode = sqlReader["kod_zdarzenia"].ToString();
                Program.Log.DebugFormat("Event code={0}, KdLogsTable.IAS_ZONE_ID={1}", eventCode, sqlReader["strefa_sswin_id"].ToString());
                // The code stays a string from here on, so the checks below compare against text
                // such as "5027".
                var msgIn = new Msg(zoneMsg.SourceType, zoneMsg.SourceId, eventCode);
                setDateAndTime(sqlReader, msgIn);

                User user = null;

                // For 5027 a bad or unknown input id still returns the zone message, only without
                // the input name in param0.
                if (eventCode == "5027")
                {
                    int inputId;
                    if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                        return new List<Msg> { msgIn };
                    }
                    // The address is reduced modulo 10000 before lookup, e.g. 10023 becomes 23;
                    // the same is done wherever an IAS input id is read.
                    inputId = inputId%10000;
                    Input input = findInputByAddress(inputId);
                    if (input == null)
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                        return new List<Msg> { msgIn };
                    }
                    msgIn.SetParam("param0", input.Parameters.GetParam("name"));
                }
                else if (eventCode == "5019")
                {
                    // dane1 holds a list of input ids. Text such as "12, 13" splits into "12", "",
                    // "13"; the empty piece fails TryParse and only logs a warning, and the names
                    // found are joined with ", ".
                    List<string> inputIdTexts = sqlReader["dane1"].ToString().Split(new char[] { ',', ' ' }).ToList();
                    List<string> inputNames = new List<string>();
                    foreach (string inputIdText in inputIdTexts)
                    {
                        int inputId;
                        if (!int.TryParse(inputIdText, out inputId))
                        {
                            Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                        }
                        else
                        {
                            inputId = inputId % 10000;
                            Input input = findInputByAddress(inputId);
                            if (input == null)
                                Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                            else
                                inputNames.Add(input.Parameters.GetParam("name"));
                        }
                    }
                    if (inputNames.Count > 0)
                        msgIn.SetParam("param0", string.Join(", ", inputNames));
                }
                else if (eventCode == "5022" ||
                         eventCode == "5023")
                {
                    var number = sqlReader["numer"].ToString();
                    var prefix = sqlReader["prefix"].ToString();

                    ulong cardnum;
                    ulong facility;
                    // Converts the controller's number and prefix into card number and facility,
                    // stores them on the message, and keeps the raw pair in param3, e.g. prefix 12
                    // and number 3456 give "(12) 3456".
                    SprParser.Get().CardConverter.FromController(number, prefix, out cardnum, out facility);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msgIn, facility, cardnum);
                    msgIn.SetParam("param3", string.Format("({0}) {1}", prefix, number));

                    // A known card holder fills param0 with the ByCard text plus the controller
                    // name, and param1 with the user id. These two codes record the holder but
                    // queue no zone command.
                    user = SprParser.Get().FindUserByCard(facility, cardnum);
                    if (user != null)
                    {
                        msgIn.SetParam("param0", String.Format("{0} - {1} ", string.Format(Properties.Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                        msgIn.SetParam("param1", user.Id);
                    }
                }
                else if (eventCode == "5000" ||
                         eventCode == "5001")
                {
                    var number = sqlReader["numer"].ToString();
                    var prefix = sqlReader["prefix"].ToString();

                    ulong cardnum;
                    ulong facility;
                    SprParser.Get().CardConverter.FromController(number, prefix, out cardnum, out facility);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msgIn, facility, cardnum);

                    user = SprParser.Get().FindUserByCard(facility, cardnum);
                    if (user != null)
                    {
                        msgIn.SetParam("param0", String.Format("{0} - {1} ", string.Format(Properties.Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                        msgIn.SetParam("param1", user.Id);
                        // For 5000 and 5001 a known card holder also queues an arm/disarm command
                        // for the zone; an unknown card sends no command here.
                        handleArmDisarmZoneByCardEvent(eventCode, zoneMsg, user);
                    }
                }

                // Runs when no user came from a card, including card codes whose card was unknown,
                // and looks the user up by the osoba_id column.
                if (user == null)
                {
                    var userId = sqlReader["osoba_id"].ToString();
                    if (!String.IsNullOrEmpty(userId))
                    {
                        if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                        {
                            // Setting param0 here replaces any param0 set above, such as the 5019
                            // input names. Of the fallback cases only 5019 queues the arm/disarm
                            // command.
                            msgIn.SetParam("param0", String.Format("{1} [{0}] - {2}", user.Id, user.GetNameAndSurname(), _dataHolder.Params.Value.GetParam("name")));
                            msgIn.SetParam("param1", user.Id);
                            if (eventCode == "5019")
                                handleArmDisarmZoneByCardEvent(eventCode, zoneMsg, user);
                        }
                        else
                        {
                            Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                        }
                    }
                }

                return new List<Msg> { msgIn };
            }

        /// <summary>
        /// Wraps the event code (used as the action), this controller's SourceId, the zone settings
        /// message and the user in a distributed command, and queues it on the server.
        /// </summary>
        private void handleArmDisarmZoneByCardEvent(string action, Msg zoneSettings, User user)
        {
            var command = new ArmDisarmZoneDistributedCommand(action, _dataHolder.Params.Value.SourceId, zoneSettings, user);
            Server.Intstance.AddCommand(command);
        }

            /// <summary>
            /// Builds a message on the input found from czujka_sswin_id, with the event code as the
            /// action. An unparsable id or an unknown input gives an empty list, so no event is
            /// raised.
            /// </summary>
            private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
            {
                int inputId;
                if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
                {
                    Program.Log.WarnFormat("Failed to parse IAS input event. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                    return new List<Msg>();
                }
                inputId = inputId % 10000;
                Input input = findInputByAddress(inputId);
                if (input == null)
                {
                    Program.Log.WarnFormat("Failed to parse IAS input event. Cannot find input: {0}", inputId);
                    return new List<Msg>();
                }
                var eventCode = sqlReader["kod_zdarzenia"].ToString();
                var msgIn = new Msg(input.IntellectType, input.IntellectId, eventCode);
                if (eventCode == "5017" || eventCode == "5018")
                {
                    User user;
                    // For 5017 and 5018 the user id comes from dane2, not from osoba_id as in zone
                    // events. An empty or unknown id leaves param0 unset but still returns the
                    // message.
                    var userId = sqlReader["dane2"].ToString();
                    if (!String.IsNullOrEmpty(userId))
                    {
                        if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                        {
                            msgIn.SetParam("param0", String.Format("{1} [{0}]", user.Id, user.GetNameAndSurname()));
                        }
                        else
                        {
                            Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                        }
                    }
                }
                setDateAndTime(sqlReader, msgIn);
                return new List<Msg> { msgIn };
            }
        
        /// <summary>
        /// Maps codes 8030 and 8031 to the IoxWinda child found from adres_czytnika, with the event
        /// code as the action; no matching child gives an empty list.
        /// </summary>
        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            var wiegand_result = sqlReader["kod_zdarzenia"].ToString();
            var controllerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());

            // The stored address is shifted by one and kept to its two low bits, e.g. 0 becomes 1,
            // 2 becomes 3 and 3 becomes 0, so lookups only ever use addresses 0 to 3.
            controllerAddress = (controllerAddress + 1) & 3;
            IoxWinda iox = findObjectByAddress<IoxWinda>(controllerAddress);
            if (iox == null)
                return new List<Msg>();
            Msg msgIn = new Msg(iox.IntellectType, iox.IntellectId, wiegand_result);
            setDateAndTime(sqlReader, msgIn);
            return new List<Msg> { msgIn };  
        }
    }
}
