/*
 * Handles reacts aimed at this controller's readers, zones, outputs and a configured group. Each
 * react becomes a controller packet, a database write or a file upload, and reader firmware
 * updates are driven from here. Most handlers look up the target child by react.SourceId, act, and
 * return a bool?; handleZoneReact and handleOutputReact pass it to _dataHolder.SendCommandResult
 * unless the react is silent. Access-request handling shares _accessRequestList with the rest of
 * the class: a request is matched by event id, user, card or reader, answered, then removed.
 * Firmware updates run updateReaderFirmware(Reader) as a retry loop around
 * singleUpdateReaderFirmwareCycle, with cancel checks and waitForReaderReconnection between
 * cycles.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Device;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Tools;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Asks the controller to act as if a card had been presented at the reader found by
        /// react.SourceId. Success is reported as null rather than true. False means the reader is
        /// unknown, card or facility_code is not a valid unsigned number, or executeCommand
        /// returned nothing.
        /// </summary>
        private bool? handleEmulatePass(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);

            if (reader == null)
                return false;

            if (!UInt64.TryParse(react.GetParam("card"), out ulong card) ||
                !UInt64.TryParse(react.GetParam("facility_code"), out ulong facilityCode))
                return false;

            byte cardBits = react.GetParamAsByte("card_bits");

            // BitConverter lays the 64-bit card number out in the machine's byte order, so on a
            // little-endian host card 1 becomes 01 00 00 00 00 00 00 00. All eight bytes go into
            // the packet together with the reader's Number cast to a byte and the card_bits value.
            byte[] cardCode = BitConverter.GetBytes(card);
            var command = new EmulatePassPacket(1, (byte)reader.Number, cardBits, cardCode);

            if (executeCommand(command, 3, _dataHolder.IsAllLogLevel) == null)
                return false;

            return null;
        }

        /// <summary>
        /// Sends a delay for a pending access request. The request must be on the react's reader,
        /// matched by both type and id, and belong to the user in param1; requests without a user
        /// never match. Like handleEmulatePass, it returns null on success and false when nothing
        /// matches or no response arrives.
        /// </summary>
        private bool? handleDelayAccessRequest(Msg react)
        {
            var userId = react.GetParam("param1");
            byte delayRequest = react.GetParamAsByte("delay_request");

            var accessRequest = _accessRequestList.Find(ar_ =>
                ar_.Reader.IntellectType == react.SourceType &&
                ar_.Reader.IntellectId == react.SourceId &&
                ar_.User != null &&
                ar_.User.Id == userId);

            if (accessRequest == null)
                return false;

            // The packet reuses the request's stored EventId bytes together with the delay_request
            // byte taken from the react.
            var command = new DelayAccessPacket(1, accessRequest.EventId, delayRequest);
            if (executeCommand(command, 3, _dataHolder.IsAllLogLevel) == null)
                return false;

            return null;
        }

        /// <summary>
        /// Answers a pending access request with a grant or a refusal, then forgets it. Any action
        /// other than ALLOW_ACCESS is a refusal. A request flagged SuspeciousBehavior is refused
        /// through the overload taking code 1; all others go through the overload given zeros.
        /// </summary>
        private bool handleRequestAccessReact(Msg react)
        {
            var accessRequest = GetAccessRequestByReact(react);
            if (accessRequest == null)
            {
                Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
                return false;
            }

            if (react.Action == "ALLOW_ACCESS")
            {
                sendPositiveAccessRequestResponsePacket(accessRequest, react);
            }
            else if (accessRequest.SuspeciousBehavior)
            {
                sendNegativeAccessRequestResponsePacket(accessRequest, 1, react, false);
            }
            else
            {
                sendNegativeAccessRequestResponsePacket(accessRequest, 0, 0, 0, 0, react, false);
            }

            // param2 is kept per reader and user; for example, reader "5" and user "12" give the
            // key "5|12". Requests without a user store nothing. Once removed, the request cannot
            // be matched again, and GetAccessRequestByReact may then fall back to another request
            // on the same reader.
            if (accessRequest.User != null)
                _readerAndUserActionToParam2[GetParam2Key(accessRequest.Reader.IntellectId, accessRequest.User.Id)] = react.GetParam("param2");
            _accessRequestList.Remove(accessRequest);

            return true;
        }

        private string GetParam2Key(string readerId, string userId) => $"{readerId}|{userId}";

        /// <summary>
        /// Finds the request a react refers to by trying, in order: a positive event_id, the user
        /// id in param1, the facility code and card number parsed from the react, and finally any
        /// request on the same reader. Each step only considers requests whose reader IntellectId
        /// equals react.SourceId and takes the first match in list order. A react with none of
        /// these identifiers therefore still resolves to the earliest queued request of that
        /// reader, or null if the reader has none.
        /// </summary>
        private AccessRequestStruct GetAccessRequestByReact(Msg react)
        {
            var eventId = react.GetParamAsInt32("event_id");
            var userId = react.GetParam("param1");

            if (eventId > 0)
            {
                // The stored EventId is read as a 4-byte unsigned value from offset 0 and widened
                // to long before being compared with the react's Int32 event_id.
                var byEventId = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId && (long)ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);

                if (byEventId != null)
                    return byEventId;
            }

            if (!string.IsNullOrWhiteSpace(userId))
            {
                var byUserId = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.User != null && ar_.User.Id == userId);

                if (byUserId != null)
                    return byUserId;
            }

            if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out ulong facilityCode, out ulong cardNumber))
            {
                var byCard = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.Card == cardNumber && ar_.FacilityCode == facilityCode);

                if (byCard != null)
                    return byCard;
            }

            return _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
        }

        /// <summary>
        /// Dispatches zone reacts. Arm-type actions go through the database queue, while
        /// configuration actions rewrite the zone settings and record when communication began; any
        /// other action leaves result null. Silent reacts are processed but not reported, and the
        /// report text appends the controller's name parameter.
        /// </summary>
        private void handleZoneReact(Msg react)
        {
            bool? result = null;
            DateTime? firstTimeOfCommunication = null;

            switch (react.Action)
            {
                case "ARM":
                case "DISARM":
                case "CLEAR_ALARMS":
                    result = handleArmZoneReacts(react);
                    break;
                case "SET_PARAMS":
                case "SEND_CFG":
                    firstTimeOfCommunication = DateTime.Now;
                    result = handleWriteZoneConfigReact(react);
                    break;
            }

            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, result, String.Format("- {0} ", _dataHolder.Params.Value.GetParam("name")), null, firstTimeOfCommunication);
        }

        /// <summary>
        /// Only reacts whose SourceId equals the group id stored in this controller's parameters
        /// are handled; reacts from any other source are ignored and get no result.
        /// </summary>
        private void handleKoneGroupReact(Msg react)
        {
            if (react.SourceId != _dataHolder.Params.Value.GetParam("_kone_group"))
                return;
            // delayDissconnection(20, true) runs before any command, including unlisted actions,
            // which are then reported with a null result.
            delayDissconnection(20, true);

            bool? result = null;
            try
            {
                switch (react.Action)
                {
                    case "SEND_CFG":
                        _dataHolder.SendCmdStartEvent(react);
                        sendKoneCfg();
                        result = true;
                        break;
                    case "SEND_GLOBAL_DOP_MASK":
                        result = sendDopGlobalMask(react);
                        break;
                    case "CLEAR_GLOBAL_DOP_MASK":
                        result = clearDopGlobalMask(react);
                        break;
                    case "SEND_GLOBAL_COP_MASK":
                        result = sendCopGlobalMask(react);
                        break;
                    case "CLEAR_GLOBAL_COP_MASK":
                        result = clearCopGlobalMask(react);
                        break;
                    case "DISCONNECT_WITH_CONTROLLERS":
                        result = disconnectWithEvriDors(react);
                        break;
                    case "DOP_SEND_MASK":
                        result = sendDopSpecMask();
                        break;
                    case "DOP_CLEAR_MASK":
                        result = clearDopSpecMask();
                        break;
                    case "COP_SEND_MASK":
                        result = sendCopSpecMask();
                        break;
                    case "COP_CLEAR_MASK":
                        result = clearCopSpecMask();
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception from the send or clear helpers is logged and turned into false, so
                // a handled group react always gets a result reported under the controller's
                // SourceId.
                Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", e.ToString());
                result = false;
            }

            _dataHolder.SendCommandResult(react, result, _dataHolder.Params.Value.SourceId);
        }

        /// <summary>
        /// Rewrites one zone's configuration on the controller from the settings held in
        /// ZoneStorage. It fails early if no settings exist or the old inputs and outputs cannot be
        /// removed. Otherwise it sends the new config and succeeds only if
        /// updateFieldAndWaitUntilChanged on extOpt in kdUpdateConf with 0xCA returns Success
        /// within the class timeouts.
        /// </summary>
        private bool? handleWriteZoneConfigReact(Msg react)
        {
            Msg zoneParams;
            if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zoneParams))
            {
                Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react.ToString());
                return false;
            }

            if (!removeZoneInputsAndOutputsConfig(zoneParams))
                return false;

            sendZoneConfig(zoneParams);

            return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 0xCA) == UpdateAndWaitResult.Success;
        }

        /// <summary>
        /// Queues an arm, disarm or alarm-clear command for a zone as a row in the kolejka table
        /// instead of sending a packet. A zone without stored settings, or with a zone number of 0,
        /// gives false. A zone not related to this controller gives null and nothing is written.
        /// </summary>
        private bool? handleArmZoneReacts(Msg react)
        {
            Msg zoneParams;
            if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zoneParams))
                return false;

            var externalZoneNumber = zoneParams.GetParamAsInt32("_number");
            if (externalZoneNumber == 0)
                return false;

            if (!ZoneStorage.Instance.IsControllerRelatedToZone(externalZoneNumber, _dataHolder.Params.Value.SourceId))
                return null;

            // Action codes are ARM 5000, DISARM 5001 and CLEAR_ALARMS 5002. For example, ARM on
            // zone 7 by user 3 inserts (5000, 7, 3). The code and zone are integers formatted into
            // the text, while user_id is bound as the @dane2 parameter.
            int cmd;
            switch (react.Action)
            {
                case "ARM":
                    cmd = 5000;
                    break;
                case "DISARM":
                    cmd = 5001;
                    break;
                case "CLEAR_ALARMS":
                    cmd = 5002;
                    break;
                default:
                    return false;
            }

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                command.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)", cmd, externalZoneNumber);
                command.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Generic child reacts are tried first, and handling ends when handleBaseChildReact
        /// returns true. Of the remaining actions, only ON, OFF, INVERSE and ON_TIME send anything;
        /// any other action is reported with a null result unless the react is silent.
        /// </summary>
        private void handleOutputReact(Msg react)
        {
            if (handleBaseChildReact<Output>(react))
                return;

            bool? result = null;

            switch (react.Action)
            {
                case "ON":
                case "OFF":
                case "INVERSE":
                case "ON_TIME":
                    result = sendOutputCommand(react);
                    break;
            }

            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, result);
        }

        /// <summary>
        /// Builds and sends the packet for one output switch action. It returns false when the
        /// output is unknown, has no Number, or gets no response; otherwise success means the first
        /// byte of the response equals the output number. An action outside the four handled ones
        /// sends nothing and returns true.
        /// </summary>
        private bool sendOutputCommand(Msg react)
        {
            var output = findChild<Output>(react.SourceId);

            if (output == null || output.Number == null)
                return false;

            Packet requestPacket;
            switch (react.Action)
            {
                case "ON":
                    // ON passes NEVER_NUMBER as the time and OFF passes 0; both pass a count of 0.
                    requestPacket = new SetOutputState(1, output.Number.Value, NEVER_NUMBER, 0);
                    break;
                case "OFF":
                    requestPacket = new SetOutputState(1, output.Number.Value, 0, 0);
                    break;
                case "INVERSE":
                    requestPacket = new InverseOutputState(1, output.Number.Value);
                    break;
                case "ON_TIME":
                    // ON_TIME takes _time and _count from the react when present and otherwise
                    // from the output's stored parameters, so a react may override one value and
                    // inherit the other.
                    int time = react.ContainsParam("_time") ? react.GetParamAsInt32("_time") : output.Parameters.GetParamAsInt32("_time");
                    int count = react.ContainsParam("_count") ? react.GetParamAsInt32("_count") : output.Parameters.GetParamAsInt32("_count");
                    requestPacket = new SetOutputState(1, output.Number.Value, time, count);
                    break;
                default:
                    return true;
            }

            Packet response = executeCommand(requestPacket, 3, _dataHolder.IsAllLogLevel);

            if (response == null)
                return false;

            return response.Command[0] == output.Number.Value;
        }

        /// <summary>
        /// Stores new reader parameters, writes them, and pushes them to the controller, choosing
        /// how much to resend from what changed. The string comparisons must run before
        /// reader.Parameters is replaced. A change of _number, _use_4rs or _active resends the
        /// whole controller config. Otherwise, a changed connected-current threshold re-applies the
        /// controller settings. LED and timezone changes are passed as a flag to
        /// updateReaderSettingsInController.
        /// </summary>
        private bool? handleSetParamsForReader(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);

            if (reader == null)
                return false;

            bool isChangeLink = react.GetParam("_number") != reader.Parameters.GetParam("_number") ||
                                react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs") ||
                                react.GetParam("_active") != reader.Parameters.GetParam("_active");

            bool isChangeCurrentThresholdOnly = react.GetParam("_readerConnectedCurrentThreshold") != reader.Parameters.GetParam("_readerConnectedCurrentThreshold");

            bool isChangeLedSettings = react.GetParam("_redOffAtStandby") != reader.Parameters.GetParam("_redOffAtStandby") ||
                                       react.GetParam("_redOnAccessDenied") != reader.Parameters.GetParam("_redOnAccessDenied") ||
                                       react.GetParam("_greenAtStandby") != reader.Parameters.GetParam("_greenAtStandby") ||
                                       react.GetParam("_ledOffIfRelayOpen") != reader.Parameters.GetParam("_ledOffIfRelayOpen") ||
                                       react.GetParam("_redConstantlyOnIfArmed") != reader.Parameters.GetParam("_redConstantlyOnIfArmed") ||
                                       react.GetParam("_greenBlinkingWaitingPin") != reader.Parameters.GetParam("_greenBlinkingWaitingPin") ||
                                       react.GetParam("_readCsn") != reader.Parameters.GetParam("_readCsn");

            bool isChangeIntSettings = react.GetParam("_unBlockTimezoneId") != reader.Parameters.GetParam("_unBlockTimezoneId") ||
                                       react.GetParam("_blockTimezoneId") != reader.Parameters.GetParam("_blockTimezoneId");

            reader.Parameters = react;
            delayDissconnection(20, true);

            writeReaderSettings(reader);
            updateReaderSettingsInController(isChangeLedSettings || isChangeIntSettings);

            if (isChangeLink)
            {
                // Both follow-up paths wait 100 ms after updateReaderSettingsInController before
                // sending more.
                Thread.Sleep(100);
                sendControllerCfg();
            }
            else if (isChangeCurrentThresholdOnly)
            {
                Thread.Sleep(100);
                applyControllerSettings();
            }

            return true;
        }

        /// <summary>
        /// Writes the code that READER_REACT_TO_CODE maps from the action, plus user_id as
        /// rozkaz_id, into the kdReaders row with this reader's number. It then marks kdReaders in
        /// kdUpdateConf with value 3. Blocked readers and those with ActiveState.NONE give null and
        /// nothing is written. Any exception, including an action absent from the map, closes all
        /// connections, raises link lost and returns false.
        /// </summary>
        private bool? sendReaderCommand(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            if (reader.Active == ActiveState.BLOCKED || reader.Active == ActiveState.NONE)
                return null;

            try
            {
                using (MySqlCommand command = _dbConnection.CreateCommand())
                {
                    command.CommandText = string.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
                                                        "kdReaders", "rozkaz", READER_REACT_TO_CODE[react.Action], "rozkaz_id", "numRdr", reader.Number);
                    command.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
                    DbUtils.ExecuteNonQueryAndLog(command);
                }

                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", e.ToString());
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return false;
            }
        }

        /// <summary>
        /// Postpones disconnection, reports the command start, and uploads both reader firmware
        /// files from the react's path. Both uploads are always attempted, and the result is true
        /// if at least one succeeded.
        /// </summary>
        private bool prepareUpdateReaders(Msg react)
        {
            delayDissconnection(30, true);
            _dataHolder.SendCmdStartEvent(react);

            string path = react.GetParam("path");
            bool res1 = WriteFile(path, "rdrFw.hex.cpt");
            bool res2 = WriteFile(path, "rdrKeyFw.hex.cpt");

            return res1 || res2;
        }

        /// <summary>
        /// Uploads one firmware file from directory to the controller at _ip, over SSH when
        /// _use_ssh is 1. A missing local file gives false with no connection made. The private key
        /// parameter is decoded first when it is Base64 and used as is otherwise. Only a successful
        /// copy sends the info message.
        /// </summary>
        private bool WriteFile(string directory, string fwName)
        {
            String localHexFileName = Path.Combine(directory, fwName);
            var result = false;

            if (File.Exists(localHexFileName))
            {
                string ip = _dataHolder.Params.Value.GetParam("_ip");
                bool sshUse = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                if (Dependency.Base64.IsBase64(privateKey))
                    privateKey = Dependency.Base64.DecodeFrom64(privateKey);
                var ftpUtils = BaseFtpUtils.Create(ip, sshUse, "NDRintll", privateKey);
                result = ftpUtils.CopyFileToFtp(fwName, directory);

                if (result)
                {
                    _dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, localHexFileName));
                }
            }
            return result;
        }

        /// <summary>
        /// Updates reader firmware one reader at a time, in ascending number order, for readers
        /// whose number lies in the inclusive range _reader_update_start_address to
        /// _reader_update_end_address. Readers with no Number fail both lifted comparisons and are
        /// left out. The first failure sends both abort messages and stops with false, while an
        /// empty range returns true. For example, a range of 2 to 4 updates readers 2, 3 and 4 in
        /// that order.
        /// </summary>
        private bool updateAllReaders(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);

            var readers = findAllReaders().Where(x => x.Number >= _dataHolder.Params.Value.GetParamAsInt32("_reader_update_start_address")
                                                && x.Number <= _dataHolder.Params.Value.GetParamAsInt32("_reader_update_end_address"))
                                                        .OrderBy(x => x.Number.Value);

            var result = false;

            foreach (Reader reader in readers)
            {
                if (reader == null)
                    continue;

                result = updateReaderFirmware(reader);

                if (result)
                    continue;

                reader.SendInfoMessage(Resources.ReaderUpdateAborted);
                _dataHolder.SendInfoMessage(Resources.UpdateReadersInterrupted);

                return false;
            }

            return true;
        }

        /// <summary>
        /// React-driven single-reader variant. It reports the command start, finds the reader by
        /// SourceId, and on failure sends the reader abort message itself, as updateAllReaders does
        /// in its own loop.
        /// </summary>
        private bool? updateReaderFirmware(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);

            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            if (updateReaderFirmware(reader))
                return true;

            reader.SendInfoMessage(Resources.ReaderUpdateAborted);
            return false;
        }

        /// <summary>
        /// Runs the full update of one reader with retries. It returns true only if the last cycle
        /// succeeded and the reader is connected afterwards. Inactive readers and those reporting
        /// WiegandRdr as firmware are skipped with true. _autoReaderFwVersionUpdate is cleared at
        /// the start and set again only on success.
        /// </summary>
        private bool updateReaderFirmware(Reader reader)
        {
            const int BOOTLOADER_VERSION_NUMBER = 500;
            int LOADERS_ATTEMPTS_COUNT = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_max_attempts");
            const int BAUDRATE_NUM_19200 = 2;
            const int BAUDRATE_NUM_57600 = 4;
            const byte RDR_UPDATE_FRL_FAILED = 2;
            const byte RDR_UPDATE_INITIALIZE = 3;
            const byte NO_ANSWER_BOOTLOADER_VERSION = 248;

            delayDissconnection(0, true);
            _autoReaderFwVersionUpdate = false;
            reader.SendInfoMessage(string.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));

            if (reader.Parameters.GetParamAsInt32("_active") < 1)
                return true;

            if (reader.Parameters.GetParam("_FwVersion") == "WiegandRdr")
                return true;

            // Bootloader presence is first taken from _marker, then overridden by the firmware
            // version when it can be read: any version above 500 counts as bootloader. The choice
            // selects which hex file path is set on the FTP side.
            bool bootloader = reader.Parameters.GetParam("_marker") == "CYROVEX_READER_K";

            int? oldFirmwareVersionNumber = getReaderFwVersionNumber(reader);
            if (oldFirmwareVersionNumber != null)
            {
                Program.Log.DebugFormat("Old firmware version: {0}", oldFirmwareVersionNumber.Value);
                bootloader = oldFirmwareVersionNumber > BOOTLOADER_VERSION_NUMBER;
            }

            if (!SetReaderUpdateHexFilePathOnFtp(reader, bootloader))
            {
                reader.SendInfoMessage(Resources.SetReaderUpdateHexFilePathOnFtpError);
                return false;
            }

            // A stored 0 means use the default: baud-rate number 2, which getBaudrateSpeedStr
            // shows as 19200, and frame length 10.
            int baudrate = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate") == 0 ? BAUDRATE_NUM_19200 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate");
            int frameLength = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length") == 0 ? 10 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length");
            var failAnswers = new List<byte> { RDR_UPDATE_FRL_FAILED, RDR_UPDATE_INITIALIZE, NO_ANSWER_BOOTLOADER_VERSION };
            bool? result = null;

            // Each attempt checks for READERS_UPDATE_CANCEL, runs one cycle, marks the reader as
            // link lost and waits for it to reconnect; a null cycle result aborts at once. If
            // _reader_update_max_attempts is 0 or less, the loop never runs, result stays null,
            // and the method ends with false after the connection checks.
            for (int i = 1; i <= LOADERS_ATTEMPTS_COUNT; i++)
            {
                if (checkForCancelUpdate("READERS_UPDATE_CANCEL"))
                    return false;

                reader.SendInfoMessage(string.Format(Resources.UpdateAttempt, i, LOADERS_ATTEMPTS_COUNT));

                List<byte> answers;
                result = singleUpdateReaderFirmwareCycle(reader, baudrate, frameLength, out answers);
                reader.UpdateState(LinkState.LINK_LOST);
                if (result == null)
                    return false;

                waitForReaderReconnection(reader);
                if (result == true && reader.IsConnected().Value)
                    break;

                Program.Log.DebugFormat("Updating progress answers: {0}", ByteUtils.ArrayToHexString(answers));

                // When the progress answers were exactly 2, 3, 248 and the baud rate is one of the
                // two known numbers, the next attempt toggles between 19200 and 57600 and keeps
                // the frame length.
                if (answers.SequenceEqual(failAnswers))
                {
                    if (baudrate == BAUDRATE_NUM_19200 || baudrate == BAUDRATE_NUM_57600)
                    {
                        Program.Log.Debug("NO_ANSWER_BOOTLOADER_VERSION - try to repeat with different baudrate");
                        switch (baudrate)
                        {
                            case BAUDRATE_NUM_19200:
                                baudrate = BAUDRATE_NUM_57600;
                                break;
                            case BAUDRATE_NUM_57600:
                                baudrate = BAUDRATE_NUM_19200;
                                break;
                        }

                        continue;
                    }
                }

                // Any other failure shrinks the frame by one with a floor of 1: 10 becomes 9, 3
                // becomes 2, and both 2 and 1 become 1.
                frameLength = frameLength > 2 ? frameLength - 1 : 1;
            }

            if (!reader.IsConnected().Value)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            // Once the reader is connected, firmware info is reread so the new _FwVersion is
            // shown. The key is then converted based on the old version, and only after that are
            // the connection and the cycle result checked again.
            readReadersFwInfo(false);
            reader.SendInfoMessage(string.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));

            convertKeyInReaderIfNeeded(reader, oldFirmwareVersionNumber);

            if (!reader.IsConnected().Value)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            if (result != true)
                return false;

            Program.Log.Info("Update reader COMPLETED. Controller ready to update next reader.");
            _autoReaderFwVersionUpdate = true;
            return true;
        }

        /// <summary>
        /// Starts one firmware transfer and polls its progress. It returns null when the start
        /// fails (no response, empty response or a nonzero first status byte), which makes the
        /// caller give up. It returns false when polling fails, times out or reports an unknown
        /// status. Otherwise it returns the value from getResponseDescription once status 0
        /// arrives. answers receives the second byte of every progress response that differs from
        /// the previous one.
        /// </summary>
        private bool? singleUpdateReaderFirmwareCycle(Reader reader, int baudrate, int frameLength, out List<byte> answers)
        {
            answers = new List<byte>();
            reader.SendInfoMessage(string.Format("{0} ({1})", Resources.UpdateReaderStarted, string.Format(Resources.BootloaderFrameLength, frameLength, getBaudrateSpeedStr(baudrate))));
            Packet requestPacket = new UpdateReaderFirmwarePacket(1, (byte)reader.Number, (byte)baudrate, (byte)frameLength);
            Packet responsePacket = executeCommand(requestPacket, 3, _dataHolder.IsAllLogLevel);

            Program.Log.DebugFormat("Update reader firmware command: {0}", ByteUtils.ArrayToHexString(requestPacket.Command));

            if (responsePacket == null)
            {
                reader.SendInfoMessage(Resources.FailedToStartReaderFirmwareUpdating + " " + string.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(requestPacket.Command)));
                return null;
            }

            if (responsePacket.Command.Length == 0)
            {
                reader.SendInfoMessage(Resources.FailedToStartReaderFirmwareUpdating + " " + string.Format(Resources.BadResponseForCommand, ByteUtils.ArrayToHexString(requestPacket.Command)));
                return null;
            }

            Program.Log.DebugFormat("Update reader firmware response: {0}", ByteUtils.ArrayToHexString(responsePacket.Command));

            if (responsePacket.Command[0] != 0)
            {
                reader.SendInfoMessage(getErrorDescription(responsePacket.Command[0]));
                return null;
            }

            Program.Log.InfoFormat("Updating reader number {0} started. Wait for finish...", reader.Number);
            // The reader is shown as updating only after the controller has accepted the start
            // command.
            reader.UpdateState(LinkState.UPDATING);

            // Each poll is compared with the last response, so repeated identical replies produce
            // no messages and no answers. The 10-minute limit runs from the start of the transfer
            // and is not extended by progress; it is checked only after a non-empty response.
            byte[] lastResponse = responsePacket.Command;
            DateTime waitTimeout = DateTime.Now.AddMinutes(10);
            while (true)
            {
                Thread.Sleep(MIN_VIRTUAL_READER_NUMBER);

                if (checkForCancelUpdate("READER_UPDATE_CANCEL"))
                    return null;

                requestPacket = new CheckProgressUpdateReaderFirmwarePacket(1);
                if (_dataHolder.IsAllLogLevel)
                    Program.Log.DebugFormat("Check reader firmware update process command: {0}", ByteUtils.ArrayToHexString(requestPacket.Command));

                responsePacket = executeCommand(requestPacket, 10, _dataHolder.IsAllLogLevel);

                if (responsePacket == null)
                {
                    reader.SendInfoMessage(Resources.FailedToCheckReaderFirmwareUpdatingProgress + " " + string.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(requestPacket.Command)));
                    return false;
                }

                if (responsePacket.Command.Length == 0)
                {
                    reader.SendInfoMessage(Resources.FailedToCheckReaderFirmwareUpdatingProgress + " " + string.Format(Resources.BadResponseForCommand, ByteUtils.ArrayToHexString(requestPacket.Command)));
                    return false;
                }

                if (_dataHolder.IsAllLogLevel)
                    Program.Log.DebugFormat("Check reader firmware update process response: {0}", ByteUtils.ArrayToHexString(responsePacket.Command));

                if (DateTime.Now > waitTimeout)
                {
                    reader.SendInfoMessage("No update progress for long period of time!!! Breaking the loop.");
                    return false;
                }

                if (!lastResponse.SequenceEqual(responsePacket.Command))
                {
                    lastResponse = responsePacket.Command;
                    answers.Add(responsePacket.Command[1]);
                    String errorMessage;
                    var result = getResponseDescription(responsePacket.Command, out errorMessage);

                    // Statuses 1 and 3 are shown and polling continues, status 2 shows only the
                    // description text, status 0 finishes with the computed result, and any other
                    // value ends the cycle with false.
                    switch (responsePacket.Command[0])
                    {
                        case 0:
                            reader.SendInfoMessage(string.Format("{0} | {1}", Resources.NothingWriting, errorMessage));
                            return result;
                        case 1:
                            reader.SendInfoMessage(Resources.UpdateInitialization);
                            break;
                        case 2:
                            reader.SendInfoMessage(errorMessage);
                            break;
                        case 3:
                            reader.SendInfoMessage(string.Format("{0} | {1}", Resources.UpdateApplicationStopped, errorMessage));
                            break;
                        default:
                            reader.SendInfoMessage(getErrorDescription(responsePacket.Command[0]));
                            return false;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a pending react with the given cancel action in _dataHolder.Reacts; if one
        /// exists, it is answered with true and the caller stops. The outer retry loop checks
        /// READERS_UPDATE_CANCEL, while the polling loop checks READER_UPDATE_CANCEL.
        /// </summary>
        private bool checkForCancelUpdate(string cancelReact)
        {
            Msg cancelCommand = _dataHolder.Reacts.FirstOrDefault(x => x.Action == cancelReact);

            if (cancelCommand == null)
                return false;

            _dataHolder.SendCommandResult(cancelCommand, true);
            return true;
        }

        /// <summary>
        /// Gives the reader up to four 8-second waits, about 32 seconds at most. After each wait it
        /// forces a state refresh through ReadEventsAndUpdateStates and stops as soon as the reader
        /// reports connected. It returns nothing, so callers check IsConnected themselves.
        /// </summary>
        private void waitForReaderReconnection(Reader reader)
        {
            const int MAX_ATTEMPTS = 4;

            for (int i = 1; i <= MAX_ATTEMPTS; i++)
            {
                Program.Log.InfoFormat("Read events and states during waiting reader reconnection. Reader {0}, attempt {1}, IsConnected = {2}", reader.IntellectId, i, reader.IsConnected());
                Thread.Sleep(8 * 1000);
                _forceUpdateState = true;
                ReadEventsAndUpdateStates();
                if (reader.IsConnected().Value)
                {
                    Program.Log.InfoFormat("Reader {0} is connected (attempt {1})", reader.IntellectId, i);
                    break;
                }
            }
        }

        /// <summary>
        /// Turns a baud-rate number from the update settings into its speed text for messages.
        /// Numbers 1 to 5 map to 9600 through 115200, so 4 gives "57600", and any other number is
        /// printed as is, so 7 gives "7".
        /// </summary>
        private string getBaudrateSpeedStr(int baudrate)
        {
            switch (baudrate)
            {
                case 1:
                    return "9600";
                case 2:
                    return "19200";
                case 3:
                    return "38400";
                case 4:
                    return "57600";
                case 5:
                    return "115200";
                default:
                    return baudrate.ToString();
            }
        }
    }
}
