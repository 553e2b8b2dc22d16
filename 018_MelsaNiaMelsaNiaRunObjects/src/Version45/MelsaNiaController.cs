/*
 * Turns rows read from a MySQL event log into Msg objects that belong to this controller's
 * readers, inputs, outputs, alarm zones and lift modules, and runs a card-owner check for
 * absent-person handling. parseEvent reads the event code column and dispatches on it. Codes 5000
 * to 5033 go to parseIASEvent, which splits them into input events and zone events. The listed
 * code groups go to the reader/card, controller, special-input and other parsers. Any other code
 * becomes an INFO message whose source comes from _dataHolder. Zone events can resolve a user from
 * a card or from a person id and then queue an arm/disarm distributed command on the server.
 */
using DRAREREX.Misc;
using DRAREREX.Modules.Module;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.DbConnections;
using MelsaNia.MelsaNiaRun.Interactions;
using MelsaNia.MelsaNiaRun.Objects.DataHolders;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Gets the card and facility from the message and looks up the owner. It stops silently if
        /// no owner is found, if the access check is not Ok, or if today is a holiday. The access
        /// state is logged before the holiday check, so it appears in the log even on holidays.
        /// Otherwise the person's stored rows are logged, the user is passed to onUserDynamic, and
        /// the disconnection delay is reset to its default.
        /// </summary>
        private void runAbsentPersonLogic(Msg ev)
        {
            ulong card;
            ulong facility;
            SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out card, out facility);
            var user = SprParser.Get().FindUserByCard(card, facility);
            if (user == null) return;
            var accessState = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true, "");
            Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, accessState);
            if (accessState != AccessState.Ok) return;
            if (isHolidayToday())
            {
                Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
                return;
            }
            // The rows are logged first, so the log shows them as they were before onUserDynamic
            // runs.
            dumpPersonData(user);
            onUserDynamic(user, user, true, true);
            restoreDelayDisconnectionToDefault();
        }

        /// <summary>
        /// Each of the three dumps catches its own exceptions, so a failing query on one table does
        /// not stop the other two and never reaches runAbsentPersonLogic.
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
                var cmd = _dbConnection.CreateCommand();
                // The interpolated names are constant strings, so the query text is fixed. Only
                // the person id goes in, and it goes in as a parameter.
                cmd.CommandText = $"select {"Id"},{"Begin"},{"End"},{"PinCode"},{"passMode"} from {"axxPerson"} WHERE {"Id"} = @personId";
                cmd.Parameters.AddWithValue("@personId", user.Id);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The pin is masked. The log gets "***" when a pin is stored and an empty
                        // value when it is not, so the pin itself never reaches the log.
                        string data = $"{"axxPerson"}: {"Id"}:{reader["Id"]} {"Begin"}:{reader["Begin"]} {"End"}:{reader["End"]} {"PinCode"}:{(string.IsNullOrEmpty(reader["PinCode"].ToString()) ? "" : "***")} {"passMode"}:{reader["passMode"]}";
                        Program.Log.InfoFormat(data);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged at Info level with the full exception text and then
                // swallowed.
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}",  user.Id, e.ToString());
            }
        }

        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                var cmd = _dbConnection.CreateCommand();
                // Writes one log line per access-level assignment of the person. A person with no
                // assignments produces no lines and no error.
                cmd.CommandText = $"select {"id"},{"AccessLevelId"},{"PersonId"},{"Begin"},{"End"} from {"axxPerson2AccessLevel"} WHERE {"PersonId"} = @personId";
                cmd.Parameters.AddWithValue("@personId", user.Id);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string data = $"{"axxPerson2AccessLevel"}: {"id"}:{reader["id"]} {"AccessLevelId"}:{reader["AccessLevelId"]} {"PersonId"}:{reader["PersonId"]} {"Begin"}:{reader["Begin"]} {"End"}:{reader["End"]}";
                        Program.Log.InfoFormat(data);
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
                var cmd = _dbConnection.CreateCommand();
                // Writes one line per card row of the person. Card number and prefix are logged
                // unmasked.
                cmd.CommandText = $"select {"PersonId"},{"cardNum"},{"cardPrx"} from {"kdCards"} WHERE {"PersonId"} = @personId";
                cmd.Parameters.AddWithValue("@personId", user.Id);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string data = $"{"kdCards"}: {"PersonId"}:{reader["PersonId"]} {"cardNum"}:{reader["cardNum"]} {"cardPrx"}:{reader["cardPrx"]}";
                        Program.Log.InfoFormat(data);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }

        /// <summary>
        /// Compares only the date part of each holiday with DateTime.Today, which is the local
        /// date. An empty holiday list returns false.
        /// </summary>
        private bool isHolidayToday()
        {
            foreach (var holDate in SprParser.Get().IntellectHolidays)
            {
                DateTime dt = DateTime.Today;
                if (dt.Date.CompareTo(holDate.Date) == 0) return true;
            }
            return false;
        }


        /// <summary>
        /// Only messages from MELSANIA_READER sources can be suppressed. The reader child is looked
        /// up by the message's source id, and the parameter key is built from the action, e.g.
        /// action "X" gives "_suppress_X". The method returns true only when that parameter exists
        /// and equals 1. An unknown reader, a missing parameter or any other value lets the event
        /// through.
        /// </summary>
        private bool suppressEvent(Msg msg)
        {
            if (msg.SourceType != "MELSANIA_READER") return false;
            var cntrl = findChild<Reader>(msg.SourceId);
            if (cntrl == null) return false;
            var key = "_suppress_" + msg.Action;
            if (!cntrl.Parameters.ContainsParam(key)) return false;
            var val = cntrl.Parameters.GetParamAsInt32(key);
            var suppress = (val == 1);
            if (suppress)
            {
                Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
            }
            return suppress;
        }
        private List<Msg> parseEvent(MySqlDataReader reader)
        {
            // int.Parse throws on an empty or non-numeric code, and the exception goes to the
            // caller rather than producing an INFO message.
            var unitType = int.Parse(reader["kod_zdarzenia"].ToString());
            // Codes 5000 to 5033 are intrusion-alarm events and must be checked before the switch,
            // because they never appear in its case lists.
            if (5000 <= unitType && unitType <= 5033)
            {
                return parseIASEvent(reader);
            }
            // The two reader-and-card lists differ only in the boolean passed to
            // parseReaderAndCardEvent. A code added to the wrong list still parses, but with the
            // other flag.
            switch (unitType)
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
                case 8089:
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
                    // Controller events produce exactly one message, wrapped in a list so that
                    // every branch returns the same type.
                    return new List<Msg>() { parseControllerEvent(reader, false) }; 
                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    return new List<Msg>() { parseSpecialInputsEvents(reader) };
                case 8030:
                case 8031:
                    return parseIoxWindaEvent(reader);
                case 8033:
                    // 8033 uses the same controller parser as the list above, but with the flag
                    // set to true.
                    return new List<Msg>() { parseControllerEvent(reader, true) }; 
                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);
                case 8076:
                    return parseTransportRcgifEvent(reader);
                case 500100:
                    return parseJsCustomEvent(reader);
            }
            // Reached for every code no case matches. For example, code 300 gives an INFO message
            // from the controller whose param0 is the UnknownEventCode text with "300" filled in,
            // stamped with the row's date and time.
            Msg newMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
            newMsg.SetParam("param0", String.Format(Resources.UnknownEventCode, unitType.ToString()));
            setDateAndTime(reader, newMsg);
            return new List<Msg>() { newMsg };
        }

        /// <summary>
        /// Reads the row this way: adres_czytnika is the object address, fileName is the object
        /// type, dane2 is the action and dane1 is free data. A non-numeric address yields an empty
        /// list, so nothing is emitted.
        /// </summary>
        private List<Msg> parseJsCustomEvent(MySqlDataReader sqlReader)
        {
            int addr;
            if (!int.TryParse(sqlReader["adres_czytnika"].ToString(), out addr))
            {
                Program.Log.WarnFormat("Failed to parse JS custom event. Incorrect element address {0}", sqlReader["adres_czytnika"].ToString());
                return new List<Msg>();
            }
            var type = sqlReader["fileName"].ToString();
            var action = sqlReader["dane2"].ToString();
            var customData = sqlReader["dane1"].ToString();
            BaseChild child = null;
            switch (type)
            {
                case "READER":
                    // Only the types READER, INPUT and OUTPUT are resolved. Any other type string
                    // leaves child null and falls through to the unknown-object message.
                    child = findObjectByAddress<Reader>(addr);
                    break;
                case "INPUT":
                    child = findObjectByAddress<Input>(addr);
                    break;
                case "OUTPUT":
                    child = findObjectByAddress<Output>(addr);
                    break;
                default:
                    break;
            }
            // An unresolved object still produces an INFO message that names the type, address,
            // action and data instead of dropping the event. Unlike the other paths, this message
            // gets no date and time from the row.
            if (child == null) return GenerateUnknownObjectEvent(type, addr, action, customData);

            var msg = new Msg(child.IntellectType, child.IntellectId, action);
            // The literal text "undefined" is treated as no data, so param0 stays unset.
            if (customData != "undefined") msg.SetParam("param0", customData);
            setDateAndTime(sqlReader, msg);
            return new List<Msg>() { msg };
        }

        private List<Msg> GenerateUnknownObjectEvent(string sourceType, int sourceId, string action, string addInfo)
        {
            Msg newMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
            newMsg.SetParam("param0", string.Format(Resources.EventFromUnknownObject, sourceType, sourceId, action, addInfo));
            return new List<Msg>() { newMsg };
        }

        /// <summary>
        /// The listed codes are events about a single detector input. Every other code from 5000 to
        /// 5033 is treated as a zone event, including 5000, 5001, 5019, 5022, 5023 and 5027, which
        /// parseIASZoneEvent handles specially.
        /// </summary>
        private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            var unitType = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            switch (unitType)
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
        /// The zone id comes from strefa_sswin_id. ZoneStorage supplies the source type and id of
        /// the message, and the event code string becomes its action. A non-numeric or unknown zone
        /// yields an empty list.
        /// </summary>
        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            int zoneId;
            if (!int.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneId))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Incorrect zone: {0}", sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }

            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(zoneId, out zoneSettings))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneId);
                return new List<Msg>();
            }
            
            var eventCode = sqlReader["kod_zdarzenia"].ToString();
            Program.Log.DebugFormat("Event code={0}, KdLogsTable.IAS_ZONE_ID={1}", eventCode, sqlReader["strefa_sswin_id"].ToString());
            var msg = new Msg(zoneSettings.SourceType, zoneSettings.SourceId, eventCode);
            setDateAndTime(sqlReader, msg);
            User user = null;
            if (eventCode == "5027")
            {
                int inputId;
                if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                    // When the input id cannot be parsed, the zone message is still returned, only
                    // without param0.
                    return new List<Msg>() { msg };
                }
                // The input id is reduced modulo 10000 before lookup, e.g. 10012 becomes 12.
                inputId %= 10000;

                var input = findInputByAddress(inputId);
                if (input == null)
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                    return new List<Msg>() { msg };
                }
                msg.SetParam("param0", input.Parameters.GetParam("name"));
            }
            else if (eventCode == "5019")
            {
                // dane1 holds input ids separated by commas or spaces. For example, "3, 10007"
                // splits into "3", "" and "10007". The empty piece fails TryParse and is logged
                // and skipped, and 10007 reduces to 7, so param0 becomes the names of inputs 3 and
                // 7 joined by ", ".
                var inputs = sqlReader["dane1"].ToString().Split(new char[] {',', ' '}).ToList();
                var inputsList = new List<string>();
                foreach (var i in inputs)
                {
                    int inputId;
                    if (!int.TryParse(i, out inputId))
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", i);
                        continue;
                    }
                    inputId %= 10000;

                    var input = findInputByAddress(inputId);
                    if (input == null)
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                        continue;
                    }
                    inputsList.Add(input.Parameters.GetParam("name"));                    
                }
                // If no id resolves, param0 stays unset. It may still be filled by the person-id
                // fallback below.
                if (inputsList.Count > 0)
                {
                    msg.SetParam("param0", string.Join(", ", inputsList));
                }
            }
            else if (eventCode == "5022" || eventCode == "5023")
            {
                // Card events 5022 and 5023 convert the controller's number and prefix into card
                // and facility values and store them in the message. param3 keeps the raw form,
                // e.g. prefix 12 and number 345 give "(12) 345".
                var numer = sqlReader["numer"].ToString();
                var prefix = sqlReader["prefix"].ToString();
                ulong card;
                ulong facility;
                SprParser.Get().CardConverter.FromController(numer, prefix, out card, out facility);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facility, card);
                msg.SetParam("param3", String.Format("({0}) {1}", prefix, numer));
                user = SprParser.Get().FindUserByCard(facility, card);
                if (user != null)
                {
                    // param0 combines the ByCard text for the owner with this controller's name,
                    // and param1 carries the user id.
                    msg.SetParam("param0", $"{String.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id)} - {_dataHolder.Params.Value.GetParam("name")} ");
                    msg.SetParam("param1", user.Id);
                }
            }
            else if (eventCode == "5000" || eventCode == "5001")
            {
                // Same card handling as above but without param3. A resolved owner also triggers
                // the arm/disarm command.
                var numer = sqlReader["numer"].ToString();
                var prefix = sqlReader["prefix"].ToString();
                ulong card;
                ulong facility;
                SprParser.Get().CardConverter.FromController(numer, prefix, out card, out facility);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facility, card);
                user = SprParser.Get().FindUserByCard(facility, card);
                if (user != null)
                {
                    msg.SetParam("param0", $"{String.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id)} - {_dataHolder.Params.Value.GetParam("name")} ");
                    msg.SetParam("param1", user.Id);
                    handleArmDisarmZoneByCardEvent(eventCode, zoneSettings, user);
                }
            }
            // This is the fallback when no card owner was resolved, or when the code has no card
            // branch. The person id is taken from osoba_id, and an empty value leaves the message
            // unchanged.
            if (user == null)
            {
                var userId = sqlReader["osoba_id"].ToString();
                if (!string.IsNullOrEmpty(userId))
                {
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        msg.SetParam("param0", $"{user.GetNameAndSurname()} [{user.Id}] - {_dataHolder.Params.Value.GetParam("name")}");
                        msg.SetParam("param1", user.Id);
                        // The 5019 branch above never sets user, so for 5019 the arm/disarm
                        // command is queued only through this person-id path.
                        if (eventCode == "5019")
                        {
                            handleArmDisarmZoneByCardEvent(eventCode, zoneSettings, user);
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
        /// The event code is passed as the command's action, together with this controller's source
        /// id, the zone settings and the user. The command is only queued on the server here, not
        /// executed.
        /// </summary>
        private void handleArmDisarmZoneByCardEvent(string action, Msg zoneSettings, User user)
        {
            var cmd = new ArmDisarmZoneDistributedCommand(action, _dataHolder.Params.Value.SourceId, zoneSettings, user);
            Server.Intstance.AddCommand(cmd);
        }

        /// <summary>
        /// The message's source is the detector input found by address, and the event code is its
        /// action. A non-numeric or unknown input yields an empty list.
        /// </summary>
        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputId;
            if (!int.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }
            // Same modulo-10000 reduction as in the zone parser, e.g. 20005 becomes 5.
            inputId %= 10000;

            Input input = findInputByAddress(inputId);
            if (input == null)
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Cannot find input: {0}", inputId);
                return new List<Msg>();
            }

            var unitType = sqlReader["kod_zdarzenia"].ToString();
            var msg = new Msg(input.IntellectType, input.IntellectId, unitType);
            // For 5017 and 5018, dane2 holds a person id. A known person goes into param0 as "name
            // [id]". An unknown id is only logged, and the message is still returned without
            // param0.
            if (unitType == "5017" || unitType == "5018")
            {
                var userId = sqlReader["dane2"].ToString();
                User user;
                if (!string.IsNullOrEmpty(userId))
                {
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        msg.SetParam("param0", $"{user.GetNameAndSurname()} [{user.Id}]");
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
            var unitType = sqlReader["kod_zdarzenia"].ToString();
            // The lift address keeps the low two bits of the address plus one. For example, 0
            // gives 1, 2 gives 3 and 3 gives 0. int.Parse throws on a non-numeric address.
            int windaId = (int.Parse(sqlReader["adres_czytnika"].ToString()) + 1) & 3;
            IoxWinda iox = findObjectByAddress<IoxWinda>(windaId);
            // An address with no matching lift object yields an empty list, so the event is
            // dropped without a log entry.
            if (iox == null) return new List<Msg>();
            Msg msg = new Msg(iox.IntellectType, iox.IntellectId, unitType);
            setDateAndTime(sqlReader, msg);
            return new List<Msg>() { msg };
        }
    }
}
