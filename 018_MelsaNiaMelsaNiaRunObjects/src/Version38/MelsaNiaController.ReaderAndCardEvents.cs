/*
 * Converts event rows read through a MySqlDataReader into Msg objects, with one method for each
 * kind of row. Reader and card rows are matched to a configured reader by address and given an
 * action and card data. They are then enriched with user names, denial reasons and pending param2
 * text, and passes are also reported to the site manager and the suspicious-behavior checker.
 * Special input rows become one Msg from the controller itself, while the two elevator-group
 * methods resolve the controller, terminal, car and floor from the group settings named by a
 * controller parameter. Each method stamps the row's time through setDateAndTime and returns an
 * empty list when a lookup it needs fails.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.RosterUser;
using MelsaNia.MelsaNiaRun.Objects.Settings;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Builds the messages for one reader or card row. The list is empty when the reader is
        /// unknown, the event is filtered by a reader setting or the card is suppressed. Otherwise
        /// it holds the main Msg, preceded on codes 16 and 192 by a USED_CARD_BY_LOCKED_PERSON
        /// message for each blocked user owning the card. addCardInfo controls only whether
        /// facility and card are written into the message; the card is still converted and used for
        /// pass tracking and user matching either way.
        /// </summary>
        List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, Boolean addCardInfo)
        {
            var r = Int32.Parse(sqlReader["id"].ToString());
            var code = Int32.Parse(sqlReader["kod_zdarzenia"].ToString());
            var rAddress = Int32.Parse(sqlReader["adres_czytnika"].ToString());
            // The row is tied to a configured reader by its bus address. Without a match there is
            // no IntellectType or IntellectId to address the message, so the row is logged and
            // dropped.
            var reader = findReaderByAddress(rAddress);
            if (reader == null)
            {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", r, rAddress, code);
                return new List<Msg>();
            }
            // Readers with _ignore_link_lost set drop codes 217 and 244 entirely, before any
            // message is built or any pass is processed.
            if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
            {
                if (code == 217 || code == 244)
                {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", rAddress, code);
                    return new List<Msg>();
                }
            }
            var msg = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);

            // Codes found in _accessInEventCodeToDescr become the generic ACCESS_IN action,
            // carrying the description in param0 and the raw code in user_param_double. Every
            // other code is passed on as its decimal string as the action.
            if (_accessInEventCodeToDescr.ContainsKey(code))
            {
                msg.Action = "ACCESS_IN";
                msg.SetParam("param0", _accessInEventCodeToDescr[code]);
                msg.SetParam("user_param_double", code);
            }
            else
                msg.Action = code.ToString();

            var cardNum = sqlReader["numer"].ToString();
            var cardPrefix = sqlReader["prefix"].ToString();

            ulong prefix, card;
            // Converts the raw number and prefix strings into the numeric facility and card values
            // that the later matching against user cards compares with.
            SprParser.Get().CardConverter.FromController(cardNum, cardPrefix, out card, out prefix);
            if (addCardInfo)
            {
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, prefix, card);
                // param3 shows the card as "(prefix) card", so prefix 12 and card 345 give "(12)
                // 345".
                msg.SetParam("param3", string.Format("({0}) {1}", prefix, card));
            }

            // setDateAndTime stamps the message and returns the event time, which the
            // suspicious-behavior checker needs below.
            var xtime = setDateAndTime(sqlReader, msg);

            if (msg.Action == "ACCESS_IN")
            {
                // Passes are reported to this controller's site manager with the reader's
                // region_in parameter, and to the suspicious-behavior checker with the event time.
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(prefix, card, reader.Parameters.GetParam("region_in"));
                SuspiciousBehaviorChecker.Instance.OnPass(prefix, card, reader, xtime);
            }

            if ((code >= 230 && code <= 232) || code == 8036 || code == 8037)
            {
                // For these codes the row's sess_id is looked up as a key in IntellectUsers. A hit
                // replaces param0 with "Name [Id]" and puts the id in param1; a miss is only
                // logged.
                var sessId = sqlReader["sess_id"].ToString();
                if (!string.IsNullOrEmpty(sessId))
                {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(sessId, out user))
                    {
                        msg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
                        msg.SetParam("param1", user.Id);
                    }
                    else
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", sessId);
                }
            }

            if (code == 207)
                msg.SetParam("param0", sqlReader["card_bits"].ToString());

            if (code == 8032)
                msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));

            // Code 262 only sets the controller's DoorWasCracked flag; the message itself is still
            // built as usual.
            if (code == 262)
                DoorWasCracked = true;

            var messages = new List<Msg>();
            // Codes 16 and 192 are the denied passes, which the suppression log calls access
            // denied events. They go through suppression filtering and get per-user denial
            // reasons.
            if (code == 16 || code == 192)
            {
                {
                    // _supress_cards is a semicolon list that has all spaces removed and is
                    // matched against the raw row strings. For example, "(12)345; (1)7" yields
                    // "(12)345" and "(1)7", so a row with prefix 12 and number 345 returns the
                    // empty list and produces no event at all.
                    List<string> suppressedCards = reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(new[] { ';' }).ToList();
                    if (suppressedCards.Contains(string.Format("({0}){1}", cardPrefix, cardNum)))
                    {
                        Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", cardPrefix, cardNum, reader.Parameters.GetParam("_supress_cards"));
                        return messages;
                    }
                }
                // Every user whose cards include this facility and code is processed. With more
                // than one such user, the later user finds the earlier bracketed reasons in param0
                // and wraps them again.
                foreach (var user in SprParser.Get().IntellectUsers)
                {
                    bool isRightCard = user.Value.Cards.Any(c => c.Facility == prefix && c.Code == card);
                    if (isRightCard)
                    {
                        // Проверяем пользователя карты на блокировку.
                        if (user.Value.IsBlocked)
                        {
                            // The extra message copies msg as it stands at this point, so it
                            // carries the card and time data but none of the reasons added
                            // afterwards.
                            var badMsg = new DRAREREX.Misc.Msg(msg.ToString())
                            {
                                Action = "USED_CARD_BY_LOCKED_PERSON",
                            };
                            messages.Add(badMsg);
                        }
                        string d1 = sqlReader["d1"].ToString();
                        var reasons = new List<string>();
                        // A d1 value of "1" skips the access check. The reason becomes missing
                        // disarm rights and notAbsentPerson is set to 1, with no accessState
                        // parameter recorded.
                        if (d1 == "1")
                        {
                            // У этой карты нет прав для снятия с охраны.
                            reasons.Add(Resources.NoRightsToDisarm);
                            msg.SetParamInt("notAbsentPerson", 1);
                        }
                        else
                        {
                            // The user's own access state for this reader decides the reason; only
                            // states not listed here fall through to the row's cause data.
                            var accessState = user.Value.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true, "");
                            switch (accessState)
                            {
                                case AccessState.UserBlocked:
                                    reasons.Add(Resources.AccessStateUserBlocked);
                                    break;
                                case AccessState.DateHasNotCome:
                                    reasons.Add(Resources.AccessStateDateHasNotCome);
                                    break;
                                case AccessState.CardExpired:
                                    reasons.Add(Resources.AccessStateCardExpired);
                                    break;
                                case AccessState.WrongAccessPoint:
                                    reasons.Add(Resources.AccessStateWrongAccessPoint);
                                    break;
                                case AccessState.WrongTimezone:
                                    reasons.Add(Resources.AccessStateWrongTimezone);
                                    break;
                                case AccessState.NeverLevel:
                                    reasons.Add(Resources.AccessStateNeverLevel);
                                    break;
                                case AccessState.WrongLevel:
                                    reasons.Add(Resources.AccessStateWrongLevel);
                                    break;
                                case AccessState.Antipassback:
                                    reasons.Add(Resources.AccessStateAntipassback);
                                    break;
                                case AccessState.IsHolidayToday:
                                    reasons.Add(Resources.AccessStateHoliday);
                                    break;
                                default:
                                    // For code 192 with an unlisted state, the reason depends on
                                    // the reader's _onlineComEnable mode and on the cause number
                                    // in dane1. Any mode value other than 1 or 2 adds nothing.
                                    if (code == 192)
                                    {
                                        int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                                        // Mode 1: cause 1 means suspicious behavior and cause 3
                                        // means a missing PIN; any other cause, or an unparsable
                                        // one, is reported as antipassback.
                                        if (onlineComEnable == 1)
                                        {
                                            int cause;
                                            if (int.TryParse(sqlReader["dane1"].ToString(), out cause))
                                            {
                                                switch (cause)
                                                {
                                                    case 1:
                                                        reasons.Add(Resources.AccessStateSuspiciousBehavior);
                                                        break;
                                                    case 3:
                                                        reasons.Add(Resources.AccessStateAccessDeniedNoPin);
                                                        break;
                                                    default:
                                                        reasons.Add(Resources.AccessStateAntipassback);
                                                        break;
                                                }
                                            }
                                            else
                                            {
                                                reasons.Add(Resources.AccessStateAntipassback);
                                            }
                                        }
                                        else if (onlineComEnable == 2)
                                        {
                                            // Mode 2: cause 1 means suspicious behavior and cause
                                            // 2 means a cancelled repeated request, while other
                                            // causes add no reason. The breaks here leave the
                                            // switch, so accessState is still recorded.
                                            int cause;
                                            if (!int.TryParse(sqlReader["dane1"].ToString(), out cause))
                                                break;
                                            if (cause == 1)
                                                reasons.Add(Resources.AccessStateSuspiciousBehavior);
                                            else if (cause == 2)
                                                reasons.Add(Resources.RepeatedRequestCancelled);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Code 16 with an unlisted state gets the generic
                                        // unknown-reason text.
                                        reasons.Add(Resources.AccessStateUnknownReason);
                                    }

                                    break;
                            }
                            msg.SetParam("accessState", accessState);
                        }
                        // Any text already in param0, such as the ACCESS_IN description, goes
                        // after the reasons, and all are joined by spaces inside brackets. For
                        // example, reasons "A" and "B" with param0 "C" give "[A B C]".
                        string p0 = msg.GetParam("param0");
                        if (!String.IsNullOrEmpty(p0))
                        {
                            reasons.Add(p0);
                        }
                        if (reasons.Any())
                        {
                            msg.SetParam("param0", "[" + String.Join(" ", reasons.ToArray()) + "]");
                        }
                    }
                }

            }
            // Pending param2 texts are keyed by reader source and user id, using the first user
            // who owns the card. TryRemove consumes the entry, so a stored text is attached to one
            // message only.
            if (_readerAndUserActionToParam2.Count() > 0)
            {
                if (code == 16 || code == 192 || msg.Action == "ACCESS_IN")
                {
                    IEnumerable<KeyValuePair<string, User>> guard = SprParser.Get().IntellectUsers.Where(u => u.Value.Cards.Any(c => c.Facility == prefix && c.Code == card));

                    if (guard != null && guard.Count() > 0)
                    {
                        User guardValue = guard.First().Value;
                        if (guardValue != null)
                        {
                            var paramKey = GetParam2Key(msg.SourceId, guardValue.Id);
                            string param2;
                            if (_readerAndUserActionToParam2.ContainsKey(paramKey) && _readerAndUserActionToParam2.TryRemove(paramKey, out param2))
                            {
                                msg.SetParam("param2", param2);
                            }
                        }
                    }
                }
            }
            // The reader setting _accessAllowedForAllCards prefixes the final param0 after reasons
            // and user data have been applied, giving "[notice] [A B]", for example.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
                msg.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, msg.GetParam("param0")));
            // The main message is added last, so any locked-person messages come before it in the
            // list.
            messages.Add(msg);

            return messages;
        }

        /// <summary>
        /// Builds one message for a special-input row, addressed to the controller itself rather
        /// than to a reader. The action is the event code, or "name_code" when the row's
        /// reader-address column parses to a number listed in _specialInputNumber2Name; for
        /// example, number 2 named "X" with code 5 gives "X_5".
        /// </summary>
        Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
        {
            Int32.Parse(sqlReader["id"].ToString());
            var code = Int32.Parse(sqlReader["kod_zdarzenia"].ToString());
            var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
            int number;
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out number))
            {
                if (_specialInputNumber2Name.ContainsKey(number))
                {
                    msg.Action = string.Format("{0}_{1}", _specialInputNumber2Name[number], code);
                }
            }
            setDateAndTime(sqlReader, msg);
            return msg;
        }

        /// <summary>
        /// Turns a close event from a group terminal or car panel into at most one message. The
        /// controller is found by comparing the row's d1 with each group controller's number, and
        /// dane2 must split on '_' into exactly five fields. Code 8074 looks the terminal up by
        /// field 1 as _terminal_id, code 8075 looks the car panel up by field 1 as _elevator_id,
        /// and any other code gives nothing.
        /// </summary>
        List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
        {
            var msgs = new List<DRAREREX.Misc.Msg>();

            var forKoneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(this._dataHolder.Params.Value.GetParam("_kone_group"));
            // No settings for this controller's group means no message.
            if (forKoneGroup == null)
                return msgs;

            var code = Int32.Parse(sqlReader["kod_zdarzenia"].ToString());
            var d1 = sqlReader["d1"].ToString(); // номер контролллера KONE


            // родительский контроллер
            var forKC = forKoneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId).ToString() == d1.ToString());
            if (forKC == null)
                return msgs;

            // The controller's name is bracketed here for use as the location suffix, for example
            // "[Main]".
            var controllerName = string.Format("[{0}]", forKC.GetParam("objname"));


            var dane2 = sqlReader["dane2"].ToString();
            string[] parts = dane2.Split('_');
            if (parts.Length != 5)
                return msgs;


            // DopController or CopController
            string sourceType;
            string sourceId;
            if (code == 8074)
            {
                sourceType = "MELSANIA_KONE_GROUP_DOP";
                var forDOP = forKoneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == parts[1]);
                if (forDOP == null)
                    return msgs;

                sourceId = forDOP.SourceId;
            }
            else if (code == 8075)
            {
                sourceType = "MELSANIA_KONE_GROUP_COP";
                var forCOP = forKoneGroup["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == parts[1]);
                if (forCOP == null)
                    return msgs;

                sourceId = forCOP.SourceId;
            }
            else
            {
                return msgs;
            }


            // Action
            string flActCode = parts[3];
            string action;
            string location;
            switch (flActCode)
            {
                case "0":
                case "2":
                    if (parts[3] == "0")
                    {
                        action = "ACCESS_CLOSE";
                    }
                    else
                    {
                        action = "ACCESS_CLOSE_DENIED";
                    }

                    // location
                    var forFL = forKoneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == parts[0]);
                    if (forFL == null)
                    {
                        location = string.Format("{0} {1}", parts[0], controllerName);
                    }
                    else
                    {
                        var isRearDoorTxt = "";

                        location = string.Format("{0}{1} {2}", forFL.GetParam("objname"), isRearDoorTxt, controllerName);
                    }

                    break;

                case "1":
                    action = "ACCESS_CLOSE_TIMEOUT";

                    // location
                    location = controllerName;
                    break;

                default:        // выход из функции
                    return msgs;
            }



            var cardNum = sqlReader["numer"].ToString();
            var cardPrefix = sqlReader["prefix"].ToString();


            var msg = new DRAREREX.Misc.Msg(sourceType, sourceId, action);
            setDateAndTime(sqlReader, msg);

            msg.SetParam("param0", location);
            // Card data is added only when both number and prefix are non-empty.
            if (cardNum != string.Empty && cardPrefix != string.Empty)
            {
                MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().CardConverter.FromControllerToEvent(cardNum, cardPrefix, msg);
            }

            msgs.Add(msg);

            return msgs;
        }

        /// <summary>
        /// Turns an elevator call result row into at most one message, sent from the terminal that
        /// placed the call. The controller is matched by d1, and dane1 is split on '_' with field 0
        /// as the terminal id and field 2 as the status number read into startFloor. A status of 0
        /// means the call succeeded; anything else selects an error text.
        /// </summary>
        List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
        {
            var msgs = new List<DRAREREX.Misc.Msg>();
            // получаем группу контроллера
            var evriDorId = sqlReader["d1"].ToString();
            var forKoneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(this._dataHolder.Params.Value.GetParam("_kone_group"));
            if (forKoneGroup == null)
                return msgs;

            // родительский контроллер
            var forKC = forKoneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId).ToString() == evriDorId);
            if (forKC == null)
                return msgs;

            var controllerName = forKC.GetParam("objname");



            var d1 = sqlReader["dane1"].ToString().Split('_');

            var dopTermId = d1[0];   // Terminal ID

            var forDOP = forKoneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == dopTermId);
            if (forDOP == null)
                return msgs;


            int startFloor;
            // A non-numeric status field means no message.
            if (!int.TryParse(d1[2], out startFloor))
                return msgs;



            string action;
            string info;
            // Отправка приказа успешна
            if (startFloor == 0)
            {
                action = "RCGIF_OK";

                // On success, field 3 is shown as the elevator, field 8 is the destination floor
                // id and field 9 is the door side, so dane1 needs at least ten fields on this
                // path.
                var findId = d1[3];
                var destFloorId = d1[8];
                var forFL = forKoneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == destFloorId);
                var destFloorName = string.Empty;
                if (forFL != null)
                {
                    destFloorName = forFL.GetParam("objname");
                }

                var doorSide = d1[9];
                string doorSideTxt;
                // Door sides "0", "1" and "255" map to the front, rear and undefined texts with a
                // leading space; other values add nothing.
                switch (doorSide)
                {
                    case "0":
                        doorSideTxt = string.Format(" {0}", Resources.RCGIF_FrontSide);
                        break;
                    case "1":
                        doorSideTxt = string.Format(" {0}", Resources.RCGIF_RearSide);
                        break;
                    case "255":
                        doorSideTxt = string.Format(" {0}", Resources.RCGIF_Undefined);
                        break;
                    default:
                        doorSideTxt = string.Empty;
                        break;
                }

                var floorSideTxt = string.Empty;

                // The info text reads "FloorDoorSide, Elevator: id [Controller]"; an unknown floor
                // leaves the floor name empty.
                info = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", findId, controllerName, destFloorName, floorSideTxt, doorSideTxt);
            }
            // Ошибка отправки приказа
            else
            {
                action = "RCGIF_ERROR";

                // Known statuses map to their own resource text, status 9 produces no message at
                // all, and any other number is formatted into the generic RCGIF_ERROR text.
                switch (startFloor)
                {
                    case 1:
                        info = Resources.RCGIF_ERROR1;
                        break;
                    case 2:
                        info = Resources.RCGIF_ERROR2;
                        break;
                    case 3:
                        info = Resources.RCGIF_ERROR3;
                        break;
                    case 4:
                        info = Resources.RCGIF_ERROR4;
                        break;
                    case 5:
                        info = Resources.RCGIF_ERROR5;
                        break;
                    case 6:
                        info = Resources.RCGIF_ERROR6;
                        break;
                    case 7:
                        info = Resources.RCGIF_ERROR7;
                        break;
                    case 8:
                        info = Resources.RCGIF_ERROR8;
                        break;
                    case 9:
                        return msgs;
                    case 50:
                        info = Resources.RCGIF_ERROR50;
                        break;
                    case 51:
                        info = Resources.RCGIF_ERROR51;
                        break;
                    case 52:
                        info = Resources.RCGIF_ERROR52;
                        break;
                    case 53:
                        info = Resources.RCGIF_ERROR53;
                        break;
                    case 54:
                        info = Resources.RCGIF_ERROR54;
                        break;
                    case 55:
                        info = Resources.RCGIF_ERROR55;
                        break;
                    case 56:
                        info = Resources.RCGIF_ERROR56;
                        break;
                    case 57:
                        info = Resources.RCGIF_ERROR57;
                        break;
                    case 58:
                        info = Resources.RCGIF_ERROR58;
                        break;
                    default:
                        info = string.Format(Resources.RCGIF_ERROR, startFloor);
                        break;
                }
            }


            var cardNum = sqlReader["numer"].ToString();
            var cardPrefix = sqlReader["prefix"].ToString();


            // The message source is the terminal's own type and id, and card data is attached only
            // when both number and prefix are present.
            var msg = new DRAREREX.Misc.Msg(forDOP.SourceType, forDOP.SourceId, action);
            setDateAndTime(sqlReader, msg);

            msg.SetParam("param0", info);
            if (cardNum != string.Empty && cardPrefix != string.Empty)
            {
                MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().CardConverter.FromControllerToEvent(cardNum, cardPrefix, msg);
            }

            msgs.Add(msg);

            return msgs;
        }
    }
}
