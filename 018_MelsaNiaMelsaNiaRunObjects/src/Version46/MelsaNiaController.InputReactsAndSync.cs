/*
 * Handles incoming reacts for controller inputs and generic children, and rebuilds reader and
 * input objects from the controller's MySQL tables. sync reads kdReaders first so that its
 * number-to-id map can resolve the reader bits in each sensorsNas row. It collects create and
 * delete messages in one list and sends them only if both table reads succeed. readResponse wraps
 * the low-level read and dispatches any event packets that arrived with the response. On the 0x59
 * path, an entered PIN is matched against a pending second-factor request, which then re-asks,
 * answers the reader directly, or raises an access-request event. Other helpers set the
 * firmware-update paths in devInfoConfig, parse peripheral firmware numbers and convert keys
 * stored in a reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Timers;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using JaldeRen;
using File = System.IO.File;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Writes two devInfoConfig rows: the path of the firmware hex file and a log path built
        /// from the peripheral's number. Both updates run before the results are combined, so a
        /// failed first update does not stop the second. True is returned only if both succeed.
        /// </summary>
        private bool SetPeripheralUpdateHexFilePathOnFtp(BaseChild peripheral, bool isKeyReader)
        {
            // For an IoxWinda the io16 file name replaces this choice, whatever isKeyReader says.
            string dstFileName = isKeyReader ? "rdrKeyFw.hex.cpt" : "rdrFw.hex.cpt";
            if (peripheral is IoxWinda)
            {
                dstFileName = "io16Fw.hex.cpt";
            }

            // IoxWinda numbers are shifted by MAX_READER_ADDR so their log names cannot share a
            // number with a reader. IoxWinda number 2 logs under MAX_READER_ADDR + 2, while reader
            // 2 logs under 2.
            var peripheralNumber = peripheral.Number + (peripheral is IoxWinda ? MAX_READER_ADDR : 0);
            string dstFilePath = "/mnt/nas/uploadFw/files/" + dstFileName;
            // The {0:00} format pads to two digits: peripheral 3 gives peripheralUpdate_03.log,
            // and numbers of three or more digits are written unpadded.
            string loggerPath = string.Format("/mnt/nas/uploadFw/files/peripheralUpdate_{0:00}.log", peripheralNumber);

            bool successHex = DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", dstFilePath,
                "paramName", "pathToReaderUpdateHexFile");
            bool successLog = DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", loggerPath,
                "paramName", "pathToReaderUpdateLogFile");
            return successHex && successLog;
        }

        /// <summary>
        /// Returns the number in characters 1 to 3 of a _FwVersion string that must be exactly 10
        /// characters long. A 10-character value whose characters 1 to 3 are "512" yields 512. Any
        /// other length, or non-numeric digits there, yields null.
        /// </summary>
        private int? getPeripheralFwVersionNumber(BaseChild peripheral)
        {
            string fw = peripheral.Parameters.GetParam("_FwVersion");
            if (fw.Length != 10)
            {
                return null;
            }
            int number;
            if (!int.TryParse(fw.Substring(1, 3), out number))
            {
                return null;
            }
            return number;
        }

        /// <summary>
        /// Compares the given old version number with the one now in the reader's parameters and
        /// converts the stored keys only for listed upgrade jumps.
        /// </summary>
        private void convertKeyInReaderIfNeeded(Reader reader, int? oldFwVersion)
        {
            var newFwVersion = getPeripheralFwVersionNumber(reader);
            if (newFwVersion.HasValue)
            {
                Program.Log.DebugFormat("New firmware version: {0}", newFwVersion.Value);
            }
            // If either version is unknown, no conversion is attempted.
            if (!oldFwVersion.HasValue || !newFwVersion.HasValue)
            {
                return;
            }

            // && binds tighter than ||, so the test is (old in 500..504 and new at least 512) or
            // (old below 406 and new at least 415). 503 to 512 converts, 505 to 512 does not, and
            // 405 to 415 converts.
            if (oldFwVersion.Value >= 500 && oldFwVersion.Value < 505 && newFwVersion >= 512
                || oldFwVersion < 406 && newFwVersion >= 415)
            {
                Program.Log.Info("Conversion of old keys is needed");
                if (convertKeyInReader(reader, ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW))
                {
                    reader.SendInfoMessage(Resources.KeysConvertionInReaderSuccessfull);
                }
                // The wait for reconnection runs whether or not the conversion command got a
                // response.
                waitForperipheralReconnection(reader);
            }
        }

        /// <summary>
        /// Entry point for a react: the start event is sent before the reader lookup, so a react
        /// for an unknown reader still gets its start event and then returns false.
        /// </summary>
        private bool convertKeyInReader(DRAREREX.Misc.Msg react, ConvertKeysPacket.DirectionCode direction)
        {
            _dataHolder.SendCmdStartEvent(react, null);
            var reader = this.findChild<Reader>(react.SourceId);
            if (reader == null)
            {
                return false;
            }
            return convertKeyInReader(reader, direction);
        }

        /// <summary>
        /// Success means only that some response arrived, because the response content is not
        /// inspected. On no response, the reader gets an info message that joins the failure text
        /// with the command bytes in hex.
        /// </summary>
        private bool convertKeyInReader(Reader reader, ConvertKeysPacket.DirectionCode direction)
        {
            var request = new ConvertKeysPacket(1, (byte) reader.Number.Value,
                direction);
            var response = executeCommand(request, 3, _dataHolder.IsAllLogLevel);
            // The command bytes are logged after executeCommand returns, so the log line follows
            // the exchange.
            Program.Log.DebugFormat("Convert keys command: {0}",
                ByteUtils.ArrayToHexString(request.Command));
            if (response == null)
            {
                reader.SendInfoMessage(string.Format("{0} {1}",
                    Resources.FailedToConvertKeysInReader,
                    string.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(request.Command))));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dispatches an input react by its Action and, unless the react is silent, reports
        /// returnCode as the command result.
        /// </summary>
        private void handleInputReact(DRAREREX.Misc.Msg react)
        {
            // Need to deactivate input before deleting because we need to unsubscribe from events
            if (react.Action == "DELETE")
            {
                var input = this.findChild<Input>(react.SourceId);
                if (input != null)
                {
                    deactivateInput(input.Number.Value);
                }
            }

            // UPDATE_PARAMS goes to handleUpdateParams and returns before the switch, so no
            // command result is sent from this method for it.
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }

            // returnCode stays null for INIT, DELETE, DISABLE_OBJ, HANDLE_ALARM and any unlisted
            // action, so SendCommandResult receives null for these.
            bool? returnCode = null;

            switch (react.Action)
            {
                case ("INIT"):
                    // INIT adds whatever the factory creates without checking for an existing
                    // child with the same SourceId.
                    _children.Add(_childFactory.Create(react, _eventSender));
                    break;
                case ("SET_PARAMS"):
                    // SET_PARAMS reports false when no input with this SourceId is known.
                    // Otherwise the result comes from handleSetParamsForInput.
                    returnCode = (this.findChild<Input>(react.SourceId) != null)
                        ? handleSetParamsForInput(react)
                        : false;
                    break;
                case ("DISABLE_OBJ"):
                // DELETE reaches here after the deactivation above, while DISABLE_OBJ only removes
                // the child from _children without calling deactivateInput.
                case ("DELETE"):
                    var input = this.findChild<Input>(react.SourceId);
                    if (input == null)
                    {
                        break;
                    }
                    _children.Remove(input);
                    break;
                case ("HANDLE_ALARM"):
                    this.findChild<Input>(react.SourceId).HandleAlarm();
                    // After the input handles its alarm, the zone holding the input, if any, also
                    // gets its alarms cleared on behalf of the react's user_id and sender.
                    clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"),
                        react.GetSrcSenderParam());
                    break;
                case ("BLOCK"):
                case ("UNBLOCK"):
                    returnCode = blockUnblockInput(react);
                    break;
            }

            if (IsSilentReact(react))
            {
                return;
            }

            _dataHolder.SendCommandResult(react, returnCode);
        }

        /// <summary>
        /// Builds a MELSANIA_ZONE CLEAR_ALARMS message for the input's zone and passes it through
        /// handleZoneReact, the same handler used for zone reacts. An input with no zone in
        /// ZoneStorage is ignored.
        /// </summary>
        private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
        {
            DRAREREX.Misc.Msg inputsZone;
            if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out inputsZone))
            {
                return;
            }

            var msg = new DRAREREX.Misc.Msg("MELSANIA_ZONE", inputsZone.SourceId, "CLEAR_ALARMS");
            msg.SetParam("user_id", operatorId);
            msg.SetParam("sender", slaveId);
            handleZoneReact(msg);
        }

        /// <summary>
        /// Turns a dotted controller id into one number, giving each part two decimal places. "42"
        /// gives 42, "1.23" gives 1*100 + 23 = 123, and "2.5.7" gives 2*10000 + 5*100 + 7 = 20507.
        /// A part that is not an integer, or a null id, throws inside the try, and the method
        /// returns -1 after logging.
        /// </summary>
        private int getControllerNumber(string controllerId)
        {
            try
            {
                var controllerIdParts = controllerId.Split('.');
                if (controllerIdParts.Length == 1)
                {
                    return Convert.ToInt32(controllerId);
                }

                var number = 0;
                for (int i = 0; i < controllerIdParts.Length; i++)
                {
                    number +=
                        Convert.ToInt32(controllerIdParts[i]) *
                        (int) Math.Pow(10, 2 * (controllerIdParts.Length - i - 1));
                }
                return number;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Queues a block or unblock order for an input in the controller database. Each of these
        /// returns false and inserts nothing: an unknown input, an input without a number, a
        /// controller number of 0, an input without a zone, a zone number of 0, or an action other
        /// than BLOCK or UNBLOCK.
        /// </summary>
        private bool blockUnblockInput(DRAREREX.Misc.Msg react)
        {
            var input = this.findChild<Input>(react.SourceId);
            if (input == null)
            {
                Program.Log.InfoFormat("Failed to find input. InputID: {0}",
                    react.SourceId);
                return false;
            }

            int? inputNumber = input.Number;
            if (inputNumber == null)
            {
                return false;
            }

            // Only a result of exactly 0 stops here. A parse failure gives -1 and passes this
            // check.
            if (this.getControllerNumber(_dataHolder.Params.Value.SourceId) == 0)
            {
                return false;
            }

            var inputNumb = (int) inputNumber;

            DRAREREX.Misc.Msg inputsZone;
            if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out inputsZone))
            {
                Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
                return false;
            }

            var zoneNumber = inputsZone.GetParamAsInt32("_number");
            if (zoneNumber == 0)
            {
                Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
                return false;
            }

            int command;
            // The action picks the command code written to the queue row. The default branch
            // returns false without touching the database.
            switch (react.Action)
            {
                case ("BLOCK"):
                    command = 5003;
                    break;
                case ("UNBLOCK"):
                    command = 5004;
                    break;
                default:
                    Program.Log.InfoFormat("Wrong action {0}", react.Action);
                    return false;
            }

            // The command, zone number and input number are integers formatted into the statement
            // text, while the originating user id is bound as the @pochodzenie parameter.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES" +
                                                "({0}, {1}, {2}, @pochodzenie)", command, zoneNumber, inputNumb);
                cmd.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
                cmd.ExecuteNonQueryAndLog();
            }

            return true;
        }

        /// <summary>
        /// Applies new parameters to an input, writes them to the controller, and resends zone or
        /// script configuration only when the relevant values changed.
        /// </summary>
        private bool? handleSetParamsForInput(DRAREREX.Misc.Msg react)
        {
            var input = this.findChild<Input>(react.SourceId);
            if (input == null)
            {
                return false;
            }

            // The comparison must run before input.Parameters is replaced below, because
            // afterwards the old values are gone. Only _action, _entry_delay and _exit_delay count
            // as zone settings, compared as strings.
            var isZoneSettingsChanged =
                react.GetParam("_action") != input.Parameters.GetParam("_action")
                || react.GetParam("_entry_delay") != input.Parameters.GetParam("_entry_delay")
                || react.GetParam("_exit_delay") != input.Parameters.GetParam("_exit_delay");
            var isScriptsSettingsChanged = checkIfScriptsWereChanged(input.Parameters, react);

            // The whole parameter message is replaced by the react. This happens before the
            // writes, so the new parameters stay in memory even if a later step throws.
            input.Parameters = react;

            try
            {
                delayDissconnection(20, true);
                writeInputSettings(input);
                updateInputSettingsInController();
                // The returned value reflects only the zone send. sendScripts has no result to
                // check, and any exception from these steps returns false.
                var zonesApplied = true;
                if (isZoneSettingsChanged)
                {
                    zonesApplied = sendZonesCfg();
                }
                if (isScriptsSettingsChanged)
                {
                    sendScripts();
                }

                return zonesApplied;
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Detects a change in an object's script parameters by the key set of its SourceType. A
        /// type outside controller, reader and input logs a warning and reports no change.
        /// </summary>
        private bool checkIfScriptsWereChanged(DRAREREX.Misc.Msg oldParams, DRAREREX.Misc.Msg newParams)
        {
            var scriptsKeysOfController = new[]
            {
                "id",
                "action_newLog",
                "action_clientConnected",
                "action_clientDisconnected"
            };
            var scriptsKeysOfReader = new[]
            {
                "id",
                "action_newCard",
                "action_newPin",
                "action_newOnlineCardEvent",
                "action_newOfflineCardEvent"
            };
            var scriptsKeysOfInput = new[]
            {
                "id",
                "action_newState"
            };

            string[] scriptsKeys;
            switch (newParams.SourceType)
            {
                case ("MELSANIA"):
                    scriptsKeys = scriptsKeysOfController;
                    break;
                case ("MELSANIA_READER"):
                    scriptsKeys = scriptsKeysOfReader;
                    break;
                case ("MELSANIA_INPUT"):
                    scriptsKeys = scriptsKeysOfInput;
                    break;
                default:
                    Program.Log.WarnFormat("Object doesn't have scripts. Type: {0}", newParams.SourceType);
                    return false;
            }

            // The count is always read from the first key, "id", so for an input it is
            // SCRIPTS.id.count.
            var oldScriptsCountKey = string.Format("SCRIPTS.{0}.count", scriptsKeys[0]);

            var oldScriptsCount = oldParams.GetParamAsInt32(oldScriptsCountKey);
            var newScriptsCount = newParams.GetParamAsInt32(oldScriptsCountKey);

            // A different count is a change at once. Old 2 and new 3 return true without comparing
            // entries.
            if (newScriptsCount != oldScriptsCount)
            {
                return true;
            }

            // With equal counts, every key is compared at every index below the count, for example
            // SCRIPTS.action_newState.0 and SCRIPTS.action_newState.1 when the count is 2. The
            // first difference returns true.
            foreach (var key in scriptsKeys)
            {
                for (int i = 0; i < newScriptsCount; i++)
                {
                    string scriptParamKey = string.Format("SCRIPTS.{0}.{1}", key, i);
                    if (newParams.GetParam(scriptParamKey) != oldParams.GetParam(scriptParamKey))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Generic react handler for child objects of type T. It returns true for INIT, SET_PARAMS,
        /// DISABLE_OBJ and DELETE even when the child is not found, and false only for other
        /// actions. SET_PARAMS here only replaces the parameters and writes nothing to the device.
        /// </summary>
        private bool handleBaseChildReact<T>(DRAREREX.Misc.Msg msg) where T : BaseChild
        {
            switch (msg.Action)
            {
                case ("INIT"):
                    BaseChild child = _childFactory.Create(msg, _eventSender);
                    _children.Add(child);
                    return true;
                case ("SET_PARAMS"):
                    var toChange = this.findChild<T>(msg.SourceId);
                    if (toChange != null)
                    {
                        toChange.Parameters = msg;
                    }
                    return true;
                case ("DISABLE_OBJ"):
                case ("DELETE"):
                    T toDelete = this.findChild<T>(msg.SourceId);
                    if (toDelete != null)
                    {
                        _children.Remove(toDelete);
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Readers are synced before inputs because syncInputs needs the reader number-to-id map.
        /// Messages are gathered first and sent only after both steps finish, so an exception in
        /// either sends nothing and returns false.
        /// </summary>
        private bool sync()
        {
            var syncEvents = new List<DRAREREX.Misc.Msg>();
            try
            {
                var readersNumberToId = syncReaders(syncEvents);
                syncInputs(syncEvents, readersNumberToId);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", ex.ToString());
                return false;
            }

            syncEvents.ForEach(ev => _dataHolder.SendEvent(ev));
            return true;
        }

        /// <summary>
        /// Reads kdReaders and builds a create-object message for every row, mapping table columns
        /// to reader parameters. It also adds delete messages for known readers whose number no
        /// longer appears. It returns each synced reader number mapped to its object id.
        /// </summary>
        private Dictionary<int, string> syncReaders(List<DRAREREX.Misc.Msg> updateEvents)
        {
            var readersNumberToId = new Dictionary<int, string>();
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // When GetPicVersion returns "2", only rows with id from 1 to 4 are read.
                var addFilter = GetPicVersion() == "2"
                    ? string.Format(" where {0} >= 1 and {0} <= 4", "id")
                    : "";
                cmd.CommandText = string.Format("select * from {0}{1}", "kdReaders", addFilter);

                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var paramsEvent = new Dictionary<string, object>();
                        var readerNumber = Convert.ToInt32(reader["numRdr"].ToString());
                        paramsEvent.Add("_number", reader["numRdr"].ToString());
                        paramsEvent.Add("_active", reader["aktywny"].ToString());
                        paramsEvent.Add("_output", reader["numer_wyjscia_rygiel"].ToString());
                        paramsEvent.Add("_alarm_output", reader["numer_wyjscia_alarm"].ToString());
                        paramsEvent.Add("_output_time", reader["czas_rygla"].ToString());
                        paramsEvent.Add("_alarm_output_time", reader["czas_alarmu"].ToString());
                        paramsEvent.Add("_hold_time", reader["czas_na_zamkniecie_drzwi"].ToString());
                        paramsEvent.Add("_input", reader["numer_wejscia_kontaktron"].ToString());
                        paramsEvent.Add("_button", reader["numer_wejscia_przycisk"].ToString());
                        paramsEvent.Add("_enable_pass_wait", reader["waitOnPass_En"].ToString());
                        paramsEvent.Add("_wait_for_pass", reader["waitOnPass_LogWait"].ToString());
                        paramsEvent.Add("_access_without_pass", reader["waitOnPass_LogNotPass"].ToString());
                        paramsEvent.Add("_beepOnAlarm", reader["beepOnAlarm"].ToString());
                        paramsEvent.Add("_delay_for_log", reader["czas_na_zamkniecie_log_delay"].ToString());
                        paramsEvent.Add("_beepOnAccessGranted", reader["beepOnAccessGranted"].ToString());
                        paramsEvent.Add("_closeRelayAfterOpenOrClose", reader["closeRelayAfterOpenOrClose"].ToString());
                        paramsEvent.Add("_closeRelayDelayTime", reader["closeRelayDelayTime"].ToString());
                        paramsEvent.Add("_hold_time_when_unlocked",
                            reader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        paramsEvent.Add("_alarmAndLogOnForceDoor", reader["alarmAndLogOnForceDoor"].ToString());
                        paramsEvent.Add("_cancelAlarmsIfPossible", reader["cancelAlarmsIfPossible"].ToString());
                        paramsEvent.Add("_blockTimezoneId", reader["blockTimezoneId"].ToString());
                        paramsEvent.Add("_unBlockTimezoneId", reader["unBlockTimezoneId"].ToString());
                        paramsEvent.Add("_onlineComEnable", reader["onlineComEnable"].ToString());
                        paramsEvent.Add("_onlineComReqTime", reader["onlineComReqTime"].ToString());
                        paramsEvent.Add("_onlineComWhatToDoAfterTime", reader["onlineComWhatToDoAfterTime"].ToString());
                        paramsEvent.Add("_pinOnOtherReader", MySqlDataReaderExt.GetStringSafe(reader, "pinOnOtherReader"));
                        paramsEvent.Add("_acc_in_event", MySqlDataReaderExt.GetStringSafe(reader, "kod_zdarzenia_upr"));
                        paramsEvent.Add("_arm_zone", MySqlDataReaderExt.GetStringSafe(reader, "readerMode"));
                        paramsEvent.Add("_accessAllowedForAllCards", MySqlDataReaderExt.GetStringSafe(reader, "accessForAllCards"));
                        paramsEvent.Add("_evacuationInput", MySqlDataReaderExt.GetStringSafe(reader, "evacuationInput"));
                        // A threshold of 0 sets _ignore_link_lost to 1 and leaves out the
                        // threshold parameter. Any other value sets _ignore_link_lost to 0 and
                        // passes the threshold on.
                        var connThreshold = Convert.ToInt32(MySqlDataReaderExt.GetStringSafe(reader, "readerConnectedCurrentThreshold"));
                        if (connThreshold == 0)
                            paramsEvent.Add("_ignore_link_lost", 1);
                        else
                        {
                            paramsEvent.Add("_ignore_link_lost", 0);
                            paramsEvent.Add("_readerConnectedCurrentThreshold", connThreshold);
                        }

                        // When configBits is present, each of its bits 0 to 6 becomes its own flag
                        // parameter. An empty or whitespace value adds none of them.
                        if (!string.IsNullOrWhiteSpace(MySqlDataReaderExt.GetStringSafe(reader, "configBits")))
                        {
                            var configBits = Convert.ToInt32(MySqlDataReaderExt.GetStringSafe(reader, "configBits"));
                            paramsEvent.Add("_redOffAtStandby", configBits.GetBit(0));
                            paramsEvent.Add("_redOnAccessDenied", configBits.GetBit(1));
                            paramsEvent.Add("_greenAtStandby", configBits.GetBit(2));
                            paramsEvent.Add("_ledOffIfRelayOpen", configBits.GetBit(3));
                            paramsEvent.Add("_redConstantlyOnIfArmed", configBits.GetBit(4));
                            paramsEvent.Add("_greenBlinkingWaitingPin", configBits.GetBit(5));
                            paramsEvent.Add("_readCsn", configBits.GetBit(6));
                        }
                        // Conditionally add name and objname params only on creation
                        if (findReaderByAddress(readerNumber) == null)
                        {
                            // With PIC version "2" the reader number is written as is, and
                            // otherwise it is padded to two digits. For controller id 1.5 and
                            // reader 3, the name ends in "1.5.3" or "1.5.03".
                            var name = string.Format(
                                GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}",
                                Resources.Cyrovex,
                                Resources.Reader,
                                _dataHolder.Params.Value.SourceId, readerNumber);
                            paramsEvent.Add("name", name);
                            paramsEvent.Add("objname", name);
                        }

                        // The id is the controller id and reader number joined by a dot. Recording
                        // it here lets syncInputs turn the blocking bits of inputs into reader
                        // ids.
                        var intellectId = getNewChildIntellectId(readerNumber);
                        readersNumberToId[readerNumber] = intellectId;
                        updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(
                            "MELSANIA_READER", intellectId, _dataHolder.Params.Value.SourceId,
                            paramsEvent));
                    }

                    // Readers still held in memory whose number was not read from the table get a
                    // delete message. These messages use the reader's own IntellectType and
                    // IntellectId.
                    var readers = findAllReaders();
                    foreach (var readerInList in readers)
                    {
                        if (!readersNumberToId.ContainsKey(readerInList.Number.Value))
                        {
                            updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(
                                readerInList.IntellectType,
                                readerInList.IntellectId));
                        }
                    }
                }
            }

            return readersNumberToId;
        }

        /// <summary>
        /// Reads sensorsNas rows up to id 16 for PIC version "2" and up to 20 otherwise. It builds
        /// a create-object message per input, with its blocked readers listed, and delete messages
        /// for known inputs that no longer appear.
        /// </summary>
        private void syncInputs(List<DRAREREX.Misc.Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("select * from {0} where {1} <= {2}", "sensorsNas",
                    "id", GetPicVersion() == "2" ? 16 : 20);
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    var inputsNumbers = new List<int>();
                    while (reader.Read())
                    {
                        var paramsEvent = new Dictionary<string, object>();
                        var inputNumber = Convert.ToInt32(reader["numerWej"].ToString());
                        inputsNumbers.Add(inputNumber);
                        paramsEvent.Add("_number", reader["numerWej"].ToString());
                        paramsEvent.Add("_mode", reader["konfWej"].ToString());
                        paramsEvent.Add("_action", reader["action"].ToString());
                        paramsEvent.Add("_entry_delay", reader["entry_delay"].ToString());
                        paramsEvent.Add("_exit_delay", reader["exit_delay"].ToString());
                        paramsEvent.Add("_sensitivity", reader["sensitivity"].ToString());
                        // As with readers, name and objname are added only when no input with this
                        // address is known, so rows for known inputs carry no name parameters.
                        if (findInputByAddress(inputNumber) == null)
                        {
                            var name = string.Format(
                                "{0} {1} {2}.{3:D2}",
                                Resources.Cyrovex,
                                Resources.Input,
                                _dataHolder.Params.Value.SourceId,
                                inputNumber);
                            paramsEvent.Add("name", name);
                            paramsEvent.Add("objname", name);
                        }

                        // Bit i of blockRdrBits stands for reader number i + 1, and it is listed
                        // only if that reader was synced above. If bits 0 and 2 are set and both
                        // readers exist, READER.id.0 is the id of reader 1 and READER.id.1 is the
                        // id of reader 3, with both counts at 2.
                        var blockingMask = Convert.ToInt32(reader["blockRdrBits"].ToString());
                        var blockedReadersCounter = 0;
                        for (int i = 0; i < MAX_READER_ADDR; i++)
                        {
                            string blockedReader;
                            if (blockingMask.GetBit(i) && readersNumberToId.TryGetValue(i + 1, out blockedReader))
                            {
                                string prefix = string.Format("READER.id.{0}", blockedReadersCounter);
                                paramsEvent[prefix] = blockedReader;

                                prefix = string.Format("READER.type.{0}", blockedReadersCounter);
                                paramsEvent[prefix] = "MELSANIA_READER";
                                blockedReadersCounter++;
                            }
                        }
                        // The id and type lists always have the same length, so both counts are
                        // set from one counter, and 0 means no blocked readers.
                        paramsEvent["READER.id.count"] = blockedReadersCounter;
                        paramsEvent["READER.type.count"] = blockedReadersCounter;

                        updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(
                            "MELSANIA_INPUT", getNewChildIntellectId(inputNumber),
                            _dataHolder.Params.Value.SourceId,
                            paramsEvent
                            ));
                    }

                    // Known inputs whose number was not read from the table get a delete message.
                    var inputs = findAllInputs();
                    foreach (var inputInList in inputs)
                    {
                        if (!inputsNumbers.Contains(inputInList.Number.Value))
                        {
                            updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(
                                inputInList.IntellectType,
                                inputInList.IntellectId)
                                );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Child ids are the controller SourceId, a dot, and the child number. Controller "7" and
        /// child 12 give "7.12".
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return string.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }

        /// <summary>
        /// The response and per-packet timeouts come from _tcp_resp_timeout and _tcp_packet_timeout
        /// through TryGetPositiveIntegerParam, with TCP_DEFAULT_TIMEOUT as the fallback for both.
        /// </summary>
        private Packet readResponse(Packet request)
        {
            return readResponse(request, _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT),
                _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
        }

        /// <summary>
        /// Event packets read while waiting are dispatched by their first command byte after the
        /// read ends, even if no response was found. An unlisted code is only logged.
        /// </summary>
        private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            List<Packet> eventsPackets;
            var response = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out eventsPackets);
            foreach (var eventsPacket in eventsPackets)
            {
                switch (eventsPacket.Command[0])
                {
                    case 0x58:
                        parseEvent0x58(eventsPacket);
                        break;

                    case 0x59:
                        parseEvent0x59(eventsPacket);
                        break;

                    case 0x5A:
                        parseEvent0x5A(eventsPacket);
                        break;

                    default:
                        Program.Log.WarnFormat("Unknown event {0}", eventsPacket.Command[0]);
                        break;
                }
            }
            return response;
        }

        /// <summary>
        /// Handles an entered PIN. Byte 1 is the reader number, and 8 bytes from offset 2 form the
        /// entered value. Only the first pending second-factor entry for that reader is used.
        /// </summary>
        private void parseEvent0x59(Packet ne)
        {
            var readerNumber = ne.Command[1];
            AccessRequestStruct pinWaiting =
                _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);

            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }

            var userEnteredPinCode = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
            bool doesPinCodeMatch = false;
            // When OtherReaderNumber is 13 or a card is required as the second factor, the entered
            // value is compared with the card number instead of the user's PIN.
            if (pinWaiting.OtherReaderNumber == 13 || pinWaiting.SecondAuthenticationFactor == SiteManager.SecondAuthFactor.RequireCard)
            {
                doesPinCodeMatch = userEnteredPinCode == pinWaiting.Card;
            }
            else
            {
                ulong pinCode;
                // A user PIN that does not parse ends handling here, and the entry stays in the
                // waiting list without its trial count going up.
                if (!ulong.TryParse(pinWaiting.User.PinCode, out pinCode))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}",
                        pinWaiting.User.Id);
                    return;
                }
                doesPinCodeMatch = userEnteredPinCode == pinCode;
            }
            // The trial count goes up for both matching and wrong entries before the result is
            // acted on.
            pinWaiting.Trial++;

            if (!doesPinCodeMatch)
            {
                Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial, userEnteredPinCode);
                // A wrong PIN always raises a "144" event with the facility and card, dated one
                // second back.
                var msg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                msg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time"); // IBM-18924 - break events sorting
                _eventSender.SendEvent(msg);
                // Trials 1 and 2 ask the reader for the PIN again and keep the entry waiting. The
                // third wrong entry falls through to removal and denial.
                if (pinWaiting.Trial < 3)
                {
                    var request = new AskForPinPacket(1, pinWaiting.EventId, 20, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, request, ref _dataHolder._seq,
                        true, _dataHolder.IsAllLogLevel);
                    return;
                }
            }

            // From here the entry is finished: either the PIN matched or three trials are used up.
            _secondFactorWaitingList.Remove(pinWaiting);
            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", doesPinCodeMatch, pinWaiting.User.Id);
            var onlineMode = (OnlineMode)pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable");

            // In Server and ServerThenScript modes the reader is answered directly with a positive
            // or negative packet, and no AR_ event is raised.
            if (onlineMode == OnlineMode.Server || onlineMode == OnlineMode.ServerThenScript)
            {
                if (doesPinCodeMatch)
                {
                    sendPositiveAccessRequestResponsePacket(pinWaiting, null);
                }
                else
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, null, false, uint.MaxValue, 0xC0);
                }
                return;
            }
            // Earlier access requests for the same reader and user are dropped before the new one
            // is recorded below.
            _accessRequestList.RemoveAll(ar_ =>
                ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId &&
                ar_.User != null && ar_.User.Id == pinWaiting.User.Id);
            var canPassResult = doesPinCodeMatch
                ? SiteManager.CanPassResult.AccessAllowed
                : SiteManager.CanPassResult.AccessDeniedWrongPin;
            // When _delegateOnlyAllowed is set, a denial is answered directly with a negative
            // packet and no AR_ event. The earlier access requests removed above stay removed.
            if (canPassResult != SiteManager.CanPassResult.AccessAllowed && pinWaiting.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed")) // IBM-18180
            {
                sendNegativeAccessRequestResponsePacket(pinWaiting, null, false, uint.MaxValue, 0xC0);
                return;
            }
            // The action is "AR_" plus the enum name, giving "AR_AccessAllowed" or
            // "AR_AccessDeniedWrongPin".
            var arMsg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + canPassResult);
            arMsg.SetParam("param1", pinWaiting.User.Id);
            SprParser.Get().CardConverter.SetFacilityAndCardToMsg(arMsg, pinWaiting.FacilityCode, pinWaiting.Card);
            // event_id is built from the first four bytes of the stored EventId.
            arMsg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
            _eventSender.SendEvent(arMsg);
            _accessRequestList.Add(new AccessRequestStruct
            {
                Reader = pinWaiting.Reader,
                User = pinWaiting.User,
                EventId = pinWaiting.EventId
            });
        }

        /// <summary>
        /// Sends the positive answer, with code 2 for an access code and 1 otherwise, and waits for
        /// the reply through readResponse. Event packets that arrive meanwhile are dispatched too.
        /// DoorWasCracked is cleared only when a reply arrives.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, DRAREREX.Misc.Msg react)
        {
            var ar = new PositiveAccessRequestResponsePacket(1,
                pinWaiting.EventId, pinWaiting.Reader, react, pinWaiting.User, (pinWaiting.isAccessCode) ? 2 : 1);
            CommandExecuter.WritePacket(_comChannel, ar, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            var readResult = readResponse(ar);
            if (readResult == null)
            {
                Program.Log.Warn("Failed to send positive access request response");
            }
            else
            {
                Program.Log.Info("Positive access request response is executed");
                DoorWasCracked = false;
            }
        }
    }
}
