/*
 * Handles incoming reacts for inputs and other child objects of a controller, rebuilds reader and
 * input objects from database tables, and processes firmware-update and second-factor PIN traffic.
 * The sync path queries readers first and inputs second, because each input row links to readers
 * through the number-to-id map that reader syncing returns. Create and delete messages are
 * collected in one list and only sent once both queries succeed. The reacts and event handlers
 * share the controller's `_children` list, `_dbConnection`, `_dataHolder`, and the PIN-waiting and
 * access-request lists. Responses read from the channel carry side events, which are dispatched by
 * their first byte after the response arrives.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils;
using SiteManager;
using SecondAuthFactor = SiteManager.SecondAuthFactor;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Response description

        /// <summary>
        /// Maps the status byte at index 1 of a firmware-update response to a localized text. It
        /// returns true for progress codes 0–6 and 10, and false for codes 248–255 and any unlisted
        /// code. Code 10 also reads index 2 for the formatted text, so the array must have at least
        /// three bytes for that case. For example, resp[1] = 251 sets the wrong-hex-length text and
        /// returns false. An unlisted value such as 7 is put into the unknown-response text and
        /// also returns false.
        /// </summary>
        private bool getResponseDescription(byte[] resp, out string responseDescription)
        {
            switch (resp[1])
            {
                case 0: // any command is executed on the ControllerBox
                    responseDescription = Properties.Resources.UpdateApplicationNotRunning;
                    return true;
                case 1: // Microcontroller update mode started
                    responseDescription = Properties.Resources.UpdateInitialization;
                    return true;
                case 2: // reset request received
                    responseDescription = Properties.Resources.ReaderReset;
                    return true;
                case 3: // version request received
                    responseDescription = Properties.Resources.BootloaderVersionRequest;
                    return true;
                case 4: // delete memory
                    responseDescription = Properties.Resources.MemoryCleaning;
                    return true;
                case 5: // writing began
                    responseDescription = Properties.Resources.WritingStarted;
                    return true;
                case 6: // update successfull
                    responseDescription = Properties.Resources.UpdateSucceeded;
                    return true;

                case 10: // nr of connected reader
                    responseDescription = string.Format(Properties.Resources.FirmwareUpdate, resp[2]);
                    return true;

                case 255: // invalid frame length
                    responseDescription = Properties.Resources.InvalidFrameLength;
                    return false;
                case 254: // invalid arguments list
                    responseDescription = Properties.Resources.InvalidArgumentsList;
                    return false;
                case 253: // HEX file doesn't exist
                    responseDescription = Properties.Resources.MissingHexFile;
                    return false;
                case 252: // HEX file exists, but can't be opened
                    responseDescription = Properties.Resources.HexFileCannotBeOpened;
                    return false;
                case 251: // Wrong HEX file length
                    responseDescription = Properties.Resources.WrongHexFileLength;
                    return false;
                case 250: // Com port cannot be opened
                    responseDescription = Properties.Resources.ComPortCannotBeOpened;
                    return false;
                case 249: // HEX file reading error
                    responseDescription = Properties.Resources.HexFileReadingError;
                    return false;
                case 248: // Reader doesn't respond during firmware update
                    responseDescription = Properties.Resources.NoReaderResponse;
                    return false;
                default:
                    responseDescription = string.Format(Properties.Resources.UnknownB1Response, resp[1].ToString());
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Translates error codes 0xe1 through 0xe6 to fixed resource texts. Any other byte is
        /// inserted into the generic unknown-error text, so this method never returns null.
        /// </summary>
        private string getErrorDescription(byte errorCode)
        {
            switch (errorCode)
            {
                case 0xe1:
                    return Properties.Resources.WrongReaderUpdateSubcommand;
                case 0xe2:
                    return Properties.Resources.WrongReaderAddressUpdateInterrupted;
                case 0xe3:
                    return Properties.Resources.WrongReaderUpdateBoudrate;
                case 0xe4:
                    return Properties.Resources.MissingUpdateFile;
                case 0xe5:
                    return Properties.Resources.NotProductionMode;
                case 0xe6:
                    return Properties.Resources.MissingClientBootloaderApk;
                default:
                    return string.Format(Properties.Resources.UnknownErrorCode, errorCode);
            }
        }

        /// <summary>
        /// Writes the hex file path and the log file path for a reader update into two
        /// `devInfoConfig` rows, keyed by `paramName`. Both updates run before the results are
        /// combined, so one can be stored even when the other fails. The result is true only if
        /// both report success.
        /// </summary>
        private bool SetReaderUpdateHexFilePathOnFtp(Reader reader, bool isKeyReader)
        {
            const string UPDATE_FTP_FOLDER = "/mnt/nas/uploadFw/files";
            // The key-reader flag only chooses between the two file names; the folder stays the
            // same.
            string updateHexFileName = isKeyReader ? "rdrKeyFw.hex.cpt" : "rdrFw.hex.cpt";
            // The reader number is padded to two digits, so reader 3 gets `rdrUpdate_03.log`.
            string updateLogFilePath = string.Format("/mnt/nas/uploadFw/files/rdrUpdate_{0:00}.log", reader.Parameters.GetParamAsInt32("_number"));
            bool hexPathUpdated = DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", UPDATE_FTP_FOLDER + "/" + updateHexFileName, "paramName", "pathToReaderUpdateHexFile");
            bool logPathUpdated = DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", updateLogFilePath, "paramName", "pathToReaderUpdateLogFile");

            return hexPathUpdated && logPathUpdated;
        }

        /// <summary>
        /// Pulls a three-digit numeric version from the reader's `_FwVersion` parameter. The value
        /// must be exactly 10 characters long, and characters 1 to 3 must parse as an integer;
        /// otherwise the result is null. For example, a 10-character value whose characters at
        /// index 1–3 are `412` yields 412.
        /// </summary>
        private int? getReaderFwVersionNumber(Reader reader)
        {
            string readerFwVersionStr = reader.Parameters.GetParam("_FwVersion");
            const int EXPECTED_VERSION_STR_LENGTH = 10;
            if (readerFwVersionStr.Length != EXPECTED_VERSION_STR_LENGTH)
            {
                return null;
            }

            int readerFwVersionNumber;
            if (!int.TryParse(readerFwVersionStr.Substring(1, 3), out readerFwVersionNumber))
            {
                return null;
            }

            return readerFwVersionNumber;
        }

        /// <summary>
        /// Compares the version read before an update with the one read now, and runs an old-to-new
        /// key conversion in the reader when the pair crosses one of two ranges. Nothing happens if
        /// either version is unknown (null). Examples: old 502 and new 512 converts; old 405 and
        /// new 415 converts; old 406 and new 415 does not; old 505 and new 520 does not.
        /// </summary>
        private void convertKeyInReaderIfNeeded(Reader reader, int? oldFwVersion)
        {
            int? newFwVersion = getReaderFwVersionNumber(reader);
            if (newFwVersion != null)
                Program.Log.DebugFormat("New firmware version: {0}", newFwVersion);

            if (oldFwVersion == null || newFwVersion == null)
                return;

            if (
                (oldFwVersion >= 500 && oldFwVersion < 505 && newFwVersion >= 512) ||
                (oldFwVersion < 406 && newFwVersion >= 415)
            )
            {
                Program.Log.Info("Conversion of old keys is needed");
                // The success message depends on the conversion result, but waiting for
                // reconnection happens either way, after any conversion attempt.
                if (convertKeyInReader(reader, Objects.Version39.Packets.ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW))
                    reader.SendInfoMessage(Properties.Resources.KeysConvertionInReaderSuccessfull);
                waitForReaderReconnection(reader);
            }
        }

        /// <summary>
        /// React-driven entry point: it announces the command start to the data holder before
        /// looking up the reader. This means a start event goes out even when no reader matches the
        /// source id, in which case the method returns false.
        /// </summary>
        private bool convertKeyInReader(DRAREREX.Misc.Msg react, Objects.Version39.Packets.ConvertKeysPacket.DirectionCode direction)
        {
            _dataHolder.SendCmdStartEvent(react, null);

            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            return convertKeyInReader(reader, direction);
        }

        /// <summary>
        /// Builds the conversion packet addressed by the reader's number and runs it through
        /// `executeCommand` with the argument 3. Any non-null response counts as success; the
        /// response content is not inspected. On a null response, the reader receives an info
        /// message that includes the hex dump of the command.
        /// </summary>
        private bool convertKeyInReader(Reader reader, Objects.Version39.Packets.ConvertKeysPacket.DirectionCode direction)
        {
            // `reader.Number.Value` throws if the reader has no number, so only numbered readers
            // can reach this point.
            Packet convertKeysCommand = new ConvertKeysPacket(1, (byte)reader.Number.Value, direction);
            Packet rsp = executeCommand(convertKeysCommand, 3, _dataHolder.IsAllLogLevel);

            Program.Log.DebugFormat("Convert keys command: {0}", ByteUtils.ArrayToHexString(convertKeysCommand.Command));
            if (rsp == null)
            {
                reader.SendInfoMessage(Properties.Resources.FailedToConvertKeysInReader + " " + string.Format(Properties.Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(convertKeysCommand.Command)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Dispatches an input react by its Action string. UPDATE_PARAMS is handled separately and
        /// returns before any command result is sent. For the other actions, `succeeded` stays null
        /// unless the action computes a result (SET_PARAMS, BLOCK, UNBLOCK). That value, null
        /// included, is reported unless the react is silent.
        /// </summary>
        private void handleInputReact(DRAREREX.Misc.Msg react)
        {
            // DELETE deactivates the input's hardware number before the switch below removes the
            // child object. Running it after removal would fail, because `findChild` would no
            // longer find the input.
            if (react.Action == "DELETE")
            {
                Input input = findChild<Input>(react.SourceId);
                if (input != null)
                    deactivateInput(input.Number.Value);
            }
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }

            bool? succeeded = null;
            switch (react.Action)
            {
                case "INIT":
                    _children.Add(_childFactory.Create(react, _eventSender));
                    break;
                case "SET_PARAMS":
                    // A missing input reports false without calling the handler. The handler
                    // repeats the lookup itself.
                    succeeded = findChild<Input>(react.SourceId) == null ? false : handleSetParamsForInput(react);
                    break;
                case "DISABLE_OBJ":
                case "DELETE":
                    Input deletingInput = findChild<Input>(react.SourceId);
                    if (deletingInput == null)
                        break;
                    _children.Remove(deletingInput);
                    break;
                case "HANDLE_ALARM":
                    findChild<Input>(react.SourceId).HandleAlarm();
                    // After the input's own alarm handling, zone alarms are cleared for the zone
                    // that contains this input (if any), passing on the operator and sender from
                    // the react.
                    clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"), MsgUtils.GetSrcSenderParam(react));
                    break;
                case "BLOCK":
                case "UNBLOCK":
                    succeeded = blockUnblockInput(react);
                    break;
                default:
                    break;
            }
            if (IsSilentReact(react))
                return;
            _dataHolder.SendCommandResult(react, succeeded);
        }

        /// <summary>
        /// Looks up the zone that holds the input. If one is found, it builds a CLEAR_ALARMS zone
        /// message carrying the operator and sender ids and feeds it straight into the zone react
        /// handler, as if it had arrived from outside. Inputs that belong to no zone are silently
        /// ignored.
        /// </summary>
        private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
        {
            DRAREREX.Misc.Msg zoneData;
            if (!MelsaNia.MelsaNiaRun.Objects.IAS.ZoneStorage.Instance.TryFindInputsZone(inputId, out zoneData))
                return;

            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg("MELSANIA_ZONE", zoneData.SourceId, "CLEAR_ALARMS");
            msg.SetParam("user_id", operatorId);
            msg.SetParam("sender", slaveId);
            handleZoneReact(msg);
        }

        /// <summary>
        /// Turns a dotted controller id into one integer, where each part takes two decimal digits.
        /// A single part is parsed as is: "7" gives 7. With parts, the first part is weighted
        /// highest. For example, "1.5" gives 1·100 + 5 = 105, and "1.2.3" gives 1·10000 + 2·100 + 3
        /// = 10203. Any part that fails to parse is logged and yields -1.
        /// </summary>
        private int getControllerNumber(string controllerId)
        {
            try
            {
                string[] parts = controllerId.Split(new char[] { '.' });
                if (parts.Length == 1)
                    return Convert.ToInt32(controllerId);

                int controllerNumber = 0;
                for (int i = 0; i < parts.Length; i++)
                    controllerNumber += (Convert.ToInt32(parts[i]) * (int)Math.Pow(10, (2 * (parts.Length - i - 1))));
                return controllerNumber;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Queues a block or unblock order for an input by inserting a row into the `kolejka`
        /// table, without talking to the device directly. It rejects the request and returns false
        /// when the input is missing or unnumbered, the controller number is 0, the input has no
        /// zone, the zone number is 0, or the action is neither BLOCK nor UNBLOCK.
        /// </summary>
        private bool blockUnblockInput(DRAREREX.Misc.Msg react)
        {
            var input = findChild<Input>(react.SourceId);
            if (input == null)
            {
                Program.Log.InfoFormat("Failed to find input. InputID: {0}", react.SourceId);
                return false;
            }

            if (!input.Number.HasValue)
                return false;
            // A controller number of 0 rejects the request. A parse failure gives -1, which does
            // not match this check and so passes through.
            if (getControllerNumber(_dataHolder.Params.Value.SourceId) == 0)
                return false;

            int inputNumber = input.Number.Value;

            DRAREREX.Misc.Msg msg;
            if (!MelsaNia.MelsaNiaRun.Objects.IAS.ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out msg))
            {
                Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
                return false;
            }

            int zoneNumber = msg.GetParamAsInt32("_number");
            if (zoneNumber == 0)
            {
                Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
                return false;
            }

            int orderType;
            switch (react.Action)
            {
                // BLOCK and UNBLOCK map to order codes 5003 and 5004, which are stored in the
                // `rozkaz` column.
                case "BLOCK": orderType = 5003; break;
                case "UNBLOCK": orderType = 5004; break;
                default: Program.Log.InfoFormat("Wrong action {0}", react.Action); return false;
            }

            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = "INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES(@rozkaz, @dane1, @dane2, @pochodzenie)";
                cmd.Parameters.AddWithValue("@rozkaz", orderType);
                cmd.Parameters.AddWithValue("@dane1", zoneNumber);
                cmd.Parameters.AddWithValue("@dane2", inputNumber);
                // `dane1` holds the zone number, `dane2` the input number, and `pochodzenie` the
                // user id from the react. The method returns true once the insert has been
                // attempted.
                cmd.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            return true;
        }

        /// <summary>
        /// Applies new input parameters and pushes them to the controller. It first checks whether
        /// any zone-related setting changed, so it can send the zone configuration only when
        /// needed.
        /// </summary>
        private bool? handleSetParamsForInput(DRAREREX.Misc.Msg react)
        {
            Input input = findChild<Input>(react.SourceId);
            if (input == null)
                return false;

            // This comparison must run before `input.Parameters` is replaced. After the
            // assignment, both sides read the same message, and no change would ever be detected.
            bool zoneWasChanged =
                (react.GetParam("_action") != input.Parameters.GetParam("_action")) ||
                (react.GetParam("_entry_delay") != input.Parameters.GetParam("_entry_delay")) ||
                (react.GetParam("_exit_delay") != input.Parameters.GetParam("_exit_delay"));
            // The new parameters stay on the input even if one of the writes below throws. In that
            // case the method returns false, but the object already holds the new values.
            input.Parameters = react;

            try
            {
                // The disconnection delay is set before the input settings are written, and the
                // zone configuration is sent last. Any exception in this sequence is logged and
                // reported as false.
                delayDissconnection(20, true);
                writeInputSettings(input);
                updateInputSettingsInController();
                if (zoneWasChanged)
                    sendZonesCfg();
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Handles the common lifecycle actions for any child type. INIT creates a child through
        /// the factory, SET_PARAMS replaces the child's parameters, and DISABLE_OBJ or DELETE
        /// removes it. These actions return true even when no matching child exists. Any other
        /// action returns false, so the caller can handle it in a type-specific way.
        /// </summary>
        private bool handleBaseChildReact<T>(DRAREREX.Misc.Msg msg)
            where T : BaseChild
        {
            switch (msg.Action)
            {
                case "INIT":
                    _children.Add(_childFactory.Create(msg, _eventSender));
                    return true;
                case "SET_PARAMS":
                    T child = findChild<T>(msg.SourceId);
                    if (child != null)
                        child.Parameters = msg;
                    return true;
                case "DISABLE_OBJ":
                case "DELETE":
                    T removingChild = findChild<T>(msg.SourceId);
                    if (removingChild != null)
                        _children.Remove(removingChild);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rebuilds reader and input objects from the database and sends the resulting create and
        /// delete messages. If either query throws, the error is logged, false is returned, and
        /// none of the collected messages are sent. Readers must be synced first, because input
        /// rows refer to readers through the map that `syncReaders` returns.
        /// </summary>
        private bool sync()
        {
            List<DRAREREX.Misc.Msg> updateEvents = new List<DRAREREX.Misc.Msg>();
            try
            {
                Dictionary<int,string> readersNumberToId = syncReaders(updateEvents);
                syncInputs(updateEvents, readersNumberToId);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", e.ToString());
                return false;
            }

            updateEvents.ForEach(ev => _dataHolder.SendEvent(ev));

            return true;
        }

        /// <summary>
        /// устанавливает номер считывателя
        /// создает им объекты, если их еще нет. (источник свойств - БД)
        /// </summary>
        private Dictionary<int,string> syncReaders(List<DRAREREX.Misc.Msg> updateEvents)
        {
            // Maps each reader number to its child id. `syncInputs` uses it to turn reader bits
            // into ids, and it also identifies existing readers that are missing from the table.
            Dictionary<int, string> readersNumberToId = new Dictionary<int, string>();

            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // When `GetPicVersion` returns "2", the query is limited to rows with id 1 to 4.
                // Otherwise every row is read.
                string where = GetPicVersion() == "2" ? string.Format(" where {0} >= 1 and {0} <= {1}", "id", 4) : "";
                cmd.CommandText = string.Format("select * from {0}{1}", "kdReaders", where);

                using (MySqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        Dictionary<string, object> readerParams = new Dictionary<string, object>();

                        int number = Convert.ToInt32(rdr["numRdr"].ToString());
                        readerParams.Add("_number", rdr["numRdr"].ToString());
                        readerParams.Add("_active", rdr["aktywny"].ToString());
                        readerParams.Add("_output", rdr["numer_wyjscia_rygiel"].ToString());
                        readerParams.Add("_alarm_output", rdr["numer_wyjscia_alarm"].ToString());
                        readerParams.Add("_output_time", rdr["czas_rygla"].ToString());
                        readerParams.Add("_alarm_output_time", rdr["czas_alarmu"].ToString());
                        readerParams.Add("_hold_time", rdr["czas_na_zamkniecie_drzwi"].ToString());
                        readerParams.Add("_input", rdr["numer_wejscia_kontaktron"].ToString());
                        readerParams.Add("_button", rdr["numer_wejscia_przycisk"].ToString());
                        readerParams.Add("_enable_pass_wait", rdr["waitOnPass_En"].ToString());
                        readerParams.Add("_wait_for_pass", rdr["waitOnPass_LogWait"].ToString());
                        readerParams.Add("_access_without_pass", rdr["waitOnPass_LogNotPass"].ToString());
                        readerParams.Add("_beepOnAlarm", rdr["beepOnAlarm"].ToString());
                        readerParams.Add("_delay_for_log", rdr["czas_na_zamkniecie_log_delay"].ToString());
                        readerParams.Add("_beepOnAccessGranted", rdr["beepOnAccessGranted"].ToString());
                        readerParams.Add("_closeRelayAfterOpenOrClose", rdr["closeRelayAfterOpenOrClose"].ToString());
                        readerParams.Add("_closeRelayDelayTime", rdr["closeRelayDelayTime"].ToString());
                        readerParams.Add("_hold_time_when_unlocked", rdr["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        readerParams.Add("_alarmAndLogOnForceDoor", rdr["alarmAndLogOnForceDoor"].ToString());
                        readerParams.Add("_cancelAlarmsIfPossible", rdr["cancelAlarmsIfPossible"].ToString());
                        readerParams.Add("_blockTimezoneId", rdr["blockTimezoneId"].ToString());
                        readerParams.Add("_unBlockTimezoneId", rdr["unBlockTimezoneId"].ToString());
                        readerParams.Add("_onlineComEnable", rdr["onlineComEnable"].ToString());
                        readerParams.Add("_onlineComReqTime", rdr["onlineComReqTime"].ToString());
                        readerParams.Add("_onlineComWhatToDoAfterTime", rdr["onlineComWhatToDoAfterTime"].ToString());
                        readerParams.Add("_pinOnOtherReader", rdr.GetStringSafe("pinOnOtherReader"));
                        readerParams.Add("_acc_in_event", rdr.GetStringSafe("kod_zdarzenia_upr"));
                        readerParams.Add("_arm_zone", rdr.GetStringSafe("readerMode"));
                        readerParams.Add("_accessAllowedForAllCards", rdr.GetStringSafe("accessForAllCards"));
                        readerParams.Add("_evacuationInput", rdr.GetStringSafe("evacuationInput"));
                        // A threshold of 0 sets `_ignore_link_lost` to 1 and leaves out the
                        // threshold parameter. Any other value sets `_ignore_link_lost` to 0 and
                        // stores the threshold itself.
                        int tmp = Convert.ToInt32(rdr.GetStringSafe("readerConnectedCurrentThreshold"));
                        if (tmp == 0)
                            readerParams.Add("_ignore_link_lost", 1);
                        else
                        {
                            readerParams.Add("_ignore_link_lost", 0);
                            readerParams.Add("_readerConnectedCurrentThreshold", tmp);
                        }
                        // Bits 0 to 6 of `configBits` each become a separate boolean parameter.
                        // When the column is empty or whitespace, none of these parameters are
                        // added.
                        if (!string.IsNullOrWhiteSpace(rdr.GetStringSafe("configBits")))
                        {
                            int configBits = Convert.ToInt32(rdr.GetStringSafe("configBits"));
                            readerParams.Add("_redOffAtStandby", JaldeRen.BitUtils.GetBit(configBits, 0));
                            readerParams.Add("_redOnAccessDenied", JaldeRen.BitUtils.GetBit(configBits, 1));
                            readerParams.Add("_greenAtStandby", JaldeRen.BitUtils.GetBit(configBits, 2));
                            readerParams.Add("_ledOffIfRelayOpen", JaldeRen.BitUtils.GetBit(configBits, 3));
                            readerParams.Add("_redConstantlyOnIfArmed", JaldeRen.BitUtils.GetBit(configBits, 4));
                            readerParams.Add("_greenBlinkingWaitingPin", JaldeRen.BitUtils.GetBit(configBits, 5));
                            readerParams.Add("_readCsn", JaldeRen.BitUtils.GetBit(configBits, 6));
                        }

                        // A name is only given to readers not yet present. Existing readers
                        // therefore keep their current name across syncs. With PIC version "2",
                        // reader 5 under source id "3" ends with "3.5"; otherwise it ends with
                        // "3.05".
                        if (findReaderByAddress(number) == null)
                        {
                            string readerName = string.Format(GetPicVersion() == "2" ?
                                "{0} {1} {2}.{3}" :
                                "{0} {1} {2}.{3:D2}",
                                Properties.Resources.Cyrovex, Properties.Resources.Reader, _dataHolder.Params.Value.SourceId, number);
                            readerParams.Add("name", readerName);
                            readerParams.Add("objname", readerName);
                        }

                        string readerIntellectId = getNewChildIntellectId(number);
                        readersNumberToId[number] = readerIntellectId;
                        // The create message is added for every row, for existing readers too, so
                        // their parameters are refreshed from the database each time.
                        updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", readerIntellectId, _dataHolder.Params.Value.SourceId, readerParams));
                    }

                    // Any existing reader whose number did not appear in the query result gets a
                    // delete message. This includes readers cut off by the PIC version "2" id
                    // limit.
                    foreach (var reader in findAllReaders())
                    {
                        if (!readersNumberToId.ContainsKey(reader.Number.Value))
                            updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(reader.IntellectType, reader.IntellectId));
                    }
                }
            }
            return readersNumberToId;
        }

        /// <summary>
        /// устанавливает / создает объекты входов (источник свойств - БД)
        /// к каждому входу подключен своя конфигурация считывателей
        /// </summary>
        private void syncInputs(List<DRAREREX.Misc.Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Limits input rows to id at most 16 for PIC version "2", and at most 20
                // otherwise.
                cmd.CommandText = string.Format("select * from {0} where {1} <= {2}", "sensorsNas", "id", GetPicVersion() == "2" ? 16 : 20);

                using (MySqlDataReader rdr = cmd.ExecuteReader())
                {
                    // Records every input number seen in the table, so inputs that no longer
                    // appear can be deleted afterwards.
                    List<int> processedInputNumbers = new List<int>();

                    while (rdr.Read())
                    {
                        Dictionary<string, object> inputParams = new Dictionary<string, object>();

                        int number = Convert.ToInt32(rdr["numerWej"].ToString());
                        processedInputNumbers.Add(number);

                        inputParams.Add("_number", rdr["numerWej"].ToString());
                        inputParams.Add("_mode", rdr["konfWej"].ToString());
                        inputParams.Add("_action", rdr["action"].ToString());
                        inputParams.Add("_entry_delay", rdr["entry_delay"].ToString());
                        inputParams.Add("_exit_delay", rdr["exit_delay"].ToString());
                        inputParams.Add("_sensitivity", rdr["sensitivity"].ToString());

                        // As with readers, only new inputs get a name. The number is always padded
                        // to two digits here, whatever the PIC version.
                        if (findInputByAddress(number) == null)
                        {
                            string inputName = string.Format("{0} {1} {2}.{3:D2}", Properties.Resources.Cyrovex, Properties.Resources.Input, _dataHolder.Params.Value.SourceId, number);
                            inputParams.Add("name", inputName);
                            inputParams.Add("objname", inputName);
                        }

                        // Bit i of `blockRdrBits` refers to reader number i+1. Only readers
                        // present in the map are added, with dense indices. For example, a value
                        // of 5 (bits 0 and 2) with readers 1 and 3 known gives `READER.id.0` for
                        // reader 1, `READER.id.1` for reader 3, and a count of 2. If reader 3 is
                        // absent, only index 0 is set and the count is 1.
                        int blockRdrBits = Convert.ToInt32(rdr["blockRdrBits"].ToString());
                        int blockRdrCount = 0;
                        for (int i = 0; i < MAX_READER_ADDR; ++i)
                        {
                            string readerIntellectId;
                            if (JaldeRen.BitUtils.GetBit(blockRdrBits, i) && readersNumberToId.TryGetValue(i + 1, out readerIntellectId))
                            {
                                string key = string.Format("READER.id.{0}", blockRdrCount);
                                inputParams[key] = readerIntellectId;

                                key = string.Format("READER.type.{0}", blockRdrCount);
                                inputParams[key] = "MELSANIA_READER";

                                ++blockRdrCount;
                            }
                        }
                        // The id and type lists share one count, so every reader id entry is
                        // paired with a `MELSANIA_READER` type entry at the same index.
                        inputParams["READER.id.count"] = blockRdrCount;
                        inputParams["READER.type.count"] = blockRdrCount;

                        updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT", getNewChildIntellectId(number), _dataHolder.Params.Value.SourceId, inputParams));
                    }

                    // Inputs that exist as children but whose number did not appear among the rows
                    // read get a delete message.
                    foreach (var input in findAllInputs())
                    {
                        if (!processedInputNumbers.Contains(input.Number.Value))
                            updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(input.IntellectType, input.IntellectId));
                    }
                }
            }
        }

        /// <summary>
        /// Child ids are the controller's source id and the child number joined by a dot.
        /// Controller "7" and child 3 give "7.3", so readers and inputs with the same number share
        /// an id.
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return string.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }

        /// <summary>
        /// выполняет чтение ответа с таймаутами из параметров
        /// </summary>
        private Packet readResponse(Packet request)
        {
            // Falls back to `TCP_DEFAULT_TIMEOUT` when a timeout parameter is missing or not a
            // positive integer.
            return readResponse(request
                , _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT)
                , _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT)
            );
        }

        /// <summary>
        /// выполняет чтение ответа в течении заданного времени, обрабатывает полученные события и возвращает ответ
        /// </summary>
        private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            // Any event packets that arrive while waiting are collected, then dispatched by their
            // first byte once the response has been read. So their handlers run before the caller
            // sees the response. Unknown event codes are only logged.
            List<Packet> events;
            var packet = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out events);
            foreach (var evt in events)
            {
                switch (evt.Command[0])
                {
                    case 0x58: parseEvent0x58(evt); break;
                    case 0x59: parseEvent0x59(evt); break;
                    default: Program.Log.WarnFormat("Unknown event {0}", evt.Command[0]); break;
                }
            }
            return packet;
        }

        /// <summary>
        /// Handles a PIN event. Byte 1 is the reader number, and bytes 2 to 9 hold the value as an
        /// unsigned 64-bit number. The entry waiting for a second factor on that reader is checked
        /// for a match. A wrong value with fewer than three trials asks for the PIN again and keeps
        /// the entry. A match, or a third failure, removes the entry and produces an access
        /// decision.
        /// </summary>
        private void parseEvent0x59(Packet ne)
        {
            int readerNumber = ne.Command[1];
            var pinWaiting = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }

            ulong readerPin = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
            bool pinMatched = false;
            // Reader 13, and users whose second factor is `RequireCard`, compare the value with
            // the stored card number. All others compare it with the user's PIN code.
            if (readerNumber == 13 || pinWaiting.SecondAuthenticationFactor == SecondAuthFactor.RequireCard)
            {
                pinMatched = readerPin == pinWaiting.Card;
            }
            else
            {
                ulong pinFromDb;
                // A PIN code that does not parse as a number ends handling right away. The entry
                // stays in the waiting list, and its trial count is not increased.
                if (!ulong.TryParse(pinWaiting.User.PinCode, out pinFromDb))
                { Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id); return; }
                pinMatched = readerPin == pinFromDb;
            }
            // The trial count goes up before the limit check. The first wrong entry is trial 1, so
            // after trials 1 and 2 the PIN is asked again, and trial 3 falls through to removal.
            pinWaiting.Trial++;
            #region Если не прошел, повторяем до 3 раз
            if (!pinMatched)
            {
                Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial, readerPin);
                // Every wrong attempt sends a "144" event carrying the facility and card,
                // timestamped one second before now. This happens for the final failed trial too.
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                msg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
                _eventSender.SendEvent(msg);
                if (pinWaiting.Trial < 3)
                {
                    // A new PIN request reuses the original event id and reader number, and is
                    // written directly to the channel using the shared sequence counter.
                    var pkt = new AskForPinPacket(1, pinWaiting.EventId, 20, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, pkt, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    return;
                }
            }
            #endregion
            _secondFactorWaitingList.Remove(pinWaiting);
            // Пин верный или количество попыток исчерпало 
            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", pinMatched, pinWaiting.User.Id);

            // With online communication enabled on the reader, the result goes back to the device
            // as a positive or negative access-response packet. Otherwise the client is only
            // notified through an event.
            if (pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
            {
                #region Если включен опрос в счи
                if (pinMatched)
                    sendPositiveAccessRequestResponsePacket(pinWaiting, null);
                else
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF, null, false);
                #endregion
            }
            else
            {
                #region Опроса нет, только уведомление в клиент
                // Earlier access requests for the same reader and user are dropped before the new
                // one is added at the end. This keeps at most one entry per pair from this path.
                _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId && ar_.User.Id == pinWaiting.User.Id);

                CanPassResult canPassResult = pinMatched ? CanPassResult.ACCEPT : CanPassResult.DECLINE;
                // A declined PIN on a reader with `_delegateOnlyAllowed` set sends a negative
                // packet and returns. In that case no AR_ event is sent and no access request is
                // recorded.
                if (canPassResult != CanPassResult.ACCEPT && pinWaiting.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF, null, false);
                    return;
                }

                // The action name is "AR_" followed by the enum name, so it becomes `AR_ACCEPT` or
                // `AR_DECLINE`.
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + canPassResult);
                msg.SetParam("param1", pinWaiting.User.Id);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                // The event id is kept as a byte array. Its first four bytes are read as an
                // unsigned 32-bit number for the message parameter.
                msg.SetParam<uint>("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
                _eventSender.SendEvent(msg);
                _accessRequestList.Add(new AccessRequestStruct { Reader = pinWaiting.Reader, User = pinWaiting.User, EventId = pinWaiting.EventId });
                #endregion
            }
        }
    }
}
