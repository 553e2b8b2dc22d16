/*
 * Turns rows read from the controller's MySQL event table into Msg events for the rest of the
 * program. parseReaderAndCardEvent finds the reader from the row's address and finds the user by
 * osoba_id, access code or card. It then adds parameters that depend on the event code, and it can
 * emit extra events that go ahead of the main one. parseSpecialInputsEvents builds a
 * controller-level event for special inputs. parseCloseDopCopEvent and parseTransportRcgifEvent
 * map elevator rows to DOP, COP and floor objects looked up in the KONE group settings named by
 * the controller's _kone_group parameter. Every parser stamps its message through setDateAndTime,
 * and a failed lookup yields an empty list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController
    {
        /// <summary>
        /// Returns the events for one reader row. Extra events (LOCKED_BY_WRONG_PIN,
        /// USED_CARD_BY_LOCKED_PERSON) are added first and the main result last, so callers see
        /// them in that order. An empty list means the row was dropped on purpose, either because a
        /// link event was ignored or because a denied card is suppressed. addCardInfo only decides
        /// whether card and facility parameters are written.
        /// </summary>
        private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
        {
            // int.Parse throws on a non-numeric or empty column. The id is used only in the log
            // message for an unknown reader.
            int id = int.Parse(sqlReader["id"].ToString());
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());

            int readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
            // The initial flag comes from column d3 being exactly "1". Code 8089 forces it on
            // below even when d3 says otherwise.
            bool isTransactionByAccessCode = sqlReader["d3"].ToString() == "1";

            // With no reader for this address there is no Intellect type or id to address a Msg
            // to, so processing stops with an unknown-object event.
            BaseReader reader = findReaderByAddress(readerAddress);
            if (reader == null)
            {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}"
                    , id, readerAddress, eventCode);
                return GenerateUnknownObjectEvent("MELSANIA_READER", readerAddress, eventCode.ToString(), string.Empty);
            }

            // With _ignore_link_lost set, codes 217 and 244 produce no events at all. This also
            // means a 244 never reaches the firmware-info request further down.
            if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
            {
                if (eventCode == 217/* Потеря связи со считывателем*/ ||
                    eventCode == 244/*Восстановление связи со считывателем*/)
                {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}"
                        , readerAddress, eventCode);
                    return new List<Msg>(); /*пустой список  Msg */
                }
            }

            string cls = reader.IntellectType;
            string id4 = reader.IntellectId;

            // The message is addressed to the reader object. Its action starts as the raw code,
            // e.g. code 16 gives action "16".
            Msg result = new Msg(cls, id4, eventCode.ToString());


            // Codes in this table become ACCESS_IN with a text description. That action later
            // drives the site-manager and suspicious-behaviour notifications and the param2
            // lookup.
            if (_accessInEventCodeToDescr.ContainsKey(eventCode))
            {
                result.Action = "ACCESS_IN";
                result.SetParam("param0", _accessInEventCodeToDescr[eventCode]);
                result.SetParam("user_param_double", eventCode);
            }
            else if (eventCode == 8089) // transaction by access code
            {
                isTransactionByAccessCode = true;
            }

            // setDateAndTime writes the row's time into result and also returns it. The returned
            // time is passed to the suspicious-behaviour check.
            DateTime transactionDateTime = setDateAndTime(sqlReader, result);

            User user = null;
            List<Msg> eventsList = new List<Msg>();

            // osoba_id is the first way to find the user. A failed TryGetValue leaves user null,
            // so the access-code or card lookups below still run. For code 8089 the warning is
            // skipped because the access-code lookup follows.
            string osobaId = sqlReader["osoba_id"].ToString();
            if (string.IsNullOrWhiteSpace(osobaId) == false)
            {
                if (!SprParser.Get().IntellectUsers.TryGetValue(osobaId, out user))
                {
                    if (eventCode != 8089) // transaction by access code
                    {
                        Program.Log.WarnFormat("Unknown user id was received for transaction by card or access code. UserId: {0}", osobaId);
                    }
                }
                else
                {
                    // The user dictionary may hold a null value under a valid key, hence the extra
                    // check before logging.
                    if (user != null)
                    {
                        Program.Log.DebugFormat("Event code: {0}. User found by osoba_id: {1}", eventCode, user.ToNiceString());
                    }
                }
            }

            // In this branch the numer column holds an access code, not a card, and no card
            // parameters are written.
            if (isTransactionByAccessCode)
            {
                result.SetParam("transaction_by_access_code", 1);
                result.SetParam("original_event_code", eventCode);

                // dane1 is passed through unchanged.
                result.SetParam("reason_if_online_mode", sqlReader["dane1"].ToString());

                string access_code = sqlReader["numer"].ToString();
                if (eventCode == 8089) //access code
                {
                    result.SetParam("access_code", access_code);

                    // Only when _pin equals 8 is an 8089 event turned into a regular denial code.
                    // Any other value marks it ACCESS_CODE_NOT_ALLOWED and leaves eventCode at
                    // 8089.
                    int controllerType = reader.Parameters.GetParamAsInt32("_pin");
                    if (controllerType != 8)
                    {
                        result.Action = "ACCESS_CODE_NOT_ALLOWED";
                    }
                    else
                    {
                        // eventCode is rewritten so that later branches (denial reasons, param2
                        // lookup) handle this as code 16 or 192. The true code stays in
                        // original_event_code. For example, NotUsed or OfflineScript gives 16, and
                        // QuestionModal or any other mode gives 192.
                        switch ((OnlineMode) reader.Parameters.GetParamAsInt32("_onlineComEnable"))
                        {
                            case OnlineMode.NotUsed:
                            case OnlineMode.OfflineScript:
                                eventCode = 16;
                                break;
                            default:
                                eventCode = 192;
                                break;
                        }
                        result.Action = eventCode.ToString();
                    }
                }
                
                // Fallback when osoba_id found nobody. ulong.TryParse drops leading zeros, so
                // "0123" is searched as 123. A non-numeric code is only logged.
                if (user == null)
                {
                    ulong intellectCode;
                    if (ulong.TryParse(access_code, out intellectCode))
                    {
                        user = SprParserObjectsExtentions.findPersonByAccessCode(intellectCode);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Can't parse access code: {0}", access_code);
                    }
                }

                if (user != null)
                {
                    // Writes the user's name, id and the access-code markers in place of card
                    // data.
                    userEventForTransactionByAccessCode(result, user);
                }
                else
                {
                    // An unresolved code is shown through the resource template with the raw code
                    // text.
                    result.SetParam("param0", string.Format(Resources.UnknownAccessCode, access_code));
                }
            }
            else // transaction by card
            {
                string card = sqlReader["numer"].ToString();
                string prefix = sqlReader["prefix"].ToString();

                ulong intellectCard;
                ulong intellectFacility;

                // The controller's card and prefix strings are converted into Intellect card and
                // facility numbers through the out parameters.
                SprParser.Get().CardConverter.FromController(card, prefix, out intellectCard, out intellectFacility);

                // Suppression applies only to codes 16 and 192. Spaces are removed and entries are
                // split on ';', so "(12)3456; (7)89" gives "(12)3456" and "(7)89". Facility 12
                // with card 3456 then returns the empty list and nothing is reported.
                if (eventCode == 16 || eventCode == 192)
                {
                    List<string> supressCards = reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList();
                    if (supressCards.Contains(string.Format("({0}){1}", intellectFacility, intellectCard)))
                    {
                        Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}"
                            , intellectFacility, intellectCard, reader.Parameters.GetParam("_supress_cards"));
                        return eventsList;
                    }
                }

                // The card lookup runs only when osoba_id did not already resolve a user.
                if (user == null)
                {
                    Program.Log.DebugFormat("Event code: {0}. Param osoba_id was empty! Try to find user by card ({1}){2}"
                        , result.Action, intellectFacility, intellectCard);
                    user = SprParser.Get().FindUserByCard(intellectFacility, intellectCard);
                }

                if (addCardInfo)
                {
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(result, intellectFacility, intellectCard);

                    // param3 shows the raw prefix and number as read, e.g. prefix "12" and card
                    // "3456" give "(12) 3456".
                    result.SetParam("param3", string.Format("({0}) {1}", prefix, card));
                }
            }

            // A recognised pass by a known user is reported to the site managers bound to this
            // controller, using the reader's region_in. It is also reported to the
            // suspicious-behaviour checker with the row's time.
            if (result.Action == "ACCESS_IN" && user != null)
            {
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value)
                    .OnPass(user, reader.Parameters.GetParam("region_in"));

                SuspiciousBehaviorChecker.Instance.OnPass(user, reader, transactionDateTime);
            }

            // Branches from here form one else-if chain, so a single code gets at most one of
            // these treatments.
            if (eventCode == 8041 && user != null) // неверный ПИН
            {
                // Increase returns true when the wrong-PIN count for this reader and person calls
                // for locking. Only then is the person updated and the extra event emitted.
                if (((IEvent8041Counter) BlockedPersonsCache.Inst).Increase(reader.IntellectId, user.Id))
                {
                    Dictionary<string, object> paramToValue = new Dictionary<string, object>();
                    paramToValue["is_locked"] = 1;
                    // Local time, with hyphens between hour, minute and second as well as in the
                    // date.
                    paramToValue["cyrovex_locked_time"] = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    paramToValue["cyrovex_locked_by_reader"] = reader.IntellectId;
                    // Sends an update for the PERSON object that sets the lock flag, the time and
                    // the reader that caused it.
                    _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, paramToValue));

                    // Built from result's string form as it stands now and given its own action.
                    // It is added ahead of the main event.
                    Msg extraEvent = new Msg(result.ToString());
                    extraEvent.Action = "LOCKED_BY_WRONG_PIN";
                    eventsList.Add(extraEvent);
                }
            }
            else if ((eventCode >= 230 && eventCode <= 232) || // срабатывание по доп входу 1-3
                     eventCode == 8036 || eventCode == 8037) // MIFARE_IN MIFARE_OUT from PC-program
            {
                // For these codes the user comes from sess_id. A failed TryGetValue sets user to
                // null, which discards any user found earlier by osoba_id or card. That affects
                // the later param2 lookup.
                string userId = sqlReader["sess_id"].ToString();
                if (string.IsNullOrWhiteSpace(userId) == false)
                {
                    if (!SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
                    }
                    else
                    {
                        if (user != null)
                        {
                            result.SetParam("param0", user.ToNiceString());
                            result.SetParam("param1", user.Id);
                        }
                    }
                }
            }
            else if (eventCode == 207) // access denied
            {
                // The raw card_bits column becomes the displayed description.
                result.SetParam("param0", sqlReader["card_bits"].ToString());
            }
            else if (eventCode == 8032) //удаление виртуального считывателя
            {
                // dane1 is turned into reader names by getVirtualReadersNames for display.
                result.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
            }
            else if (eventCode == 262)
            {
                // Only sets the controller's flag; no extra parameters are added to the event.
                DoorWasCracked = true;
            }
            else if (eventCode == 244 && _autoReaderFwVersionUpdate)
            {
                // The request is queued as a react addressed to this controller itself, not to the
                // reader. It is reached only when automatic firmware updates are enabled and the
                // link event was not ignored above.
                _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId,
                    "GET_READER_FIRMWARE_INFO"));
            }
            else if (eventCode == 16 || eventCode == 192)
            {
                // Denial reasons are collected only for a known user. Unknown cards keep whatever
                // param0 they already have.
                if (user != null)
                {
                    // A blocked person produces an extra event ahead of the main one, in addition
                    // to the reasons below.
                    if (user.IsBlocked)
                    {
                        Msg usedCardByLockedPerson = new Msg(result.ToString());
                        usedCardByLockedPerson.Action = "USED_CARD_BY_LOCKED_PERSON";
                        eventsList.Add(usedCardByLockedPerson);
                    }

                    string d1 = sqlReader["d1"].ToString();

                    var reasonsForNotAllowAcess = new List<string>();

                    // When d1 is "1" this single reason is used. The access-state check is skipped
                    // and no accessState parameter is set.
                    if (d1 == "1")
                    {
                        reasonsForNotAllowAcess.Add(Resources.NoRightsToDisarm);
                        result.SetParamInt("notAbsentPerson", 1);
                    }
                    else
                    {
                        // The returned state maps one-to-one to a localized reason. Any state not
                        // listed falls to the default branch.
                        AccessState accessState = user.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true, "");

                        switch (accessState)
                        {
                            case AccessState.UserBlocked:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateUserBlocked);
                                break;
                            case AccessState.DateHasNotCome:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateDateHasNotCome);
                                break;
                            case AccessState.CardExpired:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateCardExpired);
                                break;
                            case AccessState.WrongAccessPoint:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateWrongAccessPoint);
                                break;
                            case AccessState.WrongTimezone:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateWrongTimezone);
                                break;
                            case AccessState.NeverLevel:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateNeverLevel);
                                break;
                            case AccessState.WrongLevel:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateWrongLevel);
                                break;
                            case AccessState.Antipassback:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateAntipassback);
                                break;
                            case AccessState.IsHolidayToday:
                                reasonsForNotAllowAcess.Add(Resources.AccessStateHoliday);
                                break;
                            // For code 192 the reason depends on the reader's online mode and
                            // dane1. For code 16 it is the generic unknown reason.
                            default:

                                if (eventCode == 192)
                                {
                                    switch (reader.Parameters.GetParamAsInt32("_onlineComEnable"))
                                    {
                                        case (int) OnlineMode.QuestionModal:
                                        case (int) OnlineMode.QuestionModalless:
                                            uint denyReason;
                                            // An unrecognised numeric reason is shown after the
                                            // antipassback text in brackets, e.g. dane1 "42" gives
                                            // "<antipassback text> [42]". Non-numeric dane1 gives
                                            // the antipassback text alone.
                                            if (uint.TryParse(sqlReader["dane1"].ToString(), out denyReason))
                                            {
                                                switch (denyReason)
                                                {
                                                    case (uint) DenyReasonCode.SuspiciousBehavior:
                                                        reasonsForNotAllowAcess.Add(Resources.AccessStateSuspiciousBehavior);
                                                        break;
                                                    case (uint) DenyReasonCode.AccessDeniedNoPin:
                                                        reasonsForNotAllowAcess.Add(Resources.AccessStateAccessDeniedNoPin);
                                                        break;
                                                    case (uint) DenyReasonCode.AccessCodeNotAllowed:
                                                        reasonsForNotAllowAcess.Add(Resources.AccessStateAccessCodeNotAllowed);
                                                        break;
                                                    default:
                                                        reasonsForNotAllowAcess.Add(Resources.AccessStateAntipassback + $" [{sqlReader["dane1"]}]");
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                reasonsForNotAllowAcess.Add(Resources.AccessStateAntipassback);
                                            }
                                            break;
                                        case (int) OnlineMode.InvisibleAccessTemporaryBlock:
                                        case (int) OnlineMode.InvisibleAccessPermanentBlock:
                                            uint blockReason;
                                            // Only two reasons are recognised here. Any other
                                            // value, or non-numeric dane1, adds nothing, so param0
                                            // may be left unchanged.
                                            if (uint.TryParse(sqlReader["dane1"].ToString(), out blockReason))
                                            {
                                                switch (blockReason)
                                                {
                                                    case (uint)DenyReasonCode.SuspiciousBehavior:
                                                        reasonsForNotAllowAcess.Add(Resources.AccessStateSuspiciousBehavior);
                                                        break;
                                                    case (uint)DenyReasonCode.RepeatedRequestCancelled:
                                                        reasonsForNotAllowAcess.Add(Resources.RepeatedRequestCancelled);
                                                        break;
                                                }
                                            }
                                            break;
                                        // Other online modes add no reason for code 192.
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    reasonsForNotAllowAcess.Add(Resources.AccessStateUnknownReason);
                                }
                                break;
                        }

                        // Set on every path that ran the access check, including states that added
                        // no reason.
                        result.SetParam("accessState", accessState);
                    }

                    if (reasonsForNotAllowAcess.Count > 0)
                    {
                        // Reasons are joined with spaces inside one pair of brackets and existing
                        // param0 text is appended. For example, reasons A and B with param0 "Desc"
                        // give "[A B] Desc".
                        string reasons = $"[{string.Join(" ", reasonsForNotAllowAcess.ToArray())}]";
                        if (string.IsNullOrWhiteSpace(result.GetParam("param0")) == false)
                        {
                            reasons += " " + result.GetParam("param0");
                        }
                        result.SetParam("param0", reasons);
                    }
                }
            }

            // Applies to codes 16 and 192 (including 8089 rewritten above) and to ACCESS_IN, for a
            // known user only.
            if (_readerAndUserActionToParam2.Count > 0 &&
                (eventCode == 16 || eventCode == 192 || result.Action == "ACCESS_IN"))
            {
                if (user != null)
                {
                    // The key joins this reader's SourceId with the user id. TryRemove consumes
                    // the entry, so a stored param2 value is attached to one event only.
                    string key = GetParam2Key(result.SourceId, user.Id);
                    string value;
                    if (_readerAndUserActionToParam2.ContainsKey(key))
                    {
                        if  (_readerAndUserActionToParam2.TryRemove(key, out value))
                        {
                            result.SetParam("param2", value);
                        }
                    }
                }
            }

            // Runs last, so the marker wraps everything built above. For example, "[A] Desc"
            // becomes "[<marker>] [A] Desc", and an empty param0 leaves a trailing space.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                result.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, result.GetParam("param0")));
            }

            eventsList.Add(result);
            return eventsList;
        }


        /// <summary>
        /// Appends the person's name to any existing param0, or sets it when param0 is blank. It
        /// sets param1 to the user id, empties the card and puts the access-code label in
        /// facility_code and param3, so displays show an access code instead of a card.
        /// </summary>
        private static void userEventForTransactionByAccessCode(Msg result, User user)
        {
            if (string.IsNullOrWhiteSpace(result.GetParam("param0")))
            {
                result.SetParam("param0", user.GetNameAndSurname());
            }
            else
            {
                result.SetParam("param0", string.Format("{0} {1}", result.GetParam("param0"), user.GetNameAndSurname()));
            }

            result.SetParam("param1", user.Id);

            result.SetParam("card", string.Empty);
            result.SetParam("facility_code", Resources.AccessCode);
            result.SetParam("param3", string.Format("({0})", Resources.AccessCode));
        }


        /// <summary>
        /// Addressed to the controller itself. When adres_czytnika names a known special input the
        /// action becomes "&lt;name&gt;_&lt;code&gt;", e.g. input name "X" with code 5 gives "X_5".
        /// Otherwise the action stays the bare code. Returns a single message, not a list.
        /// </summary>
        private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
        {
            int id = int.Parse(sqlReader["id"].ToString());
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());

            Msg result = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, eventCode.ToString());

            int specialInputNumber;
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out specialInputNumber) &&
                _specialInputNumber2Name.ContainsKey(specialInputNumber))
            {
                result.Action = string.Format("{0}_{1}", _specialInputNumber2Name[specialInputNumber], eventCode);
            }

            setDateAndTime(sqlReader, result);
            return result;
        }


        /// <summary>
        /// Maps a door-close row to a DOP (code 8074) or COP (code 8075) event. Any failed lookup
        /// or unexpected value returns the empty list.
        /// </summary>
        private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
        {
            List<Msg> eventsList = new List<Msg>();

            Dictionary<string, List<Msg>> settings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (settings == null)
            {
                return eventsList;
            }

            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            string d1 = sqlReader["d1"].ToString();
            // The controller is matched by comparing its number from
            // getControllerNumber(SourceId), as a string, with column d1.
            Msg controller = settings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(kc => getControllerNumber(kc.SourceId).ToString() == d1);
            if (controller == null)
            {
                return eventsList;
            }
            // The controller name is wrapped in brackets for display, e.g. "[Main]".
            string controllerName = $"[{controller.GetParam("objname")}]";

            string dane2 = sqlReader["dane2"].ToString();
            string[] parts = dane2.Split('_');
            // dane2 must have exactly five underscore-separated parts. parts[0] is the floor id,
            // parts[1] the terminal or elevator id, and parts[3] the close kind; e.g. "3_12_x_0_y"
            // gives floor "3", id "12", kind "0".
            if (parts.Length != 5)
            {
                return eventsList;
            }

            string cls;
            string id;
            string action;
            string name;

            string card = sqlReader["numer"].ToString();
            string prefix = sqlReader["prefix"].ToString();

            Msg result;

            // For 8074, parts[1] is matched against the DOP's _terminal_id. For 8075 it is matched
            // against the COP's _elevator_id.
            if (eventCode == 8074)
            {
                cls = "MELSANIA_KONE_GROUP_DOP";
                Msg dop = settings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == parts[1]);
                if (dop == null)
                {
                    return eventsList;
                }

                id = dop.SourceId;
            }
            else if (eventCode == 8075)
            {
                cls = "MELSANIA_KONE_GROUP_COP";
                Msg cop = settings["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == parts[1]);
                if (cop == null)
                {
                    return eventsList;
                }

                id = cop.SourceId;
            }
            else
            {
                return eventsList;
            }

            // Kinds "0", "1" and "2" map to the three close actions. Any other value drops the
            // row.
            switch (parts[3])
            {
                case "0":
                    action = "ACCESS_CLOSE";
                    name = controllerName;
                    break;
                case "1":
                    action = "ACCESS_CLOSE_TIMEOUT";
                    name = controllerName;
                    break;
                case "2":
                    action = "ACCESS_CLOSE_DENIED";
                    name = controllerName;
                    break;
                default:
                    return eventsList;
            }

            // Timeout events ("1") show only the controller name. Others are prefixed with the
            // floor's objname, or with the raw floor id when the floor is not found, e.g. "3
            // [Main]".
            if (parts[3] != "1")
            {
                Msg floor = settings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == parts[0]);
                if (floor == null)
                {
                    name = $"{parts[0]} {controllerName}";
                }
                else
                {
                    string doorSide = string.Empty;
                    name = $"{floor.GetParam("objname")}{doorSide} {controllerName}";
                }
            }

            result = new Msg(cls, id, action);
            setDateAndTime(sqlReader, result);
            result.SetParam("param0", name);

            // Card data is added only when both numer and prefix are non-empty.
            if (card != string.Empty && prefix != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(card, prefix, result);
            }

            eventsList.Add(result);
            return eventsList;
        }


        /// <summary>
        /// Maps an elevator-call result row to an RCGIF_OK or RCGIF_ERROR event on the DOP
        /// terminal. d1 selects the controller. dane1 is underscore-separated: [0] terminal id, [2]
        /// result code, [3] elevator id, [8] destination floor id, [9] door side.
        /// </summary>
        private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
        {
            List<Msg> eventsList = new List<Msg>();

            string evriDorId = sqlReader["d1"].ToString();

            Dictionary<string, List<Msg>> settings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (settings == null)
            {
                return eventsList;
            }

            Msg controller = settings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId).ToString() == evriDorId);
            if (controller == null)
            {
                return eventsList;
            }
            string controllerName = controller.GetParam("objname");

            string dane1 = sqlReader["dane1"].ToString();
            string[] parts = dane1.Split('_');
            string dopTermId = parts[0];

            Msg dopTermMsg = settings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == dopTermId);
            if (dopTermMsg == null)
            {
                return eventsList;
            }

            int resCode;
            // A non-numeric result code drops the row.
            if (!int.TryParse(parts[2], out resCode))
            {
                return eventsList;
            }

            string cls;
            string action;
            string param0;

            string card = sqlReader["numer"].ToString();
            string prefix = sqlReader["prefix"].ToString();

            Msg result;

            // For example, floor "Lobby", side "0", elevator "4" and controller "Main" give "Lobby
            // <front text>, Elevator: 4 [Main]". An unknown floor id leaves the floor name empty.
            if (resCode == 0) // OK
            {
                action = "RCGIF_OK";
                string elevatorId = parts[3];
                string destFloorId = parts[8];

                Msg destFloorMsg = settings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == destFloorId);
                string destFloor = string.Empty;
                if (destFloorMsg != null)
                {
                    destFloor = destFloorMsg.GetParam("objname");
                }

                string doorSide;
                // Side codes 0, 1 and 255 add a localized suffix with a leading space. Other
                // values add none.
                switch (parts[9])
                {
                    case "0":
                        doorSide = " " + Resources.RCGIF_FrontSide;
                        break;
                    case "1":
                        doorSide = " " + Resources.RCGIF_RearSide;
                        break;
                    case "255":
                        doorSide = " " + Resources.RCGIF_Undefined;
                        break;
                    default:
                        doorSide = string.Empty;
                        break;
                }

                string destFloorAndSide = string.Format("{0}{1}{2}", destFloor, string.Empty, doorSide);

                param0 = string.Format("{2}, Elevator: {0} [{1}]", elevatorId, controllerName, destFloorAndSide);
            }
            else
            {
                action = "RCGIF_ERROR";
                // Known codes map to fixed texts. Code 9 drops the row entirely, and unlisted
                // codes such as 60 use the RCGIF_ERROR template with the number.
                switch (resCode)
                {
                    case 1:
                        param0 = Resources.RCGIF_ERROR1;
                        break;
                    case 2:
                        param0 = Resources.RCGIF_ERROR2;
                        break;
                    case 3:
                        param0 = Resources.RCGIF_ERROR3;
                        break;
                    case 4:
                        param0 = Resources.RCGIF_ERROR4;
                        break;
                    case 5:
                        param0 = Resources.RCGIF_ERROR5;
                        break;
                    case 6:
                        param0 = Resources.RCGIF_ERROR6;
                        break;
                    case 7:
                        param0 = Resources.RCGIF_ERROR7;
                        break;
                    case 8:
                        param0 = Resources.RCGIF_ERROR8;
                        break;
                    case 9:
                        return eventsList;
                    case 50:
                        param0 = Resources.RCGIF_ERROR50;
                        break;
                    case 51:
                        param0 = Resources.RCGIF_ERROR51;
                        break;
                    case 52:
                        param0 = Resources.RCGIF_ERROR52;
                        break;
                    case 53:
                        param0 = Resources.RCGIF_ERROR53;
                        break;
                    case 54:
                        param0 = Resources.RCGIF_ERROR54;
                        break;
                    case 55:
                        param0 = Resources.RCGIF_ERROR55;
                        break;
                    case 56:
                        param0 = Resources.RCGIF_ERROR56;
                        break;
                    case 57:
                        param0 = Resources.RCGIF_ERROR57;
                        break;
                    case 58:
                        param0 = Resources.RCGIF_ERROR58;
                        break;
                    default:
                        param0 = string.Format(Resources.RCGIF_ERROR, resCode);
                        break;
                }
            }

            // The event is addressed to the DOP terminal's own type and id, not to the controller.
            cls = dopTermMsg.SourceType;

            result = new Msg(cls, dopTermMsg.SourceId, action);
            setDateAndTime(sqlReader, result);
            result.SetParam("param0", param0);

            // As in parseCloseDopCopEvent, card data needs both numer and prefix to be non-empty.
            if (card != string.Empty && prefix != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(card, prefix, result);
            }

            eventsList.Add(result);
            return eventsList;
        }
    }
}
