/*
 * Handles control reacts aimed at inputs and child objects, rebuilds the reader and input objects
 * from the kdReaders and sensorsNas tables, and processes PIN events that arrive while waiting for
 * device replies. sync runs syncReaders before syncInputs, because each input row links to readers
 * through the number-to-id map that syncReaders returns. The generated create and delete events
 * are buffered and sent only if both reads succeed. PIN handling works on the shared
 * _secondFactorWaitingList and _accessRequestList. It answers the controller through _comChannel
 * with the shared _dataHolder._seq sequence counter, and reads the acknowledgement back through
 * readResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Every database step in this part uses this one connection: the command queue insert in
        /// blockUnblockInput and the kdReaders and sensorsNas reads done by sync.
        /// </summary>
        private MySqlConnection _dbConnection;

        /// <summary>
        /// Resolves the input, the controller number, the input's zone and the command code in that
        /// order, and returns false at the first step that fails, so nothing is queued unless all
        /// four are found. Example: BLOCK on input number 7 in zone 2 inserts the row (5003, 2, 7,
        /// user_id) and returns true.
        /// </summary>
        private bool blockUnblockInput(Msg react)
        {
            var input = findChild<Input>(react.SourceId);

            if (input == null)
            {
                Program.Log.InfoFormat("Failed to find input. InputID: {0}", react.SourceId);
                return false;
            }

            var inputNum = input.Number;

            if (inputNum == null)
            {
                // не может быть. Чтобы не было ошибки компиляции (нулбл). Выйдем.
                return false;
            }

            // A controller number of 0 is refused, even when the input and zone would be found.
            var ctlrNum = getControllerNumber(_dataHolder.Params.Value.SourceId);
            if (ctlrNum == 0)
            {
                // Запрещаем блокировать/разблокировать входы контроллера(его дисплейной таблицы)
                return false;
            }

            // The input's own number is what goes into the dane2 column of the queued command.
            int tableNum = inputNum.Value;

            Msg inputZone;
            if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out inputZone))
            {
                Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
                return false;
            }

            // A zone number of 0 is treated as missing, so no command is queued for that zone.
            int zoneNum = inputZone.GetParamAsInt32("_number");

            if (zoneNum == 0)
            {
                Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
                return false;
            }

            //статические команды для выполнения блокировки входа
            int commandCode;
            // Only the exact strings BLOCK and UNBLOCK are accepted; any other action is logged
            // and returns false before the database is touched.
            switch (react.Action)
            {
                case "BLOCK":
                    commandCode = 5003;
                    break;
                case "UNBLOCK":
                    commandCode = 5004;
                    break;
                default:
                    Program.Log.InfoFormat("Wrong action {0}", react.Action);
                    return false;
            }
            //помещение команды в очередь исполнения в контроллер
            using (var cmd = _dbConnection.CreateCommand())
            {
                // The command code, zone and input numbers are ints written straight into the SQL
                // text, while the user id from the react goes in as the parameter @pochodzenie.
                cmd.CommandText = String.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES({0}, {1}, {2}, @pochodzenie)", commandCode, zoneNum, tableNum);
                cmd.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
                cmd.ExecuteNonQueryAndLog();
            }
            return true;
        }

        /// <summary>
        /// Compares _action, _entry_delay and _exit_delay against the stored parameters before they
        /// are replaced, so that the zone configuration is resent only when one of them differs.
        /// Only true or false is returned here.
        /// </summary>
        private bool? handleSetParamsForInput(Msg react)
        {
            var input = findChild<Input>(react.SourceId);
            if (input == null)
                return false;

            var zoneChanged =
                react.GetParam("_action") != input.Parameters.GetParam("_action") ||
                react.GetParam("_entry_delay") != input.Parameters.GetParam("_entry_delay") ||
                react.GetParam("_exit_delay") != input.Parameters.GetParam("_exit_delay");

            // The new parameters are stored before the write is attempted, so the in-memory input
            // keeps them even if the write below throws.
            input.Parameters = react;
            try
            {
                delayDissconnection(20); // ждем чтобы разрешить запись

                // Order matters: the input's settings are written first, then the controller's
                // input settings are updated, and the zone configuration is sent last and only
                // when needed.
                writeInputSettings(input);

                updateInputSettingsInController();
                if (zoneChanged)
                    sendZonesCfg();

                return true;
            }
            catch (Exception e)
            {
                // Any exception from the delay, write or send steps is logged and reported as
                // false instead of being passed to the caller.
                Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true for the three handled action groups even when no matching child exists, and
        /// false only for an unknown action, so the caller can try other handling.
        /// </summary>
        private bool handleBaseChildReact<T>(Msg msg) where T : BaseChild
        {
            switch (msg.Action)
            {
                case "INIT":
                    // INIT always adds a new child built by the factory; no lookup for an existing
                    // child with the same id is done here.
                    var c = _childFactory.Create(msg, _eventSender);
                    _children.Add(c);
                    return true;

                case "SET_PARAMS":
                    var obj = findChild<T>(msg.SourceId);
                    if (obj != null)
                        obj.Parameters = msg;
                    return true;

                case "DISABLE_OBJ":
                // DISABLE_OBJ and DELETE are handled the same way: the child is dropped from
                // _children.
                case "DELETE":
                    var obj2 = findChild<T>(msg.SourceId);
                    if (obj2 != null)
                        _children.Remove(obj2);
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Gathers every create and delete event into a local list first; if reading either table
        /// throws, the error is logged, false is returned and none of the events are sent.
        /// </summary>
        private bool sync()
        {
            var ev = new List<Msg>();
            try
            {
                var readersNumberToId = syncReaders(ev);
                // Inputs need the reader number-to-id map built from the reader rows, so this call
                // must come after syncReaders.
                syncInputs(ev, readersNumberToId);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", e.ToString());
                return false;
            }

            // Events are sent only after both tables have been read in full.
            ev.ForEach(e => _dataHolder.SendEvent(e));

            return true;
        }

        /// <summary>
        /// Emits one MELSANIA_READER create event per kdReaders row, mapping its columns to
        /// underscore-prefixed parameters. It then emits delete events for known readers whose
        /// number is not among the rows, and returns the map of reader number to object id.
        /// </summary>
        private Dictionary<int, string> syncReaders(List<Msg> updateEvents)
        {
            Dictionary<int, string> readersNumberToId = new Dictionary<int, string>(); // Обратный маппинг

            using (var cmd = _dbConnection.CreateCommand())
            {
                // With PIC version 2 only rows whose id is from 1 to 4 are read; otherwise the
                // whole table is read.
                string adds = GetPicVersion() == "2" ? String.Format(" where {0} >= 1 and {0} <= 4", "id") : "";
                cmd.CommandText = String.Format("select * from {0}{1}", "kdReaders", adds);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var _params = new Dictionary<string, object>();
                        // The reader number is parsed from numRdr; a value that is not numeric
                        // throws and aborts the whole sync.
                        var readerAddr = Convert.ToInt32(reader["numRdr"].ToString());

                        _params.Add("_number", reader["numRdr"].ToString());
                        _params.Add("_active", reader["aktywny"].ToString());
                        _params.Add("_output", reader["numer_wyjscia_rygiel"].ToString());
                        _params.Add("_alarm_output", reader["numer_wyjscia_alarm"].ToString());
                        _params.Add("_output_time", reader["czas_rygla"].ToString());
                        _params.Add("_alarm_output_time", reader["czas_alarmu"].ToString());
                        _params.Add("_hold_time", reader["czas_na_zamkniecie_drzwi"].ToString());
                        _params.Add("_input", reader["numer_wejscia_kontaktron"].ToString());
                        _params.Add("_button", reader["numer_wejscia_przycisk"].ToString());
                        _params.Add("_enable_pass_wait", reader["waitOnPass_En"].ToString());
                        _params.Add("_wait_for_pass", reader["waitOnPass_LogWait"].ToString());
                        _params.Add("_access_without_pass", reader["waitOnPass_LogNotPass"].ToString());
                        _params.Add("_beepOnAlarm", reader["beepOnAlarm"].ToString());
                        _params.Add("_delay_for_log", reader["czas_na_zamkniecie_log_delay"].ToString());
                        _params.Add("_beepOnAccessGranted", reader["beepOnAccessGranted"].ToString());
                        _params.Add("_closeRelayAfterOpenOrClose", reader["closeRelayAfterOpenOrClose"].ToString());
                        _params.Add("_closeRelayDelayTime", reader["closeRelayDelayTime"].ToString());
                        _params.Add("_hold_time_when_unlocked", reader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        _params.Add("_alarmAndLogOnForceDoor", reader["alarmAndLogOnForceDoor"].ToString());
                        _params.Add("_cancelAlarmsIfPossible", reader["cancelAlarmsIfPossible"].ToString());
                        _params.Add("_blockTimezoneId", reader["blockTimezoneId"].ToString());
                        _params.Add("_unBlockTimezoneId", reader["unBlockTimezoneId"].ToString());

                        _params.Add("_onlineComEnable", reader["onlineComEnable"].ToString());
                        _params.Add("_onlineComReqTime", reader["onlineComReqTime"].ToString());
                        _params.Add("_onlineComWhatToDoAfterTime", reader["onlineComWhatToDoAfterTime"].ToString());
                        _params.Add("_pinOnOtherReader", reader.GetStringSafe("pinOnOtherReader"));
                        _params.Add("_acc_in_event", reader.GetStringSafe("kod_zdarzenia_upr"));
                        _params.Add("_arm_zone", reader.GetStringSafe("readerMode"));
                        _params.Add("_accessAllowedForAllCards", reader.GetStringSafe("accessForAllCards"));
                        _params.Add("_evacuationInput", reader.GetStringSafe("evacuationInput"));

                        // A threshold of 0 sets _ignore_link_lost to 1 and adds no threshold
                        // parameter. For example, a value of 5 gives _ignore_link_lost 0 and
                        // _readerConnectedCurrentThreshold 5.
                        var errorTimeOut = Convert.ToInt32(reader.GetStringSafe("readerConnectedCurrentThreshold"));
                        if (errorTimeOut == 0)
                        {
                            _params.Add("_ignore_link_lost", 1);
                        }
                        else
                        {
                            _params.Add("_ignore_link_lost", 0);
                            _params.Add("_readerConnectedCurrentThreshold", errorTimeOut);
                        }

                        // Bits 0 and 1 of configBits feed two LED parameters; with configBits 2
                        // only bit 1 is set. An empty value adds neither parameter.
                        if (!string.IsNullOrWhiteSpace(reader.GetStringSafe("configBits")))
                        {
                            var cfg = Convert.ToInt32(reader.GetStringSafe("configBits"));
                            _params.Add("_redOffAtStandby", cfg.GetBit(0));
                            _params.Add("_redOnAccessDenied", cfg.GetBit(1));
                        }

                        var x = findReaderByAddress(readerAddr);
                        if (x == null)
                        { //новый считыватель - в обязательном порядке указать имя, иначе он будет считаться обьетом биллинга
                            var mainDescCode = _dataHolder.Params.Value.SourceId;
                            // With PIC version 2 the reader number is printed as is; otherwise it
                            // is padded to two digits. For example, reader 3 ends the name with .3
                            // or .03 respectively.
                            var name = string.Format(GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}", Properties.Resources.Cyrovex, Properties.Resources.Reader, mainDescCode, readerAddr);
                            _params.Add("name", name);
                            _params.Add("objname", name);
                        }
                        // The id depends only on the controller's SourceId and the reader number.
                        // The same reader therefore gets the same id on every sync, and a create
                        // event is sent for readers that already exist as well.
                        var intellectId = getNewChildIntellectId(readerAddr);
                        readersNumberToId[readerAddr] = intellectId;

                        updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", intellectId, _dataHolder.Params.Value.SourceId, _params));

                    }

                    // After all rows are read, each known reader whose number did not appear in
                    // this query gets a delete event, including readers outside the 1 to 4 range
                    // under PIC version 2.
                    foreach (var r in findAllReaders())
                    {
                        if (!readersNumberToId.ContainsKey(r.Number.Value))
                        {
                            // Удаляем считыватели которые больше не существуют
                            updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(r.IntellectType, r.IntellectId));
                        }
                    }
                }
            }

            return readersNumberToId;
        }

        /// <summary>
        /// Emits one MELSANIA_INPUT create event per sensorsNas row, with id up to 16 for PIC
        /// version 2 or up to 20 otherwise. Each input is linked to the readers named in its
        /// blockRdrBits, and known inputs missing from the rows get delete events.
        /// </summary>
        private void syncInputs(List<Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format("select * from {0} where {1} <= {2}", "sensorsNas", "id", GetPicVersion() == "2" ? 16 : 20);

                using (var reader = cmd.ExecuteReader())
                {
                    var inputsAddrs = new List<int>();
                    while (reader.Read())
                    {
                        var _params = new Dictionary<string, object>();
                        var inputNum = Convert.ToInt32(reader["numerWej"].ToString());

                        inputsAddrs.Add(inputNum);

                        _params.Add("_number", reader["numerWej"].ToString());
                        _params.Add("_mode", reader["konfWej"].ToString());
                        _params.Add("_action", reader["action"].ToString());
                        _params.Add("_entry_delay", reader["entry_delay"].ToString());
                        _params.Add("_exit_delay", reader["exit_delay"].ToString());
                        _params.Add("_sensitivity", reader["sensitivity"].ToString());

                        if (findInputByAddress(inputNum) == null)
                        {
                            var name = string.Format("{0} {1} {2}.{3:D2}", Properties.Resources.Cyrovex, Properties.Resources.Input, _dataHolder.Params.Value.SourceId, inputNum);
                            _params.Add("name", name);
                            _params.Add("objname", name);
                        }

                        // Bit i of blockRdrBits stands for reader number i + 1, and only readers
                        // returned by syncReaders are listed, with consecutive indices. Example:
                        // value 5 sets bits 0 and 2; with readers 1 and 3 present this gives
                        // READER.id.0 for reader 1, READER.id.1 for reader 3, and a count of 2.
                        var blockRdrsBitPos = Convert.ToInt32(reader["blockRdrBits"].ToString());
                        var currentReaderIdx = 0;
                        // Checks bits 0 through MAX_READER_ADDR - 1, so reader numbers 1 through
                        // MAX_READER_ADDR.
                        for (var i = 0; i < MAX_READER_ADDR; i++)
                        {
                            string readerIntellectId;
                            if (blockRdrsBitPos.GetBit(i) && readersNumberToId.TryGetValue(i + 1, out readerIntellectId))
                            {
                                var typeParam = string.Format("READER.id.{0}", currentReaderIdx);
                                _params[typeParam] = readerIntellectId; //id
                                typeParam = string.Format("READER.type.{0}", currentReaderIdx);
                                _params[typeParam] = "MELSANIA_READER";     //type - can be from INTELLECT
                                currentReaderIdx++;
                            }
                        }

                        // Both counts are always written, as 0 when no linked reader is found.
                        _params["READER.id.count"] = currentReaderIdx; //count of id
                        _params["READER.type.count"] = currentReaderIdx;  //count of type

                        updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT", getNewChildIntellectId(inputNum), _dataHolder.Params.Value.SourceId, _params));
                    }

                    foreach (var i in findAllInputs())
                    {
                        // Known inputs whose number was not in the rows just read are deleted,
                        // which includes inputs above the id limit for the current PIC version.
                        if (!inputsAddrs.Contains(i.Number.Value))
                        {
                            // Удаляем входы, которые больше не существуют
                            updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(i.IntellectType, i.IntellectId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the child id as SourceId, a dot, then the number; for example, SourceId 5 and
        /// child 3 give "5.3". Readers and inputs share this scheme.
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return String.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }
        /// <summary>
        /// Takes the response and per-packet timeouts from the _tcp_resp_timeout and
        /// _tcp_packet_timeout parameters, with TCP_DEFAULT_TIMEOUT as the fallback for each.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Packets.Packet readResponse(MelsaNia.MelsaNiaRun.Packets.Packet request)
        {
            return readResponse(request,
                _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT),
                _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
        }

        /// <summary>
        /// Waits for the reply to the request and collects the unsolicited event packets received
        /// meanwhile. Those events are dispatched by their first command byte before the reply is
        /// returned; callers treat a null reply as a failed exchange.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Packets.Packet readResponse(MelsaNia.MelsaNiaRun.Packets.Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            List<MelsaNia.MelsaNiaRun.Packets.Packet> ne;
            var p = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out ne);
            foreach (var e in ne)
            {
                switch (e.Command[0])
                {
                    case 0x58: parseEvent0x58(e); break;
                    case 0x59: parseEvent0x59(e); break;
                    default: Program.Log.WarnFormat("Unknown event {0}", e.Command[0]); break;
                }
            }
            return p;
        }

        /// <summary>
        /// Handles a PIN read: byte 1 of the command is the reader number and the 8 bytes from
        /// offset 2 are the entered value. The first waiting entry for that reader is used; if none
        /// exists the PIN is only logged and dropped.
        /// </summary>
        private void parseEvent0x59(MelsaNia.MelsaNiaRun.Packets.Packet ne)
        {
            // Пришел код PIN кода
            var readerNumber = ne.Command[1];

            var pinWaiting = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }

            var pin = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
            var isMatched = false;

            // For reader number 13, or when the second factor is set to require a card, the
            // entered value is compared with the card number instead of the user's PIN code.
            if (readerNumber == 13
                || pinWaiting.SecondAuthenticationFactor == SiteManager.SecondAuthFactor.RequireCard)
            {
                isMatched = pin == pinWaiting.Card;
            }
            else
            {
                ulong code;
                // If the stored PIN code cannot be parsed, the method returns before counting a
                // trial, leaving the entry in the waiting list.
                if (!ulong.TryParse(pinWaiting.User.PinCode, out code))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
                    return;
                }
                isMatched = pin == code;
            }

            // The trial is counted before the result is checked. Wrong tries 1 and 2 ask the
            // reader again and keep the entry waiting; the third wrong try falls through to
            // removal and a denial.
            pinWaiting.Trial++;
            if (!isMatched)
            {
                Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id,
                    pinWaiting.Trial, pin);
                var ev = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(ev, pinWaiting.FacilityCode, pinWaiting.Card);
                // The wrong-PIN event 144 is stamped one second before the current time.
                ev.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
                _eventSender.SendEvent(ev);

                if (pinWaiting.Trial < 3)
                {
                    var askForPinPacket = new AskForPinPacket(1, pinWaiting.EventId, 0x14, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, askForPinPacket, ref _dataHolder._seq, true,
                        _dataHolder.IsAllLogLevel);
                    return;
                }
                
            }

            // Reached on a match, or after the third wrong PIN; either way the waiting entry is
            // finished.
            _secondFactorWaitingList.Remove(pinWaiting);
            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", isMatched, pinWaiting.User.Id);

            // With online communication enabled the controller is answered directly; otherwise the
            // result is posted as an event and the request is added to _accessRequestList.
            if (pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
            {
                if (isMatched)
                    sendPositiveAccessRequestResponsePacket(pinWaiting);
                else
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xff, 0xff, 0xff, 0xff);

            }
            else
            {
                // No online communication
                _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId && ar_.User.Id == pinWaiting.User.Id);
                
                // Compute can pass result
                var canPassRes = isMatched ? SiteManager.CanPassResult.Ok : SiteManager.CanPassResult.PinCodeMastBeMatched;

                // Check can pass result
                if (canPassRes != SiteManager.CanPassResult.Ok && pinWaiting.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xff, 0xff, 0xff, 0xff);
                    return;
                }
                // The event name is AR_ followed by the enum member name, for example AR_Ok or
                // AR_PinCodeMastBeMatched.
                var statusEvent = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + canPassRes);
                statusEvent.SetParam("param1", pinWaiting.User.Id);
                MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(statusEvent, pinWaiting.FacilityCode, pinWaiting.Card);
                // The event_id parameter is built from the first 4 bytes of the stored EventId.
                statusEvent.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));

                _eventSender.SendEvent(statusEvent);
                _accessRequestList.Add(new AccessRequestStruct { Reader = pinWaiting.Reader, User = pinWaiting.User, EventId = pinWaiting.EventId });
            }
        }

        /// <summary>
        /// Writes the grant, then waits for the controller's reply. DoorWasCracked is cleared only
        /// when a reply arrives; on a null reply the warning is logged and the flag keeps its
        /// value.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte userAuthenticatedNumber = 1)
        {
            var packet = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, userAuthenticatedNumber);

            CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

            if (readResponse(packet) == null)
            {
                Program.Log.Warn("Failed to send positive access request response");
                return;
            }

            Program.Log.Info("Positive access request response is executed");
            DoorWasCracked = false;
        }

        /// <summary>
        /// Splits dane1 into bytes and passes them in reverse array order: element 3 becomes b23
        /// and element 0 becomes b26.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1)
        {
            var temp = ByteUtils.ConvertInt32ToByteArray(dane1);

            sendNegativeAccessRequestResponsePacket(pinWaiting, temp[3], temp[2], temp[1], temp[0]);
        }

        /// <summary>
        /// The current DoorWasCracked value is sent with the denial, and the flag is left unchanged
        /// whether or not a reply arrives.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26)
        {
            var packet = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader,
                b23, b24, b25, b26, DoorWasCracked);

            CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

            if (readResponse(packet) == null)
            {
                Program.Log.Warn("Failed to send negative access request response");
                return;
            }

            Program.Log.Info("Negative access request response is executed");
        }
    }
}
