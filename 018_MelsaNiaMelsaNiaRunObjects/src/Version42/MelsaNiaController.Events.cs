/*
 * Turns rows read from the controller's MySQL event log into lists of Msg, and runs the
 * absent-person check for card events. parseEvent reads the kod_zdarzenia column and hands the row
 * to one parser. Each parser looks up the object the row refers to (reader, input, output, zone or
 * IoxWinda) and builds a Msg with that object's type and id. When the lookup fails it returns an
 * empty list or an INFO message on the controller. Some zone paths also queue an arm/disarm
 * command on the server. The code shares the _dbConnection, _dataHolder and SprParser.Get() state
 * with the rest of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Resolves the user behind a card event. It stops early when no user owns the card, when
        /// the access check is not Ok, or when today is a holiday. Otherwise it logs the user's
        /// rows from three tables, calls onUserDynamic with the same user in both positions, and
        /// restores the disconnection delay to its default.
        /// </summary>
        private void runAbsentPersonLogic(Msg ev)
        {
            ulong facility, card;
            // The out arguments are given in card, facility order here, while FromController
            // further down takes facility before card.
            SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out card, out facility);
   
            User user = SprParser.Get().FindUserByCard(card, facility);
            if (user == null) return;
            
            // The access state is logged before it is checked, so refused attempts also leave a
            // debug line.
            var accessState = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true, "");
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, accessState);
            if (accessState != AccessState.Ok)
                return;

            // The holiday test runs after the access check, so on holidays the access state has
            // already been logged.
            if (isHolidayToday())
            {
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
                return;
            }

            // The dump runs before onUserDynamic, so the log shows the rows as they stood before
            // that call.
            dumpPersonData(user);
            onUserDynamic(user, user, true, true);
            restoreDelayDisconnectionToDefault();
        }

        /// <summary>
        /// Each of the three dump methods catches its own exceptions. A failing query on one table
        /// is logged and the other two tables are still dumped.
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
                MySqlCommand comand = _dbConnection.CreateCommand();
                // Only fixed column and table names are formatted into the SQL text. The person id
                // is always bound through @personId.
                comand.CommandText = String.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId",
                                                     "Id",
                                                     "Begin",
                                                     "End",
                                                     "PinCode",
                                                     "passMode",
                                                     "axxPerson",
                                                     "Id");
                comand.Parameters.AddWithValue("@personId", user.Id);

                // The reader is disposed by the using block. Each matching row gives one log line,
                // and a person with no rows gives none.
                using (var reader = comand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Produces a line such as "axxPerson: Id:12 Begin:… End:… PinCode:****
                        // passMode:…". The Begin and End text is whatever the value's ToString
                        // yields.
                        var owner = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}",
                            "axxPerson",
                            "Id", reader["Id"],
                            "Begin", reader["Begin"],
                            "End", reader["End"],
                            "PinCode", maskPinCode(reader["PinCode"]),
                            "passMode", reader["passMode"]
                            );

                        Program.Log.InfoFormat("{0}", owner);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a closed connection or a missing column, is logged at
                // info level and swallowed, so the dump never stops the absent-person logic.
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        /// <summary>
        /// Returns an empty string when no PIN is stored (null, DBNull, or text that is empty).
        /// Otherwise it returns a fixed four asterisks, so the log shows only whether a PIN exists,
        /// never its digits or length.
        /// </summary>
        private static string maskPinCode(object pinCode)
        {
            if (pinCode == null || pinCode == DBNull.Value || String.IsNullOrEmpty(pinCode.ToString()))
                return String.Empty;

            return "****";
        }

        /// <summary>
        /// Follows the same pattern as the axxPerson dump, filtered on the PersonId column, with
        /// one log line for each access-level row of the person.
        /// </summary>
        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                MySqlCommand comand = _dbConnection.CreateCommand();
                comand.CommandText = String.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId",
                                                     "id",
                                                     "AccessLevelId",
                                                     "PersonId",
                                                     "Begin",
                                                     "End",
                                                     "axxPerson2AccessLevel",
                                                     "PersonId");
                comand.Parameters.AddWithValue("@personId", user.Id);

                using (var reader = comand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var owner = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}",
                            "axxPerson2AccessLevel",
                            "id", reader["id"],
                            "AccessLevelId", reader["AccessLevelId"],
                            "PersonId", reader["PersonId"],
                            "Begin", reader["Begin"],
                            "End", reader["End"]
                            );

                        Program.Log.InfoFormat("{0}", owner);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        /// <summary>
        /// Logs one line for each card row of the person, with cardNum and cardPrx written as read.
        /// </summary>
        private void dumpKdCardsTable(User user)
        {
            try
            {
                MySqlCommand comand = _dbConnection.CreateCommand();
                comand.CommandText = String.Format("select {0},{1},{2} from {3} WHERE {4} = @personId",
                                                     "PersonId",
                                                     "cardNum",
                                                     "cardPrx",
                                                     "kdCards",
                                                     "PersonId");
                comand.Parameters.AddWithValue("@personId", user.Id);

                using (var reader = comand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var owner = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6}",
                            "kdCards",
                            "PersonId", reader["PersonId"],
                            "cardNum", reader["cardNum"],
                            "cardPrx", reader["cardPrx"]
                            );

                        Program.Log.InfoFormat("{0}", owner);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, ex.ToString());
            }
        }

        /// <summary>
        /// Returns true when the date part of any entry in IntellectHolidays equals today's local
        /// date, so the time of day is ignored. An empty holiday list always gives false.
        /// </summary>
        private bool isHolidayToday()
        {
            foreach (DateTime holiday in SprParser.Get().IntellectHolidays)
            {
                DateTime today = DateTime.Today.Date;
                if (today.CompareTo(holiday.Date) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when all of these hold: the source type is MELSANIA_READER, a child
        /// reader with that id exists, and it has a parameter named "_suppress_" plus the action
        /// whose integer value is 1. For action X the parameter is "_suppress_X". A value of 0 or
        /// 2, or a missing parameter, lets the event through.
        /// </summary>
        private bool suppressEvent(Msg msg)
        {
            if (msg.SourceType != "MELSANIA_READER")
                return false;

            var reader = findChild<Reader>(msg.SourceId);
            if (reader == null)
                return false;

            var param = "_suppress_" + msg.Action;
            if (!reader.Parameters.ContainsParam(param))
                return false;

            bool suppress = reader.Parameters.GetParamAsInt32(param) == 1;
            if (suppress)
                Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());

            return suppress;
        }

        private List<Msg> parseEvent(MySqlDataReader reader)
        {
            // int.Parse throws on a null or non-numeric code, and nothing here catches it, so the
            // exception reaches the caller.
            int eventCode = int.Parse(reader["kod_zdarzenia"].ToString());
            // The range check runs before the switch, so codes 5000 to 5033 always go to the zone
            // and input parser and never reach the cases below.
            if (5000 <= eventCode && eventCode <= 5033)
            {
                return parseIASEvent(reader);
            }

            // Each case group picks one parser. Codes that no case lists fall to the default
            // branch and are reported rather than dropped.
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
                case 8086:
                case 8087:
                case 8088:
                case 8200:
                    // Codes in this group call parseReaderAndCardEvent with true, and the next
                    // group calls it with false. That flag is the only difference between the two
                    // groups.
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
                    // parseControllerEvent returns a single Msg, so it is wrapped into a
                    // one-element list to match the other parsers.
                    return new List<Msg>() { parseControllerEvent(reader, false) };

                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    // Codes 8001 to 8004 go to parseSpecialInputsEvents, which also yields a
                    // single Msg.
                    return new List<Msg> { parseSpecialInputsEvents(reader) };

                case 8030:
                case 8031:
                    // Codes 8030 and 8031 go to the IoxWinda parser, which can return an empty
                    // list.
                    return parseIoxWindaEvent(reader);

                case 8033:
                    // Code 8033 is the only code that calls parseControllerEvent with true.
                    return new List<Msg>() { parseControllerEvent(reader, true) };

                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);

                case 8076:
                    return parseTransportRcgifEvent(reader);

                case 500100:
                    return parseJsCustomEvent(reader);

                default:
                    // For an unknown code, an INFO message is raised on the controller's own
                    // source type and id, with the code formatted into param0, and the row's date
                    // and time are kept.
                    Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    msg.SetParam("param0", String.Format(Resources.UnknownEventCode, eventCode.ToString()));
                    setDateAndTime(reader, msg);
                    return new List<Msg>() { msg };
            }
        }

        /// <summary>
        /// Reads the element address from adres_czytnika, the element type from fileName, the
        /// action from dane2 and extra text from dane1. A non-numeric address yields an empty list
        /// and a warning.
        /// </summary>
        private List<Msg> parseJsCustomEvent(MySqlDataReader sqlReader)
        {
            int elementAddress;
            if (!int.TryParse(sqlReader["adres_czytnika"].ToString(), out elementAddress))
            {
                Program.Log.WarnFormat("Failed to parse JS custom event. Incorrect element address {0}",
                    sqlReader["adres_czytnika"].ToString());
                return new List<Msg>();
            }

            string elementType = sqlReader["fileName"].ToString();
            string action = sqlReader["dane2"].ToString();
            string addInfo = sqlReader["dane1"].ToString();

            BaseChild element = null;
            // Only READER, INPUT and OUTPUT are matched, and the match is case-sensitive. Any
            // other type leaves element null and produces the unknown-object message.
            switch (elementType)
            {
                case "READER":
                    element = findObjectByAddress<Reader>(elementAddress);
                    break;

                case "INPUT":
                    element = findObjectByAddress<Input>(elementAddress);
                    break;

                case "OUTPUT":
                    element = findObjectByAddress<Output>(elementAddress);
                    break;
            }

            if (element == null)
                return GenerateUnknownObjectEvent(elementType, elementAddress, action, addInfo);

            Msg msg = new Msg(element.IntellectType, element.IntellectId, action);
            // dane1 holding the literal text "undefined" is treated as no extra info, so param0 is
            // left unset.
            if (addInfo != "undefined")
                msg.SetParam("param0", addInfo);

            setDateAndTime(sqlReader, msg);
            return new List<Msg>() { msg };
        }

        /// <summary>
        /// Builds an INFO message on the controller that names the type, address, action and extra
        /// info it could not match. Unlike the other parsers, it sets no date and time on the
        /// message.
        /// </summary>
        private List<Msg> GenerateUnknownObjectEvent(string sourceType, int sourceId, string action, string addInfo)
        {
            Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
            msg.SetParam("param0", String.Format(Resources.EventFromUnknownObject, sourceType, sourceId, action, addInfo));
            return new List<Msg>() { msg };
        }

        /// <summary>
        /// Parses the code again from the row. The listed codes go to the input parser, and every
        /// other code in 5000–5033 goes to the zone parser. That includes 5000, 5001, 5019, 5022,
        /// 5023 and 5027, which the zone parser treats specially.
        /// </summary>
        private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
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
        /// Looks up the zone by strefa_sswin_id in ZoneStorage and returns an empty list when the
        /// id is non-numeric or unknown. The message uses the zone settings' type and id, with the
        /// code text as its action. Code-specific branches then fill param0, param1 and param3.
        /// </summary>
        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            int zoneId;
            if (!int.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneId))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Incorrect zone: {0}",
                    sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }

            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(zoneId, out zoneSettings))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneId);
                return new List<Msg>();
            }

            string action = sqlReader["kod_zdarzenia"].ToString();
            Program.Log.DebugFormat("Event code={0}, KdLogsTable.IAS_ZONE_ID={1}",
                action, sqlReader["strefa_sswin_id"].ToString());

            Msg msg = new Msg(zoneSettings.SourceType, zoneSettings.SourceId, action);
            setDateAndTime(sqlReader, msg);

            User user = null;
            // For 5027, a bad or unknown input id still returns the message, just without param0.
            if (action == "5027")
            {
                int inputId;
                if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}",
                        sqlReader["czujka_sswin_id"].ToString());
                    return new List<Msg>() { msg };
                }

                // Taking the remainder by 10000 keeps the last four decimal digits as the input
                // address. For example, 120045 becomes 45.
                inputId %= 10000;
                Input input = findInputByAddress(inputId);
                if (input == null)
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                    return new List<Msg>() { msg };
                }

                msg.SetParam("param0", input.Parameters.GetParam("name"));
            }
            else if (action == "5019")
            {
                // For 5019, dane1 is split on commas and spaces. "10012, 10013" gives "10012", ""
                // and "10013". The empty piece fails TryParse and is skipped, and the other two
                // become addresses 12 and 13.
                var inputIdStrings = sqlReader["dane1"].ToString().Split(new char[] { ',', ' ' }).ToList();
                var inputNames = new List<string>();
                foreach (var inputIdString in inputIdStrings)
                {
                    int inputId;
                    if (!int.TryParse(inputIdString, out inputId))
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}",
                            sqlReader["czujka_sswin_id"].ToString());
                        continue;
                    }

                    inputId %= 10000;
                    Input input = findInputByAddress(inputId);
                    if (input == null)
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                        continue;
                    }

                    inputNames.Add(input.Parameters.GetParam("name"));
                }

                // param0 is set only when at least one input resolved. The input names are joined
                // with ", ".
                if (inputNames.Count > 0)
                {
                    msg.SetParam("param0", string.Join(", ", inputNames));
                }
            }
            else if (action == "5022" || action == "5023")
            {
                // For 5022/5023, the raw card is converted and written into the message, and
                // param3 keeps it as "(format) number". A known card owner fills param0 and
                // param1, but no arm/disarm command is queued here.
                string cardNumberStr = sqlReader["numer"].ToString();
                string cardFormat = sqlReader["prefix"].ToString();

                ulong facility;
                ulong card;
                SprParser.Get().CardConverter.FromController(cardNumberStr, cardFormat, out facility, out card);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, card, facility);
                msg.SetParam("param3", String.Format("({0}) {1}", cardFormat, cardNumberStr));
    
                user = SprParser.Get().FindUserByCard(card, facility);
                if (user != null)
                {
                    msg.SetParam("param0", String.Format("{0} - {1} ", String.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                    msg.SetParam("param1", user.Id);
                }
            }
            else if (action == "5000" || action == "5001")
            {
                // For 5000/5001, the card is converted in the same way but without param3. When
                // the card owner is known, an arm/disarm command is also queued for the zone.
                string cardNumberStr = sqlReader["numer"].ToString();
                string cardFormat = sqlReader["prefix"].ToString();

                ulong facility;
                ulong card;
                SprParser.Get().CardConverter.FromController(cardNumberStr, cardFormat, out facility, out card);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, card, facility);

                user = SprParser.Get().FindUserByCard(card, facility);
                if (user != null)
                {
                    msg.SetParam("param0", String.Format("{0} - {1} ", String.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                    msg.SetParam("param1", user.Id);
                    handleArmDisarmZoneByCardEvent(action, zoneSettings, user);
                }
            }

            // When no card owner was found, osoba_id is looked up in IntellectUsers instead.
            // param0 then reads "name [id] - controller name". On this path only 5019 queues the
            // arm/disarm command.
            if (user == null)
            {
                string userId = sqlReader["osoba_id"].ToString();
                if (!string.IsNullOrEmpty(userId))
                {
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        msg.SetParam("param0", String.Format("{1} [{0}] - {2}",
                                               user.Id, user.GetNameAndSurname(), _dataHolder.Params.Value.GetParam("name")));
                        msg.SetParam("param1", user.Id);
                        if (action == "5019")
                        {
                            handleArmDisarmZoneByCardEvent(action, zoneSettings, user);
                        }
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                }
            }

            return new List<Msg>() { msg };
        }

        /// <summary>
        /// Wraps the action, the controller's SourceId, the zone settings and the user in an
        /// ArmDisarmZoneDistributedCommand and adds it to Server.Intstance. This happens during
        /// parsing, not when the returned message is handled.
        /// </summary>
        private void handleArmDisarmZoneByCardEvent(string action, Msg zoneSettings, User user)
        {
            ArmDisarmZoneDistributedCommand command = new ArmDisarmZoneDistributedCommand(action, _dataHolder.Params.Value.SourceId,
                                                    zoneSettings, user);
            Server.Intstance.AddCommand(command);
        }

        /// <summary>
        /// Resolves the input from czujka_sswin_id, using its last four digits as the address. A
        /// non-numeric id or an unknown address yields an empty list. For 5017/5018, dane2 holds a
        /// user id: a known user fills param0 as "name [id]", and an unknown one only logs a
        /// warning, but the message is still returned.
        /// </summary>
        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputId;
            if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Incorrect input {0}",
                    sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }

            inputId %= 10000;
            Input input = findInputByAddress(inputId);
            if (input == null)
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Cannot find input: {0}", inputId);
                return new List<Msg>();
            }

            string action = sqlReader["kod_zdarzenia"].ToString();

            Msg msg = new Msg(input.IntellectType, input.IntellectId, action);
            if (action == "5017" || action == "5018")
            {
                User user;
                string userId = sqlReader["dane2"].ToString();
                if (!string.IsNullOrEmpty(userId))
                {
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        msg.SetParam("param0", String.Format("{1} [{0}]", user.Id, user.GetNameAndSurname()));
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                }
            }

            setDateAndTime(sqlReader, msg);
            return new List<Msg>() { msg };
        }

        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            string eventCode = sqlReader["kod_zdarzenia"].ToString();
            // In C#, + binds tighter than &, so the address is (value + 1) & 3, which always falls
            // in 0–3. For example, 2 gives 3, 3 gives 0 and 7 gives 0. int.Parse throws on a
            // non-numeric address.
            int deviceAddress = int.Parse(sqlReader["adres_czytnika"].ToString()) + 1 & 3;

            IoxWinda IoxWinda = findObjectByAddress<IoxWinda>(deviceAddress);

            // An address with no matching IoxWinda object yields an empty list with no log entry.
            if (IoxWinda == null)
                return new List<Msg>();

            Msg msg = new Msg(IoxWinda.IntellectType, IoxWinda.IntellectId, eventCode);
            setDateAndTime(sqlReader, msg);
            return new List<Msg> { msg };
        }
    }
}
