/*
 * Turns rows read from the controller's MySQL event log into lists of Msg, and handles a few side
 * effects of events, for this part of MelsaNiaController. parseEvent reads the numeric
 * kod_zdarzenia column and dispatches on it. Codes 5000 to 5033 go to parseIASEvent, which splits
 * them between an input parser and a zone parser. The switch sends the remaining codes to the
 * reader/card, controller, special-input, IoxWinda, custom and other parsers, and unknown codes
 * become an INFO message from the controller itself. Card numbers are resolved to users through
 * SprParser.Get(), and some zone events queue an ArmDisarmZoneDistributedCommand on the server.
 * Separately, runAbsentPersonLogic takes a card message, checks access and holidays, logs the
 * person's rows from three tables through the dump methods and then calls onUserDynamic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Objects.Version46.DbEvents;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.UsersSharedDb;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Runs to the end only when the card in ev maps to a known user, that user's access state
        /// for the event's source is Granted, and today is not a holiday. Any failed check returns
        /// without logging the tables or calling onUserDynamic. The dump and onUserDynamic run only
        /// after both checks pass, and restoreDelayDisconnectionToDefault runs last.
        /// </summary>
        private void runAbsentPersonLogic(DRAREREX.Misc.Msg ev)
        {
            UInt64 facility;
            UInt64 card;
            // Facility and card come back as out parameters decoded from the message by the shared
            // converter, and the pair is the key for the user lookup below.
            UsersStorage.SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out facility, out card);

            var user = UsersStorage.SprParser.Get().FindUserByCard(facility, card);
            // An unknown card ends the method silently, with nothing logged.
            if (user == null) return;

            // The state is logged at debug level before it is tested, so a denied attempt still
            // leaves a line with the person id.
            var accessState = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true);
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, accessState);
            if (accessState != AccessState.Granted) return;
            // Holidays are checked after access, so a holiday only stops the rest of the method
            // for users who were granted access.
            if (isHolidayToday())
            {
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
                return;
            }

            dumpPersonData(user);

            onUserDynamic(user, user, true, true);
            restoreDelayDisconnectionToDefault();
        }

        /// <summary>
        /// Logs a snapshot of the person's rows from axxPerson, axxPerson2AccessLevel and kdCards,
        /// in that order. Each helper catches its own exceptions, so a failure on one table does
        /// not stop the next one.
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
                var command = _dbConnection.CreateCommand();
                // Column and table names are fixed literals inserted with string.Format, while the
                // person id goes in as the @personId parameter. Each matching row becomes one Info
                // log line of name:value pairs, and no rows means no line at all.
                command.CommandText = string.Format("select {0},{1},{2},{3},{4},{5} from {6} WHERE {7} = @personId",
                    "Id", "Begin", "End", "PinCode", "passMode", "tag", "axxPerson", "Id");
                command.Parameters.AddWithValue("@personId", user.Id);
                using (var sqlReader = command.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        // For example, a row with Id 7 logs as "axxPerson: Id:7 Begin:..." with
                        // each value as returned by ToString, so a DBNull column prints as empty
                        // text.
                        string dt = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10} {11}:{12}", "axxPerson",
                            "Id", sqlReader["Id"].ToString(),
                            "Begin", sqlReader["Begin"].ToString(),
                            "End", sqlReader["End"].ToString(),
                            "PinCode", sqlReader["PinCode"].ToString(),
                            "passMode", sqlReader["passMode"].ToString(),
                            "tag", sqlReader["tag"].ToString());
                        Program.Log.InfoFormat(dt);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a closed connection or a missing column, is logged at Info
                // level and swallowed, so the caller continues.
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }

        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                var command = _dbConnection.CreateCommand();
                // Filters on the PersonId column, so every row tied to the person is logged,
                // possibly several lines.
                command.CommandText = string.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId",
                    "id", "AccessLevelId", "PersonId", "Begin", "End", "axxPerson2AccessLevel", "PersonId");
                command.Parameters.AddWithValue("@personId", user.Id);
                using (var sqlReader = command.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        string dt = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}", "axxPerson2AccessLevel",
                            "id", sqlReader["id"].ToString(),
                            "AccessLevelId", sqlReader["AccessLevelId"].ToString(),
                            "PersonId", sqlReader["PersonId"].ToString(),
                            "Begin", sqlReader["Begin"].ToString(),
                            "End", sqlReader["End"].ToString());
                        Program.Log.InfoFormat(dt);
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
                var command = _dbConnection.CreateCommand();
                // Same pattern for kdCards: PersonId, cardNum and cardPrx of every card row for
                // the person.
                command.CommandText = string.Format("select {0},{1},{2} from {3} WHERE {4} = @personId",
                   "PersonId", "cardNum", "cardPrx", "kdCards", "PersonId");
                command.Parameters.AddWithValue("@personId", user.Id);
                using (var sqlReader = command.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        string dt = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6}", "kdCards",
                            "PersonId", sqlReader["PersonId"].ToString(),
                            "cardNum", sqlReader["cardNum"].ToString(),
                            "cardPrx", sqlReader["cardPrx"].ToString());
                        Program.Log.InfoFormat(dt);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }
        
        /// <summary>
        /// Compares only the date parts against the holiday list from SprParser and returns on the
        /// first match, and an empty list yields false. DateTime.Today is the local date, so the
        /// answer changes at local midnight.
        /// </summary>
        private bool isHolidayToday()
        {
            foreach (DateTime holiday in UsersStorage.SprParser.Get().IntellectHolidays)
            {
                DateTime today = DateTime.Today;
                if (today.Date.CompareTo(holiday.Date) == 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only for a MELSANIA_READER source whose child Reader has a parameter named
        /// _suppress_ plus the message action, holding the integer value 1. For example, an action
        /// X needs _suppress_X set to 1. A value of 0 or 2, a missing parameter, another source
        /// type or an unknown reader all let the event through.
        /// </summary>
        private bool suppressEvent(DRAREREX.Misc.Msg msg)
        {
            if (msg.SourceType != "MELSANIA_READER") return false;

            var reader = findChild<Reader>(msg.SourceId);
            if (reader == null) return false;

            string paramKey = "_suppress_" + msg.Action;
            if (!reader.Parameters.ContainsParam(paramKey)) return false;

            var res = reader.Parameters.GetParamAsInt32(paramKey) == 1;
            // Only suppressed events are logged, with the full message text.
            if (res) Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
            return res;
        }


        /// <summary>
        /// Принимает на вход ответ бд и парсит их в ev
        /// </summary>
        private List<DRAREREX.Misc.Msg> parseEvent(MySqlDataReader reader)
        {
            // A non-numeric kod_zdarzenia makes int.Parse throw out of this method, so the caller
            // gets the exception rather than an INFO message.
            int code = int.Parse(reader["kod_zdarzenia"].ToString());
            // Codes 5000 to 5033 are routed to the IAS parser before the switch, so any IAS code
            // in that range listed in the switch below would never be reached there.
            if ((5000 <= code) && (code <= 5033))
            {
                return parseIASEvent(reader);
            }

            switch (code)
            {
                // This group and the next both go to parseReaderAndCardEvent and differ only in
                // the boolean second argument, true here and false below.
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
                case 9001:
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
                case 274:
                case 273:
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
                    return parseReaderAndCardEvent(reader, false);
                // Each code in this group yields a single message from parseControllerEvent with
                // false, wrapped in a one-element list. Code 8033 further down uses the same
                // parser with true.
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
                    return new List<Msg>() { parseControllerEvent(reader, false) };
                // Спец входы
                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    return new List<Msg>() { parseSpecialInputsEvents(reader) };
                // Лифты
                case 8030:
                case 8031:
                    // parseIoxWindaEvent may return an empty list when no IoxWinda object matches
                    // the address.
                    return parseIoxWindaEvent(reader);
                case 8033:
                    return new List<Msg>() { parseControllerEvent(reader, true) };
                // Codes 8074/8075 and 8076 use parsers that already return lists, so their results
                // are passed through unchanged.
                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);
                case 8076:
                    return parseTransportRcgifEvent(reader);
                // Кастомные события
                case 500100:
                    return parseJsCustomEvent(reader);

                // Default
                default:
                    // Unknown codes are not dropped. They become an INFO message whose source is
                    // the controller itself, taken from _dataHolder, with param0 built from the
                    // Resources.UnknownEventCode template and the code, plus the row's date and
                    // time.
                    Msg log = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    log.SetParam("param0", string.Format(Resources.UnknownEventCode, code.ToString()));
                    setDateAndTime(reader, log);
                    
                    return new List<Msg>() { log };
            }
        }

        /// <summary>
        /// Expects adres_czytnika to hold an integer address, fileName the object kind, dane2 the
        /// action and dane1 extra text. A non-integer address yields an empty list after a warning.
        /// </summary>
        private List<Msg> parseJsCustomEvent(MySqlDataReader sqlReader)
        {
            int sourceId;
            if(!int.TryParse(sqlReader["adres_czytnika"].ToString(), out sourceId))
            {
                Program.Log.WarnFormat("Failed to parse JS custom event. Incorrect element address {0}", sqlReader["adres_czytnika"].ToString());
                return new List<Msg>();
            }
            
            string sourceType = sqlReader["fileName"].ToString();
            string action = sqlReader["dane2"].ToString();
            string addInfo = sqlReader["dane1"].ToString();

            BaseChild source = null;
            // Only READER, INPUT and OUTPUT match, compared case-sensitively. Any other kind
            // leaves source null, the same as an address with no matching object.
            switch (sourceType)
            {
                case "READER": 
                    source = findObjectByAddress<Reader>(sourceId);
                    break;
                case "INPUT":
                    source = findObjectByAddress<Input>(sourceId);
                    break;
                case "OUTPUT":
                    source = findObjectByAddress<Output>(sourceId);
                    break;
            }

            // An unmatched source still produces a message, through GenerateUnknownObjectEvent,
            // rather than an empty list.
            if (source == null) return GenerateUnknownObjectEvent(sourceType, sourceId, action, addInfo);

            Msg ev = new Msg(source.IntellectType, source.IntellectId, action);
            // The literal text undefined in dane1 counts as no extra info and leaves param0 unset,
            // while an empty dane1 still sets an empty param0.
            if (addInfo != "undefined") ev.SetParam("param0", addInfo);
            setDateAndTime(sqlReader, ev);
            return new List<Msg>() { ev };
        }
        
        /// <summary>
        /// Builds one INFO message attributed to the controller. Its param0 is formatted from the
        /// Resources.EventFromUnknownObject template with kind, address, action and extra info, in
        /// that order.
        /// </summary>
        private List<Msg> GenerateUnknownObjectEvent(string sourceType, int sourceId, string action, string addInfo)
        {
            Msg ev = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
            ev.SetParam("param0", string.Format(Resources.EventFromUnknownObject, sourceType, sourceId, action, addInfo));
            return new List<Msg> { ev };
        }
        
        /// <summary>
        /// The listed codes concern a single input and go to parseIASInputEvent. Every other code,
        /// such as 5000, 5019 or 5027, is treated as a zone event.
        /// </summary>
        private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            switch(code)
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
                    // Codes 5030 to 5033 are listed here, and parseEvent forwards 5000 to
                    // 5033, so this method receives them from that path.
                    return parseIASInputEvent(sqlReader);
                default:
                    return parseIASZoneEvent(sqlReader);
            }
        }

        /// <summary>
        /// The zone id comes from strefa_sswin_id and must have stored settings in ZoneStorage. The
        /// message is sourced at that zone's SourceType and SourceId, with the code as its action.
        /// A failure before the message is built returns an empty list, and a failure after it
        /// returns the message without the extra parameters.
        /// </summary>
        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            int zoneId;
            if (!int.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneId))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Incorrect zone: {0}", sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }

            Msg zone;
            if(!ZoneStorage.Instance.TryGetZoneSettings(zoneId, out zone))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneId);
                return new List<Msg>();
            }

            string code = sqlReader["kod_zdarzenia"].ToString();
            Program.Log.DebugFormat("Event code={0}, KdLogsTable.IAS_ZONE_ID={1}", code, sqlReader["strefa_sswin_id"].ToString());
            
            var res = new Msg(zone.SourceType, zone.SourceId, code);
            setDateAndTime(sqlReader, res);

            // user stays null unless a card branch below resolves it, and that decides whether the
            // osoba_id fallback at the end runs.
            User user = null;
            if (code == "5027")
            {
                int inputId;
                if(!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                    return new List<Msg>() { res };
                }
                // Keeps the last four decimal digits as the input address, so 120045 becomes 45.
                inputId %= 10000;
                var input = findInputByAddress(inputId);
                if (input == null)
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                    return new List<Msg>() { res };
                }

                // For 5027, param0 carries the input's name parameter.
                res.SetParam("param0", input.Parameters.GetParam("name"));
            }
            else if (code == "5019")
            {
                // dane1 is split on both commas and spaces, so "3, 10005" gives "3", "" and
                // "10005". The empty piece fails TryParse and is skipped with a warning, and the
                // others reduce to addresses 3 and 5.
                List<string> sInputIdList = sqlReader["dane1"].ToString().Split(new char[] { ',', ' ' }).ToList();
                List<string> inputNames = new List<string>();
                foreach (var item in sInputIdList)
                {
                    int inputId;
                    if (!int.TryParse(item, out inputId))
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                        continue;
                    }

                    inputId %= 10000;
                    var input = findInputByAddress(inputId);
                    if (input == null)
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                        continue;
                    }

                    inputNames.Add(input.Parameters.GetParam("name"));
                }

                // param0 is set only when at least one input resolved, with the names joined by a
                // comma and a space.
                if (inputNames.Count > 0)
                {
                    res.SetParam("param0", string.Join(", ", inputNames));
                }
            }
            else if ((code == "5022") || (code == "5023"))
            {
                string number = sqlReader["numer"].ToString();
                string prefix = sqlReader["prefix"].ToString();

                UInt64 card;
                UInt64 facility;
                // The row's numer and prefix are converted to facility and card, stored on the
                // message and used to look up the user. param3 keeps the raw pair in the form
                // (prefix) number.
                UsersStorage.SprParser.Get().CardConverter.FromController(number, prefix, out card, out facility);
                UsersStorage.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(res, facility, card);
                res.SetParam("param3", string.Format("({0}) {1}", prefix, number));
                user = UsersStorage.SprParser.Get().FindUserByCard(facility, card);
                if (user != null)
                {
                    // param0 is the Resources.ByCard template filled with name and id, then a dash
                    // and the controller's name parameter. param1 holds the user id.
                    res.SetParam("param0", string.Format("{0} - {1} ", string.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                    res.SetParam("param1", user.Id);
                }
            }
            else if ((code == "5000") || (code == "5001"))
            {
                // Codes 5000 and 5001 resolve the card the same way but set no param3. A matching
                // user also triggers handleArmDisarmZoneByCardEvent with the zone settings.
                string number = sqlReader["numer"].ToString();
                string prefix = sqlReader["prefix"].ToString();
                UInt64 card;
                UInt64 facility;
                UsersStorage.SprParser.Get().CardConverter.FromController(number, prefix, out card, out facility);
                UsersStorage.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(res, facility, card);

                user = UsersStorage.SprParser.Get().FindUserByCard(facility, card);

                if (user != null)
                {
                    res.SetParam("param0", string.Format("{0} - {1} ", string.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                    res.SetParam("param1", user.Id);

                    handleArmDisarmZoneByCardEvent(code, zone, user);
                }
            }

            // Fallback for any code when no card user was found: osoba_id is looked up by string
            // key in IntellectUsers, and param0 then takes the form name [id] - controller name.
            // Only 5019 queues the arm/disarm command here, so a 5000 or 5001 resolved only
            // through osoba_id queues no command.
            if (user == null)
            {
                string userId = sqlReader["osoba_id"].ToString();
                if (!string.IsNullOrEmpty(userId))
                {
                    if (UsersStorage.SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        res.SetParam("param0", string.Format("{1} [{0}] - {2}", user.Id, user.GetNameAndSurname(), _dataHolder.Params.Value.GetParam("name")));
                        res.SetParam("param1", user.Id);

                        if (code == "5019")
                        {
                            handleArmDisarmZoneByCardEvent(code, zone, user);
                        }
                    }
                    else
                    {
                        // An id missing from IntellectUsers only logs a warning, and the message
                        // is still returned without user parameters.
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                }
            }
            return new List<Msg> { res };
        }

        /// <summary>
        /// Wraps the event code, the controller's SourceId, the zone settings message and the user
        /// into an ArmDisarmZoneDistributedCommand and passes it to AddCommand on Server.Intstance.
        /// This method neither waits for nor checks the result.
        /// </summary>
        private void handleArmDisarmZoneByCardEvent(string action, Msg zoneSettings, User user)
        {
            var command = new ArmDisarmZoneDistributedCommand(action, _dataHolder.Params.Value.SourceId, zoneSettings, user);
            Server.Intstance.AddCommand(command);
        }

        /// <summary>
        /// Sources the message at the input found from czujka_sswin_id modulo 10000, with the event
        /// code as its action. A non-integer id or an unknown input gives an empty list.
        /// </summary>
        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputId;
            if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }
            inputId %= 10000;
            var input = findInputByAddress(inputId);
            if(input == null)
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Cannot find input: {0}", inputId);
                return new List<Msg>();
            }

            string code = sqlReader["kod_zdarzenia"].ToString();

            var res = new Msg(input.IntellectType, input.IntellectId, code);
            // For 5017 and 5018 the user id is read from dane2, not from osoba_id as in the zone
            // path, and param0 becomes name [id]. Other codes carry no parameters besides date and
            // time.
            if((code == "5017") || (code == "5018"))
            {
                
                string userId = sqlReader["dane2"].ToString();
                if (!string.IsNullOrEmpty(userId))
                {
                    User user;
                    if (UsersStorage.SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        res.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.GetNameAndSurname())); 
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                }
            }
            setDateAndTime(sqlReader, res);
            return new List<Msg>() { res };
        }
        
        /// <summary>
        /// События лифтов
        /// </summary>
        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            string code = sqlReader["kod_zdarzenia"].ToString();
            // The address is adres_czytnika plus one, masked to its two low bits, so it always
            // lands in 0 to 3: 0 gives 1, 2 gives 3, 3 gives 0 and 6 gives 3. A non-numeric
            // address makes int.Parse throw.
            int iox1Address = (int.Parse(sqlReader["adres_czytnika"].ToString()) + 1) & 3;
            IoxWinda iox = findObjectByAddress<IoxWinda>(iox1Address);
            // When no IoxWinda exists at that address, the event is dropped as an empty list.
            if (iox == null) return new List<Msg>();
            
            var res = new Msg(iox.IntellectType, iox.IntellectId, code);
            setDateAndTime(sqlReader, res);

            return new List<Msg>() { res };
        }
    }
}
