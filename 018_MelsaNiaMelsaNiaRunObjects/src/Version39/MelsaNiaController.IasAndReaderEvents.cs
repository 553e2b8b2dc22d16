/*
 * Turns one row of a MySQL event log, read through a MySqlDataReader positioned on that row, into
 * the Msg objects the controller reports. There are parsers for IAS zone and IAS input events,
 * lift (IoxWinda) events, reader and card events, special inputs, and KONE DOP/COP close events.
 * Each parser reads named columns, finds the source object through lookup helpers or storages,
 * then sets the action and params from the event code. Parsers that return lists give an empty
 * list when the source cannot be resolved, while columns read with int.Parse throw on non-numeric
 * text. Some events also have side effects: queued arm/disarm distributed commands, pass
 * notifications to site managers and the suspicious-behaviour checker, the DoorWasCracked flag, a
 * queued firmware-info request, and consumed entries from _readerAndUserActionToParam2.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using DRAREREX.Interfaces;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.CitadelLock;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Signal39Updater;
using MelsaNia.MelsaNiaRun.Objects.TimeMaster7Updater;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        //events processing
        private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
        {
            // An unparseable zone id drops the event entirely, so the caller receives an empty
            // list rather than a message with no source.
            int zoneId;
            if (!Int32.TryParse(sqlReader["strefa_sswin_id"].ToString(), out zoneId))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Incorrect zone: {0}", sqlReader["strefa_sswin_id"].ToString());
                return new List<Msg>();
            }
            Msg msgIASZone;
            // The zone settings message supplies the SourceType and SourceId of the outgoing
            // event, so a zone missing from ZoneStorage also yields an empty list.
            if (!ZoneStorage.Instance.TryGetZoneSettings(zoneId, out msgIASZone))
            {
                Program.Log.WarnFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneId);
                return new List<Msg>();
            }

            var code8030 = sqlReader["kod_zdarzenia"].ToString();
            Program.Log.DebugFormat("Event code={0}, KdLogsTable.IAS_ZONE_ID={1}", code8030, sqlReader["strefa_sswin_id"].ToString());
            // The event code from kod_zdarzenia becomes the action unchanged, and later cases only
            // add params to this message.
            var retMsg = new Msg(msgIASZone.SourceType, msgIASZone.SourceId, code8030);

            // Stays null unless a card-based case resolves a user; a null value here switches on
            // the osoba_id fallback lookup after the switch.
            User user = null;
            switch (code8030) //Обработка вывода информации о зонах доступа у IAS
            {
                case "5027": //arm input
                    {
                        int inputId;
                        if (!Int32.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
                        {
                            Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                            return new List<Msg> { retMsg };
                        }
                        // Only the last four decimal digits are used as the input address, e.g.
                        // 120045 % 10000 = 45, which is then passed to findInputByAddress.
                        inputId %= 10000;
                        Input input = findInputByAddress(inputId);
                        if (input == null)
                        {
                            Program.Log.WarnFormat("Failed to parse IAS input id. Cannot find input: {0}", inputId);
                            return new List<Msg> { retMsg };
                        }
                        // Once the zone message exists, input lookup failures still return it,
                        // just without the input name in param0.
                        retMsg.SetParam("param0", input.Parameters.GetParam("name")); break;
                    }
                case "5019": //arm zone with input
                    {
                        // dane1 holds a list of input ids separated by commas or spaces; each
                        // token is reduced modulo 10000 and looked up the same way as in the 5027
                        // case.
                        var inputIds = sqlReader["dane1"].ToString().Split(new[] { ',', ' ' }).ToList();
                        var inputNames = new List<string>();
                        foreach (var strInputId in inputIds)
                        {
                            int inputId;
                            if (!Int32.TryParse(strInputId, out inputId))
                            {
                                Program.Log.WarnFormat("Failed to parse IAS input id. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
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
                        // param0 is only set when at least one input resolved, and names are
                        // joined with ", ", e.g. "Door, Window".
                        if (inputNames.Count > 0)
                            retMsg.SetParam("param0", string.Join(", ", inputNames));
                        break;
                    }
                case "5059": //access zone arm card
                    {
                        string code = sqlReader["numer"].ToString();
                        string sFacility = sqlReader["prefix"].ToString();
                        ulong card;
                        ulong facility;
                        // Converts the controller's card number and prefix into the facility and
                        // card values used for user lookup and stored in the message.
                        SprParser.Get().CardConverter.FromController(code, sFacility, out card, out facility);
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(retMsg, facility, card);
                        // param3 keeps the raw controller form "(prefix) number", e.g. "(12) 345",
                        // next to the converted values.
                        retMsg.SetParam("param3", string.Format("({0}) {1}", sFacility, code));
                        user = SprParser.Get().FindUserByCard(facility, card);
                        if (user != null)
                        {
                            // param0 combines the Resources.ByCard text, filled with the user's
                            // name and id, with " - " and this controller's name.
                            retMsg.SetParam("param0", string.Format("{0} - {1} ", string.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                            retMsg.SetParam("param1", user.Id);
                        }
                        break;
                    }
                case "5000": //unarm zone with card
                case "5001": //arm zone with card
                    {
                        string code = sqlReader["numer"].ToString();
                        string sFacility = sqlReader["prefix"].ToString();
                        ulong card;
                        ulong facility;
                        SprParser.Get().CardConverter.FromController(code, sFacility, out card, out facility);
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(retMsg, facility, card);
                        user = SprParser.Get().FindUserByCard(facility, card);
                        if (user != null)
                        {
                            retMsg.SetParam("param0", string.Format("{0} - {1} ", string.Format(Resources.ByCard, user.GetNameAndSurname(), user.Id), _dataHolder.Params.Value.GetParam("name")));
                            retMsg.SetParam("param1", user.Id);
                            // Card-based arm/disarm with a known user also raises a distributed
                            // command for the zone; 5059 deliberately has no such call.
                            handleArmDisarmZoneByCardEvent(code8030, msgIASZone, user);
                        }
                        break;
                    }
            }
            // Runs for every code when no card user was found, including 5000/5001 with an unknown
            // card, and matches osoba_id against IntellectUsers keys.
            if (user == null)
            {
                var intellectId = sqlReader["osoba_id"].ToString();
                if (!string.IsNullOrEmpty(intellectId))
                    if (SprParser.Get().IntellectUsers.TryGetValue(intellectId, out user))
                    {
                        // Here param0 has the form "Name Surname [id] - controller name", unlike
                        // the ByCard text used for card events.
                        retMsg.SetParam("param0", string.Format("{1} [{0}] - {2}", user.Id, user.GetNameAndSurname(), _dataHolder.Params.Value.GetParam("name")));
                        retMsg.SetParam("param1", user.Id);
                        // Only zone arming by input (5019) raises a command from this fallback
                        // path, since 5000/5001 already did so in the card branch.
                        if (code8030 == "5019")
                            handleArmDisarmZoneByCardEvent(code8030, msgIASZone, user);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", intellectId);
                    }
            }
            return new List<Msg> { retMsg };
        }

        /// <summary>
        /// Wraps the event code, this controller's SourceId, the zone settings and the user into an
        /// ArmDisarmZoneDistributedCommand and hands it to the server's command queue; both callers
        /// pass a non-null user.
        /// </summary>
        private void handleArmDisarmZoneByCardEvent(string action, Msg zoneSettings, User user)
        {
            ArmDisarmZoneDistributedCommand command = new ArmDisarmZoneDistributedCommand(action, _dataHolder.Params.Value.SourceId, zoneSettings, user);
            Server.Intstance.AddCommand(command);
        }

        /// <summary>
        /// Handles events attributed to a single IAS input: the message source is the input object
        /// itself, not the zone or controller.
        /// </summary>
        private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
        {
            int inputId;
            if (!Int32.TryParse(sqlReader["czujka_sswin_id"].ToString(), out inputId))
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Incorrect input {0}", sqlReader["czujka_sswin_id"].ToString());
                return new List<Msg>();
            }
            // Same four-digit address reduction as the zone parser uses for input ids.
            inputId %= 10000;
            Input input = findInputByAddress(inputId);
            if (input == null)
            {
                Program.Log.WarnFormat("Failed to parse IAS input event. Cannot find input: {0}", inputId);
                return new List<Msg>();
            }

            var eventCode = sqlReader["kod_zdarzenia"].ToString();
            // The input's IntellectType and IntellectId become the message source, and the event
            // code becomes the action.
            var retMsg = new Msg(input.IntellectType, input.IntellectId, eventCode);

            switch (eventCode) //Обработка снятие и постановки под охрану
            {
                case "5017": //снять зону по карте
                case "5018": //поставить зону на охрану по карте
                    {
                        User user;
                        // For these codes the user key is in dane2, not osoba_id; unlike the zone
                        // parser only param0 is set, with no param1 user id.
                        var userId = sqlReader["dane2"].ToString();
                        if (!string.IsNullOrEmpty(userId))
                            if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                            {
                                retMsg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.GetNameAndSurname()));
                            }
                            else
                            {
                                Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                            }
                        break;
                    }
            }
            return new List<Msg> { retMsg };
        }

        private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
        {
            var code8026 = sqlReader["kod_zdarzenia"].ToString();
            // int.Parse throws on a non-numeric reader address instead of returning an empty list.
            var baseReaderAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
            // The lift address is derived from the reader address plus one, masked to the range 0
            // to 3, e.g. reader 2 gives lift 3 and reader 3 gives lift 0.
            var windaAddress = (baseReaderAddress + 1) & 3;
            var winda = findObjectByAddress<IoxWinda>(windaAddress);
            if (winda == null)
            {
                return new List<Msg>();
            }

            // Every code reaches the default branch, so each row for a known lift becomes one
            // message with the event code as its action.
            switch (code8026)
            {
                default:
                    {
                        var msg = new Msg(winda.IntellectType, winda.IntellectId, code8026);
                        return new List<Msg>() { msg };
                    }
            }
        }

        private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
        {
            // id is parsed only for the warning below; an unparseable id, code or address throws.
            var id = int.Parse(sqlReader["id"].ToString());
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());

            var reader = findReaderByAddress(readerAddress);
            if (reader == null)
            {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", id, readerAddress, code);
                return new List<Msg>();
            }
            // With the reader's _ignore_link_lost flag set, codes 217 and 244 are discarded before
            // any further processing.
            if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
            {
                if ((code == 217) || (code == 244))
                {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", readerAddress, code);
                    return new List<Msg>();
                }
            }

            // The action starts empty and is set just below, either to ACCESS_IN or to the numeric
            // code as text.
            var retMsg = new Msg(reader.IntellectType, reader.IntellectId, String.Empty);

            // Codes listed in _accessInEventCodeToDescr are reported as ACCESS_IN, with the
            // readable description in param0 and the original code kept in user_param_double.
            if (_accessInEventCodeToDescr.ContainsKey(code)) //Расшифровка в читаемый вид
            {
                retMsg.Action = "ACCESS_IN";
                retMsg.SetParam("param0", _accessInEventCodeToDescr[code]);
                retMsg.SetParam("user_param_double", code);
            }
            else
            {
                retMsg.Action = code.ToString();
            }

            var code8028 = sqlReader["numer"].ToString();
            var sFacility = sqlReader["prefix"].ToString();
            ulong card;
            ulong facility;
            // Card conversion always runs, because facility and card are needed below for pass
            // notifications, suppression and user matching even when addCardInfo is false.
            SprParser.Get().CardConverter.FromController(code8028, sFacility, out card, out facility);

            //internal info about card (not visible by user)
            if (addCardInfo)
            {
                // Stores the converted values plus the raw "(prefix) number" form in param3 only
                // when the caller asked for card info.
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(retMsg, facility, card);
                retMsg.SetParam("param3", string.Format("({0}) {1}", sFacility, code8028));
            }

            // setDateAndTime fills the message time from the row, and the returned time feeds the
            // suspicious-behaviour check.
            var time = setDateAndTime(sqlReader, retMsg);

            if (retMsg.Action == "ACCESS_IN")
            {
                // Successful passes are reported to this controller's site-manager list with the
                // reader's region_in parameter, and to the suspicious-behaviour checker.
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(facility, card, reader.Parameters.GetParam("region_in"));
                SuspiciousBehaviorChecker.Instance.OnPass(facility, card, reader, time);
            }

            // For codes 230 to 232, 8036 and 8037 the user comes from sess_id, matched against
            // IntellectUsers keys, and fills param0 as "Name [id]" and param1 with the id.
            if ((code >= 230 && code <= 232) || code == 8036 || code == 8037)
            {
                var sessionId = sqlReader["sess_id"].ToString();
                if (!string.IsNullOrEmpty(sessionId))
                {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(sessionId, out user))
                    {
                        retMsg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.GetNameAndSurname()));
                        retMsg.SetParam("param1", user.Id);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", sessionId);
                    }
                }
            }

            // For code 207, param0 carries the raw card_bits column.
            if (code == 207)
                retMsg.SetParam("param0", sqlReader["card_bits"].ToString());

            // For code 8032, dane1 is passed to getVirtualReadersNames and the result is stored in
            // param0.
            if (code == 8032)
            {
                retMsg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
            }

            // Code 262 only raises the DoorWasCracked flag; the event is still reported normally.
            if (code == 262)
                DoorWasCracked = true;

            // Code 244 queues a GET_READER_FIRMWARE_INFO react addressed to the controller itself
            // when automatic reader firmware update is enabled.
            if (code == 244 && _autoReaderFwVersionUpdate)
            {
                _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "GET_READER_FIRMWARE_INFO"));
            }


            var retList = new List<Msg>();
            // Codes 16 and 192 get denial-reason processing; suppressed cards return the
            // still-empty list, so neither retMsg nor any locked-person message is sent.
            if (code == 16 || code == 192)
            {
                //Проверка на игнорирование событий для конкретных карт
                List<string> cardIgnoreList = reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList();
                // Spaces are stripped from _supress_cards, which is then split on ';', e.g. "(12)
                // 345; (12)346" becomes "(12)345" and "(12)346", so prefix 12 and number 345
                // match.
                if (cardIgnoreList.Contains(string.Format("({0}){1}", sFacility, code8028)))
                {
                    Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", sFacility, code8028, reader.Parameters.GetParam("_supress_cards"));
                    return retList;
                }

                // Every user holding a card with this facility and code is processed, not only the
                // first one found.
                foreach (KeyValuePair<string, User> pair in SprParser.Get().IntellectUsers)
                {
                    if (pair.Value.Cards.Any(c => c.Facility == facility && c.Code == card))
                    {
                        if (pair.Value.IsBlocked)
                        {
                            // A blocked holder adds a separate USED_CARD_BY_LOCKED_PERSON message,
                            // built from retMsg as it stands at this point, ahead of retMsg in the
                            // returned list.
                            Msg msg8031 = new Msg(retMsg.ToString());
                            msg8031.Action = "USED_CARD_BY_LOCKED_PERSON";
                            retList.Add(msg8031);
                        }

                        string strAccessState = sqlReader["d1"].ToString();
                        List<string> messages = new List<string>();
                        // When d1 is "1" the no-rights-to-disarm text is used and notAbsentPerson
                        // is set, skipping the access-state check, so accessState is not set
                        // either.
                        if (strAccessState == "1")
                        {
                            messages.Add(Resources.NoRightsToDisarm);
                            retMsg.SetParamInt("notAbsentPerson", 1);
                        }
                        else
                        {
                            // The user's own access rules are evaluated for this reader, and each
                            // known AccessState maps to its resource text.
                            var accessState = pair.Value.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType);
                            switch (accessState)
                            {
                                case AccessState.UserBlocked:
                                    {
                                        messages.Add(Resources.AccessStateUserBlocked);
                                        break;
                                    }
                                case AccessState.DateHasNotCome:
                                    {
                                        messages.Add(Resources.AccessStateDateHasNotCome);
                                        break;
                                    }
                                case AccessState.CardExpired:
                                    {
                                        messages.Add(Resources.AccessStateCardExpired);
                                        break;
                                    }
                                case AccessState.WrongAccessPoint:
                                    {
                                        messages.Add(Resources.AccessStateWrongAccessPoint);
                                        break;
                                    }
                                case AccessState.WrongTimezone:
                                    {
                                        messages.Add(Resources.AccessStateWrongTimezone);
                                        break;
                                    }
                                case AccessState.NeverLevel:
                                    {
                                        messages.Add(Resources.AccessStateNeverLevel);
                                        break;
                                    }
                                case AccessState.WrongLevel:
                                    {
                                        messages.Add(Resources.AccessStateWrongLevel);
                                        break;
                                    }
                                case AccessState.Antipassback:
                                    {
                                        messages.Add(Resources.AccessStateAntipassback);
                                        break;
                                    }
                                case AccessState.IsHolidayToday:
                                    {
                                        messages.Add(Resources.AccessStateHoliday);
                                        break;
                                    }
                                default:
                                    {
                                        // When the access state gives no known reason, code 192
                                        // takes its reason from the device's dane1 value,
                                        // interpreted according to the reader's _onlineComEnable
                                        // mode.
                                        if (code == 192)
                                        {
                                            int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                                            switch(onlineComEnable)
                                            {
                                                // In mode 1, dane1 value 1 means suspicious
                                                // behaviour and 3 means no PIN, while any other or
                                                // unparseable value falls back to the antipassback
                                                // text.
                                                case 1:
                                                    {
                                                        int deviceDenyAccessReason;
                                                        if (Int32.TryParse(sqlReader["dane1"].ToString(), out deviceDenyAccessReason))
                                                        {
                                                            switch (deviceDenyAccessReason)
                                                            {
                                                                case 1:
                                                                    messages.Add(Resources.AccessStateSuspiciousBehavior);
                                                                    break;
                                                                case 3:
                                                                    messages.Add(Resources.AccessStateAccessDeniedNoPin);
                                                                    break;
                                                                default:
                                                                    messages.Add(Resources.AccessStateAntipassback);
                                                                    break;
                                                            }
                                                        }
                                                        else
                                                            messages.Add(Resources.AccessStateAntipassback);
                                                        break;
                                                    }
                                                // In mode 2, only values 1 and 2 add text and
                                                // anything else adds nothing; modes other than 1 and
                                                // 2 add no message at all.
                                                case 2:
                                                    {
                                                        int deviceDenyAccessReason;
                                                        if (Int32.TryParse(sqlReader["dane1"].ToString(), out deviceDenyAccessReason))
                                                        {
                                                            switch (deviceDenyAccessReason)
                                                            {
                                                                case 1:
                                                                    messages.Add(Resources.AccessStateSuspiciousBehavior);
                                                                    break;
                                                                case 2:
                                                                    messages.Add(Resources.RepeatedRequestCancelled);
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        break;
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            // A code 16 denial with no recognised access state is
                                            // reported as an unknown reason.
                                            messages.Add(Resources.AccessStateUnknownReason);
                                        }
                                        break;
                                    }
                            }
                            // The computed AccessState enum value is stored in the message in
                            // addition to the readable text.
                            retMsg.SetParam("accessState", accessState);
                        }
                        // Any param0 already present, such as an ACCESS_IN description, is kept by
                        // appending it after the reason texts.
                        var controllerErrorMessage = retMsg.GetParam("param0");
                        if (!String.IsNullOrEmpty(controllerErrorMessage))
                        {
                            messages.Add(controllerErrorMessage);
                        }
                        if (messages.Count > 0)
                        {
                            // All texts are joined with spaces inside brackets, e.g. reasons "A"
                            // and "B" give "[A B]".
                            retMsg.SetParam("param0", "[" + String.Join(" ", messages.ToArray()) + "]");
                        }
                    }
                }
            }

            // The param2 lookup runs only when pending entries exist and the event is a denial (16
            // or 192) or a pass.
            if (_readerAndUserActionToParam2.Count() > 0
                  && (code == 16 || code == 192 || retMsg.Action == "ACCESS_IN"))
            {
                // Only the first user whose cards match is used to build the key together with the
                // reader's SourceId.
                var users = SprParser.Get().IntellectUsers.Where(u => u.Value.Cards.Any(c => c.Facility == facility && c.Code == card));
                if (users != null && users.Count() > 0)
                {
                    User u = users.First().Value;
                    if (u != null)
                    {
                        string param2Key = GetParam2Key(retMsg.SourceId, u.Id);
                        string param2;
                        // TryRemove consumes the stored param2, so each entry is attached to at
                        // most one event.
                        if (_readerAndUserActionToParam2.ContainsKey(param2Key) && _readerAndUserActionToParam2.TryRemove(param2Key, out param2))
                        {
                            retMsg.SetParam("param2", param2);
                        }
                    }
                }
            }

            // Readers flagged _accessAllowedForAllCards get a bracketed marker prefixed to param0,
            // also when param0 is empty.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                retMsg.SetParam("param0", $"[{Resources.AccessAllowedForAllCards}] {retMsg.GetParam("param0")}");
            }
            // retMsg always goes last, after any locked-person message added above.
            retList.Add(retMsg);
            return retList;
        }

        private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
        {
            // ReSharper disable once UnusedVariable
            var id = int.Parse(sqlReader["id"].ToString());
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            // The controller itself is the source and, by default, the action is the event code as
            // text.
            var retMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());

            int inputNum;
            // A known input number prefixes the action with its configured name, e.g. name "X" and
            // code 300 give "X_300"; unknown or unparseable numbers keep the plain code.
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out inputNum) && _specialInputNumber2Name.ContainsKey(inputNum))
                retMsg.Action = string.Format("{0}_{1}", _specialInputNumber2Name[inputNum], code);
            setDateAndTime(sqlReader, retMsg);
            return retMsg;
        }

        private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
        {
            List<Msg> msgs = new List<Msg>();
            // The controller's _kone_group parameter selects the KONE group configuration, and
            // with no group configured the event is dropped.
            var koneGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if(koneGroupSettings == null)
            {
                return msgs;
            }

            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            string d1 = sqlReader["d1"].ToString();
            // d1 names the group controller that reported the event; it is matched against each
            // configured controller's number, derived from its SourceId, compared as text.
            Msg controllerSettings = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(kc => getControllerNumber(kc.SourceId).ToString() == d1);
            if (controllerSettings == null)
            {
                return msgs;
            }
            string controllerName = $"[{controllerSettings.GetParam("objname")}]";

            string dane2 = sqlReader["dane2"].ToString();
            // dane2 must have exactly five '_'-separated parts: part 0 is a floor id, part 1 a
            // terminal or elevator id, and part 3 the close result; parts 2 and 4 are not read.
            string[] parts = dane2.Split('_');
            if (parts.Length != 5)
            {
                return msgs;
            }

            string msgSource;
            string sourceId;
            switch (code)
            {
                case 8074:
                    {
                        msgSource = "MELSANIA_KONE_GROUP_DOP";
                        // Code 8074 is attributed to the DOP terminal whose _terminal_id equals
                        // part 1, and code 8075 to the COP elevator whose _elevator_id equals part
                        // 1; other codes or unmatched ids drop the event.
                        Msg terminalSettings = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == parts[1]);
                        if (terminalSettings == null)
                        {
                            return msgs;
                        }
                        sourceId = terminalSettings.SourceId;
                        break;
                    }
                case 8075:
                    {
                        msgSource = "MELSANIA_KONE_GROUP_COP";
                        Msg elevatorSettings = koneGroupSettings["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == parts[1]);
                        if (elevatorSettings == null)
                        {
                            return msgs;
                        }
                        sourceId = elevatorSettings.SourceId;
                        break;
                    }
                default:
                    return msgs;
            }

            string action;
            // Part 3 selects the result, e.g. "3_7_a_0_b" gives ACCESS_CLOSE for floor 3, terminal
            // 7; values other than 0, 1 and 2 drop the event.
            switch (parts[3])
            {
                case "0":
                    action = "ACCESS_CLOSE";
                    break;
                case "2":
                    action = "ACCESS_CLOSE_DENIED";
                    break;
                case "1":
                    action = "ACCESS_CLOSE_TIMEOUT";
                    break;
                default:
                    return msgs;
            }

            string param;
            // A timeout names only the controller, while the other results also name the floor.
            if (action == "ACCESS_CLOSE_TIMEOUT")
            {
                param = controllerName;
            }
            else
            {
                // The floor's objname is used when configured; otherwise the raw floor id from
                // part 0 is shown before the controller name.
                Msg floorSettings = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == parts[0]);
                if (floorSettings == null)
                {
                    param = $"{parts[0]} {controllerName}";
                }
                else
                {
                    param = $"{floorSettings.GetParam("objname")} {controllerName}";
                }
            }

            var numStr = sqlReader["numer"].ToString();
            var prefixStr = sqlReader["prefix"].ToString();

            var retMsg = new Msg(msgSource, sourceId, action);
            setDateAndTime(sqlReader, retMsg);
            retMsg.SetParam("param0", param);
            // Card details are added only when both numer and prefix are non-empty, as
            // FromControllerToEvent needs both.
            if(numStr != String.Empty && prefixStr != String.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(numStr, prefixStr, retMsg);
            }
            msgs.Add(retMsg);
            return msgs;
        }
    }
}
