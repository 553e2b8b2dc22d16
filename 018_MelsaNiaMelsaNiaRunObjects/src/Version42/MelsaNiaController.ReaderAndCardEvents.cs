/*
 * Turns one row from a MySQL event reader into the messages this controller passes on.
 * parseReaderAndCardEvent handles reader and card events. It resolves the reader by address, maps
 * the card to a facility/card pair and notifies pass listeners. For denials it adds reasons, and
 * it can consume a pending entry from _readerAndUserActionToParam2. parseSpecialInputsEvents
 * builds one message under the controller's own source. The two KONE parsers use the "_kone_group"
 * parameter to fetch group settings from Storage, then match the controller, DOP, COP and floor
 * objects by ids taken from the row's columns. Every message gets its timestamp from
 * setDateAndTime, and any failed lookup in the KONE paths yields an empty list.
 */
using MelsaNia.MelsaNiaRun.DatabaseEntity;
using MySql.Data.MySqlClient;
using MelsaNia.DebugForm;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Parse Special Events

        /// <summary>
        /// Returns an empty list when the event is filtered out, and otherwise the main message
        /// last. One "USED_CARD_BY_LOCKED_PERSON" message is placed before it for each blocked user
        /// whose card matches a denied card.
        /// </summary>
        private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
        {
            // int.Parse throws on a non-numeric or empty column, so a malformed id, code or
            // address aborts the parse and the exception goes to the caller.
            var eventId = int.Parse(sqlReader["id"].ToString());
            var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            int readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
            BaseReader reader = findReaderByAddress(readerAddress);
            // событие от неизвестного считывателя
            if (reader == null)
            {
                Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", eventId, readerAddress, eventCode);
                // For an unknown reader the generic unknown-object event replaces the reader
                // message, so none of the later steps run.
                return GenerateUnknownObjectEvent("MELSANIA_READER", readerAddress, eventCode.ToString(), string.Empty);
            }
            // игнорируем определенные события от считывателей (если настроено)

            if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
            {
                // Codes 217 and 244 are dropped only for readers whose "_ignore_link_lost" flag is
                // set. For those readers the firmware request tied to code 244 further down is
                // never reached.
                if (eventCode == 217 ||
                    eventCode == 244)
                {
                    Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}",  readerAddress, eventCode);
                    return new List<Msg>();
                }
            }

            Msg msg = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);
  
            // A code found in _accessInEventCodeToDescr becomes ACCESS_IN, with its description in
            // param0 and the raw code in user_param_double. Any other code becomes the action text
            // itself, so code 16 gives action "16".
            if (_accessInEventCodeToDescr.ContainsKey(eventCode))
            {
                msg.Action = "ACCESS_IN";
                msg.SetParam("param0", _accessInEventCodeToDescr[eventCode]);
                msg.SetParam("user_param_double", eventCode);
            }
            else
            {
                msg.Action = eventCode.ToString();
            }

            string cardNumber = sqlReader["numer"].ToString();
            string cardPrefix = sqlReader["prefix"].ToString();
            ulong facility, card;
            // The facility/card pair is computed even when addCardInfo is false, because pass
            // notifications, the user matching for denials and the param2 lookup all need it.
            SprParser.Get().CardConverter.FromController(cardNumber, cardPrefix, out card, out facility);
            if (addCardInfo)
            {
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facility, card);
                // With prefix "12" and number "345", param3 becomes "(12) 345".
                msg.SetParam("param3", string.Format("({0}) {1}", cardPrefix, cardNumber));
            }
            // The timestamp returned here is passed on to the suspicious-behavior check below.
            var dateAndTime = setDateAndTime(sqlReader, msg);

            // сообщаем менеджеру внешней логики, что в системе был осуществлен успешный проход
            if (msg.Action == "ACCESS_IN")
            {
                // Only ACCESS_IN events reach the site manager and the suspicious-behavior
                // checker. The site manager also gets the reader's "region_in" parameter.
                ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(facility, card, reader.Parameters.GetParam("region_in"));
                SuspiciousBehaviorChecker.Instance.OnPass(facility, card, reader, dateAndTime);
            }

            // ИЗВЕЩЕНИЯ СОХРАНИТЕЛЬНОЙ СИСТЕМЫ (зависят от оборудования)
            if (eventCode >= 230 && eventCode <= 232 || eventCode == 8036 || eventCode == 8037)
            {
                // An empty sess_id skips the lookup silently. A non-empty one that is not in
                // IntellectUsers only logs a warning and leaves param0 and param1 as they were.
                string sesId = sqlReader["sess_id"].ToString();
                if (!string.IsNullOrEmpty(sesId))
                {
                    User user;
                    if (SprParser.Get().IntellectUsers.TryGetValue(sesId, out user))
                    {
                        // Replaces any ACCESS_IN description placed in param0 earlier.
                        msg.SetParam("param0", user.ToNiceString());
                        msg.SetParam("param1", user.Id);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", sesId);
                    }
                }
            }

            // battery state
            if (eventCode == 207)
            {
                msg.SetParam("param0", sqlReader["card_bits"].ToString());
            }

            // Объединенные зоны
            if (eventCode == 8032)
            {
                // The dane1 column is handed to getVirtualReadersNames, and its result becomes
                // param0.
                msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
            }
            
            if (eventCode == 262)
            {
                // DoorWasCracked is controller-wide state. This method sets it but never clears
                // it.
                DoorWasCracked = true;
            }

            ///если считыватель загрузился
            if (eventCode == 244 && _autoReaderFwVersionUpdate)
            {
                // The request is queued on _dataHolder.Reacts under the controller's own source
                // type and id, not the reader's.
                _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "GET_READER_FIRMWARE_INFO"));
            }
                        
            // Holds extra messages for this event. The main msg is appended only at the end, so
            // lock messages come before it.
            var rsl = new List<Msg>();

            // ОТКАЗ В ДОСТУПЕ 
            if (eventCode == 16 || eventCode == 192)
            {
                ///DEBT 29
                ///если заблокирована карта разовая, при этом заблокированные карты разовые
                ///не должны заноситься в систему, то сообщения с этими картами не должны
                ///всплывать на нодерах
                /// 
                if (reader.Parameters.GetParam("_supress_cards")
                    .Replace(" ", "").Split(';').ToList().Contains(string.Format("({0}){1}", cardPrefix, cardNumber)))
                {
                    Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}",
                        cardPrefix, cardNumber, reader.Parameters.GetParam("_supress_cards"));
                    return rsl;
                }
                // No break follows a match, so every user holding a matching card is processed in
                // turn. Each one can add a lock message and wrap param0 again.
                foreach(var intellectUser in SprParser.Get().IntellectUsers)
                { 
                        if (intellectUser.Value.Cards.Any(
                        c => (c.Facility == facility) && (c.Code == card)))
                    {
                        ///DEBT 20
                        ///если карта заблокирована, посылать отдельное сообщение
                        if (intellectUser.Value.IsBlocked)
                        {
                            // Built from the current text of msg, before any reasons for this user
                            // are added.
                            var lockMessage = new Msg(msg.ToString()) {Action = "USED_CARD_BY_LOCKED_PERSON"};
                            rsl.Add(lockMessage);
                        }
                        var empty = sqlReader["d1"].ToString();
                        var reasonInfo = new List<string>();
                        var user = intellectUser.Value;
                        // When column d1 is "1", the reason is NoRightsToDisarm and
                        // notAbsentPerson is set. The access state is then not checked and no
                        // accessState param is written.
                        if (empty == "1")
                        {
                            reasonInfo.Add(Resources.NoRightsToDisarm);
                            msg.SetParamInt("notAbsentPerson", 1);
                        }
                        else
                        {
                            var accesState = user.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType,
                                true, true, "");
                            // Each listed state maps to its own resource text. Any other state
                            // falls to default, where the event code decides.
                            switch (accesState)
                            {
                                case AccessState.UserBlocked:
                                    reasonInfo.Add(Resources.AccessStateUserBlocked);
                                    break;
                                case AccessState.DateHasNotCome:
                                    reasonInfo.Add(Resources.AccessStateDateHasNotCome);
                                    break;
                                case AccessState.CardExpired:
                                    reasonInfo.Add(Resources.AccessStateCardExpired);
                                    break;
                                case AccessState.WrongAccessPoint:
                                    reasonInfo.Add(Resources.AccessStateWrongAccessPoint);
                                    break;
                                case AccessState.WrongTimezone:
                                    reasonInfo.Add(Resources.AccessStateWrongTimezone);
                                    break;
                                case AccessState.NeverLevel:
                                    reasonInfo.Add(Resources.AccessStateNeverLevel);
                                    break;
                                case AccessState.WrongLevel:
                                    reasonInfo.Add(Resources.AccessStateWrongLevel);
                                    break;
                                case AccessState.Antipassback:
                                    reasonInfo.Add(Resources.AccessStateAntipassback);
                                    break;
                                case AccessState.IsHolidayToday:
                                    reasonInfo.Add(Resources.AccessStateHoliday);
                                    break;
                                // For code 192 the reason depends on the reader's
                                // "_onlineComEnable" mode. For any other denial code the reason is
                                // AccessStateUnknownReason.
                                default:
                                    if (eventCode == 192)
                                    {
                                        var antiPbSoftValue = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                                        switch(antiPbSoftValue)
                                        {
                                            // In modes 1 and 3, dane1 = 1 gives suspicious
                                            // behavior and 3 gives no PIN. Any other number, or
                                            // text that does not parse, falls back to
                                            // antipassback.
                                            case 1:
                                            case 3:
                                                {
                                                    var soft_apb_result = 0;
                                                    if (int.TryParse(sqlReader["dane1"].ToString(), out soft_apb_result))
                                                    {
                                                        switch(soft_apb_result)
                                                        {
                                                            case 1://suspected
                                                                reasonInfo.Add(Resources.AccessStateSuspiciousBehavior);
                                                                break;
                                                            case 3://noPin
                                                                reasonInfo.Add(Resources.AccessStateAccessDeniedNoPin);
                                                                break;
                                                            default:
                                                                reasonInfo.Add(Resources.AccessStateAntipassback);
                                                                break;
                                                        }
                                                        
                                                    }
                                                    else
                                                    {
                                                        reasonInfo.Add(Resources.AccessStateAntipassback);
                                                    }
                                                }
                                                break;

                                            // In modes 2 and 4 only dane1 values 1 and 2 add a
                                            // reason. Other values, and modes outside 1 to 4, add
                                            // none.
                                            case 2:
                                            case 4:
                                                {
                                                    var soft_apb_result = 0;
                                                    if (int.TryParse(sqlReader["dane1"].ToString(), out soft_apb_result))
                                                    {
                                                        switch(soft_apb_result)
                                                        {
                                                            case 1://suspected
                                                                reasonInfo.Add(Resources.AccessStateSuspiciousBehavior);
                                                                break;
                                                            case 2://request cancelled due to zone free in the second mode                                                        
                                                                reasonInfo.Add(Resources.RepeatedRequestCancelled);
                                                                break;
                                                        }
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        reasonInfo.Add(Resources.AccessStateUnknownReason);
                                    }
                                    break;
                            }
                            // Records the state returned by the check whatever reason text was
                            // chosen.
                            msg.SetParam("accessState", accesState);
                        }

                        // Existing param0 text goes after the reasons. For example, reasons "A"
                        // and param0 "X" become "[A X]". With several matching users, the already
                        // bracketed text is wrapped again.
                        var param0 = msg.GetParam("param0");
                        if (!string.IsNullOrEmpty(param0))
                        {
                            reasonInfo.Add(param0);
                        }
                        if (reasonInfo.Count > 0)
                        {
                            msg.SetParam("param0", "[" + string.Join(" ", reasonInfo.ToArray()) + "]");
                        }
                    }
                }
            }
            
            ///attach user action param2
            ///DEBT 24
            if (_readerAndUserActionToParam2.Count() > 0)
            {
                if (eventCode == 16 || eventCode == 192 || msg.Action == "ACCESS_IN")
                {
                    // The query is lazy, so Count and First each scan IntellectUsers again.
                    IEnumerable<KeyValuePair<string, User>> detectedUsers =
                                   SprParser.Get().IntellectUsers.Where(u =>
                                       u.Value.Cards.Any(c =>
                                           c.Facility == facility &&
                                           c.Code == card
                                       ));
                    if (detectedUsers != null && detectedUsers.Count() > 0)
                    {
                        // Only the first matching user is used to build the key.
                        var user = detectedUsers.First().Value;
                        if (user != null)
                        {

                            // The key combines the reader id (msg.SourceId) with the user id. It
                            // is looked up here only after the ACCESS_IN/denial check and the
                            // first matching user.
                            var key = GetParam2Key(msg.SourceId, user.Id);
                            string value;
                            if (_readerAndUserActionToParam2.ContainsKey(key))
                            {
                                // TryRemove consumes the entry, so a stored value goes into at
                                // most one message. A concurrent removal between ContainsKey and
                                // TryRemove just leaves param2 unset.
                                if (_readerAndUserActionToParam2.TryRemove(key, out value))
                                {
                                    msg.SetParam("param2", value);
                                }
                            }

                        }
                    

                    }
                }
            }
            ///end of attach user action param2

            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                // Prefixes the notice to whatever param0 holds. An empty param0 leaves "[notice] "
                // with a trailing space.
                msg.SetParam("param0", String.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, msg.GetParam("param0")));
            }

            rsl.Add(msg);
            return rsl;
        }

        private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
        {
            // eventId is parsed like in the other parsers, so a non-numeric id throws here too.
            int eventId    = int.Parse(sqlReader["id"].ToString());
            int eventCode  = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            // Special-input events are sourced from the controller itself, not from a reader.
            var msg        = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, eventCode.ToString());
            int readerAddress;
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out readerAddress) &&
                _specialInputNumber2Name.ContainsKey(readerAddress))
            {
                // When adres_czytnika parses and names a known input, the action becomes
                // name_code. For example, input 3 named "X" with code 50 gives "X_50". Otherwise
                // the action stays the bare code.
                msg.Action = $"{_specialInputNumber2Name[readerAddress]}_{eventCode}";
            }
            setDateAndTime(sqlReader, msg);
            return msg;
        }

        private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
        {
            var rsl = new List<Msg>();
            //получаем карту объектов из подсистемы KONE
            var dict = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (dict == null)
            {
                return rsl;
            }
            var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var evriDorId = sqlReader["d1"].ToString();
            //здесь рассматривается привязка события к находящимся в геометрии объектам KONE GROUP, которые относятся к одному KONE контроллеру, как к одной группе
            var evriDorObj = dict["MELSANIA_KONE_GROUP_CONTROLLER"].Find(kc => (getControllerNumber(kc.SourceId).ToString() == evriDorId));
            if (evriDorObj == null)
            {
                return rsl;
            }
            //формируем расширенное имя устройства для сообщения
            var prefix = string.Format("[{0}]", evriDorObj.GetParam("objname"));
            var srcLabel = sqlReader["dane2"].ToString();
            // dane2 must split into exactly five underscore-separated parts. parts[0] is read as a
            // floor id, parts[1] as a terminal or elevator id and parts[3] as the status. Any
            // other count drops the event.
            var parts = srcLabel.Split('_');
            if (parts.Length != 5)
            {
                return rsl;
            }
            string msgSrcType;
            string msgSrcId;
            string msgAction;
            string msgObjName;
            switch (eventCode)
            {
                //в зависимости того этаж, COP или DOP, рассматриваем соответствующих его устройств в геометрии
                case 8074:
                    // Code 8074 resolves a DOP by "_terminal_id" and code 8075 a COP by
                    // "_elevator_id". Any other code, or an unmatched object, returns an empty
                    // list.
                    msgSrcType = "MELSANIA_KONE_GROUP_DOP";
                    //находим устройство DOP, относящееся к той же группе и отдающее сообщение, как и сконвертированное сообщение
                    var dopObj = dict["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == parts[1]);
                    if (dopObj == null)
                    {
                        return rsl;
                    }
                    msgSrcId = dopObj.SourceId;
                    break;

                case 8075:
                    msgSrcType = "MELSANIA_KONE_GROUP_COP";
                    var copObj = dict["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == parts[1]);
                    if (copObj == null)
                    {
                        return rsl;
                    }
                    msgSrcId = copObj.SourceId;
                    break;

                default:
                    return rsl;
            }
            //смотрим статут сообщения
            switch (parts[3])
            {
                case "0":
                case "2":
                    if (parts[3] == "0")
                    {
                        msgAction = "ACCESS_CLOSE";
                    }
                    else
                    {
                        msgAction = "ACCESS_CLOSE_DENIED";
                    }
                    //находим устройство, относящееся к той же группе и отдающее сообщение, как и сконвертированное сообщение
                    var floor = dict["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == parts[0]);
                    if (floor == null)
                    {
                        // An unknown floor falls back to its raw id, e.g. "5 [G1]".
                        msgObjName = string.Format("{0} {1}", parts[0], prefix);
                    }
                    else
                    {
                        //сфоримровали сообщение
                        var floorId = string.Empty;
                        // floorId is empty, so the name reads "floorname [G1]".
                        msgObjName = string.Format("{0}{1} {2}", floor.GetParam("objname"), floorId, prefix);
                    }
                    break;
                case "1":
                    msgAction = "ACCESS_CLOSE_TIMEOUT";
                    msgObjName = prefix;
                    break;
                default:
                    return rsl;
            }
            //сгенерировали сообщение на  самом верхнем уровне
            var uloginsrc = sqlReader["numer"].ToString();
            var uloginpre = sqlReader["prefix"].ToString();
            var resmsg = new Msg(msgSrcType, msgSrcId, msgAction);
            setDateAndTime(sqlReader, resmsg);
            resmsg.SetParam("param0", msgObjName);
            // Card details are attached only when both the number and the prefix are non-empty.
            if (uloginsrc != string.Empty && uloginpre != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(uloginsrc, uloginpre, resmsg);
            }
            rsl.Add(resmsg);
            return rsl;
        }

        private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
        {
            List<Msg> rsl = new List<Msg>();
            // Column d1 selects the controller by number, the same way as in
            // parseCloseDopCopEvent.
            string evriDorId = sqlReader["d1"].ToString();
            Dictionary<string, List<Msg>> dict = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (dict == null)
            {
                return rsl;
            }
            Msg evriDorObj = dict["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => (getControllerNumber(c.SourceId).ToString() == evriDorId));
            if ( evriDorObj == null )
            {
                return rsl;
            }
            // Unlike the close-event parser, the controller name is kept unbracketed here and
            // bracketed only in the success text.
            string prefix = evriDorObj.GetParam("objname");
            // parts[0] is the DOP terminal id and parts[2] the status. On success parts[3] is the
            // elevator, parts[8] the destination floor and parts[9] the exit side, so that path
            // reads up to index 9.
            string[] parts = sqlReader["dane1"].ToString().Split('_');
            var dopTermId = parts[0];
            Msg dopObj = dict["MELSANIA_KONE_GROUP_DOP"].Find(d => ( d.GetParam("_terminal_id") == dopTermId ) );
            if ( dopObj == null ) 
            {
                return rsl;
            }
            int status;
            // A status that does not parse drops the event.
            if ( !int.TryParse(parts[2], out status))
            {
                return rsl;
            }
            string msgAction;
            string msgstr;
            if (status == 0)
            {
                msgAction = "RCGIF_OK";
                string elevatorId = parts[3];
                string destFloorId = parts[8];                
                // An unknown destination floor leaves the floor name empty rather than dropping
                // the event.
                Msg foundFloor = dict["MELSANIA_KONE_GROUP_FLOOR"].Find(f => (f.GetParam("_floor_id") == destFloorId) );
                string floorPrefix = string.Empty;
                if (foundFloor != null)
                {
                    floorPrefix = foundFloor.GetParam("objname");
                }
                string sideStr;
                string exitSideId = parts[9];
                // Exit side 0, 1 and 255 add a space plus a side label. Any other value adds
                // nothing.
                switch (exitSideId)
                {
                    case "0":
                        sideStr = string.Format( " {0}", Resources.RCGIF_FrontSide);
                        break;
                    case "1":
                        sideStr = string.Format(" {0}", Resources.RCGIF_RearSide);
                        break;
                    case "255":
                        sideStr = string.Format(" {0}", Resources.RCGIF_Undefined);
                        break;
                    default:
                        sideStr = string.Empty;
                        break;
                }
                var spc = string.Empty;
                // spc is empty. With floor "F5", side " Front", elevator "2" and controller "G1",
                // the text is "F5 Front, Elevator: 2 [G1]".
                msgstr = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", elevatorId, prefix, floorPrefix, spc, sideStr);
            }
            else
            {
                msgAction = "RCGIF_ERROR";
                // Statuses 1 to 8 and 50 to 58 map to their own resource texts. Status 9 produces
                // no message at all. Any other status fills the generic RCGIF_ERROR template with
                // its number.
                switch (status)
                {
                    case 1:
                        msgstr = Resources.RCGIF_ERROR1;
                        break;
                    case 2:
                        msgstr = Resources.RCGIF_ERROR2;
                        break;
                    case 3:
                        msgstr = Resources.RCGIF_ERROR3;
                        break;
                    case 4:
                        msgstr = Resources.RCGIF_ERROR4;
                        break;
                    case 5:
                        msgstr = Resources.RCGIF_ERROR5;
                        break;
                    case 6:
                        msgstr = Resources.RCGIF_ERROR6;
                        break;
                    case 7:
                        msgstr = Resources.RCGIF_ERROR7;
                        break;
                    case 8:
                        msgstr = Resources.RCGIF_ERROR8;
                        break;
                    case 9:
                        return rsl;
                    case 50:
                        msgstr = Resources.RCGIF_ERROR50;
                        break;
                    case 51:
                        msgstr = Resources.RCGIF_ERROR51;
                        break;
                    case 52:
                        msgstr = Resources.RCGIF_ERROR52;
                        break;
                    case 53:
                        msgstr = Resources.RCGIF_ERROR53;
                        break;
                    case 54:
                        msgstr = Resources.RCGIF_ERROR54;
                        break;
                    case 55:
                        msgstr = Resources.RCGIF_ERROR55;
                        break;
                    case 56:
                        msgstr = Resources.RCGIF_ERROR56;
                        break;
                    case 57:
                        msgstr = Resources.RCGIF_ERROR57;
                        break;
                    case 58:
                        msgstr = Resources.RCGIF_ERROR58;
                        break;
                    default:
                        msgstr = string.Format(Resources.RCGIF_ERROR, status);
                        break;
                }
            }
            var uloginsrc = sqlReader["numer"].ToString();
            var uloginpre = sqlReader["prefix"].ToString();
            // The message is sourced from the matched DOP object, not from the controller, and as
            // with close events card details are added only when both the number and the prefix
            // are present.
            Msg msg = new Msg(dopObj.SourceType, dopObj.SourceId, msgAction);
            setDateAndTime(sqlReader, msg);
            msg.SetParam("param0", msgstr);
            if (uloginsrc != string.Empty && uloginpre != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(uloginsrc, uloginpre, msg);
            }
            rsl.Add(msg);
            return rsl;
        }

        #endregion
    }
}
