/*
 * Handles reactions aimed at a controller's inputs, and rebuilds its reader and input child
 * objects from the controller database. BLOCK and UNBLOCK reactions become rows in the kolejka
 * table. An input's SET_PARAMS reaction replaces its parameters and then pushes input settings,
 * zone configuration and scripts to the device. sync reads kdReaders first, so its number-to-id
 * map can link the readers that sensorsNas rows block, and it publishes create and delete events
 * only if both reads finish without an exception. Device responses also carry queued event
 * packets, which readResponse dispatches; the 0x59 handler checks a PIN or card against a pending
 * second-factor request and answers it.
 */
using DRAREREX.Misc;
using log4net;
using MySql.Data;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        //##########METHODS##########
        #region private methods
        private bool blockUnblockInput(Msg react)
        {
            // The input is looked up among this controller's children by the reaction's source id.
            // Each of these ends the method with false before anything is written: a missing
            // child, a missing input number, a controller number of 0, a missing zone, or a zone
            // number of 0.
            Input inp = findChild<Input>(react.SourceId);
            if (null == inp)
            {
                Program.Log.InfoFormat("Failed to find input. InputID: {0}", react.SourceId);
                return false;
            }

            int? number = inp.Number;
            if (!number.HasValue)
                return false;

            if (getControllerNumber(_dataHolder.Params.Value.SourceId) == 0)
                return false;

            int inputNumber = number.Value;

            Msg zoneFromStoreById;
            // The zone holding the input comes from the shared ZoneStorage singleton, not from
            // this controller's children; its "_number" parameter becomes dane1 of the queued row.
            if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out zoneFromStoreById)) // no input zone
            {
                Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
                return false;
            }

            int zoneNumber = zoneFromStoreById.GetParamAsInt32("_number");
            if (0 == zoneNumber)
            {
                Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
                return false;
            }

            // Only the exact actions "BLOCK" and "UNBLOCK" map to an order code; any other action,
            // including other letter case, is logged and rejected with no database write.
            int order;
            switch (react.Action)
            {
                case "BLOCK":
                    order = 5003;
                    break;
                case "UNBLOCK":
                    order = 5004;
                    break;
                default:
                    Program.Log.InfoFormat("Wrong action {0}", react.Action);
                    return false;
            }

            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Order, zone number and input number are integers produced in this method and are
                // formatted into the SQL text; only the reaction's "user_id" goes in as a
                // parameter. Example: UNBLOCK of input 7 in zone 2 inserts (5004, 2, 7, user id).
                cmd.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES({0}, {1}, {2}, @pochodzenie)", order, zoneNumber, inputNumber);
                cmd.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
                cmd.ExecuteNonQueryAndLog();
            }

            // True only means the row was inserted; the method does not wait for the controller to
            // act on it.
            return true;
        }

        /// <summary>
        /// Returns false when the input is unknown or any step throws. Otherwise it returns the
        /// result of sendZonesCfg when the mode changed, and true when it did not.
        /// </summary>
        private bool? handleSetParamsForInput(Msg react)
        {
            Input child = findChild<Input>(react.SourceId);
            if (null == child)
                return false;

            // A mode change is judged from _action, _entry_delay and _exit_delay only. Both this
            // check and the script check must run before child.Parameters is replaced, because
            // afterwards old and new would be the same message.
            bool isModeChanged = ((react.GetParam("_action") != child.Parameters.GetParam("_action")) ||
                (react.GetParam("_entry_delay") != child.Parameters.GetParam("_entry_delay")) || (react.GetParam("_exit_delay") != child.Parameters.GetParam("_exit_delay")));
            bool haveScriptsChanged = checkIfScriptsWereChanged(child.Parameters, react);
            // The new parameters are stored in memory before any device write, so they stay in
            // place even if a later step throws and false is returned.
            child.Parameters = react;

            try
            {
                // Steps run in a fixed order: the disconnection delay, the local input write, the
                // controller update, then zones only if the mode changed, then scripts only if
                // they changed. An exception skips every remaining step.
                delayDissconnection(20, true);
                writeInputSettings(child);
                updateInputSettingsInController();
                var zonesApplied = true;
                if (isModeChanged)
                    zonesApplied = sendZonesCfg();

                if (haveScriptsChanged)
                    sendScripts();

                // Only the zone step affects the result; sendScripts returns nothing that is
                // checked here.
                return zonesApplied;
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Compares the script parameters of two messages, using the event list chosen by the new
        /// message's SourceType. Any type other than the three listed is logged and reported as
        /// unchanged.
        /// </summary>
        private bool checkIfScriptsWereChanged(Msg oldParams, Msg newParams)
        {
            #region scripts texts
            string[] ControllerEvents =
            {
                "id",
                "action_newLog",
                "action_clientConnected",
                "action_clientDisconnected"
            };

            string[] ReaderEvents =
            {
                "id",
                "action_newCard",
                "action_newPin",
                "action_newOnlineCardEvent",
                "action_newOfflineCardEvent"
            };

            string[] InputEvents =
            {
                "id",
                "action_newState"
            };
            #endregion

            string[] events;
            switch (newParams.SourceType)
            {
                case "MELSANIA":
                    events = ControllerEvents;
                    break;
                case "MELSANIA_READER":
                    events = ReaderEvents;
                    break;
                case "MELSANIA_INPUT":
                    events = InputEvents;
                    break;
                default:
                    Program.Log.WarnFormat("Object doesn't have scripts. Type: {0}", newParams.SourceType);
                    return false;
            }

            // The count is read from the first event name, "id", giving e.g. "SCRIPTS.id.count".
            // If the counts differ, the method returns true without comparing any entries.
            string keyName = string.Format("SCRIPTS.{0}.count", events[0]);
            if (newParams.GetParamAsInt32(keyName) != oldParams.GetParamAsInt32(keyName))
                return true;

            int scriptsCount = newParams.GetParamAsInt32(keyName);

            // With equal counts, every event name including "id" is checked at indexes 0 to
            // count-1. For an input with count 2 this checks SCRIPTS.id.0, SCRIPTS.id.1,
            // SCRIPTS.action_newState.0 and SCRIPTS.action_newState.1, and the first difference
            // returns true. A count of 0 means no entries are compared.
            foreach (string evt in events)
            {
                for (int i = 0; i < scriptsCount; i++)
                {
                    keyName = string.Format("SCRIPTS.{0}.{1}", evt, i);
                    if (newParams.GetParam(keyName) != oldParams.GetParam(keyName))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles child lifecycle reactions. It returns true for INIT, SET_PARAMS, DISABLE_OBJ and
        /// DELETE, even when the id matches no child, and returns false for any other action so the
        /// caller can deal with it.
        /// </summary>
        private bool handleBaseChildReact<T>(Msg msg) where T : BaseChild
        {
            switch (msg.Action)
            {
                case "INIT":
                    // INIT builds the child through the factory and adds it without looking for an
                    // existing child with the same id, so a repeated INIT leaves two entries in
                    // _children.
                    BaseChild child = _childFactory.Create(msg, _eventSender);
                    _children.Add(child);
                    return true;
                case "SET_PARAMS":
                    T setParamsChild = findChild<T>(msg.SourceId);
                    if (setParamsChild != null)
                        setParamsChild.Parameters = msg;
                    return true;
                // DISABLE_OBJ and DELETE act the same way: they only remove the child from the
                // in-memory list.
                case "DISABLE_OBJ":
                case "DELETE":
                    T removeObj = findChild<T>(msg.SourceId);
                    if (removeObj != null)
                        _children.Remove(removeObj);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Events are collected first and sent only after both syncs succeed. An exception in
        /// either sync drops everything collected and returns false, so a partial sync publishes
        /// nothing.
        /// </summary>
        private bool sync()
        {
            List<Msg> updateEvents = new List<Msg>();
            try
            {
                // Readers must be synced before inputs, because input rows link their blocked
                // readers through the map of reader number to new object id that this call
                // returns.
                Dictionary<int, string> readersNumberToId = syncReaders(updateEvents);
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
        /// Each kdReaders row becomes a MELSANIA_READER create message with id "&lt;controller
        /// id&gt;.&lt;numRdr&gt;". Existing reader children whose number is not among the rows get
        /// delete messages.
        /// </summary>
        private Dictionary<int, string> syncReaders(List<Msg> updateEvents)
        {
            Dictionary<int, string> readersNumberToId = new Dictionary<int, string>();

            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // When the pic version is "2", only rows with id 1 to 4 are read; any other
                // version reads the whole table.
                string whereCondition = (GetPicVersion() == "2" ? string.Format(" where {0} >= 1 and {0} <= 4", "id") : "");
                cmd.CommandText = string.Format("select * from {0}{1}", "kdReaders", whereCondition);
                using (MySqlDataReader kdReadersReader = cmd.ExecuteReader())
                {
                    while (kdReadersReader.Read())
                    {
                        Dictionary<string, object> readerParams = new Dictionary<string, object>();
                        int numRdr = Convert.ToInt32(kdReadersReader["numRdr"].ToString());
                        readerParams.Add("_number", kdReadersReader["numRdr"].ToString());
                        readerParams.Add("_active", kdReadersReader["aktywny"].ToString());
                        readerParams.Add("_output", kdReadersReader["numer_wyjscia_rygiel"].ToString());
                        readerParams.Add("_alarm_output", kdReadersReader["numer_wyjscia_alarm"].ToString());
                        readerParams.Add("_output_time", kdReadersReader["czas_rygla"].ToString());
                        readerParams.Add("_alarm_output_time", kdReadersReader["czas_alarmu"].ToString());
                        readerParams.Add("_hold_time", kdReadersReader["czas_na_zamkniecie_drzwi"].ToString());
                        readerParams.Add("_input", kdReadersReader["numer_wejscia_kontaktron"].ToString());
                        readerParams.Add("_button", kdReadersReader["numer_wejscia_przycisk"].ToString());
                        readerParams.Add("_enable_pass_wait", kdReadersReader["waitOnPass_En"].ToString());
                        readerParams.Add("_wait_for_pass", kdReadersReader["waitOnPass_LogWait"].ToString());
                        readerParams.Add("_access_without_pass", kdReadersReader["waitOnPass_LogNotPass"].ToString());
                        readerParams.Add("_beepOnAlarm", kdReadersReader["beepOnAlarm"].ToString());
                        readerParams.Add("_delay_for_log", kdReadersReader["czas_na_zamkniecie_log_delay"].ToString());
                        readerParams.Add("_beepOnAccessGranted", kdReadersReader["beepOnAccessGranted"].ToString());
                        readerParams.Add("_closeRelayAfterOpenOrClose", kdReadersReader["closeRelayAfterOpenOrClose"].ToString());
                        readerParams.Add("_closeRelayDelayTime", kdReadersReader["closeRelayDelayTime"].ToString());
                        readerParams.Add("_hold_time_when_unlocked", kdReadersReader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        readerParams.Add("_alarmAndLogOnForceDoor", kdReadersReader["alarmAndLogOnForceDoor"].ToString());
                        readerParams.Add("_cancelAlarmsIfPossible", kdReadersReader["cancelAlarmsIfPossible"].ToString());
                        readerParams.Add("_blockTimezoneId", kdReadersReader["blockTimezoneId"].ToString());
                        readerParams.Add("_unBlockTimezoneId", kdReadersReader["unBlockTimezoneId"].ToString());
                        readerParams.Add("_onlineComEnable", kdReadersReader["onlineComEnable"].ToString());
                        readerParams.Add("_onlineComReqTime", kdReadersReader["onlineComReqTime"].ToString());
                        readerParams.Add("_onlineComWhatToDoAfterTime", kdReadersReader["onlineComWhatToDoAfterTime"].ToString());
                        readerParams.Add("_pinOnOtherReader", kdReadersReader.GetStringSafe("pinOnOtherReader"));
                        readerParams.Add("_acc_in_event", kdReadersReader.GetStringSafe("kod_zdarzenia_upr"));
                        readerParams.Add("_arm_zone", kdReadersReader.GetStringSafe("readerMode"));
                        readerParams.Add("_accessAllowedForAllCards", kdReadersReader.GetStringSafe("accessForAllCards"));
                        readerParams.Add("_evacuationInput", kdReadersReader.GetStringSafe("evacuationInput"));

                        // A current threshold of 0 marks the reader to ignore link loss and leaves
                        // the threshold out. Any other value is sent together with
                        // _ignore_link_lost set to 0.
                        int threshold = Convert.ToInt32(kdReadersReader.GetStringSafe("readerConnectedCurrentThreshold"));
                        if (threshold == 0)
                        {
                            readerParams.Add("_ignore_link_lost", 1);
                        }
                        else
                        {
                            readerParams.Add("_ignore_link_lost", 0);
                            readerParams.Add("_readerConnectedCurrentThreshold", threshold);
                        }

                        // configBits is decoded only when non-blank. Bits 0 to 6 each become one
                        // flag; a blank value leaves all seven flags out of the message.
                        if (!string.IsNullOrWhiteSpace(kdReadersReader.GetStringSafe("configBits")))
                        {
                            int configBits = Convert.ToInt32(kdReadersReader.GetStringSafe("configBits"));
                            readerParams.Add("_redOffAtStandby", BitUtils.GetBit(configBits, 0));
                            readerParams.Add("_redOnAccessDenied", BitUtils.GetBit(configBits, 1));
                            readerParams.Add("_greenAtStandby", BitUtils.GetBit(configBits, 2));
                            readerParams.Add("_ledOffIfRelayOpen", BitUtils.GetBit(configBits, 3));
                            readerParams.Add("_redConstantlyOnIfArmed", BitUtils.GetBit(configBits, 4));
                            readerParams.Add("_greenBlinkingWaitingPin", BitUtils.GetBit(configBits, 5));
                            readerParams.Add("_readCsn", BitUtils.GetBit(configBits, 6));
                        }

                        // Name and objname are added only for readers that are not already
                        // children, so existing objects keep their names. With pic version "2" the
                        // number is printed plain, otherwise as two digits: reader 3 of controller
                        // "12" ends in "12.3" or "12.03".
                        if (findReaderByAddress(numRdr) == null)
                        {
                            string name = string.Format(GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}", Properties.Resources.Cyrovex, Properties.Resources.Reader, _dataHolder.Params.Value.SourceId, numRdr);
                            readerParams.Add("name", name);
                            readerParams.Add("objname", name);
                        }

                        string newChildId = getNewChildIntellectId(numRdr);
                        // The indexer overwrites on a repeated numRdr instead of throwing, while a
                        // create message is still queued for each row.
                        readersNumberToId[numRdr] = newChildId;
                        updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", newChildId, _dataHolder.Params.Value.SourceId, readerParams));
                    }

                    // Runs after all rows are read, so deletions are judged against the complete
                    // set of reader numbers from the table.
                    foreach (BaseChild child in findAllReaders())
                    {
                        if (!readersNumberToId.ContainsKey(child.Number.Value))
                        {
                            updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(child.IntellectType, child.IntellectId));
                        }
                    }
                }
            }

            return readersNumberToId;
        }

        /// <summary>
        /// Rows of sensorsNas with id up to 16 (pic version "2") or 20 (other versions) become
        /// MELSANIA_INPUT create messages with id "&lt;controller id&gt;.&lt;numerWej&gt;".
        /// Existing input children that are not seen get delete messages.
        /// </summary>
        private void syncInputs(List<Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("select * from {0} where {1} <= {2}", "sensorsNas", "id", GetPicVersion() == "2" ? 16 : 20);
                using (MySqlDataReader sensorsNasReader = cmd.ExecuteReader())
                {
                    // Collects numerWej values, not row ids; existing children are matched against
                    // these numbers when deletions are decided.
                    List<int> haveInput = new List<int>();
                    while (sensorsNasReader.Read())
                    {
                        Dictionary<string, object> inputParams = new Dictionary<string, object>();

                        int numberWeja = Convert.ToInt32(sensorsNasReader["numerWej"].ToString());
                        haveInput.Add(numberWeja);
                        inputParams.Add("_number", sensorsNasReader["numerWej"].ToString());
                        inputParams.Add("_mode", sensorsNasReader["konfWej"].ToString());
                        inputParams.Add("_action", sensorsNasReader["action"].ToString());
                        inputParams.Add("_entry_delay", sensorsNasReader["entry_delay"].ToString());
                        inputParams.Add("_exit_delay", sensorsNasReader["exit_delay"].ToString());
                        inputParams.Add("_sensitivity", sensorsNasReader["sensitivity"].ToString());
                        if (findInputByAddress(numberWeja) == null)
                        {
                            string name = string.Format("{0} {1} {2}.{3:D2}", Properties.Resources.Cyrovex, Properties.Resources.Input, _dataHolder.Params.Value.SourceId, numberWeja);
                            inputParams.Add("name", name);
                            inputParams.Add("objname", name);
                        }

                        // Bit i of blockRdrBits refers to reader number i+1 and is checked for i
                        // below MAX_READER_ADDR. A set bit is linked only when that reader was
                        // read in this sync, and linked readers are numbered with no gaps.
                        // Example: bits 0 and 2 set, with readers 1 and 3 present, give
                        // READER.id.0 = "<controller id>.1" and READER.id.1 = "<controller id>.3".
                        int blockReadersBits = Convert.ToInt32(sensorsNasReader["blockRdrBits"].ToString());
                        int readerNumber = 0;
                        for (int i = 0; i < MAX_READER_ADDR; i++)
                        {
                            string readerId;
                            if (BitUtils.GetBit(blockReadersBits, i) && readersNumberToId.TryGetValue(i + 1, out readerId))
                            {
                                string bitNumberKeyName = string.Format("READER.id.{0}", readerNumber);
                                inputParams[bitNumberKeyName] = readerId;

                                bitNumberKeyName = string.Format("READER.type.{0}", readerNumber);
                                inputParams[bitNumberKeyName] = "MELSANIA_READER";
                                readerNumber++;
                            }
                        }

                        // Both counts equal the number of linked readers, and are 0 when no reader
                        // is linked.
                        inputParams["READER.id.count"] = readerNumber;
                        inputParams["READER.type.count"] = readerNumber;

                        updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT", getNewChildIntellectId(numberWeja), _dataHolder.Params.Value.SourceId, inputParams));
                    }

                    foreach (BaseChild child in findAllInputs())
                    {
                        if (!haveInput.Contains(child.Number.Value))
                        {
                            updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(child.IntellectType, child.IntellectId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The same controller id and child number always give the same id; controller "12" and
        /// number 3 give "12.3".
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return string.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }

        private Packet readResponse(Packet request)
        {
            // Response and per-packet timeouts come from the _tcp_resp_timeout and
            // _tcp_packet_timeout parameters, with TCP_DEFAULT_TIMEOUT as the fallback passed to
            // TryGetPositiveIntegerParam.
            return readResponse(request, _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT), _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
        }

        private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            List<Packet> incomePackets = null;
            // Other packets that arrive while waiting are returned through incomePackets. They are
            // dispatched in list order by their first command byte after the wait ends, and
            // unknown codes are only logged. Callers treat a null result as a failed exchange.
            Packet res = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out incomePackets);
            foreach (Packet neObj in incomePackets)
            {
                switch (neObj.Command[0])
                {
                    case 0x58:
                        parseEvent0x58(neObj);
                        break;
                    case 0x59:
                        parseEvent0x59(neObj);
                        break;
                    default:
                        Program.Log.WarnFormat("Unknown event {0}", neObj.Command[0]);
                        break;
                }
            }

            return res;
        }

        private void parseEvent0x59(Packet ne)
        {
            // Byte 1 of the command holds the reader number, and the value read is taken from 8
            // bytes starting at byte 2. Only the first waiting entry for that reader is used.
            int readerNumber = ne.Command[1];
            AccessRequestStruct pinWaiting = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }
            UInt64 pin = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
            bool isThisRightPin = false;

            // For reader 13, or when the second factor is RequireCard, the value is compared with
            // the card number; otherwise it is compared with the user's PIN parsed as a number. A
            // PIN that does not parse returns early, leaving the entry waiting and its Trial
            // unchanged.
            if (readerNumber == 13 || pinWaiting.SecondAuthenticationFactor == SiteManager.SecondAuthFactor.RequireCard)
            {
                isThisRightPin = (pin == pinWaiting.Card);
            }
            else
            {
                ulong parsedPinCode = 0;
                if (!UInt64.TryParse(pinWaiting.User.PinCode, out parsedPinCode))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
                    return;
                }
                isThisRightPin = (pin == parsedPinCode);
            }

            // Trial counts each attempt, correct or not, before the outcome is acted on.
            pinWaiting.Trial++;
            if (!isThisRightPin)
            {
                Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial, pin);

                // A wrong value raises event "144" on the reader, carrying the facility code, the
                // card, and a time one second before now.
                Msg msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                msg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
                _eventSender.SendEvent(msg);

                // Max trial is 3, initial attempt + two repeats
                if (pinWaiting.Trial < 3)
                {
                    // While Trial is below 3 the device is asked for the PIN again and the entry
                    // stays waiting. The first wrong attempt (Trial 1) asks again; the third
                    // (Trial 3) falls through to removal and a negative outcome.
                    AskForPinPacket packet = new AskForPinPacket(1, pinWaiting.EventId, 20, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    return;
                }
            }

            // Reached on a correct value or on the third wrong one; after this the entry no longer
            // matches later 0x59 packets.
            _secondFactorWaitingList.Remove(pinWaiting);
            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", isThisRightPin, pinWaiting.User.Id);

            // In Server or ServerThenScript mode the answer goes straight to the device: a
            // positive packet, or a negative one with all four bytes set to 0xFF. Any other mode
            // raises an access-request event instead.
            OnlineMode onlineComEnable = (OnlineMode)pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable");
            if (onlineComEnable == OnlineMode.Server || onlineComEnable == OnlineMode.ServerThenScript)
            {
                if (isThisRightPin)
                    sendPositiveAccessRequestResponsePacket(pinWaiting, null);
                else
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF, null, false);
            }
            else
            {
                // Earlier pending requests for the same reader and user are removed first, so the
                // request added below is the only one kept for that pair.
                _accessRequestList.RemoveAll(ar_ => ((ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId) && (ar_.User.Id == pinWaiting.User.Id)));
                SiteManager.CanPassResult canPassResult = (isThisRightPin ? SiteManager.CanPassResult.Allowed : SiteManager.CanPassResult.InvalidPin);
                // A wrong PIN on a reader with _delegateOnlyAllowed is refused directly. Otherwise
                // "AR_Allowed" or "AR_InvalidPin" is sent, with event_id built from the first four
                // EventId bytes, and the request is recorded.
                if ((canPassResult != SiteManager.CanPassResult.Allowed) && pinWaiting.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF, null, false);
                }
                else
                {
                    Msg msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + canPassResult);
                    msg.SetParam("param1", pinWaiting.User.Id);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                    msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
                    _eventSender.SendEvent(msg);
                    _accessRequestList.Add(new AccessRequestStruct() { Reader = pinWaiting.Reader, User = pinWaiting.User, EventId = pinWaiting.EventId });
                }
            }
        }

        /// <summary>
        /// Writes the packet and waits for the response. DoorWasCracked is cleared only when a
        /// response arrives; on a null response the method logs and returns with the flag
        /// unchanged.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, Msg react)
        {
            PositiveAccessRequestResponsePacket packet = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, react, pinWaiting.User);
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
        /// Sets numer_wyjscia_rygiel to output on the kdReaders row whose numRdr equals the
        /// reader's _number parameter. The output integer is formatted into the SQL text, and the
        /// number goes in as a parameter.
        /// </summary>
        private void updateOutput(Reader reader, int output)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format(@"UPDATE {0} SET
															{1} = {2}
															WHERE {3} = @number",
                                                    "kdReaders",
                                                    "numer_wyjscia_rygiel", output,
                                                    "numRdr");
                cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));
                cmd.ExecuteNonQueryAndLog();
            }
        }

        /// <summary>
        /// Splits dane1 into four bytes and passes array indexes 3, 2, 1, 0 as b23 to b26.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1, Msg react, bool requestRepeated)
        {
            byte[] arrForDane1 = ByteUtils.ConvertInt32ToByteArray(dane1);
            sendNegativeAccessRequestResponsePacket(pinWaiting, arrForDane1[3], arrForDane1[2], arrForDane1[1], arrForDane1[0], react, requestRepeated);
        }

        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26, Msg react, bool requestRepeated)
        {
            // The current DoorWasCracked value goes into the packet, and a negative response
            // leaves the flag as it is.
            NegativeAccessRequestResponsePacket packet = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26, DoorWasCracked, react, requestRepeated);
            CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

            if (readResponse(packet) == null)
            {
                Program.Log.Warn("Failed to send negative access request response");
                return;
            }

            Program.Log.Info("Negative access request response is executed");
        }
        #endregion
    }
}
