/*
 * Turns rows from a controller's MySQL event table into Msg events for readers, special inputs and
 * KONE elevator-group objects. The reader parser resolves the reader by its address and the user
 * by osoba_id, access code or card. It then fills the description params, and depending on the
 * code it can add extra events, lock a person or queue a firmware query. The KONE parsers map
 * DOP/COP close rows and RCGIF rows onto objects configured for the controller's _kone_group. Each
 * parser stamps event time through setDateAndTime. Shared state includes DoorWasCracked, the
 * Reacts queue, one-shot _readerAndUserActionToParam2 entries and the blocked-person counter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Settings;
using MelsaNia.MelsaNiaRun.Translator;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Returns the events for one reader or card row, with the main event last and any extra
        /// events (LOCKED_BY_WRONG_PIN, USED_CARD_BY_LOCKED_PERSON) before it. The list is empty
        /// when a link event is ignored or a card is suppressed. When no reader matches the
        /// address, it comes from GenerateUnknownObjectEvent. addCardInfo only decides whether card
        /// params are written for card transactions. id, kod_zdarzenia and adres_czytnika go
        /// through int.Parse, so a non-numeric value throws rather than being skipped.
        /// </summary>
        private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
        {
            // ReSharper disable PossibleNullReferenceException
            var eventId = int.Parse(sqlReader["id"].ToString());
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
            // d3 equal to "1" marks the row as an access-code transaction rather than a card one;
            // code 8089 sets the same flag below.
            var transactionByAccessCode = sqlReader["d3"].ToString() == "1";
            // ReSharper restore PossibleNullReferenceException

            var reader = findReaderByAddress(readerAddress);

            if (reader == null)
            {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}",
                    eventId, readerAddress, code);
                // Rows from unknown readers still produce output, as a MELSANIA_READER event keyed
                // by the raw address.
                return GenerateUnknownObjectEvent("MELSANIA_READER", readerAddress,
                    code.ToString(), string.Empty);
            }

            if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
            {
                // With _ignore_link_lost set, both link codes are dropped here. This also keeps
                // code 244 from reaching the firmware-info request further down.
                if (code == 217 || code == 244) // Связь с контроллером потеряна / Связь с контроллером восстановлена
                {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", readerAddress, code);
                    return new List<Msg>();
                }
            }

            // The action starts as the raw code in text form. Later steps may replace it with
            // ACCESS_IN, ACCESS_CODE_NOT_ALLOWED or a rewritten code.
            var result = new Msg(reader.IntellectType, reader.IntellectId, code.ToString());

            // Codes in _accessInEventCodeToDescr become ACCESS_IN, with their description in
            // param0 and the code in user_param_double. The 8089 check is only reached for codes
            // not in that map.
            if (_accessInEventCodeToDescr.ContainsKey(code))
            {
                result.Action = "ACCESS_IN";
                result.SetParam("param0", _accessInEventCodeToDescr[code]);
                result.SetParam("user_param_double", code);
            }
            else if (code == 8089)
            {
                transactionByAccessCode = true;
            }

            // The returned time is kept for SuspiciousBehaviorChecker further down.
            var eventTime = setDateAndTime(sqlReader, result);

            User user = null;
            var ret = new List<Msg>();

            // The lookup runs only for a non-empty osoba_id. A failed lookup is logged as a
            // warning, except for code 8089, whose user is looked up by access code afterwards. A
            // successful lookup is logged at debug level.
            var osobaId = sqlReader["osoba_id"].ToString();
            if (!string.IsNullOrWhiteSpace(osobaId) &&
                !SprParser.Get().IntellectUsers.TryGetValue(osobaId, out user) && code != 8089)
            {
                Program.Log.WarnFormat("Unknown user id was received for transaction by card or access code. UserId: {0}",
                    osobaId);
            }
            else if (user != null)
            {
                Program.Log.DebugFormat("Event code: {0}. User found by osoba_id: {1}",
                    code, user.ToNiceString());
            }

            if (transactionByAccessCode)
            {
                result.SetParam("transaction_by_access_code", 1);
                // original_event_code is set before code 8089 is rewritten, so it keeps the value
                // read from the row.
                result.SetParam("original_event_code", code);
                result.SetParam("reason_if_online_mode", sqlReader["dane1"].ToString());
                var accessCode = sqlReader["numer"].ToString();

                if (code == 8089) // Доступ разрешен, код доступа через считыватель
                {
                    result.SetParam("access_code", accessCode);
                    var isOnlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
                    // Unless _pin is 8, the access code is reported as ACCESS_CODE_NOT_ALLOWED and
                    // code stays 8089, so the 16/192 branches below are skipped. Otherwise code
                    // becomes 16 when _onlineComEnable is NotUsed or OfflineScript, and 192 for
                    // any other mode, and the action follows it. The rewritten code then drives
                    // the access-denied reasons and the param2 check further down.
                    if (reader.Parameters.GetParamAsInt32("_pin") != 8)
                    {
                        result.Action = "ACCESS_CODE_NOT_ALLOWED";
                    }
                    else
                    {
                        code = isOnlineMode == OnlineMode.NotUsed || isOnlineMode == OnlineMode.OfflineScript ? 16 : 192;
                        result.Action = code.ToString();
                    }
                }

                // When osoba_id gave no user, numer is read as an unsigned access code and
                // resolved with findPersonByAccessCode. A value that doesn't parse, such as an
                // empty string, is only logged.
                if (user == null)
                {
                    ulong v;
                    if (ulong.TryParse(accessCode, out v))
                    {
                        user = v.findPersonByAccessCode();
                    }
                    else
                    {
                        Program.Log.WarnFormat("Can't parse access code: {0}", accessCode);
                    }
                }

                if (user != null)
                {
                    userEventForTransactionByAccessCode(result, user);
                }
                else
                {
                    // With no user found, param0 is replaced by the unknown-access-code text,
                    // overwriting any ACCESS_IN description set earlier.
                    result.SetParam("param0", string.Format(Resources.UnknownAccessCode, accessCode));
                }
            }
            else
            {
                var nodCardNum = sqlReader["numer"].ToString();
                var nodCardFacNum = sqlReader["prefix"].ToString();

                ulong facility;
                ulong card;
                // The configured CardConverter turns numer and prefix into the facility and card
                // numbers. These are used for filtering, user lookup and the event params.
                SprParser.Get().CardConverter.FromController(nodCardNum, nodCardFacNum, out card, out facility);

                if (code == 16 || code == 192)
                {
                    // _supress_cards is a ';'-separated list of "(facility)card" entries with
                    // spaces ignored. For example, " (12)345; (12)678" becomes "(12)345" and
                    // "(12)678", so a code 16 or 192 row for facility 12, card 678 returns the
                    // empty list and no event at all.
                    if (reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList().Contains(string.Format("({0}){1}", facility, card)))
                    {
                        Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", facility, card, reader.Parameters.GetParam("_supress_cards"));
                        return ret;
                    }
                }

                // Card lookup is used only when osoba_id did not yield a user.
                if (user == null)
                {
                    Program.Log.DebugFormat(
                        "Event code: {0}. Param osoba_id was empty! Try to find user by card ({1}){2}", result.Action,
                        facility, card);
                    user = SprParser.Get().FindUserByCard(facility, card);
                }

                if (addCardInfo)
                {
                    // param3 shows the raw prefix and numer from the row, for example "(41) 94",
                    // next to the converted values written by the CardConverter.
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(result, facility, card);
                    result.SetParam("param3", string.Format("({0}) {1}", nodCardFacNum, nodCardNum));
                }
            }

            // A pass with a known user is reported to the site-manager list for this controller,
            // with the reader's region_in. It is also reported to the suspicious-behaviour checker
            // with the event time.
            if (result.Action == "ACCESS_IN" && user != null)
            {
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value)
                    .OnPass(user, reader.Parameters.GetParam("region_in"));
                SuspiciousBehaviorChecker.Instance.OnPass(user, reader, eventTime);
            }

            // The else-if chain below runs at most one code-specific step per row. code here is
            // the value after any 8089 rewrite.
            if (code == 8041 && user != null) // Предъявлен заблокированный идентификатор
            {
                // When Increase on the blocked-person counter returns true for this reader and
                // user, the person is marked locked through a PERSON update message. The message
                // carries the lock time, formatted as yyyy-MM-dd HH-mm-ss, and the reader id.
                if (((IEvent8041Counter)BlockedPersonsCache.Inst).Increase(reader.IntellectId, user.Id))
                {
                    // Лочим юзера в интеллекте
                    var msgData = new Dictionary<string, object>()
                    {
                        {"is_locked", 1},
                        {"cyrovex_locked_time", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")},
                        {"cyrovex_locked_by_reader", reader.IntellectId},
                    };
                    _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, msgData));

                    // Добавим события static_library (CYROVEX_DRAREREX_APARTMENT) - LOCKED_BY_WRONG_PIN этому юзеру;
                    var result3 = new Msg(result.ToString());
                    result3.Action = "LOCKED_BY_WRONG_PIN";
                    ret.Add(result3);
                }
            }
            else if ((code >= 230 && code <= 232) || code == 8036 || code == 8037) // Полученный код цвета табельной карты 1/2/3, Ввод кода цвета табельной карты, Ввод кода цвета табельной карты
            {
                var sessId = sqlReader["sess_id"].ToString();
                if (!string.IsNullOrWhiteSpace(sessId))
                {
                    // The user from the osoba_id or card lookup is replaced here by the one found
                    // through sess_id. param0 and param1 then get that user's name and id.
                    if (!SprParser.Get().IntellectUsers.TryGetValue(sessId, out user))
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", sessId);
                    }
                    else if (user != null)
                    {
                        result.SetParam("param0", user.ToNiceString());
                        result.SetParam("param1", user.Id);
                    }
                }
            }
            else if (code == 207) // Считан цвет команды, резерв. Фильтр актуальный для системы: 2 выбора.
            {
                result.SetParam("param0", sqlReader["card_bits"].ToString());
            }
            else if (code == 8032) // Сработка виртуальных кнопок выхода. Запросы обработаны
            {
                // dane1 is handed to getVirtualReadersNames to build the description text.
                result.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
            }
            else if (code == 262) // Вскрытие двери
            {
                // Only sets the flag; nothing in these parsers clears it.
                DoorWasCracked = true;
            }
            else if (code == 244 && _autoReaderFwVersionUpdate) // Связь с контроллером восстановлена
            {
                // The firmware query is queued for the controller itself, not the reader. It only
                // happens when auto-update is on and link-lost events are not ignored for this
                // reader.
                _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType,
                    _dataHolder.Params.Value.SourceId, "GET_READER_FIRMWARE_INFO"));
            }
            else if (code == 16 || code == 192) // Проход разрешен. Выдан сигнал на исполнительное устройство | Предъявлен разрешённый идентификатор
            {
                // Reasons are collected only for a known user; without one, the event keeps its
                // existing param0.
                if (user != null)
                {
                    // A blocked user still gets the main event, with the extra
                    // USED_CARD_BY_LOCKED_PERSON copy added ahead of it.
                    if (user.IsBlocked)
                    {
                        // Добавим события static_library (CYROVEX_DRAREREX_APARTMENT) - USED_CARD_BY_LOCKED_PERSON этому юзеру;
                        var result3 = new Msg(result.ToString());
                        result3.Action = "USED_CARD_BY_LOCKED_PERSON";
                        ret.Add(result3);
                    }

                    var reactReason = sqlReader["d1"].ToString();
                    var reactReasons = new List<string>();
                    // d1 equal to "1" gives a single no-rights-to-disarm reason and the
                    // notAbsentPerson flag. It skips the access-state check, so the accessState
                    // param is not set in that case.
                    if (reactReason == "1")
                    {
                        reactReasons.Add(Resources.NoRightsToDisarm);
                        result.SetParamInt("notAbsentPerson", 1);
                    }
                    else
                    {
                        // The access state is worked out for this reader to explain the outcome,
                        // and each state listed in the switch adds one resource text.
                        var accessState = user.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true, ""/*реакция всегда случается при полном доступе*/);
                        switch (accessState)
                        {
                            case AccessState.UserBlocked:
                                reactReasons.Add(Resources.AccessStateUserBlocked);
                                break;
                            case AccessState.DateHasNotCome:
                                reactReasons.Add(Resources.AccessStateDateHasNotCome);
                                break;
                            case AccessState.CardExpired:
                                reactReasons.Add(Resources.AccessStateCardExpired);
                                break;
                            case AccessState.WrongAccessPoint:
                                reactReasons.Add(Resources.AccessStateWrongAccessPoint);
                                break;
                            case AccessState.WrongTimezone:
                                reactReasons.Add(Resources.AccessStateWrongTimezone);
                                break;
                            case AccessState.NeverLevel:
                                reactReasons.Add(Resources.AccessStateNeverLevel);
                                break;
                            case AccessState.WrongLevel:
                                reactReasons.Add(Resources.AccessStateWrongLevel);
                                break;
                            case AccessState.Antipassback:
                                reactReasons.Add(Resources.AccessStateAntipassback);
                                break;
                            case AccessState.IsHolidayToday:
                                reactReasons.Add(Resources.AccessStateHoliday);
                                break;
                            default:
                                // States not listed are explained from row data: code 192 uses
                                // _onlineComEnable and dane1, and code 16 adds the unknown-reason
                                // text.
                                if (code == 192)
                                {
                                    var onlineMode = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                                    switch (onlineMode)
                                    {
                                        // For modes 1 and 3, dane1 values 1, 3 and 20 map to their
                                        // own texts. Any other number maps to the antipassback
                                        // text with the raw value in brackets, so dane1 "7" gives
                                        // "<antipassback> [7]". A non-numeric dane1 gives the
                                        // plain antipassback text.
                                        case 1:
                                        case 3:
                                            uint offlineReact;
                                            if (uint.TryParse(sqlReader["dane1"].ToString(), out offlineReact))
                                            {
                                                switch (offlineReact)
                                                {
                                                    case 1:
                                                        reactReasons.Add(Resources.AccessStateSuspiciousBehavior);
                                                        break;
                                                    case 3:
                                                        reactReasons.Add(Resources.AccessStateAccessDeniedNoPin);
                                                        break;
                                                    case 20:
                                                        reactReasons.Add(Resources.AccessStateAccessCodeNotAllowed);
                                                        break;
                                                    default:
                                                        reactReasons.Add(Resources.AccessStateAntipassback + " [" + sqlReader["dane1"] + "]");
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                reactReasons.Add(Resources.AccessStateAntipassback);
                                            }
                                            break;
                                        // For modes 2 and 4, only dane1 values 1 and 2 add a
                                        // reason. Other values, and modes outside 1 to 4, add
                                        // none, so param0 is left unchanged.
                                        case 2:
                                        case 4:
                                            uint scriptOfflineReact;
                                            if (uint.TryParse(sqlReader["dane1"].ToString(), out scriptOfflineReact))
                                            {
                                                switch (scriptOfflineReact)
                                                {
                                                    case 1:
                                                        reactReasons.Add(Resources.AccessStateSuspiciousBehavior);
                                                        break;
                                                    case 2:
                                                        reactReasons.Add(Resources.RepeatedRequestCancelled);
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    reactReasons.Add(Resources.AccessStateUnknownReason);
                                }
                                break;
                        }
                        result.SetParam("accessState", accessState);
                    }

                    // Reasons are joined with spaces inside brackets and placed before any
                    // existing param0. For example, reasons A and B with param0 "X" give "[A B]
                    // X".
                    if (reactReasons.Count > 0)
                    {
                        var reactReasonStr = string.Format("[{0}]", string.Join(" ", reactReasons));
                        if (!string.IsNullOrWhiteSpace(result.GetParam("param0")))
                        {
                            reactReasonStr = reactReasonStr + " " + result.GetParam("param0");
                        }
                        result.SetParam("param0", reactReasonStr);
                    }
                }
            }

            // проверим на наличие _reason_and_param2_conditions
            if (_readerAndUserActionToParam2.Count > 0)
            {
                // события 16 и 192 проверяем всегда, остальные - только при ACCESS_IN
                if ((code == 16 || code == 192 || result.Action == "ACCESS_IN") && user != null)
                {
                    // The stored entry for this reader and user is consumed: TryRemove takes it
                    // out, so it applies to one event only. If another thread removes it between
                    // ContainsKey and TryRemove, param2 stays unset.
                    var param2key = GetParam2Key(result.SourceId, user.Id);
                    if (_readerAndUserActionToParam2.ContainsKey(param2key))
                    {
                        string param2;
                        if (_readerAndUserActionToParam2.TryRemove(param2key, out param2))
                        {
                            result.SetParam("param2", param2);
                        }
                    }
                }
            }

            // Readers flagged _accessAllowedForAllCards get that text in brackets in front of
            // whatever param0 holds after all the steps above.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                result.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, result.GetParam("param0")));
            }

            // result is added last, after any extra events.
            ret.Add(result);
            return ret;
        }

        /// <summary>
        /// Fills the person params for an access-code transaction. The user's name is appended to
        /// param0, or becomes it when param0 is blank, and param1 gets the id. card is cleared, and
        /// facility_code and param3 show the access-code label instead of card data.
        /// </summary>
        private static void userEventForTransactionByAccessCode(Msg result, User user)
        {
            if (string.IsNullOrWhiteSpace(result.GetParam("param0")))
            {
                result.SetParam("param0", user.GetNameAndSurname());
            }
            else
            {
                result.SetParam("param0",
                    string.Format("{0} {1}", result.GetParam("param0"), user.GetNameAndSurname()));
            }
            result.SetParam("param1", user.Id);
            result.SetParam("card", string.Empty);
            result.SetParam("facility_code", Resources.AccessCode);
            result.SetParam("param3", string.Format("({0})", Resources.AccessCode));
        }

        /// <summary>
        /// Builds one event on the controller's own source type and id, so special inputs are not
        /// tied to a reader object.
        /// </summary>
        private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
        {
            // ReSharper disable PossibleNullReferenceException
            var eventId = int.Parse(sqlReader["id"].ToString());
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            // ReSharper restore PossibleNullReferenceException
            var result = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());

            int readerAddress;
            // The action becomes "<name>_<code>" only when adres_czytnika parses and is a key in
            // _specialInputNumber2Name; for example, address 2 mapped to N with code 7 gives
            // "N_7". Otherwise it stays the plain code.
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out readerAddress))
            {
                if (_specialInputNumber2Name.ContainsKey(readerAddress))
                {
                    result.Action = string.Format("{0}_{1}", _specialInputNumber2Name[readerAddress], code);
                }
            }

            setDateAndTime(sqlReader, result);
            return result;
        }

        /// <summary>
        /// Maps a KONE DOP or COP close-result row onto the configured object in the controller's
        /// _kone_group. Every lookup that misses returns the empty list, so a row yields one event
        /// or none. d1 must equal, as text, the controller number of a group controller, and dane2
        /// must split on '_' into exactly five parts.
        /// </summary>
        private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
        {
            var ret = new List<Msg>();
            var koneGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null) return ret;

            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());

            // ReSharper disable PossibleNullReferenceException
            var con = sqlReader["d1"].ToString();
            // Part 1 is matched as the terminal id for code 8074 and as the elevator id for 8075.
            // Part 3 chooses the result, and part 0 is the floor id used in the description.
            var par = sqlReader["dane2"].ToString().Split('_');
            // ReSharper restore PossibleNullReferenceException
            if (par.Length != 5) return ret;

            // 0 - floorId
            // 1 - elevator/terminal device id
            // 2 - deviceKind
            // 3 - result
            // 4 - errorType

            var msgForController = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(
                s => Convert.ToString(getControllerNumber(s.SourceId)) == con);
            if (msgForController == null) return ret;

            // The bracketed controller objname ends every description built below.
            var controllerName = string.Format("[{0}]", msgForController.GetParam("objname"));

            string destSourceType, destSourceId, actionResult, actionReason;

            // Only codes 8074 and 8075 produce events, choosing the DOP or the COP list
            // respectively.
            switch (code)
            {
                case 8074:
                    destSourceType = "MELSANIA_KONE_GROUP_DOP";

                    var dop = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(
                        d => d.GetParam("_terminal_id") == par[1]);
                    if (dop == null) return ret;
                    destSourceId = dop.SourceId;
                    break;

                case 8075:
                    destSourceType = "MELSANIA_KONE_GROUP_COP";

                    var cop = koneGroupSettings["MELSANIA_KONE_GROUP_COP"].Find(
                        c => c.GetParam("_elevator_id") == par[1]);
                    if (cop == null) return ret;
                    destSourceId = cop.SourceId;
                    break;

                default:
                    return ret;
            }

            // Разбор результата работы
            switch (par[3])
            {
                // Result values other than "0", "1" and "2" produce no event.
                case "0":
                    actionResult = "ACCESS_CLOSE";
                    break;
                case "1":
                    actionResult = "ACCESS_CLOSE_TIMEOUT";
                    break;
                case "2":
                    actionResult = "ACCESS_CLOSE_DENIED";
                    break;

                default:
                    return ret;
            }

            // Формирование описания события
            if (par[3] == "1")
            {
                // A timeout description is just the controller name, while other results name the
                // floor. For example, dane2 '1_0_1_2_0' with code 8074 picks the DOP with
                // _terminal_id "0" and gives ACCESS_CLOSE_DENIED. Its text is "<floor objname>
                // [<controller>]" when floor "1" is configured, otherwise "1 [<controller>]".
                actionReason = controllerName;
            }
            else
            {
                var floorMsg = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(
                    f => f.GetParam("_floor_id") == par[0]);
                if (floorMsg == null)
                {
                    actionReason = string.Format("{0} {1}", par[0], controllerName);
                }
                else
                {
                    var deviceTypeRes = string.Empty;

                    actionReason = string.Format("{0}{1} {2}", floorMsg.GetParam("objname"), deviceTypeRes, controllerName);
                }
            }

            // пример события: kod_zdarzenia=8074 dane2='1_0_1_0_0' numer=0 prefix=0 d1=00 d2=0 adres_czytnika=0
            // пример события: kod_zdarzenia=8074 dane2='1_0_1_2_0' numer=0 prefix=0 d1=00 d2=0 adres_czytnika=0
            // пример события: kod_zdarzenia=8075 dane2='1_1_4_0_0' numer=94 prefix=41 d1=02 d2=120 adres_czytnika=0
            // пример события: kod_zdarzenia=8075 dane2='1_4_4_0_0' numer=94 prefix=41 d1=02 d2=120 adres_czytnika=0
            // пример события: kod_zdarzenia=8075 dane2='1_8_4_0_0' numer=59 prefix=71 d1=02 d2=120 adres_czytnika=0

            var cardNum = sqlReader["numer"].ToString();
            var cardFacNum = sqlReader["prefix"].ToString();

            var ev = new Msg(destSourceType, destSourceId, actionResult);
            setDateAndTime(sqlReader, ev);
            ev.SetParam("param0", actionReason);
            // Card params are added only when both numer and prefix are non-empty.
            if (cardNum != string.Empty && cardFacNum != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(cardNum, cardFacNum, ev);
            }
            ret.Add(ev);

            return ret;
        }

        /// <summary>
        /// Maps an RCGIF row for a KONE group onto the DOP whose _terminal_id matches the first
        /// part of dane1, and names the controller found through d1. A miss in the group,
        /// controller or DOP lookups, a non-numeric result part, or result 9 all give an empty
        /// list. Otherwise one RCGIF_OK or RCGIF_ERROR event is returned.
        /// </summary>
        private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
        {
            var ret = new List<Msg>();

            // ReSharper disable PossibleNullReferenceException
            var evriDorId = sqlReader["d1"].ToString();
            // ReSharper restore PossibleNullReferenceException
            var koneGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null) return ret;

            var msgForController = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(
                c => Convert.ToString(getControllerNumber(c.SourceId)) == evriDorId);
            if (msgForController == null) return ret;

            var controllerName = msgForController.GetParam("objname");

            // src_data[6] - show_data:
            // 1) BYTE - number_block;
            // 2) BYTE - number_elevator;
            // 3) BYTE - res_execute;
            // 4) BYTE - destination_floor;
            // 5) BYTE - side_car;
            // 6) BYTE - error_type;
            // 7) BYTE - atu_result;
            // 8) BYTE - the_call_from_outside;

            var par = sqlReader["dane1"].ToString().Split('_');
            // dane1 is split on '_': part 0 is the terminal id and part 2 the execution result. A
            // successful result also reads parts 3, 8 and 9, so it needs at least ten parts, and
            // fewer make the indexing throw.
            var dopTermId = par[0];

            var destMsg = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(
                    d => d.GetParam("_terminal_id") == dopTermId);
            if (destMsg == null) return ret;
            
            int execResult;
            if (!int.TryParse(par[2], out execResult)) return ret;

            string drarerexAction;
            string message;

            if (execResult == 0)
            {
                drarerexAction = "RCGIF_OK";

                // ReSharper disable StringLiteralTypo
                var elevatorNum = par[3];
                var destFloorId = par[8];
                var destFloor = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == destFloorId);
                var floorName = string.Empty;
                if (destFloor != null) floorName = destFloor.GetParam("objname");
                var sideCarNum = par[9];
                var sideCar = string.Empty;
                // Side values "0", "1" and "255" add a label with a leading space; any other value
                // adds nothing.
                switch (sideCarNum)
                {
                    case "0": sideCar = string.Format(" {0}", Resources.RCGIF_FrontSide); break;
                    case "1": sideCar = string.Format(" {0}", Resources.RCGIF_RearSide); break;
                    case "255": sideCar = string.Format(" {0}", Resources.RCGIF_Undefined); break;
                }
                var withinGroup = string.Empty;
                // With floor F, front side and elevator 4 on controller C, the text is "F <front
                // label>, Elevator: 4 [C]". An unknown floor makes the text start at the side
                // label or the comma.
                message = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", elevatorNum, controllerName, floorName, withinGroup, sideCar);
                // ReSharper restore StringLiteralTypo
            }
            else
            {
                drarerexAction = "RCGIF_ERROR";

                // Result codes 1–8 and 50–58 map to their own resource texts, and 9 drops the row.
                // Any other code is formatted into the generic RCGIF_ERROR text with its number.
                switch (execResult)
                {
                    case 1: message = Resources.RCGIF_ERROR1; break;
                    case 2: message = Resources.RCGIF_ERROR2; break;
                    case 3: message = Resources.RCGIF_ERROR3; break;
                    case 4: message = Resources.RCGIF_ERROR4; break;
                    case 5: message = Resources.RCGIF_ERROR5; break;
                    case 6: message = Resources.RCGIF_ERROR6; break;
                    case 7: message = Resources.RCGIF_ERROR7; break;
                    case 8: message = Resources.RCGIF_ERROR8; break;
                    case 9: return ret;
                    
                    case 50: message = Resources.RCGIF_ERROR50; break;
                    case 51: message = Resources.RCGIF_ERROR51; break;
                    case 52: message = Resources.RCGIF_ERROR52; break;
                    case 53: message = Resources.RCGIF_ERROR53; break;
                    case 54: message = Resources.RCGIF_ERROR54; break;
                    case 55: message = Resources.RCGIF_ERROR55; break;
                    case 56: message = Resources.RCGIF_ERROR56; break;
                    case 57: message = Resources.RCGIF_ERROR57; break;
                    case 58: message = Resources.RCGIF_ERROR58; break;

                    default:
                        message = string.Format(Resources.RCGIF_ERROR, execResult);
                        break;
                }
            }

            var cardNum = sqlReader["numer"].ToString();
            var cardFacNum = sqlReader["prefix"].ToString();
            
            var ev = new Msg(destMsg.SourceType, destMsg.SourceId, drarerexAction);
            setDateAndTime(sqlReader, ev);
            ev.SetParam("param0", message);
            // As in the DOP/COP parser, card params are added only when both numer and prefix are
            // non-empty.
            if (cardNum != string.Empty && cardFacNum != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(cardNum, cardFacNum, ev);
            }
            ret.Add(ev);

            return ret;
        }
    }
}
