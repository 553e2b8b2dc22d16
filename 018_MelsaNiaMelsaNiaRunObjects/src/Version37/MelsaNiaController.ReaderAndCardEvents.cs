/*
 * Turns rows from a MySQL event table into Msg objects for card readers, special controller inputs
 * and KONE elevator group devices. Each parser reads columns such as kod_zdarzenia,
 * adres_czytnika, numer, prefix, d1, dane1 and dane2 from the reader's current row, builds its
 * Msg, then stamps it with setDateAndTime. Reader events are matched to a reader by address. They
 * are mapped to ACCESS_IN or to their raw code, reported to the site manager and to the suspicious
 * behavior checker, and for codes 16 and 192 they get denial reasons taken from the access state
 * of users who own the card. The KONE parsers look up controller, DOP, COP and floor objects in
 * group settings from Storage, keyed by the controller's _kone_group parameter, and return an
 * empty list when any lookup fails.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37 {
    using DRAREREX.Misc;
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;
    using MySql.Data.MySqlClient;
    using log4net;
    using MelsaNia.MelsaNiaRun.Objects.KONE;
    using MelsaNia.MelsaNiaRun.Properties;
    using MelsaNia.MelsaNiaRun.UsersStorage;

    public partial class MelsaNiaController : IVersionSpecific {
        /// <summary>
        /// Returns an empty list for an unknown reader address, for a code dropped by
        /// _ignore_link_lost and for a card in _supress_cards. Otherwise the main msg comes last,
        /// after one USED_CARD_BY_LOCKED_PERSON copy for each blocked user who holds the card.
        /// int.Parse throws when id, kod_zdarzenia or adres_czytnika is not numeric.
        /// </summary>
        private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo) {
            ulong facilityCode;
            ulong card;
            int eventId = int.Parse(sqlReader["id"].ToString());
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            int controllerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
            BaseReader reader = findReaderByAddress(controllerAddress);
            if (reader == null) {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", eventId, controllerAddress, eventCode);
                return new List<Msg>();
            }
            // When the reader's _ignore_link_lost flag is set, only codes 217 and 244 are dropped;
            // every other code goes on.
            if (reader.Parameters.GetParamAsBool("_ignore_link_lost")) {
                if (eventCode == 217 || eventCode == 244) {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", controllerAddress, eventCode);
                    return new List<Msg>();
                }
            }
            // The action starts empty and is always replaced below. Codes found in
            // _accessInEventCodeToDescr become ACCESS_IN, with their description in param0 and the
            // raw code in user_param_double. Any other code becomes its own number as text, so
            // code 5 gives action "5".
            Msg msg = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);
            if (_accessInEventCodeToDescr.ContainsKey(eventCode)) {
                msg.Action = "ACCESS_IN";
                msg.SetParam("param0", _accessInEventCodeToDescr[eventCode]);
                msg.SetParam("user_param_double", eventCode);
            }
            else {
                msg.Action = eventCode.ToString();
            }
            string cardNumber = sqlReader["numer"].ToString();
            string facilityCodeStr = sqlReader["prefix"].ToString();
            // The conversion runs even when addCardInfo is false, because card and facilityCode
            // are still needed for pass tracking and for matching users' cards in the denial
            // branch.
            SprParser.Get().CardConverter.FromController(cardNumber, facilityCodeStr, out card, out facilityCode);
            if (addCardInfo) {
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
                // For facility 12 and card 3456, param3 becomes "(12) 3456".
                msg.SetParam("param3", string.Format("({0}) {1}", facilityCode, card));
            }
            // The returned date is passed to the suspicious behavior checker below.
            DateTime date = setDateAndTime(sqlReader, msg);
            if (msg.Action == "ACCESS_IN") {
                // Only ACCESS_IN events count as passes. Both the site manager for this controller
                // and the suspicious behavior checker receive the converted facility and card, and
                // the site manager also gets the reader's region_in parameter.
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(facilityCode, card, reader.Parameters.GetParam("region_in"));
                SuspiciousBehaviorChecker.Instance.OnPass(facilityCode, card, reader, date);
            }
            // For codes 230 to 232, 8036 and 8037, a non-empty sess_id is looked up in
            // IntellectUsers. A hit replaces param0 with "Name [Id]", for example "Guard [7]" for
            // Id 7, and this overwrites any ACCESS_IN description. A miss only logs a warning.
            if (eventCode >= 230 && eventCode <= 232 || (eventCode == 8036 || eventCode == 8037)) {
                string sessionId = sqlReader["sess_id"].ToString();
                if (!string.IsNullOrEmpty(sessionId)) {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(sessionId, out user)) {
                        msg.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
                        msg.SetParam("param1", user.Id);
                    }
                    else {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", sessionId);
                    }
                }
            }
            // Code 207 puts the raw card_bits column into param0.
            if (eventCode == 207) {
                msg.SetParam("param0", sqlReader["card_bits"].ToString());
            }
            // Code 8032 puts the names that getVirtualReadersNames derives from dane1 into param0.
            if (eventCode == 8032) {
                msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
            }
            // Code 262 sets the shared DoorWasCracked flag; nothing in this method clears it
            // again.
            if (eventCode == 262) {
                DoorWasCracked = true;
            }
            List<Msg> result = new List<Msg>();
            // Codes 16 and 192 are checked against the reader's _supress_cards list first. The
            // list has its spaces removed and is split on ';', then compared with the raw
            // "(prefix)numer" strings rather than the converted values. With "(1) 100; (2)200", a
            // row with prefix "1" and numer "100" matches, and no message at all is returned.
            if (eventCode == 16 || eventCode == 192) {
                if (reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(new[] { ';' }).ToList().Contains(string.Format("({0}){1}", facilityCodeStr, cardNumber))) {
                    Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", facilityCodeStr, cardNumber, reader.Parameters.GetParam("_supress_cards"));
                    return result;
                }
                // Every user who has a card with the same converted facility and code is
                // processed. Each match reads param0 back and appends it after its own reasons, so
                // the text from an earlier match is wrapped again.
                foreach (KeyValuePair<string, User> dictionaryEntry in SprParser.Get().IntellectUsers) {
                    if (dictionaryEntry.Value.Cards.Any(delegate (User.Card card1) { return card1.Facility == facilityCode && card1.Code == card; })) {
                        if (dictionaryEntry.Value.IsBlocked) {
                            // The copy is built from msg's string form at this point, so it has
                            // the Action override but keeps param0 from before any denial reasons
                            // are added.
                            Msg lockedMsg = new Msg(msg.ToString()) {
                                Action = "USED_CARD_BY_LOCKED_PERSON"
                            };
                            result.Add(lockedMsg);
                        }
                        string reasonCode = sqlReader["d1"].ToString();
                        List<string> descriptions = new List<string>();
                        // When d1 is "1", the reason is NoRightsToDisarm and notAbsentPerson is
                        // set to 1. The access state check is skipped and no accessState parameter
                        // is set.
                        if (reasonCode == "1") {
                            descriptions.Add(Resources.NoRightsToDisarm);
                            msg.SetParamInt("notAbsentPerson", 1);
                        }
                        else {
                            // Each recognised AccessState adds its matching resource string. The
                            // default branch covers every state not listed here.
                            AccessState state = dictionaryEntry.Value.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true, "");
                            switch (state) {
                                case AccessState.UserBlocked:
                                    descriptions.Add(Resources.AccessStateUserBlocked);
                                    break;
                                case AccessState.DateHasNotCome:
                                    descriptions.Add(Resources.AccessStateDateHasNotCome);
                                    break;
                                case AccessState.CardExpired:
                                    descriptions.Add(Resources.AccessStateCardExpired);
                                    break;
                                case AccessState.WrongAccessPoint:
                                    descriptions.Add(Resources.AccessStateWrongAccessPoint);
                                    break;
                                case AccessState.WrongTimezone:
                                    descriptions.Add(Resources.AccessStateWrongTimezone);
                                    break;
                                case AccessState.NeverLevel:
                                    descriptions.Add(Resources.AccessStateNeverLevel);
                                    break;
                                case AccessState.WrongLevel:
                                    descriptions.Add(Resources.AccessStateWrongLevel);
                                    break;
                                case AccessState.Antipassback:
                                    descriptions.Add(Resources.AccessStateAntipassback);
                                    break;
                                case AccessState.IsHolidayToday:
                                    descriptions.Add(Resources.AccessStateHoliday);
                                    break;
                                default:
                                    // For code 192, the reason depends on _onlineComEnable. With
                                    // 1, dane1 value 1 means suspicious behavior, 3 means no PIN,
                                    // and any other value (including text that won't parse, which
                                    // gives 0) means antipassback. With 2, dane1 value 1 means
                                    // suspicious behavior, 2 means repeated request cancelled, and
                                    // anything else adds nothing. Other settings add nothing. Code
                                    // 16 always gets the unknown reason text.
                                    if (eventCode == 192) {
                                        int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                                        switch (onlineComEnable) {
                                            case 1:
                                                int denyReason;
                                                int.TryParse(sqlReader["dane1"].ToString(), out denyReason);
                                                switch (denyReason) {
                                                    case 1:
                                                        descriptions.Add(Resources.AccessStateSuspiciousBehavior);
                                                        break;
                                                    case 3:
                                                        descriptions.Add(Resources.AccessStateAccessDeniedNoPin);
                                                        break;
                                                    default:
                                                        descriptions.Add(Resources.AccessStateAntipassback);
                                                        break;
                                                }
                                                break;
                                            case 2:
                                                int requestState;
                                                if (!int.TryParse(sqlReader["dane1"].ToString(), out requestState)) {
                                                    break;
                                                }
                                                if (requestState != 1) {
                                                    if (requestState != 2) {
                                                        break;
                                                    }
                                                    descriptions.Add(Resources.RepeatedRequestCancelled);
                                                    break;
                                                }
                                                descriptions.Add(Resources.AccessStateSuspiciousBehavior);
                                                break;
                                        }
                                    }
                                    else {
                                        descriptions.Add(Resources.AccessStateUnknownReason);
                                    }
                                    break;
                            }
                            // The AccessState value is stored even when it falls into the default
                            // branch.
                            msg.SetParam("accessState", state);
                        }
                        // Any existing param0, such as the ACCESS_IN description, goes after the
                        // reasons. Reasons "A" and "B" with param0 "C" give "[A B C]"; with no
                        // reasons and no param0, param0 stays as it is.
                        string currParam = msg.GetParam("param0");
                        if (!string.IsNullOrEmpty(currParam)) {
                            descriptions.Add(currParam);
                        }
                        if (descriptions.Count != 0) {
                            msg.SetParam("param0", "[" + string.Join(" ", descriptions.ToArray()) + "]");
                        }
                    }
                }
            }
            // This prefix is added for every event code. When param0 is empty, the result is the
            // bracketed text followed by a trailing space.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards")) {
                msg.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, msg.GetParam("param0")));
            }
            result.Add(msg);
            return result;
        }

        /// <summary>
        /// The message source is the controller itself, taken from _dataHolder's SourceType and
        /// SourceId. The action is the event code, or "name_code" when adres_czytnika parses to a
        /// number registered in _specialInputNumber2Name, so input 3 named "X" with code 5 gives
        /// "X_5".
        /// </summary>
        private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader) {
            // The parsed id is thrown away, but int.Parse still throws when the id is not numeric.
            int.Parse(sqlReader["id"].ToString());
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, eventCode.ToString());
            int inputNumber;
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out inputNumber) && _specialInputNumber2Name.ContainsKey(inputNumber)) {
                msg.Action = string.Format("{0}_{1}", _specialInputNumber2Name[inputNumber], eventCode);
            }
            setDateAndTime(sqlReader, msg);
            return msg;
        }

        /// <summary>
        /// Returns an empty list when there are no group settings, when no controller matches d1,
        /// when dane2 does not have exactly five fields, when the code is not 8074 or 8075, when no
        /// DOP or COP matches, or when the close state is not 0, 1 or 2. The dictionary indexers
        /// throw if a group settings key is missing.
        /// </summary>
        private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader) {
            List<Msg> result = new List<Msg>();
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null) {
                return result;
            }
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            string evriDorId = sqlReader["d1"].ToString();
            // The controller is chosen by comparing the number getControllerNumber extracts from
            // each configured SourceId, as text, with the d1 column.
            Msg controller = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find((Msg kc) => getControllerNumber(kc.SourceId).ToString() == evriDorId);
            if (controller == null) {
                return result;
            }
            string evriDorObjName = "[" + controller.GetParam("objname") + "]";
            string eventData = sqlReader["dane2"].ToString();
            // dane2 is split on '_'. parts[0] holds the floor id, parts[1] the terminal or
            // elevator id and parts[3] the close state.
            string[] parts = eventData.Split(new[] { '_' });
            if (parts.Length != 5) {
                return result;
            }
            string objType;
            string objId;
            // Code 8074 matches a DOP by _terminal_id, and code 8075 matches a COP by
            // _elevator_id; both use parts[1].
            if (eventCode == 8074) {
                objType = "MELSANIA_KONE_GROUP_DOP";
                Msg dop = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(delegate (Msg d) { return d.GetParam("_terminal_id") == parts[1]; });
                if (dop == null) {
                    return result;
                }
                objId = dop.SourceId;
            }
            else {
                if (eventCode != 8075) {
                    return result;
                }
                objType = "MELSANIA_KONE_GROUP_COP";
                Msg cop = koneGroupSettings["MELSANIA_KONE_GROUP_COP"].Find(delegate (Msg c) { return c.GetParam("_elevator_id") == parts[1]; });
                if (cop == null) {
                    return result;
                }
                objId = cop.SourceId;
            }
            string closeState = parts[3];
            string evtType;
            string msgDescr;
            // State 0 gives ACCESS_CLOSE and state 2 gives ACCESS_CLOSE_DENIED, both described by
            // floor name and bracketed controller name. State 1 gives ACCESS_CLOSE_TIMEOUT with
            // the controller name alone. For dane2 "3_12_x_0_y", the result is ACCESS_CLOSE with
            // "Lobby [Ctrl]" if floor 3 is configured as Lobby, or "3 [Ctrl]" if it is not.
            switch (closeState) {
                case "0":
                case "2":
                    if (parts[3] == "0") {
                        evtType = "ACCESS_CLOSE";
                    }
                    else {
                        evtType = "ACCESS_CLOSE_DENIED";
                    }
                    Msg floor = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(delegate (Msg f) { return f.GetParam("_floor_id") == parts[0]; });
                    if (floor == null) {
                        msgDescr = string.Format("{0} {1}", parts[0], evriDorObjName);
                        break;
                    }
                    else {
                        string floorSuffix = string.Empty;
                        msgDescr = string.Format("{0}{1} {2}", floor.GetParam("objname"), floorSuffix, evriDorObjName);
                        break;
                    }
                case "1":
                    evtType = "ACCESS_CLOSE_TIMEOUT";
                    msgDescr = evriDorObjName;
                    break;
                default:
                    return result;
            }
            string cardNumber = sqlReader["numer"].ToString();
            string cardFacilityStr = sqlReader["prefix"].ToString();
            Msg msg = new Msg(objType, objId, evtType);
            setDateAndTime(sqlReader, msg);
            msg.SetParam("param0", msgDescr);
            // Card data is added only when both numer and prefix are non-empty, and it is written
            // straight into the msg by FromControllerToEvent.
            if (cardNumber != string.Empty && cardFacilityStr != string.Empty) {
                SprParser.Get().CardConverter.FromControllerToEvent(cardNumber, cardFacilityStr, msg);
            }
            result.Add(msg);
            return result;
        }

        /// <summary>
        /// The message is attributed to the DOP whose _terminal_id equals field 0 of dane1, not to
        /// the controller. dane1 needs at least three '_' fields, and at least ten when the result
        /// field is 0, or the indexing below throws IndexOutOfRangeException.
        /// </summary>
        private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader) {
            List<Msg> result = new List<Msg>();
            string evriDorId = sqlReader["d1"].ToString();
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null) {
                return result;
            }
            Msg controller = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(delegate (Msg c) { return getControllerNumber(c.SourceId).ToString() == evriDorId; });
            if (controller == null) {
                return result;
            }
            string evriDorObjName = controller.GetParam("objname");
            string[] parts = sqlReader["dane1"].ToString().Split('_');
            string dopTermId = parts[0];
            Msg dop = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(delegate (Msg d) { return d.GetParam("_terminal_id") == dopTermId; });
            if (dop == null) {
                return result;
            }
            int requestResult;
            // A result field that is not numeric drops the event instead of throwing.
            if (!int.TryParse(parts[2], out requestResult)) {
                return result;
            }
            string evtType;
            string msgDescr;
            // On success, the text is the destination floor name (empty if parts[8] matches no
            // floor), then the side, then ", Elevator: n [controller]". Floor Lobby, side "0",
            // elevator "2" and controller Ctrl give "Lobby" plus the front side text, followed by
            // ", Elevator: 2 [Ctrl]".
            if (requestResult == 0) {
                evtType = "RCGIF_OK";
                string elevatorNumber = parts[3];
                string destFloorId = parts[8];
                Msg floor = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(delegate (Msg f) { return f.GetParam("_floor_id") == destFloorId; });
                string floorName = string.Empty;
                if (floor != null) {
                    floorName = floor.GetParam("objname");
                }
                string scrFloorNum = parts[9];
                string frontSearchResult;
                const string FrontResultPart = " {0}";
                // Side codes 0, 1 and 255 add their resource text after a leading space; any other
                // value adds nothing.
                switch (scrFloorNum) {
                    case "0":
                        frontSearchResult = string.Format(FrontResultPart, Resources.RCGIF_FrontSide);
                        break;
                    case "1":
                        frontSearchResult = string.Format(FrontResultPart, Resources.RCGIF_RearSide);
                        break;
                    case "255":
                        frontSearchResult = string.Format(FrontResultPart, Resources.RCGIF_Undefined);
                        break;
                    default:
                        frontSearchResult = string.Empty;
                        break;
                }
                string escalatorLocNum = string.Empty;
                msgDescr = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", elevatorNumber, evriDorObjName, floorName, escalatorLocNum, frontSearchResult);
            }
            else {
                evtType = "RCGIF_ERROR";
                // Every non-zero result is an RCGIF_ERROR with its own resource text, except
                // result 9, which drops the event entirely. Unlisted codes are formatted into the
                // RCGIF_ERROR template, so 42 fills the template with 42.
                switch (requestResult) {
                    case 1:
                        msgDescr = Resources.RCGIF_ERROR1;
                        break;
                    case 2:
                        msgDescr = Resources.RCGIF_ERROR2;
                        break;
                    case 3:
                        msgDescr = Resources.RCGIF_ERROR3;
                        break;
                    case 4:
                        msgDescr = Resources.RCGIF_ERROR4;
                        break;
                    case 5:
                        msgDescr = Resources.RCGIF_ERROR5;
                        break;
                    case 6:
                        msgDescr = Resources.RCGIF_ERROR6;
                        break;
                    case 7:
                        msgDescr = Resources.RCGIF_ERROR7;
                        break;
                    case 8:
                        msgDescr = Resources.RCGIF_ERROR8;
                        break;
                    case 9:
                        return result;
                    case 50:
                        msgDescr = Resources.RCGIF_ERROR50;
                        break;
                    case 51:
                        msgDescr = Resources.RCGIF_ERROR51;
                        break;
                    case 52:
                        msgDescr = Resources.RCGIF_ERROR52;
                        break;
                    case 53:
                        msgDescr = Resources.RCGIF_ERROR53;
                        break;
                    case 54:
                        msgDescr = Resources.RCGIF_ERROR54;
                        break;
                    case 55:
                        msgDescr = Resources.RCGIF_ERROR55;
                        break;
                    case 56:
                        msgDescr = Resources.RCGIF_ERROR56;
                        break;
                    case 57:
                        msgDescr = Resources.RCGIF_ERROR57;
                        break;
                    case 58:
                        msgDescr = Resources.RCGIF_ERROR58;
                        break;
                    default:
                        msgDescr = string.Format(Resources.RCGIF_ERROR, requestResult);
                        break;
                }
            }
            string cardNumber = sqlReader["numer"].ToString();
            string cardFacilityStr = sqlReader["prefix"].ToString();
            Msg msg = new Msg(dop.SourceType, dop.SourceId, evtType);
            setDateAndTime(sqlReader, msg);
            msg.SetParam("param0", msgDescr);
            // Card data is stored only when both numer and prefix are non-empty. The converted
            // facility and card are set on the msg the same way as for reader events.
            if (cardNumber != string.Empty && cardFacilityStr != string.Empty) {
                ulong card;
                ulong facilityCode;
                SprParser.Get().CardConverter.FromController(cardNumber, cardFacilityStr, out card, out facilityCode);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
            }
            result.Add(msg);
            return result;
        }
    }
}
