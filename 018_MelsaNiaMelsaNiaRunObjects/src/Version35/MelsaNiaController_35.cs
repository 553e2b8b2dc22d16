/*
 * Handles messages addressed to the controller's inputs, syncs readers and inputs from MySQL
 * tables into create and delete object events, and processes device events that arrive while a
 * response is awaited, notably PIN second-factor checks. An input message is routed by action:
 * DELETE first deactivates the input on the device, the generic child actions go through
 * handleBaseChildReact, and device-facing actions report their outcome through
 * _dataHolder.SendCommandResult. Sync runs reader sync before input sync, because the reader
 * number-to-id map links inputs to readers, and it sends the buffered events only if both succeed.
 * readResponse dispatches event packets received alongside a response, and PIN events share the
 * _secondFactorWaitingList and _accessRequestList fields with the access-request code.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Objects.DirectAccess;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using JaldeRen.ExecResults;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Objects.BCardKeys;
using MelsaNia.MelsaNiaRun.Objects.Version35;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using JaldeRen.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Dispatches one message for an input child. UPDATE_PARAMS returns without sending a
        /// command result. SET_PARAMS is handled twice: the base handler first stores the message
        /// as the child's Parameters, and then the device write below uses those new settings.
        /// </summary>
        private void handleInputReact(Msg react)
        {
            if (react.Action == "DELETE")
            {
                // The input is looked up before handleBaseChildReact removes it from _children,
                // since afterwards findChild could no longer find its number.
                var input = findChild<Input>(react.SourceId);
                if (input != null)
                    deactivateInput(input.Number.Value);
            }
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }
            
            // INIT, DISABLE_OBJ and DELETE end here. SET_PARAMS continues to the switch.
            if (handleBaseChildReact<Input>(react) 
                && react.Action != "SET_PARAMS") // дополнительная обработка для set_params
                return;
            // Stays null for HANDLE_ALARM and for actions with no case, and that null is what
            // SendCommandResult receives.
            bool? execResult = null;
            switch (react.Action)
            {
                case "SET_PARAMS": execResult = handleSetParamsForInput(react); break;
                case "HANDLE_ALARM":
                    findChild<Input>(react.SourceId).HandleAlarm();
                    // After the input marks its alarm handled, alarms are also cleared on the zone
                    // that contains this input, attributed to the same user and sender.
                    clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"), MsgUtils.GetSrcSenderParam(react));
                    break;
                case "BLOCK":
                case "UNBLOCK": execResult = blockUnblockInput(react); break;
            }
            // Reached by every action not returned above, including ones with no case in the
            // switch.
            _dataHolder.SendCommandResult(react, execResult);
        }

        /// <summary>
        /// Builds a CLEAR_ALARMS message for the input's zone and passes it straight to
        /// handleZoneReact, as if it had arrived from outside. Does nothing when no zone contains
        /// the input.
        /// </summary>
        private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
        {
            Msg zone;
            if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out zone))
                return;
            var msg = new Msg("MELSANIA_ZONE", zone.SourceId, "CLEAR_ALARMS");
            msg.SetParam("user_id", operatorId);
            msg.SetParam("sender", slaveId);
            handleZoneReact(msg);
        }

        /// <summary>
        /// Turns a dotted id into one integer, each part taking two decimal digits, first part
        /// highest. Example "1.5.3": 1*10^4 + 5*10^2 + 3*10^0 = 10503. An id with no dot, such as
        /// "7", returns 7. Any parse failure (non-numeric or empty part, null id) is logged and
        /// yields -1.
        /// </summary>
        private int getControllerNumber(string controllerId)
        {
            try
            {
                var split = controllerId.Split('.');
                if (split.Length == 1)
                    return Convert.ToInt32(controllerId);

                var sum = 0;
                for (var i = 0; i < split.Length; i++)
                {
                    // Math.Pow returns a double. The cast is exact for these powers of ten, and
                    // the exponent shrinks by 2 per part from left to right.
                    sum += Convert.ToInt32(split[i]) * (int) Math.Pow(10, 2*(split.Length - i - 1));
                }
                return sum;
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", e.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Queues a block or unblock command as a row in the kolejka table instead of writing a
        /// packet. Needs an input with a number, a nonzero controller number, and a zone containing
        /// the input with a nonzero _number. Returns true once the insert has run, without checking
        /// its outcome.
        /// </summary>
        private bool blockUnblockInput(Msg react)
        {
            var input = findChild<Input>(react.SourceId);
            if (input == null)
            {
                Program.Log.InfoFormat("Failed to find input. InputID: {0}", react.SourceId);
                return false;
            }
            var inputNumber = input.Number;
            if (inputNumber == null)
                return false;

            var ctrlNum = getControllerNumber(_dataHolder.Params.Value.SourceId);
            if (ctrlNum == 0)
                return false;

            // zone holds the input's number and is written as dane2. The zone number from
            // ZoneStorage goes to dane1.
            var zone = inputNumber.Value;

            Msg inputZone;
            if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out inputZone))
            {
                Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
                return false;
            }
            // A zone _number of 0 counts as absent and aborts the command.
            var iZoneNum = inputZone.GetParamAsInt32("_number");
            if (iZoneNum == 0)
            {
                Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
                return false;
            }

            // The command code is chosen by action. handleInputReact only routes BLOCK and UNBLOCK
            // here, so the default branch only logs and fails.
            int rozkaz;
            switch (react.Action)
            {
                case "BLOCK": rozkaz = 5003; break;
                case "UNBLOCK": rozkaz = 5004; break;
                default:
                    Program.Log.InfoFormat("Wrong action {0}", react.Action);
                    return false;
            }

            using (var dbCommand = _dbConnection.CreateCommand())
            {
                dbCommand.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) " +
                                                      "VALUES({0}, {1}, {2}, @pochodzenie)",
                    rozkaz,
                    iZoneNum,
                    zone
                );
                // The requesting user's id is bound as a parameter and stored as pochodzenie.
                dbCommand.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));

                DbUtils.ExecuteNonQueryAndLog(dbCommand);
            }

            return true;
        }

        /// <summary>
        /// Delays disconnection by 20, writes this input's settings, then updates the input
        /// settings in the controller, in that order. A missing input or any exception gives false,
        /// with the exception logged. The method never returns null.
        /// </summary>
        private bool? handleSetParamsForInput(Msg msg)
        {
            var input = findChild<Input>(msg.SourceId);
            if (input == null)
                return false;
            try
            {
                delayDissconnection(20);
                writeInputSettings(input);
                updateInputSettingsInController();
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Handles the lifecycle actions common to all children of type T and returns true when it
        /// consumed the action. INIT builds a child through _childFactory and adds it. SET_PARAMS
        /// replaces the child's whole Parameters with the message. DISABLE_OBJ and DELETE remove
        /// the child. A missing child is ignored but still counts as handled.
        /// </summary>
        private bool handleBaseChildReact<T>(Msg msg) where T : BaseChild
        {
            switch (msg.Action)
            {
                case "INIT":
                    var child = _childFactory.Create(msg, _eventSender);
                    _children.Add(child);
                    return true;
                case "SET_PARAMS":
                    var obj = findChild<T>(msg.SourceId);
                    if (obj != null)
                        obj.Parameters = msg;
                    return true;
                case "DISABLE_OBJ":
                case "DELETE":
                    var child4Remove = findChild<T>(msg.SourceId);
                    if (child4Remove != null)
                        _children.Remove(child4Remove);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Events are buffered in updateEvents. If either step throws, nothing is sent and false is
        /// returned, so a failed sync publishes no partial set of create or delete messages.
        /// </summary>
        private bool sync()
        {
            var updateEvents = new List<Msg>();

            try
            {
                var readersNumberToId = syncReaders(updateEvents);
                syncInputs(updateEvents, readersNumberToId);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", ex.ToString());
                return false;
            }

            updateEvents.ForEach(ev => _dataHolder.SendEvent(ev));
            return true;
        }

        /// <summary>
        /// Reads kdReaders. For each row it maps database columns to reader parameter names, emits
        /// a MELSANIA_READER create message with id "&lt;controller SourceId&gt;.&lt;numRdr&gt;",
        /// and records number to id. For PIC version "2" only rows with id 1 to 4 are read. Known
        /// readers whose number is missing from the table get a delete message.
        /// </summary>
        private Dictionary<int, string> syncReaders(List<Msg> updateEvents)
        {
            var ntsdKolation = new Dictionary<int, string>();
            using (var kCmd = _dbConnection.CreateCommand())
            {
                var where = GetPicVersion() == "2" ? string.Format(" where {0} >= 1 and {0} <= 4", "id") : "";
                kCmd.CommandText = string.Format("select * from {0}{1}", "kdReaders", where);
                using (var rdr = kCmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        var props = new Dictionary<string, object>();
                        // A non-numeric numRdr throws here and aborts the whole sync in sync().
                        var addr = Convert.ToInt32(rdr["numRdr"].ToString());

                        props.Add("_number", rdr["numRdr"].ToString());
                        props.Add("_active", rdr["aktywny"].ToString());
                        props.Add("_output", rdr["numer_wyjscia_rygiel"].ToString());
                        props.Add("_alarm_output", rdr["numer_wyjscia_alarm"].ToString());
                        props.Add("_output_time", rdr["czas_rygla"].ToString());
                        props.Add("_alarm_output_time", rdr["czas_alarmu"].ToString());
                        props.Add("_hold_time", rdr["czas_na_zamkniecie_drzwi"].ToString());
                        props.Add("_input", rdr["numer_wejscia_kontaktron"].ToString());
                        props.Add("_button", rdr["numer_wejscia_przycisk"].ToString());
                        props.Add("_enable_pass_wait", rdr["waitOnPass_En"].ToString());
                        props.Add("_wait_for_pass", rdr["waitOnPass_LogWait"].ToString());
                        props.Add("_access_without_pass", rdr["waitOnPass_LogNotPass"].ToString());
                        props.Add("_beepOnAlarm", rdr["beepOnAlarm"].ToString());
                        props.Add("_delay_for_log", rdr["czas_na_zamkniecie_log_delay"].ToString());
                        props.Add("_beepOnAccessGranted", rdr["beepOnAccessGranted"].ToString());
                        props.Add("_closeRelayAfterOpenOrClose", rdr["closeRelayAfterOpenOrClose"].ToString());
                        props.Add("_closeRelayDelayTime", rdr["closeRelayDelayTime"].ToString());
                        props.Add("_hold_time_when_unlocked", rdr["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        props.Add("_alarmAndLogOnForceDoor", rdr["alarmAndLogOnForceDoor"].ToString());
                        props.Add("_cancelAlarmsIfPossible", rdr["cancelAlarmsIfPossible"].ToString());
                        props.Add("_blockTimezoneId", rdr["blockTimezoneId"].ToString());
                        props.Add("_unBlockTimezoneId", rdr["unBlockTimezoneId"].ToString());
                        props.Add("_onlineComEnable", rdr["onlineComEnable"].ToString());
                        props.Add("_onlineComReqTime", rdr["onlineComReqTime"].ToString());
                        props.Add("_onlineComWhatToDoAfterTime", rdr["onlineComWhatToDoAfterTime"].ToString());
                        // Only this column is read through GetStringSafe. The others call ToString
                        // on the raw value.
                        props.Add("_pinOnOtherReader", rdr.GetStringSafe("pinOnOtherReader"));

                        // A default name is added only for readers not yet known, so existing
                        // readers keep their names. For controller "12" and address 3, PIC "2"
                        // formats "… 12.3", while other versions pad the address with D2 to "…
                        // 12.03".
                        if (findReaderByAddress(addr) == null)
                        {
                            var name = string.Format(GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}",
                                Resources.Cyrovex, Resources.Reader, _dataHolder.Params.Value.SourceId, addr);
                            props.Add("name", name);
                            props.Add("objname", name);
                        }

                        var id = getNewChildIntellectId(addr);
                        // The indexer assignment means a repeated numRdr overwrites the earlier id
                        // instead of throwing.
                        ntsdKolation[addr] = id;
                        updateEvents.Add(
                            CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", id, _dataHolder.Params.Value.SourceId, props));
                    }

                    // теперь проверяем, что нету физически удаленных
                    foreach (var reader in findAllReaders())
                        if (!ntsdKolation.ContainsKey(reader.Number.Value)) // не нашли ридер в базе
                            updateEvents.Add(
                                CoreMessageHelper.GetDeleteObjectMessage(reader.IntellectType, reader.IntellectId));
                }
            }

            return ntsdKolation;
        }

        /// <summary>
        /// Reads sensorsNas rows with id up to 16 for PIC version "2", otherwise up to 20. Each row
        /// yields a MELSANIA_INPUT create message with _number, _mode, a default name for new
        /// inputs, and links to its readers. Known inputs whose number is absent from the rows get
        /// a delete message.
        /// </summary>
        private void syncInputs(List<Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (var eCmd = _dbConnection.CreateCommand())
            {
                eCmd.CommandText = string.Format("select * from {0} where {1} <= {2}", "sensorsNas", "id", GetPicVersion() == "2" ? 16 : 20);
                using (var rdr = eCmd.ExecuteReader())
                {
                    var existingAddresses = new List<int>();
                    while (rdr.Read())
                    {
                        var props = new Dictionary<string, object>();

                        // Every address read is kept so physically removed inputs can be found
                        // after the loop.
                        var addr = Convert.ToInt32(rdr["numerWej"].ToString());
                        existingAddresses.Add(addr);
                        props.Add("_number", rdr["numerWej"].ToString());
                        props.Add("_mode", rdr["konfWej"].ToString());

                        // записать стандартное имя на сервер
                        if (findInputByAddress(addr) == null)
                        {
                            var name = string.Format("{0} {1} {2}.{3:D2}",
                                Resources.Cyrovex, Resources.Input, _dataHolder.Params.Value.SourceId, addr);
                            props.Add("name", name);
                            props.Add("objname", name);
                        }

                        // вписать ридеры
                        var bl_bits = Convert.ToInt32(rdr["blockRdrBits"].ToString());
                        // Bit i of blockRdrBits stands for reader address i+1. Example: bits 0b101
                        // select readers 1 and 3. If both are in readersNumberToId they become
                        // READER.id.0 and READER.id.1 with count 2. A reader absent from the map
                        // is skipped without using an index, so indices stay contiguous.
                        var r_num = 0;
                        // Bits 0 through MAX_READER_ADDR-1 are checked.
                        for (var i = 0; i < MAX_READER_ADDR; i++)
                        {
                            if (!JaldeRen.BitUtils.GetBit(bl_bits, i))
                                continue;
                            var addr_ = i + 1;

                            string reader;
                            if (!readersNumberToId.TryGetValue(addr_, out reader))
                                continue;

                            var reader_ = string.Format("READER.id.{0}", r_num);
                            props[reader_] = reader;

                            reader_ = string.Format("READER.type.{0}", r_num);
                            props[reader_] = "MELSANIA_READER";

                            r_num++;
                        }
                        // Both counts are written even when zero, so the create message always
                        // carries the reader list size.
                        props["READER.id.count"] = r_num;
                        props["READER.type.count"] = r_num;

                        updateEvents.Add(
                            CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT", 
                                getNewChildIntellectId(addr), _dataHolder.Params.Value.SourceId, props));
                    }

                    // теперь проверяем, что нету физически удаленных
                    foreach (var input in findAllInputs())
                        if (!existingAddresses.Contains(input.Number.Value)) // не нашли вход в базе
                            updateEvents.Add(
                                CoreMessageHelper.GetDeleteObjectMessage(input.IntellectType, input.IntellectId));
                }
            }
        }

        /// <summary>
        /// Child ids are "&lt;controller SourceId&gt;.&lt;number&gt;". For example, controller "5"
        /// and child 3 give "5.3". Readers and inputs both use this scheme.
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return string.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }

        /// <summary>
        /// The response and per-packet timeouts come from the _tcp_resp_timeout and
        /// _tcp_packet_timeout parameters, with TCP_DEFAULT_TIMEOUT passed as the fallback for
        /// each.
        /// </summary>
        private Packet readResponse(Packet request)
        {
            return readResponse(request,
                _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT),
                _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
        }


        /// <summary>
        /// readResponseInternal also returns event packets that arrived while waiting. These are
        /// processed before the response is handed back, so a caller may trigger PIN handling and
        /// further packet writes. The response can be null, which callers check.
        /// </summary>
        private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            List<Packet> events;
            var response = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out events);

            foreach (var ne in events)
            {
                // The first command byte selects the event kind. Only 0x58 and 0x59 are parsed,
                // and others are logged and dropped.
                switch (ne.Command[0])
                {
                    case 0x58: // события
                        parseEvent0x58(ne);
                        break;
                    case 0x59:
                        parseEvent0x59(ne);
                        break;
                    default:
                        Program.Log.WarnFormat("Unknown event {0}", ne.Command[0]);
                        break;
                }
            }
            return response;
        }

        /// <summary>
        /// Handles a PIN or card entered for a pending second-factor check. Command[1] is the
        /// reader number, and bytes 2 to 9 are read as a UInt64. Reader 13, or a RequireCard
        /// factor, compares against the pending card. Otherwise the user's PinCode parsed as a
        /// number is used.
        /// </summary>
        private void parseEvent0x59(Packet ne)
        {
            int readerNumber = ne.Command[0x01];
            // Find takes the first pending entry for this reader, so one event resolves at most
            // one entry.
            var pinWaiting = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }
            var pinEntered = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
            bool isPinMatched;
            if (readerNumber == 0x0d /*13*/ || pinWaiting.SecondAuthenticationFactor == SiteManager.SecondAuthFactor.RequireCard)
            {
                isPinMatched = pinEntered == pinWaiting.Card;
            }
            else
            {
                ulong realPin;
                // If the stored PinCode is not numeric, the method returns without counting a
                // trial, and the entry stays pending.
                if (!UInt64.TryParse(pinWaiting.User.PinCode, out realPin))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
                    return;
                }
                isPinMatched = pinEntered == realPin;
            }

            // The trial is counted before the check, so the third wrong entry sees Trial equal to
            // 3.
            pinWaiting.Trial++;

            // A wrong entry is reported to the reader as event "144", dated one second before now,
            // carrying the facility code and card.
            if (!isPinMatched)
            {
                Program.Log.InfoFormat("Wrong PIN. UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial);
                var msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                msg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
                _eventSender.SendEvent(msg);

                // максимум три попытки
                if (pinWaiting.Trial < 3)
                {
                    // After a first or second wrong entry, the same event is re-asked with
                    // AskForPinPacket and the entry stays pending. The third failure falls through
                    // to the final denial.
                    var askForPinPacket = new AskForPinPacket(1, pinWaiting.EventId, 20, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, askForPinPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    return;
                }
            }
            // Reached on a match or on the third failure. Removing the entry makes later PIN
            // events from this reader count as unexpected.
            _secondFactorWaitingList.Remove(pinWaiting);
            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", isPinMatched, pinWaiting.User.Id);

            // With _onlineComEnable equal to 1, the answer goes back to the device as a positive
            // or negative access response packet. The denial uses 0xff in all four data bytes.
            if(pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
            {
                if (isPinMatched)
                    sendPositiveAccessRequestResponsePacket(pinWaiting);
                else
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xff, 0xff, 0xff, 0xff);
            }
            else
            {
                // Otherwise the outcome is sent as event "AR_" plus the result value's text, where
                // 0 means a match. The request is then recorded for the reader and user.
                SiteManager.CanPassResult access = isPinMatched ? 0 : SiteManager.CanPassResult.InvalidOrUnknownPinCode;
                var msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, string.Format("AR_{0}", access));
                msg.SetParam("param1", pinWaiting.User.Id);
                
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                msg.SetParam<uint>("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId));
                _eventSender.SendEvent(msg);
                
                // Earlier entries for the same reader and user are removed before adding, so at
                // most one entry per pair remains from this path.
                _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId && ar_.User.Id == pinWaiting.User.Id);
                _accessRequestList.Add(new AccessRequestStruct
                {
                    Reader = pinWaiting.Reader,
                    User = pinWaiting.User,
                    EventId = pinWaiting.EventId
                });
            }
        }

        /// <summary>
        /// Writes the positive response, then waits through readResponse, which may process further
        /// events. A missing reply is only logged, and nothing is returned to the caller.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte userAuthenticatedNumber = 0x01)
        {
            var packet = new PositiveAccessRequestResponsePacket(0x01, pinWaiting.EventId, pinWaiting.Reader, userAuthenticatedNumber);
            CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            if (readResponse(packet) == null)
            {
                Program.Log.Warn("Failed to send positive access request response");
                return;
            }
            Program.Log.Info("Positive access request response is executed");
        }

        /// <summary>
        /// Splits dane1 into four bytes and passes them in reverse array order: bytes[3] as b23
        /// through bytes[0] as b26.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1)
        {
            var bytes = ByteUtils.ConvertInt32ToByteArray(dane1);
            sendNegativeAccessRequestResponsePacket(pinWaiting, bytes[3], bytes[2], bytes[1], bytes[0]);
        }

        /// <summary>
        /// The packet also carries the current DoorWasCracked value. A missing reply is only
        /// logged.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26)
        {
            var packet = new NegativeAccessRequestResponsePacket(0x01, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26, DoorWasCracked);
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
