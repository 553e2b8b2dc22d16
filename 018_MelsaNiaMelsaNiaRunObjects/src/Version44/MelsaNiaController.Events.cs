/*
 * Turns one row from the controller's event log, read through a MySqlDataReader, into a list of
 * Msg objects, and also holds a few standalone helpers. parseEvent reads the numeric event code
 * and hands the row either to the IAS branch or, through a switch, to a parser for that kind of
 * event. Each parser finds the referenced reader, input, zone or device by its address and builds
 * a Msg carrying that object's type and id. It also stamps the date and time on the Msg and
 * returns it; an empty list means the row yields no message. Alongside this sit suppressEvent,
 * which lets a reader parameter drop chosen actions, isHolidayToday, and three dump methods that
 * log one person's rows from database tables through the shared _dbConnection.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.AddressConverters;
using MelsaNia.MelsaNiaRun.Objects.CanalBoardObjects;
using MelsaNia.MelsaNiaRun.Objects.CopModelingObjects;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.EmergencyDeactivation;
using MelsaNia.MelsaNiaRun.Objects.HardwareInformation;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Integration.Elevator;
using MelsaNia.MelsaNiaRun.Objects.Intercoms;
using MelsaNia.MelsaNiaRun.Objects.InternalTailhgatePrevention;
using MelsaNia.MelsaNiaRun.Objects.KanikulyMode;
using MelsaNia.MelsaNiaRun.Objects.LightIndication;
using MelsaNia.MelsaNiaRun.Objects.MultiApb;
using MelsaNia.MelsaNiaRun.Objects.PassBackPreventing;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportFilesCreators;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportFilesCreators.ExcelFormatting;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportFilesCreators.PdfFormatting;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportItems;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportItems.CustomParameters;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportItems.DataHolders;
using MelsaNia.MelsaNiaRun.Objects.ReportsGenerator.ReportItems.HtmlTables;
using MelsaNia.MelsaNiaRun.Objects.SchengenGroupAntipassback;
using MelsaNia.MelsaNiaRun.Objects.TransportLogicObjects;
using MelsaNia.MelsaNiaRun.Objects.TransportLogicObjects.HallEmulator;
using MelsaNia.MelsaNiaRun.Objects.TransportLogicObjects.Messaging;
using MelsaNia.MelsaNiaRun.Objects.Turnstiles.ElevatorTurnstile;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utilites.ControllerExchange;
using MelsaNia.MelsaNiaRun.StorageReaders.SystemEventStorageReaders;
using MelsaNia.MelsaNiaRun.Utilites.LD;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        private void dumpPersonData(User user)
        {
            // Runs the three table dumps in a fixed order. Each dump catches its own exceptions,
            // so a failed query only logs a line and the remaining dumps still run.
            Program.Log.InfoFormat("Dump person data. Person: {0}", user.Id);
            dumpAxxPersonTable(user);
            dumpAxxPerson2AccessLevelTable(user);
            dumpKdCardsTable(user);
        }
        private void dumpAxxPersonTable(User user)
        {
            try
            {
                // Only the person id is bound as a parameter. The table and column names are fixed
                // literals formatted straight into the SQL text.
                var command = _dbConnection.CreateCommand();
                command.CommandText =
                    String.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId", "Id", "Begin", "End", "PinCode",
                                  "passMode", "axxPerson", "Id");
                command.Parameters.AddWithValue("@personId", user.Id);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // PinCode is selected, but the log line prints "***" in its place, so the
                        // stored PIN never reaches the log.
                        var info = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}", "axxPerson", "Id",
                                                 reader["Id"],
                                                 "Begin", reader["Begin"], "End", reader["End"], "PinCode",
                                                 "***", "passMode", reader["passMode"]);
                        Program.Log.InfoFormat(info);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, whether creating the command, running the query or reading a
                // column, is logged at info level and swallowed. The caller gets no signal that
                // the dump was incomplete.
                Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}", user.Id, e.ToString());
            }
        }
        private void dumpAxxPerson2AccessLevelTable(User user)
        {
            try
            {
                var command = _dbConnection.CreateCommand();
                // Selects the person's access-level links by PersonId. A person with several
                // access levels produces one log line per row, and a person with none produces no
                // lines at all.
                command.CommandText =
                    String.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId", "id", "AccessLevelId",
                                  "PersonId", "Begin", "End",
                                  "axxPerson2AccessLevel", "PersonId");
                command.Parameters.AddWithValue("@personId", user.Id);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var info = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}",
                                                 "axxPerson2AccessLevel", "id",
                                                 reader["id"],
                                                 "AccessLevelId", reader["AccessLevelId"], "PersonId", reader["PersonId"],
                                                 "Begin", reader["Begin"], "End", reader["End"]);
                        Program.Log.InfoFormat(info);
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
                // Selects the person's card rows. Each card number and its prefix is logged as
                // stored, with no conversion.
                command.CommandText =
                    String.Format("select {0},{1},{2} from {3} WHERE {4} = @personId", "PersonId", "cardNum", "cardPrx",
                                  "kdCards", "PersonId");
                command.Parameters.AddWithValue("@personId", user.Id);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var info = String.Format("{0}: {1}:{2} {3}:{4} {5}:{6}", "kdCards", "PersonId", reader["PersonId"],
                                                 "cardNum", reader["cardNum"], "cardPrx", reader["cardPrx"]);
                        Program.Log.InfoFormat(info);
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
            // Returns true as soon as today's date, at midnight, compares equal to the Date of any
            // configured holiday. An empty holiday list gives false.
            foreach (var holyday in SprParser.Get().IntellectHolidays)
                if (DateTime.Today.Date.CompareTo(holyday.Date) == 0)
                    return true;
            return false;
        }
        #region ParseDb
        private bool suppressEvent(Msg msg)
        {
            // Only events whose source type is the MelsaNia reader type can be suppressed. Every
            // other source returns false without any lookup.
            if (msg.SourceType != "MELSANIA_READER")
                return false;
            var reader = findChild<Reader>(msg.SourceId);
            if (reader == null)
                return false;
            // The parameter name is built from the action. For example, an action "X" on a reader
            // is suppressed only when that reader has a parameter "_suppress_X" whose value reads
            // as 1. A missing parameter, or any other value such as 0, lets the event through.
            var paramName = "_suppress_" + msg.Action;
            if (!reader.Parameters.ContainsParam(paramName))
                return false;
            bool suppressed = reader.Parameters.GetParamAsInt32(paramName) == 1;
            if (suppressed)
                Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
            return suppressed;
        }
        private List<Msg> parseEvent(MySqlDataReader reader)
        {
            // Int32.Parse throws when the stored code is not a number, and nothing in this method
            // catches the exception.
            int eventCode = Int32.Parse(reader["kod_zdarzenia"].ToString());
            // Codes 5000 through 5033 all go to the IAS parser before the switch, so any case
            // label in that range below would never be reached.
            if (5000 <= eventCode && eventCode <= (5000 + 33))
                return parseIASEvent(reader);
            // Each group of codes maps to one parser. The bool passed to parseReaderAndCardEvent
            // and parseControllerEvent is the only difference between the groups that share those
            // parsers; code 8033 alone takes parseControllerEvent with true.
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
                    // The single-Msg parsers are wrapped in a one-element list so every branch
                    // returns the same List<Msg> shape.
                    return new List<Msg> { parseControllerEvent(reader, false) };
                case 8001:
                case 8002:
                case 8003:
                case 8004:
                    return new List<Msg> { parseSpecialInputsEvents(reader) };
                case 8030:
                case 8031:
                    return parseIoxWindaEvent(reader);
                case 8033:
                    return new List<Msg> { parseControllerEvent(reader, true) };
                case 8074:
                case 8075:
                    return parseCloseDopCopEvent(reader);
                case 8076:
                    return parseTransportRcgifEvent(reader);
                case 500100:
                    return parseJsCustomEvent(reader);
                default:
                    // An unrecognised code is still reported rather than dropped. It becomes an
                    // INFO message from the controller itself, with the code written into param0
                    // through the UnknownEventCode resource text.
                    var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    msg.SetParam("param0", String.Format(Resources.UnknownEventCode, eventCode.ToString()));
                    setDateAndTime(reader, msg);
                    return new List<Msg> { msg };
            }
        }
        private List<Msg> parseJsCustomEvent(MySqlDataReader sqlReader)
        {
            int elementAddress = 0;
            // A non-numeric address logs a warning and returns an empty list, so the row produces
            // no message.
            if (!Int32.TryParse(sqlReader["adres_czytnika"].ToString(), out elementAddress))
            {
                Program.Log.WarnFormat("Failed to parse JS custom event. Incorrect element address {0}",
                    sqlReader["adres_czytnika"].ToString());
                return new List<Msg>();
            }
            // The row's columns are used as follows. fileName gives the element kind, dane2 gives
            // the action sent as-is, and dane1 gives free text for param0.
            var elementType = sqlReader["fileName"].ToString();
            var elementAction = sqlReader["dane2"].ToString();
            var additionalInfo = sqlReader["dane1"].ToString();
            BaseChild element = null;
            // Only the kinds "READER", "INPUT" and "OUTPUT" are looked up. Any other kind leaves
            // element null and takes the unknown-object path below.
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
                return GenerateUnknownObjectEvent(elementType, elementAddress, elementAction, additionalInfo);
            var msg = new Msg(element.IntellectType, element.IntellectId, elementAction);
            // The literal text "undefined" counts as no extra info, so param0 is left unset in
            // that case.
            if (additionalInfo != "undefined")
                msg.SetParam("param0", additionalInfo);
            setDateAndTime(sqlReader, msg);
            return new List<Msg> { msg };
        }
        private List<Msg> GenerateUnknownObjectEvent(string sourceType, int sourceId, string action, string addInfo)
        {
            // Reports the event as INFO from the controller itself, with the kind, address, action
            // and extra text formatted into param0. No date or time is set on this message here.
            var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
            msg.SetParam("param0",
                         String.Format(Resources.EventFromUnknownObject, sourceType, sourceId, action, addInfo));
            return new List<Msg> { msg };
        }



        #endregion

        #region IAS
        private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
        {
            // Any IAS code not listed here falls through to the zone parser.
            switch (Int32.Parse(sqlReader["kod_zdarzenia"].ToString()))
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
        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            int zoneAddress = 0;
            // If the zone id does not parse, or no zone settings are stored under it, a warning is
            // logged and an empty list is returned. No message is produced for the row.
            if (!Int32.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneAddress))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Incorrect zone: {0}", sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }
            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(zoneAddress, out zoneSettings))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneAddress);
                return new List<Msg>();
            }
            // The numeric event code, as a string, becomes the Msg action, and each branch below
            // compares against it.
            string action = sqlReader["kod_zdarzenia"].ToString();
            Program.Log.DebugFormat("Event code={0}, KdLogsTable.IAS_ZONE_ID={1}", action, sqlReader["strefa_sswin_id"].ToString());
            Msg msg = new Msg(zoneSettings.SourceType, zoneSettings.SourceId, action);
            setDateAndTime(sqlReader, msg);
            User user = null;
            if (action == "5027")
            {
                int inputAddress = 0;
                if (!Int32.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputAddress))
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                    // For this code, a bad or unknown input still returns the zone message. Only
                    // the input name in param0 is missing.
                    return new List<Msg> { msg};
                }
                // Only the last four digits of the input id are used as the address. For example,
                // 20015 % 10000 gives input address 15.
                inputAddress %= 10000;
                var input = findInputByAddress(inputAddress);
                if (input == null)
                {
                    Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputAddress);
                    return new List<Msg> { msg };
                }
                msg.SetParam("param0", input.Parameters.GetParam("name"));
            }
            else if (action == "5019")
            {
                // dane1 holds a list of input ids. Splitting on both ',' and ' ' turns "10003,
                // 10007" into "10003", "" and "10007". The empty entry fails TryParse, logs a
                // warning and is skipped, and the other two become inputs 3 and 7.
                var inputAddresses = new List<string>(sqlReader["dane1"].ToString().Split(new[] { ',', ' ' }));
                var inputNames = new List<string>();
                foreach (var inputAddressStr in inputAddresses)
                {
                    int inputAddress = 0;
                    if (!Int32.TryParse(inputAddressStr, out inputAddress))
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                        continue;
                    }
                    inputAddress %= 10000;
                    var input = findInputByAddress(inputAddress);
                    if (input == null)
                    {
                        Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputAddress);
                        continue;
                    }
                    inputNames.Add(input.Parameters.GetParam("name"));
                }
                // param0 is set only if at least one input name was resolved, with the names
                // joined by ", ".
                if (inputNames.Count > 0)
                    msg.SetParam("param0", String.Join(", ", inputNames));
            }
            else if (action == "5022" || action == "5023")
            {
                // The raw number and prefix columns are converted to card and facility codes.
                // These are written into the message, and the raw pair is kept in param3 as
                // "(prefix) number".
                var codeStr = sqlReader["numer"].ToString();
                var facilityStr = sqlReader["prefix"].ToString();
                ulong cardCode, FacilityCode;
                SprParser.Get().CardConverter.FromController(codeStr, facilityStr, out cardCode, out FacilityCode);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, FacilityCode, cardCode);
                msg.SetParam("param3", String.Format("({0}) {1}", facilityStr, codeStr));
                user = SprParser.Get().FindUserByCard(FacilityCode, cardCode);
                if (user != null)
                {
                    // param0 combines the ByCard resource text for the user with the controller's
                    // name, and param1 carries the user id.
                    msg.SetParam("param0", String.Format("{0} - {1} ", String.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                    msg.SetParam("param1", user.Id);
                }
            }
            else if (action == "5000" || action == "5001")
            {
                // Same card lookup as the branch above, but param3 is not set. A match here also
                // dispatches an arm/disarm command for the zone.
                var codeStr = sqlReader["numer"].ToString();
                var facilityStr = sqlReader["prefix"].ToString();
                ulong cardCode, FacilityCode;
                SprParser.Get().CardConverter.FromController(codeStr, facilityStr, out cardCode, out FacilityCode);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, FacilityCode, cardCode);
                user = SprParser.Get().FindUserByCard(FacilityCode, cardCode);
                if (user != null)
                {
                    msg.SetParam("param0", String.Format("{0} - {1} ", String.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                    msg.SetParam("param1", user.Id);
                    handleArmDisarmZoneByCardEvent(action, zoneSettings, user);
                }
            }
            // if user was not found by card try to find user by id
            if (user == null)
            {
                // This fallback runs for every zone code whenever no user was found by card,
                // including codes with no card branch. It looks up osoba_id among the known users.
                var userId = sqlReader["osoba_id"].ToString();
                if (!String.IsNullOrEmpty(userId))
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        msg.SetParam("param0", String.Format("{1} [{0}] - {2}", user.Id, user.GetNameAndSurname(), _dataHolder.Params.Value.GetParam("name")));
                        msg.SetParam("param1", user.Id);
                        // In this fallback only code 5019 dispatches the arm/disarm command. A
                        // 5000 or 5001 row whose card gave no user but whose osoba_id matches only
                        // gets the name filled in.
                        if (action == "5019")
                            handleArmDisarmZoneByCardEvent(action, zoneSettings, user);
                    }
                    else
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
            }
            return new List<Msg> { msg };
        }
        /// <summary>
        /// Треигером на постановку и снятие зоны являются так же комбинированная тревога по групповому коду
        /// </summary>
        /// <param name="action">Событие, которое необходимо посылать</param>
        /// <param name="user">Пользователь, который поставил/снял зону</param>
        private void handleArmDisarmZoneByCardEvent(string action, Msg zoneSettings, User user)
        {
            // Wraps the action, the controller's SourceId, the zone settings and the user into a
            // distributed command and passes it to Server.Intstance.AddCommand. The event message
            // itself is still returned by the caller as usual.
            var command = new ArmDisarmZoneDistributedCommand(action, _dataHolder.Params.Value.SourceId, zoneSettings, user);
            Server.Intstance.AddCommand(command);
        }
        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputAddress = 0;
            // Unlike the zone path, any failure here, whether a bad id or an unknown input,
            // returns an empty list, so no message is produced.
            if (!Int32.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputAddress))
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Incorrect input {0}",
                    sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }
            inputAddress = inputAddress % 10000;
            var input = findInputByAddress(inputAddress);
            if (input == null)
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Cannot find input: {0}", inputAddress);
                return new List<Msg>();
            }
            string action = sqlReader["kod_zdarzenia"].ToString();
            Msg msg = new Msg(input.IntellectType, input.IntellectId, action);
            // For these two codes, dane2 holds a user id. When it matches a known user, param0
            // becomes "name [id]". An unknown id only logs a warning, and the message is still
            // returned.
            if (action == "5017" || action == "5018")
            {
                var userId = sqlReader["dane2"].ToString();
                if (!String.IsNullOrEmpty(userId))
                {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                        msg.SetParam("param0", String.Format("{1} [{0}]", user.Id, user.GetNameAndSurname()));
                    else
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                }
            }
            setDateAndTime(sqlReader, msg);
            return new List<Msg> { msg };
        }
        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            var action = sqlReader["kod_zdarzenia"].ToString();
            // The + is applied before the &, so the address is (value + 1) & 3 and always falls in
            // 0 to 3. For example, 2 gives 3 & 3 = 3, and 3 gives 4 & 3 = 0.
            int address = Int32.Parse(sqlReader["adres_czytnika"].ToString()) + 1 & 3;
            var ioxWindaDevice = findObjectByAddress<IoxWinda>(address);
            // An address with no matching device yields an empty list and is not logged.
            if (ioxWindaDevice == null)
                return new List<Msg>();
            var msg = new Msg(ioxWindaDevice.IntellectType, ioxWindaDevice.IntellectId, action);
            setDateAndTime(sqlReader, msg);
            return new List<Msg> { msg };
        }
        #endregion
    }
}
