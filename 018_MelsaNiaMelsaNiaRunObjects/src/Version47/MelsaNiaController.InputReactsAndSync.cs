/*
 * Handles change messages for a controller's inputs and other child devices, rebuilds reader and
 * input objects from database tables, and processes device responses and PIN events. Incoming Msg
 * reacts are dispatched by their Action string: some change the in-memory _children list, some
 * queue database commands or push settings to the controller, and input reacts that are not silent
 * end with a command result sent through _dataHolder. sync reads readers before inputs because
 * inputs link to readers through the number-to-id map the reader pass returns, and it sends the
 * collected create and delete events only after both passes succeed. readResponse waits for a
 * reply packet and dispatches the event packets received meanwhile by their first command byte. A
 * PIN event completes a pending second-factor check from _secondFactorWaitingList and then
 * re-prompts, rejects, or forwards an access decision.
 */
using AccessManager;
using AccessManager.EventActions;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.ExtensionMethods;
using MelsaNia.DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Exceptions;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UploadFile;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.UsersStorage.Types;
using JaldeRen;
using JaldeRen.Net;
using SiteManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using DRAREREX.IxvaNia.Net;
using MelsaNia.MelsaNiaRun.Channel.Support;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Maps a device error byte to a localized message. Any code outside the listed six falls
        /// through to a formatted unknown-code text that includes the byte.
        /// </summary>
        private string getErrorDescription(byte errorCode)
        {
            switch (errorCode)
            {
                case 0xE1:
                    return Resources.WrongReaderUpdateSubcommand;
                case 0xE2:
                    return Resources.WrongReaderAddressUpdateInterrupted;
                case 0xE3:
                    return Resources.WrongReaderUpdateBoudrate;
                case 0xE4:
                    return Resources.MissingUpdateFile;
                case 0xE5:
                    return Resources.NotProductionMode;
                case 0xE6:
                    return Resources.MissingClientBootloaderApk;
            }
            return string.Format(Resources.UnknownErrorCode, errorCode);
        }

        /// <summary>
        /// Points the device configuration at a firmware file and a per-peripheral log path by
        /// updating two rows of devInfoConfig. Key readers and plain readers get different file
        /// names, and IoxWinda overrides either choice. The second update always runs, because
        /// &amp;= on bool evaluates its right side, and the result is true only if both updates
        /// return true.
        /// </summary>
        private bool SetPeripheralUpdateHexFilePathOnFtp(BaseChild peripheral, bool isKeyReader)
        {
            string firmwareFileName = isKeyReader ? "rdrKeyFw.hex.cpt" : "rdrFw.hex.cpt";
            if (peripheral is IoxWinda)
            {
                firmwareFileName = "io16Fw.hex.cpt";
            }
            // IoxWinda numbers are shifted by MAX_READER_ADDR, so IoxWinda number 2 is logged as 2
            // + MAX_READER_ADDR. A null Number makes the sum null, and the {0:00} format then
            // leaves the number out of the log name.
            int? peripheralNumberFromDevice = peripheral.Number + ((peripheral is IoxWinda) ? MAX_READER_ADDR : 0);

            string pathToFirmwareUploadFile = @"/mnt/nas/uploadFw/files/" + firmwareFileName;
            string pathToFirmwareUploadLogFile = string.Format(@"/mnt/nas/uploadFw/files/peripheralUpdate_{0:00}.log", peripheralNumberFromDevice);

            bool ret = DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", pathToFirmwareUploadFile, "paramName", "pathToReaderUpdateHexFile");
            ret &= DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", pathToFirmwareUploadLogFile, "paramName", "pathToReaderUpdateLogFile");
            return ret;
        }

        /// <summary>
        /// Gets a numeric firmware version from the _FwVersion parameter. The value must be exactly
        /// ten characters long, and characters 1 to 3 are parsed as an integer; a ten-character
        /// value with "512" in those positions gives 512. Any other length, or non-digits there,
        /// gives null.
        /// </summary>
        private int? getPeripheralFwVersionNumber(BaseChild peripheral)
        {
            string ver = peripheral.Parameters.GetParam("_FwVersion");
            if (ver.Length != 0xA) return null;
            int verNumber;
            if (!Int32.TryParse(ver.Substring(1, 3), out verNumber))
            {
                return null;
            }
            return verNumber;
        }

        /// <summary>
        /// Takes the version read before a firmware update and compares it with the current one.
        /// Keys are converted only when both versions are known and the update goes from 500–504 to
        /// 512 or above, or from below 406 to 415 or above. For example, old 503 and new 512
        /// trigger a conversion, while old 505 and new 520 do not. The wait for the reader to
        /// reconnect follows every conversion attempt, whether it succeeded or not.
        /// </summary>
        private void convertKeyInReaderIfNeeded(Reader reader, int? oldFwVersion)
        {
            int? newFwVersion = getPeripheralFwVersionNumber(reader);
            if (newFwVersion.HasValue)
            {
                Program.Log.DebugFormat("New firmware version: {0}", newFwVersion.Value);
            }

            if (oldFwVersion.HasValue && newFwVersion.HasValue &&
                (((oldFwVersion >= 500 && oldFwVersion < 505) && (newFwVersion >= 512)) ||
                 ((oldFwVersion < 406) && (newFwVersion >= 415))))
            {
                Program.Log.Info("Conversion of old keys is needed");
                if (convertKeyInReader(reader, ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW))
                {
                    reader.SendInfoMessage(Resources.KeysConvertionInReaderSuccessfull);
                }

                waitForperipheralReconnection(reader);
            }
        }

        /// <summary>
        /// Entry point for a conversion request. The command start is reported before the reader
        /// lookup, so a missing reader returns false after the start event has already been sent.
        /// </summary>
        private bool convertKeyInReader(Msg react, ConvertKeysPacket.DirectionCode direction)
        {
            _dataHolder.SendCmdStartEvent(react, null);
            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
            {
                return false;
            }
            return convertKeyInReader(reader, direction);
        }

        /// <summary>
        /// Sends a ConvertKeysPacket addressed to the reader's number, passing 3 to executeCommand.
        /// Only a null response counts as failure, and any non-null response is taken as success
        /// without reading its contents. On failure the reader gets an info message that includes
        /// the command bytes in hex.
        /// </summary>
        private bool convertKeyInReader(Reader reader, ConvertKeysPacket.DirectionCode direction)
        {
            Packet req = new ConvertKeysPacket(1, (byte)reader.Number.Value, direction);
            var res = executeCommand(req, 3, _dataHolder.IsAllLogLevel);
            Program.Log.DebugFormat("Convert keys command: {0}", req.Command.ArrayToHexString());
            if (res == null)
            {
                reader.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToConvertKeysInReader, string.Format(Resources.NoResponseForCommand, req.Command.ArrayToHexString())));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dispatches an input react by its Action. INIT builds a child through _childFactory.
        /// SET_PARAMS, BLOCK and UNBLOCK produce a success flag, and DISABLE_OBJ and DELETE take
        /// the input out of _children. For DELETE the input is deactivated by its number first,
        /// while it can still be found.
        /// </summary>
        private void handleInputReact(Msg react)
        {
            if (react.Action == "DELETE")
            {
                var input = findChild<Input>(react.SourceId);
                if (input != null)
                {
                    deactivateInput(input.Number.Value);
                }
            }

            // UPDATE_PARAMS is handed off in full and returns before any command result is sent,
            // so handleUpdateParams owns the reply.
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }

            // Stays null for INIT, DISABLE_OBJ, DELETE and HANDLE_ALARM, and that null is passed
            // to SendCommandResult as it is.
            bool? isOk = null;
            switch (react.Action)
            {
                case "INIT":
                    BaseChild newInput = _childFactory.Create(react, _eventSender);
                    _children.Add(newInput);
                    break;
                case "SET_PARAMS":
                    if (findChild<Input>(react.SourceId) != null)
                    {
                        isOk = handleSetParamsForInput(react);
                    }
                    else
                    {
                        isOk = false;
                    }
                    break;
                case "DISABLE_OBJ":
                case "DELETE":
                    var input = findChild<Input>(react.SourceId);
                    if (input != null)
                    {
                        _children.Remove(input);
                    }
                    break;
                case "HANDLE_ALARM":
                    findChild<Input>(react.SourceId).HandleAlarm();
                    // After the input's own alarm is handled, the zone holding the input, if there
                    // is one, gets a CLEAR_ALARMS react that carries the operator id and the
                    // sender.
                    clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"), react.GetSrcSenderParam());
                    break;
                case "BLOCK":
                case "UNBLOCK":
                    isOk = blockUnblockInput(react);
                    break;
            }

            // Silent reacts skip the command result, but the changes made above still apply.
            if (IsSilentReact(react))
            {
                return;
            }

            _dataHolder.SendCommandResult(react, isOk, null, null, null);
        }

        /// <summary>
        /// Builds a MELSANIA_ZONE CLEAR_ALARMS react for the zone that holds the input and runs it
        /// through the normal zone handler. It does nothing when the input belongs to no zone.
        /// </summary>
        private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
        {
            Msg zoneMsg;
            if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out zoneMsg))
            {
                return;
            }

            var react = new Msg("MELSANIA_ZONE", zoneMsg.SourceId, "CLEAR_ALARMS");
            react.SetParam("user_id", operatorId);
            react.SetParam("sender", slaveId);
            handleZoneReact(react);
        }

        /// <summary>
        /// Turns a dotted controller id into one number, with each segment taking two decimal
        /// digits and the last segment the least significant. For example, "1.2.3" gives 1*10000 +
        /// 2*100 + 3 = 10203, and "7", which has no dots, is parsed directly to 7. A segment of 100
        /// or more spills into the digits of the segment before it. Any segment that fails
        /// Convert.ToInt32 is logged and gives -1.
        /// </summary>
        private int getControllerNumber(string controllerId)
        {
            int ctrlNumber;
            try
            {
                var arr = controllerId.Split('.');
                if(arr.Length == 1)
                    return Convert.ToInt32(controllerId);

                ctrlNumber = 0;
                for (int i = 0; i < arr.Length; i++)
                {
                    ctrlNumber += Convert.ToInt32(arr[i]) * (int)Math.Pow(10, 2 * (arr.Length - i - 1));
                }
                return ctrlNumber;
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", e);
                return -1;
            }

        }

        /// <summary>
        /// Queues a block or unblock command for the input's zone as a row in kolejka. It returns
        /// false without writing when the input is unknown, the input has no number, the controller
        /// id resolves to 0, the input is in no zone, the zone number is 0, or the action is
        /// neither BLOCK nor UNBLOCK.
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

            if (!inputNumber.HasValue)
                return false;

            // Only an id that resolves to exactly 0 stops here. An id that fails to parse gives -1
            // and goes on.
            if (getControllerNumber(_dataHolder.Params.Value.SourceId) == 0)
                return false;

            var channel = inputNumber.Value;

            Msg zoneMsg;
            if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out zoneMsg))
            {
                Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
                return false;
            }

            // A zone whose _number is 0 is treated as having no number.
            var zoneNumber = zoneMsg.GetParamAsInt32("_number");

            if (zoneNumber == 0)
            {
                Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
                return false;
            }

            // BLOCK becomes command 5003 and UNBLOCK becomes 5004 in the queued row.
            int cmdNumber;
            switch (react.Action)
            {
                case "BLOCK":
                    cmdNumber = 5003;
                    break;
                case "UNBLOCK":
                    cmdNumber = 5004;
                    break;
                default:
                    Program.Log.InfoFormat("Wrong action {0}", react.Action);
                    return false;
            }

            using (var cmd = _dbConnection.CreateCommand())
            {
                // The command, zone number and input number are integers formatted into the SQL
                // text, and user_id goes in through the @pochodzenie parameter. True is returned
                // once the insert has run; the queued command itself is not awaited.
                cmd.CommandText = String.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES({0}, {1}, {2}, @pochodzenie)", cmdNumber, zoneNumber, channel);
                cmd.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
                cmd.ExecuteNonQueryAndLog();
            }

            return true;
        }

        /// <summary>
        /// Applies new input parameters and pushes them to the controller. The zone-restart and
        /// script checks compare against the old parameters, so they must run before
        /// input.Parameters is replaced. Zones are resent only if _action, _entry_delay or
        /// _exit_delay changed, and scripts only when a script change is found. The return value is
        /// the zone resend result, which is true when no resend was needed. The script send does
        /// not affect it, and any exception gives false.
        /// </summary>
        private bool? handleSetParamsForInput(Msg react)
        {
            var input = findChild<Input>(react.SourceId);
            if (input == null)
            {
                return false;
            }
            var isRestartInputsZone = react.GetParam("_action") != input.Parameters.GetParam("_action")
                || react.GetParam("_entry_delay") != input.Parameters.GetParam("_entry_delay")
                || react.GetParam("_exit_delay") != input.Parameters.GetParam("_exit_delay");

            var isScriptChanged = checkIfScriptsWereChanged(input.Parameters, react);
            // From here on, the in-memory input holds the new parameters even if a write below
            // throws.
            input.Parameters = react;

            try
            {
                delayDissconnection(20, true);
                writeInputSettings(input);
                updateInputSettingsInController();
                var zonesApplied = true;
                if (isRestartInputsZone)
                {
                    zonesApplied = sendZonesCfg();
                }
                if (isScriptChanged)
                {
                    sendScripts();
                }
                return zonesApplied;
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", e.Message);
                return false;
            }
        }
        /// <summary>
        /// Reports whether script settings differ between two parameter sets, choosing the key list
        /// by newParams.SourceType; any other type logs a warning and reports no change. A
        /// different SCRIPTS.id.count means a change. Otherwise each key's entries 0 to count-1 are
        /// compared as strings. For an input with count 2 this checks SCRIPTS.id.0, SCRIPTS.id.1,
        /// SCRIPTS.action_newState.0 and SCRIPTS.action_newState.1, so the id count bounds every
        /// key.
        /// </summary>
        private bool checkIfScriptsWereChanged(Msg oldParams, Msg newParams)
        {
            string[] ctrlScriptsParam = new[] { "id", "action_newLog", "action_clientConnected", "action_clientDisconnected" };
            string[] readerScriptsParam = new[] { "id", "action_newCard", "action_newPin", "action_newOnlineCardEvent", "action_newOfflineCardEvent" };
            string[] inputScriptsParam = new[] { "id", "action_newState" };

            string[] scriptsParam;
            switch(newParams.SourceType)
            {
                case "MELSANIA":
                    scriptsParam = ctrlScriptsParam;
                    break;

                case "MELSANIA_READER":
                    scriptsParam = readerScriptsParam;
                    break;

                case "MELSANIA_INPUT":
                    scriptsParam = inputScriptsParam;
                    break;
                default:
                    Program.Log.WarnFormat("Object doesn't have scripts. Type: {0}", newParams.SourceType);
                    return false;
            }

            var cntScriptsParamName = string.Format("SCRIPTS.{0}.count", scriptsParam[0]);
            if (newParams.GetParamAsInt32(cntScriptsParamName) != oldParams.GetParamAsInt32(cntScriptsParamName))
            {
                return true;
            }

            var cntScripts = newParams.GetParamAsInt32(cntScriptsParamName);
            foreach (var item in scriptsParam)
            {
                for (int i = 0; i < cntScripts; i++)
                {
                    cntScriptsParamName = string.Format("SCRIPTS.{0}.{1}", item, i);
                    if (newParams.GetParam(cntScriptsParamName) != oldParams.GetParam(cntScriptsParamName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles INIT, SET_PARAMS, DISABLE_OBJ and DELETE for children of type T. It returns true
        /// for these actions even when no child is found, and false for any other action so the
        /// caller can deal with it. SET_PARAMS only replaces Parameters here and sends nothing to
        /// the device.
        /// </summary>
        private bool handleBaseChildReact<T>(Msg msg) where T : BaseChild
        {
            switch (msg.Action)
            {
                case "INIT":
                    var newChild = _childFactory.Create(msg, _eventSender);
                    _children.Add(newChild);
                    return true;
                case "SET_PARAMS":
                    var child = findChild<T>(msg.SourceId);
                    if (child != null)
                    {
                        child.Parameters = msg;
                    }
                    return true;
                case "DISABLE_OBJ":
                case "DELETE":
                    var baseChild = findChild<T>(msg.SourceId);
                    if (baseChild != null)
                    {
                        _children.Remove(baseChild);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects create and delete messages for readers and then inputs in one list. An
        /// exception in either pass sends nothing and returns false, so the events go out only when
        /// both passes finish.
        /// </summary>
        private bool sync()
        {
            var updateEvents = new List<Msg>();
            try
            {
                var readersNumberToId = syncReaders(updateEvents);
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
        /// Adds a create message for each kdReaders row and a delete message for each known reader
        /// whose number has no row. When GetPicVersion returns "2", only ids 1 to 4 are read. The
        /// returned map links each numRdr to the child id built for it.
        /// </summary>
        private Dictionary<int, string> syncReaders(List<Msg> updateEvents)
        {
            var readersNumberToId = new Dictionary<int, string>();

            using (var dbCommand = _dbConnection.CreateCommand())
            {
                var searchAddr = GetPicVersion() == "2" ? string.Format(" where {0} >= 1 and {0} <= 4", "id") : "";
                dbCommand.CommandText = String.Format("select * from {0}{1}", "kdReaders", searchAddr);
                using (var dbReader = dbCommand.ExecuteReader())
                {
                    while (dbReader.Read())
                    {
                        var paramsToSet = new Dictionary<string, object>();
                        var numRdr = Convert.ToInt32(dbReader["numRdr"].ToString());
                        paramsToSet.Add("_number", dbReader["numRdr"].ToString());
                        paramsToSet.Add("_active", dbReader["aktywny"].ToString());
                        paramsToSet.Add("_output", dbReader["numer_wyjscia_rygiel"].ToString());
                        paramsToSet.Add("_alarm_output", dbReader["numer_wyjscia_alarm"].ToString());
                        paramsToSet.Add("_output_time", dbReader["czas_rygla"].ToString());
                        paramsToSet.Add("_alarm_output_time", dbReader["czas_alarmu"].ToString());
                        paramsToSet.Add("_hold_time", dbReader["czas_na_zamkniecie_drzwi"].ToString());
                        paramsToSet.Add("_input", dbReader["numer_wejscia_kontaktron"].ToString());
                        paramsToSet.Add("_button", dbReader["numer_wejscia_przycisk"].ToString());
                        paramsToSet.Add("_enable_pass_wait", dbReader["waitOnPass_En"].ToString());
                        paramsToSet.Add("_wait_for_pass", dbReader["waitOnPass_LogWait"].ToString());
                        paramsToSet.Add("_access_without_pass", dbReader["waitOnPass_LogNotPass"].ToString());
                        paramsToSet.Add("_beepOnAlarm", dbReader["beepOnAlarm"].ToString());
                        paramsToSet.Add("_delay_for_log", dbReader["czas_na_zamkniecie_log_delay"].ToString());
                        paramsToSet.Add("_beepOnAccessGranted", dbReader["beepOnAccessGranted"].ToString());
                        paramsToSet.Add("_closeRelayAfterOpenOrClose", dbReader["closeRelayAfterOpenOrClose"].ToString());
                        paramsToSet.Add("_closeRelayDelayTime", dbReader["closeRelayDelayTime"].ToString());
                        paramsToSet.Add("_hold_time_when_unlocked", dbReader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        paramsToSet.Add("_alarmAndLogOnForceDoor", dbReader["alarmAndLogOnForceDoor"].ToString());
                        paramsToSet.Add("_cancelAlarmsIfPossible", dbReader["cancelAlarmsIfPossible"].ToString());
                        paramsToSet.Add("_blockTimezoneId", dbReader["blockTimezoneId"].ToString());
                        paramsToSet.Add("_unBlockTimezoneId", dbReader["unBlockTimezoneId"].ToString());
                        paramsToSet.Add("_onlineComEnable", dbReader["onlineComEnable"].ToString());
                        paramsToSet.Add("_onlineComReqTime", dbReader["onlineComReqTime"].ToString());
                        paramsToSet.Add("_onlineComWhatToDoAfterTime", dbReader["onlineComWhatToDoAfterTime"].ToString());
                        paramsToSet.Add("_pinOnOtherReader", dbReader.GetStringSafe("pinOnOtherReader"));
                        paramsToSet.Add("_acc_in_event", dbReader.GetStringSafe("kod_zdarzenia_upr"));
                        paramsToSet.Add("_arm_zone", dbReader.GetStringSafe("readerMode"));
                        paramsToSet.Add("_accessAllowedForAllCards", dbReader.GetStringSafe("accessForAllCards"));
                        paramsToSet.Add("_evacuationInput", dbReader.GetStringSafe("evacuationInput"));

                        //_ignore_link_lost 1 <-> _readerConnectedCurrentThreshold 0
                        //_ignore_link_lost 0 <-> _readerConnectedCurrentThreshold >0
                        int rdrConnectedCurrentThreshold = Convert.ToInt32(dbReader.GetStringSafe("readerConnectedCurrentThreshold"));
                        // A threshold of 0 leaves _readerConnectedCurrentThreshold out of the
                        // message. A threshold of 30 gives _ignore_link_lost 0 and a threshold
                        // value of 30.
                        if(rdrConnectedCurrentThreshold == 0)
                        {
                            paramsToSet.Add("_ignore_link_lost", 1);
                        }
                        else
                        {
                            paramsToSet.Add("_ignore_link_lost", 0);
                            paramsToSet.Add("_readerConnectedCurrentThreshold", rdrConnectedCurrentThreshold);
                        }
                        // configBits is optional. When it is present, bits 0 to 6, as GetBit
                        // reports them, become seven separate flags, with bit 0 giving
                        // _redOffAtStandby. When it is empty, none of these flags is added.
                        if(!string.IsNullOrWhiteSpace(dbReader.GetStringSafe("configBits")))
                        {
                            int configBits = Convert.ToInt32(dbReader.GetStringSafe("configBits"));

                            paramsToSet.Add("_redOffAtStandby", configBits.GetBit(0));
                            paramsToSet.Add("_redOnAccessDenied", configBits.GetBit(1));
                            paramsToSet.Add("_greenAtStandby", configBits.GetBit(2));
                            paramsToSet.Add("_ledOffIfRelayOpen", configBits.GetBit(3));
                            paramsToSet.Add("_redConstantlyOnIfArmed", configBits.GetBit(4));
                            paramsToSet.Add("_greenBlinkingWaitingPin", configBits.GetBit(5));
                            paramsToSet.Add("_readCsn", configBits.GetBit(6));
                        }

                        // Only a reader that no current child has at this address gets a generated
                        // name and objname.
                        if (findReaderByAddress(numRdr) == null)
                        {
                            // PIC version "2" leaves the number unpadded and any other version
                            // pads it to two digits. Reader 3 under controller "5" ends in "5.3"
                            // in the first case and "5.03" in the second.
                            var readerName = String.Format(GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}", Resources.Cyrovex, Resources.Reader, _dataHolder.Params.Value.SourceId, numRdr);
                            paramsToSet.Add("name", readerName);
                            paramsToSet.Add("objname", readerName);
                        }

                        // Child ids are "<controller id>.<number>", so a given row maps to the
                        // same id on every sync.
                        var newChildId = getNewChildIntellectId(numRdr);
                        readersNumberToId[numRdr] = newChildId;

                        updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", newChildId, _dataHolder.Params.Value.SourceId, paramsToSet));
                    }

                    // Runs after all rows are read. Any current reader whose number is not in the
                    // map gets a delete message.
                    foreach (var item in findAllReaders())
                    {
                        if (!readersNumberToId.ContainsKey(item.Number.Value))
                        {
                            updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(item.IntellectType, item.IntellectId));
                        }
                    }
                }
            }

            return readersNumberToId;
        }

        /// <summary>
        /// Follows the reader pattern for inputs from sensorsNas, reading ids up to 16 for PIC
        /// version "2" and up to 20 otherwise. Each row's blockRdrBits becomes an indexed
        /// READER.id/READER.type list of linked readers.
        /// </summary>
        private void syncInputs(List<Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (var dbCommand = _dbConnection.CreateCommand())
            {
                dbCommand.CommandText = String.Format("select * from {0} where {1} <= {2}", "sensorsNas", "id", GetPicVersion() == "2" ? 16 : 20);
                using (var dbReader = dbCommand.ExecuteReader())
                {
                    var allInputNumbers = new List<int>();
                    while (dbReader.Read())
                    {
                        var paramsToSet = new Dictionary<string, object>();
                        var numerWej = Convert.ToInt32(dbReader["numerWej"].ToString());
                        allInputNumbers.Add(numerWej);
                        paramsToSet.Add("_number", dbReader["numerWej"].ToString());
                        paramsToSet.Add("_mode", dbReader["konfWej"].ToString());
                        paramsToSet.Add("_action", dbReader["action"].ToString());
                        paramsToSet.Add("_entry_delay", dbReader["entry_delay"].ToString());
                        paramsToSet.Add("_exit_delay", dbReader["exit_delay"].ToString());
                        paramsToSet.Add("_sensitivity", dbReader["sensitivity"].ToString());
                        if (findInputByAddress(numerWej) == null)
                        {
                            var inputName = String.Format("{0} {1} {2}.{3:D2}", Resources.Cyrovex, Resources.Input, _dataHolder.Params.Value.SourceId, numerWej);
                            paramsToSet.Add("name", inputName);
                            paramsToSet.Add("objname", inputName);
                        }

                        // Bit i stands for reader number i+1 and is used only if that reader was
                        // synced above. Links are numbered densely from 0. If GetBit is true for
                        // bits 0 and 2 and readers 1 and 3 exist, READER.id.0 is reader 1's id,
                        // READER.id.1 is reader 3's id, and both counts are 2.
                        var blockRdrBits = Convert.ToInt32(dbReader["blockRdrBits"].ToString());
                        int readerParamIdCnt = 0;
                        for (int i = 0; i < MAX_READER_ADDR; ++i)
                        {
                            string childId;
                            if (blockRdrBits.GetBit(i) && readersNumberToId.TryGetValue(i + 1, out childId))
                            {
                                string paramName = string.Format("READER.id.{0}", readerParamIdCnt);
                                paramsToSet[paramName] = childId;

                                paramName = string.Format("READER.type.{0}", readerParamIdCnt);
                                paramsToSet[paramName] = "MELSANIA_READER";

                                readerParamIdCnt++;
                            }
                        }

                        // Both counts are written on every row, including a count of 0 when no
                        // reader is linked.
                        paramsToSet["READER.id.count"] = readerParamIdCnt;
                        paramsToSet["READER.type.count"] = readerParamIdCnt;

                        updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT", getNewChildIntellectId(numerWej), _dataHolder.Params.Value.SourceId, paramsToSet));
                    }

                    foreach (var item in findAllInputs())
                    {
                        if (!allInputNumbers.Contains(item.Number.Value))
                        {
                            updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(item.IntellectType, item.IntellectId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For controller "5" and child number 3, this gives "5.3".
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return string.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }

        /// <summary>
        /// Takes each timeout from its own parameter, _tcp_resp_timeout or _tcp_packet_timeout, and
        /// falls back to TCP_DEFAULT_TIMEOUT for that one.
        /// </summary>
        private Packet readResponse(Packet request)
        {
            return readResponse(request,
                _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT),
                _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
        }

        /// <summary>
        /// Returns the response packet after handling the event packets that arrived while waiting
        /// for it. Each event goes by its first command byte to one of three parsers, and any other
        /// byte is logged as an unknown event.
        /// </summary>
        private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            List<Packet> events;
            var response = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out events);
            foreach (var ev in events)
            {
                switch (ev.Command[0])
                {
                    case 0x58:
                        parseEvent0x58(ev);
                        break;
                    case 0x59:
                        parseEvent0x59(ev);
                        break;
                    case 0x5A:
                        parseEvent0x5A(ev);
                        break;
                    default:
                        Program.Log.WarnFormat("Unknown event {0}", ev.Command[0]);
                        break;
                }
            }
            return response;
        }

        /// <summary>
        /// Handles a PIN entry event. Command byte 1 is the reader number, and the PIN value is
        /// converted from the bytes that follow it. A reader with no pending second-factor entry is
        /// logged and ignored.
        /// </summary>
        private void parseEvent0x59(Packet ne)
        {
            var readerNumber = (int)ne.Command[1];
            var pinWaiting = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }

            var pin = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
            var isPinOk = false;
            // When the other reader number is 13 or the factor is RequireCard, the entered value
            // is compared with the card number. Otherwise it is compared with the user's PIN code,
            // and a PinCode that does not parse as UInt64 leaves the entry pending and returns.
            if (pinWaiting.OtherReaderNumber == 13 || pinWaiting.SecondAuthenticationFactor == SecondAuthFactor.RequireCard)
            {
                isPinOk = (pin == pinWaiting.Card);
            }
            else
            {
                ulong userPin;
                if (!UInt64.TryParse(pinWaiting.User.PinCode, out userPin))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
                    return;
                }

                isPinOk = (pin == userPin);
            }

            // Trial counts every attempt, including a correct one. A wrong entry sends event "144"
            // dated one second in the past. While Trial is below 3 the reader is prompted again
            // and the entry stays pending, so attempts 1 and 2 re-prompt and attempt 3 falls
            // through as a failure.
            pinWaiting.Trial++;
            if (!isPinOk)
            {
                Program.Log.InfoFormat("Wrong PIN. UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial);
                var cardAccess = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(cardAccess, pinWaiting.FacilityCode, pinWaiting.Card);
                cardAccess.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
                _eventSender.SendEvent(cardAccess);
                if (pinWaiting.Trial < 3)
                {
                    var req = new AskForPinPacket(1, pinWaiting.EventId, 20, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, req, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    return;
                }
            }

            // The entry is removed only once the result is settled, either by a match or by the
            // third failed attempt.
            _secondFactorWaitingList.Remove(pinWaiting);
            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", isPinOk, pinWaiting.User.Id);
            // In Server and ServerThenScript modes the controller is answered directly: positively
            // on a match, otherwise negatively with 0xFFFFFFFF and 0xC0 passed as they are. Other
            // modes go on to raise an AR_ event.
            var accModel = (OnlineMode)pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable");
            if (accModel == OnlineMode.Server || accModel == OnlineMode.ServerThenScript)
            {
                if (isPinOk)
                {
                    sendPositiveAccessRequestResponsePacket(pinWaiting, null);
                }
                else
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, null, false, 0xFFFFFFFF, 0xC0);
                }
                return;
            }

            // Clears earlier requests for the same reader and user before adding the new one, so
            // this path leaves one entry for that pair.
            _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId && ar_.User.Id == pinWaiting.User.Id);

            var canPassResult = isPinOk ? CanPassResult.OK : CanPassResult.NotFoundAccessRule;
            // With _delegateOnlyAllowed set, a failed PIN is rejected at once and not forwarded.
            if (canPassResult != CanPassResult.OK && pinWaiting.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
            {
                sendNegativeAccessRequestResponsePacket(pinWaiting, null, false, 0xFFFFFFFF, 0xC0);
                return;
            }

            // The action is AR_OK or AR_NotFoundAccessRule, taken from the enum name, and event_id
            // is read from the first four bytes of EventId.
            var msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, String.Format("AR_{0}", canPassResult));
            msg.SetParam("param1", pinWaiting.User.Id);
            SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
            msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
            _eventSender.SendEvent(msg);
            _accessRequestList.Add(new AccessRequestStruct()
            {
                Reader = pinWaiting.Reader,
                User = pinWaiting.User,
                EventId = pinWaiting.EventId
            });
        }

        /// <summary>
        /// Sends a positive access response, passing 2 for access codes and 1 otherwise, then waits
        /// through readResponse, which also handles events that arrive meanwhile. Only a non-null
        /// reply clears DoorWasCracked; a null reply logs a warning and leaves the flag as it was.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, Msg react)
        {
            var posRsp = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, react, pinWaiting.User, pinWaiting.isAccessCode ? 2 : 1);
            CommandExecuter.WritePacket(_comChannel, posRsp, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            var res = readResponse(posRsp);
            if (res == null)
            {
                Program.Log.Warn("Failed to send positive access request response");
                return;
            }
            Program.Log.Info("Positive access request response is executed");
            DoorWasCracked = false;
        }
    }
}
