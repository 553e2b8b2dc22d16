/*
 * Turns reacts (commands) from the host into actions on this controller. Zone arm and disarm
 * reacts become rows in the kolejka table, and output reacts become packets sent with
 * executeCommand. Reader reacts either update database tables or start the reader firmware update.
 * That update uploads firmware files over FTP, writes their paths into devInfoConfig, starts the
 * update with a packet and then polls progress packets until the controller reports an end state.
 * Several methods share the controller fields _dbConnection, _dataHolder and _children, and the
 * update flow also toggles _autoReaderFwVersionUpdate and _forceUpdateState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects.Boarts;
using MelsaNia.MelsaNiaRun.Objects.ExternalModule;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Validation;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Interfaces;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Controls;
using MelsaNia.MelsaNiaRun.Properties;
using DRAREREX.Msg;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using Renci.SshNet;
using MelsaNia.MelsaNiaRun.Forms.CommandMonitoring;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Handle react

        /// <summary>
        /// Returns false when the zone settings are missing, the zone number is 0 or the action is
        /// not ARM, DISARM or CLEAR_ALARMS. Returns null when this controller is not linked to the
        /// zone, and true after the queue row is inserted.
        /// </summary>
        private bool? handleArmZoneReacts(Msg react)
        {
            Msg zoneConfig;
            if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zoneConfig)) { return false; }
            int zoneNumber = zoneConfig.GetParamAsInt32("_number");
            if (zoneNumber == 0) { return false; }
            // The null result keeps "not my zone" apart from a real failure, so the caller can
            // tell the two cases apart.
            if (!ZoneStorage.Instance.IsControllerRelatedToZone(zoneNumber, _dataHolder.Params.Value.SourceId)) { return null; }

            int reactCode;
            switch (react.Action)
            {
                case "ARM":
                    reactCode = 5000;
                    break;
                case "DISARM":
                    reactCode = 5001;
                    break;
                case "CLEAR_ALARMS":
                    reactCode = 5002;
                    break;
                default:
                    return false;
            }

            // reactCode and zoneNumber are integers chosen above, so formatting them into the SQL
            // text cannot inject text; the user id from the react is bound as the @dane2 parameter
            // instead.
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format(@"INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)", reactCode, zoneNumber);
                cmd.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
                cmd.ExecuteNonQueryAndLog();
            }

            return true;
        }

        /// <summary>
        /// A react handled by the shared child handler is finished at once. Actions other than the
        /// four output commands leave result as null, and that null is still reported unless the
        /// react is silent.
        /// </summary>
        private void handleOutputReact(Msg react)
        {
            if (handleBaseChildReact<Output>(react)) { return; }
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
            if (IsSilentReact(react)) { return; }
            _dataHolder.SendCommandResult(react, result);
        }

        /// <summary>
        /// Success means the controller answered and the first byte of its reply equals the output
        /// number. A missing output, or an output with no number, fails before any packet is built.
        /// </summary>
        private bool sendOutputCommand(Msg react)
        {
            Output output = findChild<Output>(react.SourceId);
            if (output == null || output.Number == null) { return false; }
            Packet packet;
            switch (react.Action)
            {
                case "ON":
                    // ON and OFF both use SetOutputState: ON passes NEVER_NUMBER as the on time
                    // and OFF passes 0, with a count of 0 in both.
                    packet = new SetOutputState(
                        direction: 1, 
                        outputNumber: output.Number.Value, 
                        onTime: NEVER_NUMBER,
                        count: 0);
                    break;
                case "OFF":
                    packet = new SetOutputState(
                        direction: 1, 
                        outputNumber: output.Number.Value, 
                        onTime: 0,
                        count: 0);
                    break;
                case "INVERSE":
                    packet = new InverseOutputState(
                        direction: 1,
                        outputNumber: output.Number.Value);
                    break;
                case "ON_TIME":
                    // Values in the react override the output's stored parameters. For example, a
                    // react with only _time=5 uses 5 seconds and takes _count from
                    // output.Parameters.
                    int time = react.ContainsParam("_time")
                        ? react.GetParamAsInt32("_time")
                        : output.Parameters.GetParamAsInt32("_time");
                    int count = react.ContainsParam("_count") 
                        ? react.GetParamAsInt32("_count")
                        : output.Parameters.GetParamAsInt32("_count");
                    packet = new SetOutputState(
                        direction: 1,
                        outputNumber: output.Number.Value,
                        onTime: time,
                        count: count);
                    break;
                default:
                    // The caller passes only the four actions handled above, so this branch
                    // reports success without sending anything.
                    return true;
            }
            // Up to three attempts are made. A null response means every attempt failed.
            Packet response = executeCommand(packet, attemptsNumber: 3, showDebugOutput: _dataHolder.IsAllLogLevel);
            return response != null && response.Command[0] == output.Number.Value;
        }

        /// <summary>
        /// All change flags must be computed before reader.Parameters is replaced at the assignment
        /// below. After that assignment every comparison would see equal values and nothing would
        /// be re-sent.
        /// </summary>
        private bool? handleSetParamsForReader(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) { return false; }

            // These three parameters feed the controller configuration packet, so a change to any
            // of them needs a full sendControllerCfg.
            bool isNeedToUpdatePacket = react.GetParam("_number") != reader.Parameters.GetParam("_number")
                || react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs") 
                || react.GetParam("_active") != reader.Parameters.GetParam("_active");
            bool isNeedToUpdateControllerSettings =
                react.GetParam("_readerConnectedCurrentThreshold") != reader.Parameters.GetParam("_readerConnectedCurrentThreshold");
            bool isNeedToUpdateReaderSettings =
                react.GetParam("_redOffAtStandby") != reader.Parameters.GetParam("_redOffAtStandby") ||
                react.GetParam("_redOnAccessDenied") != reader.Parameters.GetParam("_redOnAccessDenied") ||
                react.GetParam("_greenAtStandby") != reader.Parameters.GetParam("_greenAtStandby") ||
                react.GetParam("_ledOffIfRelayOpen") != reader.Parameters.GetParam("_ledOffIfRelayOpen") ||
                react.GetParam("_redConstantlyOnIfArmed") != reader.Parameters.GetParam("_redConstantlyOnIfArmed") ||
                react.GetParam("_greenBlinkingWaitingPin") != reader.Parameters.GetParam("_greenBlinkingWaitingPin") ||
                react.GetParam("_readCsn") != reader.Parameters.GetParam("_readCsn");
            bool isNeedToUpdateTimezones = react.GetParam("_unBlockTimezoneId") != reader.Parameters.GetParam("_unBlockTimezoneId") ||
                react.GetParam("_blockTimezoneId") != reader.Parameters.GetParam("_blockTimezoneId");
            // Script changes are detected by a separate helper that compares the old parameters
            // with the new react.
            bool isNeedToUpdateScripts = checkIfScriptsWereChanged(reader.Parameters, react);

            reader.Parameters = react;

            // Postpones the scheduled disconnection so that the writes that follow can finish on
            // the open link.
            delayDissconnection(20, true);
            writeReaderSettings(reader);
            // The controller is asked to reload reader settings only when an LED option or a block
            // or unblock timezone changed.
            updateReaderSettingsInController(isNeedToUpdateReaderSettings || isNeedToUpdateTimezones);

            if (isNeedToUpdateScripts) 
            {
                sendScripts();
            }
            // This is an else-if: a configuration packet change runs sendControllerCfg and skips
            // applyControllerSettings, even when the current threshold also changed. The 100 ms
            // pauses separate these commands from the writes before them.
            if (isNeedToUpdatePacket)
            {
                Thread.Sleep(100);
                sendControllerCfg();
            }
            else if (isNeedToUpdateControllerSettings)
            {
                Thread.Sleep(100);
                applyControllerSettings();
            }
            return true;
        }

        /// <summary>
        /// Returns null for blocked or disabled readers, so no command is queued for them.
        /// Otherwise it writes the command code and operator id into the reader's kdReaders row,
        /// then bumps kdUpdateConf with the value 3 and returns that result.
        /// </summary>
        private bool? sendReaderCommand(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) { return false; }
            if (reader.Active == ActiveState.BLOCKED || reader.Active == ActiveState.DISABLED) { return null; }
            try
            {
                using (var cmd = _dbConnection.CreateCommand())
                {
                    // The table and column names are fixed literals, and the code comes from
                    // READER_REACT_TO_CODE looked up by action. Only the operator id is bound as a
                    // parameter.
                    cmd.CommandText = string.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}", 
                        "kdReaders",
                        "rozkaz",
                        READER_REACT_TO_CODE[react.Action],
                        "rozkaz_id",
                        "numRdr",
                        reader.Number);
                    cmd.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
                    cmd.ExecuteNonQueryAndLog();
                }
                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", ex.ToString());
                safeCloseAllConnectionsAndGenerateLinkLost();
            }
            return false;
        }

        /// <summary>
        /// Both firmware files are always tried, because each WriteFile call runs on its own line.
        /// The result is true if at least one of them was uploaded from the given directory.
        /// </summary>
        private bool prepareUpdateReaders(Msg react)
        {
            delayDissconnection(MelsaNiaController.DEACTIVATE_DEBUG_MODE_AFTER, true);
            _dataHolder.SendCmdStartEvent(react);
            string directory = react.GetParam("path");
            bool isUpdateDevReaderFile = WriteFile(directory, "rdrFw.hex.cpt");
            bool isUpdateKeyReaderFile = WriteFile(directory, "rdrKeyFw.hex.cpt");
            return isUpdateDevReaderFile || isUpdateKeyReaderFile;
        }

        /// <summary>
        /// Uploads a file only when it exists locally. A missing file returns false without
        /// touching FTP.
        /// </summary>
        private bool WriteFile(string directory, string fwName)
        {
            string localfile = Path.Combine(directory, fwName);
            bool isReaderExists = false;
            if (File.Exists(localfile))
            {
                string ip = _dataHolder.Params.Value.GetParam("_ip");
                // _use_ssh equal to 1 selects key authentication. The private key is
                // Base64-decoded only when it passes the Base64 check; otherwise it is used
                // exactly as stored.
                bool useKeyAuth = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                if (Base64.IsBase64(privateKey))
                {
                    privateKey = Base64.DecodeFrom64(privateKey);
                }
                var ftpClient = BaseFtpUtils.Create(ip, useKeyAuth, "NDRintll", privateKey);
                isReaderExists = ftpClient.CopyFileToFtp(fwName, directory);
                if (isReaderExists)
                {
                    _dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, localfile));
                }
            }
            return isReaderExists;
        }

        /// <summary>
        /// запускает обновление каждого читателя в цикле просто сам по себе
        /// </summary>
        private bool updateAllReaders(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);
            // Readers with no number are left out, because a comparison on a null int? is false.
            // The range parameters are read again for each reader.
            foreach (Reader reader in findAllReaders().Where(x => x.Number >= _dataHolder.Params.Value.GetParamAsInt32("_reader_update_start_address") && x.Number <= _dataHolder.Params.Value.GetParamAsInt32("_reader_update_end_address")).OrderBy(x => x.Number.Value))
            {
                // The first failure stops the whole run and reports it both on the reader and on
                // the controller. Readers after it are not tried.
                if (reader == null || updateReaderFirmware(reader)) { continue; }
                reader.SendInfoMessage(Resources.ReaderUpdateAborted);
                _dataHolder.SendInfoMessage(Resources.UpdateReadersInterrupted);
                return false;
            }
            return true; //думается обновление прошло без ошибок
        }

        /// <summary>
        /// обновление прошивки определённого считателя
        /// </summary>
        private bool? updateReaderFirmware(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) { return false; }

            if (updateReaderFirmware(reader))
            {
                return true;
            }

            reader.SendInfoMessage(Resources.ReaderUpdateAborted);
            return false;
        }

        /// <summary>
        /// Clears _autoReaderFwVersionUpdate at the start and sets it again only when the update
        /// succeeds. Inactive readers and WiegandRdr readers count as success without any update.
        /// </summary>
        private bool updateReaderFirmware(Reader reader)
        {
            delayDissconnection();
            _autoReaderFwVersionUpdate = false;
            reader.SendInfoMessage(string.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));
            if (reader.Parameters.GetParamAsInt32("_active") < 1) { return true; }

            //WiegandRdr относится к виртуальным считывателям
            if (reader.Parameters.GetParam("_FwVersion") == "WiegandRdr") { return true; }

            //считыватели клавиатуры имеют другие минимальные времена обновления
            bool isKeyReaders = reader.Parameters.GetParam("_marker") == "CYROVEX_READER_K";
            int? oldFwVersion = getReaderFwVersionNumber(reader);
            if (oldFwVersion.HasValue)
            {
                Program.Log.DebugFormat("Old firmware version: {0}", oldFwVersion.Value);
                // A version that can be parsed overrides the marker check. For example, a firmware
                // version of 512 is above 500, so the key-reader hex file is chosen.
                isKeyReaders = oldFwVersion > 500;
            }

            // The controller reads the hex file path and log path from devInfoConfig, so these
            // rows must be written before the update packet is sent.
            if (!SetReaderUpdateHexFilePathOnFtp(reader, isKeyReaders))
            {
                reader.SendInfoMessage(Resources.SetReaderUpdateHexFilePathOnFtpError);
                return false;
            }
            const int BOOTLOADER_38400 = 2;
            const int BOOTLOADER_57600 = 4;
            // A value of 0 for either parameter selects the default: baudrate code 2 or frame
            // length 10.
            int baudrate = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate") == 0 ?
                BOOTLOADER_38400 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate");
            int frameLength = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length") == 0 ?
                10 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length");

            const byte READER_RESET = 2;
            const byte BOOTLOADER_VERSION_REQUEST = 3;
            const byte FF_NO_RESPONCE = 248;
            // This is the exact sequence of progress sub-statuses that marks a bootloader which
            // never answered. Only this sequence triggers a baudrate switch.
            List<byte> readersNoBootResponseError = new List<byte>
            {
                READER_RESET,
                BOOTLOADER_VERSION_REQUEST,
                FF_NO_RESPONCE
            };
            // If _reader_update_max_attempts is 0 or less, the loop never runs and isSuccessUpdate
            // stays null. The result then depends only on the connection checks that follow.
            int maxAttempt = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_max_attempts");
            bool? isSuccessUpdate = null;
            for (int attemptNumber = 1; attemptNumber <= maxAttempt; attemptNumber++)
            {
                if (checkForCancelUpdate("READERS_UPDATE_CANCEL"))
                {
                    return false;
                }
                reader.SendInfoMessage(String.Format(Resources.UpdateAttempt, attemptNumber, maxAttempt));
                isSuccessUpdate = singleUpdateReaderFirmwareCycle(reader, baudrate, frameLength, out List<byte> updateProgressResponses);
                // The reader is marked as link-lost after each cycle, so the reconnection wait and
                // the state read set its real state.
                reader.UpdateState(LinkState.LINK_LOST);
                if (!isSuccessUpdate.HasValue) 
                {
                    //произошла ошибка при запуске обновления - дальнейшие попытки бесполезны
                    return false;
                }
                waitForReaderReconnection(reader);
                // The loop stops early only when the cycle reported success and the reader is
                // connected again.
                if (isSuccessUpdate == true && reader.IsConnected().Value) { break; }
                Program.Log.DebugFormat("Updating progress answers: {0}", updateProgressResponses.ArrayToHexString());
                if (updateProgressResponses.SequenceEqual(readersNoBootResponseError))
                {
                    // When the response sequence matches, baudrate codes 2 and 4 take turns on
                    // each retry, and the frame length is left unchanged.
                    if (baudrate == BOOTLOADER_38400 || baudrate == BOOTLOADER_57600) 
                    {
                        Program.Log.Debug("NO_ANSWER_BOOTLOADER_VERSION - try to repeat with different baudrate");
                        if (baudrate == BOOTLOADER_38400) { baudrate = BOOTLOADER_57600; continue; }
                        if (baudrate == BOOTLOADER_57600) { baudrate = BOOTLOADER_38400; continue; }
                        continue;
                    }
                }
                // Any other failure shortens the frame by one, down to 1. For example, 10 becomes
                // 9, 2 becomes 1, and 1 stays 1.
                frameLength = frameLength <= 2 ? 1 : frameLength - 1;
            }
            if (!reader.IsConnected().Value)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            // The firmware info is read again so that the reported version and the key conversion
            // check use the newly flashed version.
            readReadersFwInfo(false);
            reader.SendInfoMessage(string.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));
            convertKeyInReaderIfNeeded(reader, oldFwVersion);
            if (!reader.IsConnected().Value)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }
            // A reader that is connected but whose last cycle returned false still counts as a
            // failed update; null passes this check.
            if (isSuccessUpdate.HasValue && !isSuccessUpdate.Value) { return false; }
            Program.Log.Info("Update reader COMPLETED. Controller ready to update next reader.");
            _autoReaderFwVersionUpdate = true;
            return true;
        }

        /// <summary>
        /// Returns null when the update could not be started or was cancelled, and false when
        /// progress polling fails or times out. Otherwise it returns the success flag of the final
        /// status. answers collects byte 1 of each changed progress reply.
        /// </summary>
        private bool? singleUpdateReaderFirmwareCycle(Reader reader, int baudrate, int frameLength, out List<byte> answers)
        {
            answers = new List<byte>();
            reader.SendInfoMessage(string.Format("{0} ({1})", 
                Resources.UpdateReaderStarted, 
                string.Format(Resources.BootloaderFrameLength, frameLength, getBaudrateSpeedStr(baudrate))));

            var packet = new UpdateReaderFirmwarePacket(
                direction: 1,
                numberOfReader: (byte)reader.Number.Value,
                baudrate: (byte)baudrate,
                frameLength: (byte)frameLength);

            Packet response = executeCommand(packet, attemptsNumber: 3, showDebugOutput: _dataHolder.IsAllLogLevel);
            Program.Log.DebugFormat("Update reader firmware command: {0}", packet.Command.ArrayToHexString());
            if (response == null)
            {
                reader.SendInfoMessage(string.Format("{0} {1}",
                    Resources.FailedToStartReaderFirmwareUpdating,
                    string.Format(Resources.NoResponseForCommand, packet.Command.ArrayToHexString())));
                return null;
            }
            if (response.Command.Length == 0)
            {
                reader.SendInfoMessage(string.Format("{0} {1}",
                    Resources.FailedToStartReaderFirmwareUpdating,
                    string.Format(Resources.BadResponseForCommand, packet.Command.ArrayToHexString())));
                return null;
            }
            Program.Log.DebugFormat("Update reader firmware response: {0}", response.Command.ArrayToHexString());
            // A non-zero first byte in the start reply is an error code, which getErrorDescription
            // maps to text.
            if (response.Command[0] != 0)
            {
                reader.SendInfoMessage(getErrorDescription(response.Command[0]));
                return null;
            }

            Program.Log.InfoFormat("Updating reader number {0} started. Wait for finish...", reader.Number);

            //читатели проинициализированы, начинаем обновление
            reader.UpdateState(LinkState.UPDATING);
            // Polling reacts only to replies that differ from the previous one. The start reply is
            // the first value compared.
            byte[] currentResponse = response.Command;
            //ставим время на очередность выхода - 10 минут
            var lastUpdateTime = DateTime.Now.AddMinutes(10);
            while (true)
            {
                Thread.Sleep(MIN_VIRTUAL_READER_NUMBER);
                // The check here uses READER_UPDATE_CANCEL, while the attempt loop in
                // updateReaderFirmware checks READERS_UPDATE_CANCEL.
                if (checkForCancelUpdate("READER_UPDATE_CANCEL"))
                {
                    return null;
                }
                packet = new CheckProgressUpdateReaderFirmwarePacket(1);
                if (_dataHolder.IsAllLogLevel)
                {
                    Program.Log.DebugFormat("Check reader firmware update process command: {0}", packet.Command.ArrayToHexString());
                }
                // Progress checks allow ten attempts, more than the three used by the start
                // command.
                response = executeCommand(packet, attemptsNumber: 10, showDebugOutput: _dataHolder.IsAllLogLevel);
                if (response == null)
                {
                    reader.SendInfoMessage(string.Format("{0} {1}",
                        Resources.FailedToCheckReaderFirmwareUpdatingProgress,
                        string.Format(Resources.NoResponseForCommand, packet.Command.ArrayToHexString())));
                    return false;
                }
                if (response.Command.Length == 0)
                {
                    reader.SendInfoMessage(string.Format("{0} {1}",
                        Resources.FailedToCheckReaderFirmwareUpdatingProgress,
                        string.Format(Resources.BadResponseForCommand, packet.Command.ArrayToHexString())));
                    return false;
                }
                if (_dataHolder.IsAllLogLevel) { Program.Log.DebugFormat("Check reader firmware update process response: {0}", response.Command.ArrayToHexString()); }
                if (DateTime.Now > lastUpdateTime)
                {
					reader.SendInfoMessage("No update progress for long period of time!!! Breaking the loop.");
                    return false;
                }
                if (!currentResponse.SequenceEqual(response.Command))
                {
                    currentResponse = response.Command;
                    // The sub-status in byte 1 is recorded for each change, and
                    // updateReaderFirmware compares the full list against the no-bootloader-answer
                    // sequence.
                    answers.Add(response.Command[1]);
                    bool isSuccess = getResponseDescription(response.Command, out string description);
                    // Byte 0 is the update state. 0 means finished, and the result comes from the
                    // sub-status. 1 to 3 are reported and polling goes on. Any other value leaves
                    // the loop and is reported as an error code.
                    if (response.Command[0] == 0)
                    {
                        //Закончили обновлять (вывели ошибку)
                        reader.SendInfoMessage(String.Format("{0} | {1}", Resources.NothingWriting, description));
                        return isSuccess;
                    }
                    else if (response.Command[0] == 1)
                    {
                        reader.SendInfoMessage(String.Format("{0}", Resources.UpdateInitialization));
                    }
                    else if (response.Command[0] == 2)
                    {
                        reader.SendInfoMessage(description);
                    }
                    else if (response.Command[0] == 3)
                    {
                        reader.SendInfoMessage(String.Format("{0} | {1}", Resources.UpdateApplicationStopped, description));
                    }
                    else
                    {
                        break;
                    }
                }
            }
            reader.SendInfoMessage(getErrorDescription(response.Command[0]));
            return false;
        }

        /// <summary>
        /// A pending react with the given action counts as a cancel request. It is acknowledged
        /// with a success result and true is returned.
        /// </summary>
        private bool checkForCancelUpdate(string cancelReact)
        {
            Msg cancelMsg = _dataHolder.Reacts.FirstOrDefault(x => x.Action == cancelReact);
            if (cancelMsg == null) { return false; }
            _dataHolder.SendCommandResult(cancelMsg, true);
            return true;
        }

        /// <summary>
        /// Waits up to four rounds of 8 seconds, up to 32 seconds in all. Each round forces a full
        /// state refresh, and the wait stops at the first round in which the reader is connected.
        /// It does not report the outcome, so callers check IsConnected themselves.
        /// </summary>
        private void waitForReaderReconnection(Reader reader)
        {
            const int WAIT_TIME = 8000;
            const int RECONNECTION_ATTEMPTS = 4;
            for (int i = 1; i <= RECONNECTION_ATTEMPTS; i++)
            {
                Program.Log.InfoFormat("Read events and states during waiting reader reconnection. Reader {0}, attempt {1}, IsConnected = {2}", reader.IntellectId, i, reader.IsConnected());
                Thread.Sleep(WAIT_TIME);
                // Forcing the update makes ReadEventsAndUpdateStates refresh reader states even
                // when nothing seems to have changed.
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
        /// Maps the baudrate code sent in the update packet to a speed for display. Unknown codes
        /// are shown as the plain number.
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

        //Возвращает true == для удачных событий
        private bool getResponseDescription(byte[] resp, out string responseDescription)
        {
            // Reads the sub-status in byte 1. Codes 0 to 6 and 10 are progress or success, and
            // codes 248 to 255 and any unknown code are failures. Code 10 also reads byte 2 as the
            // progress value.
            switch (resp[1])
            {
                case 0:
                    responseDescription = Resources.UpdateApplicationNotRunning;
                    return true;
                case 1:
                    responseDescription = Resources.UpdateInitialization;
                    return true;
                case 2:
                    responseDescription = Resources.ReaderReset;
                    return true;
                case 3:
                    responseDescription = Resources.BootloaderVersionRequest;
                    return true;
                case 4:
                    responseDescription = Resources.MemoryCleaning;
                    return true;
                case 5:
                    responseDescription = Resources.WritingStarted;
                    return true;
                case 6:
                    responseDescription = Resources.UpdateSucceeded;
                    return true;
                case 10:
                    responseDescription = String.Format(Resources.FirmwareUpdate, resp[2]);
                    return true;
                case 255:
                    responseDescription = Resources.InvalidFrameLength;
                    return false;
                case 254:
                    responseDescription = Resources.InvalidArgumentsList;
                    return false;
                case 253:
                    responseDescription = Resources.MissingHexFile;
                    return false;
                case 252:
                    responseDescription = Resources.HexFileCannotBeOpened;
                    return false;
                case 251:
                    responseDescription = Resources.WrongHexFileLength;
                    return false;
                case 250:
                    responseDescription = Resources.ComPortCannotBeOpened;
                    return false;
                case 249:
                    responseDescription = Resources.HexFileReadingError;
                    return false;
                case 248:
                    responseDescription = Resources.NoReaderResponse;
                    return false;
                default:
                    responseDescription = String.Format(Resources.UnknownB1Response, resp[1].ToString());
                    return false;
            }
        }

        /// <summary>
        /// Maps the error codes 0xE1 to 0xE6 to messages. Any other code is shown as a number
        /// inside a generic message.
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
                default:
                    return String.Format(Resources.UnknownErrorCode, errorCode);
            }
        }

        /// <summary>
        /// Writes the hex file path and a log path for each reader into devInfoConfig. For example,
        /// reader number 7 gets rdrUpdate_07.log. Both writes always run, and true is returned only
        /// if both succeed.
        /// </summary>
        private bool SetReaderUpdateHexFilePathOnFtp(Reader reader, bool isKeyReader)
        {
            string path = "/mnt/nas/uploadFw/files/" + (isKeyReader ? "rdrKeyFw.hex.cpt" : "rdrFw.hex.cpt");
            string logPath = String.Format("/mnt/nas/uploadFw/files/rdrUpdate_{0:00}.log", reader.Parameters.GetParamAsInt32("_number"));
            bool isFwUpdated =  DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", path,
                "paramName", "pathToReaderUpdateHexFile");
            bool isLogUpdated =  DbUtils.UpdateField(_dbConnection, "devInfoConfig", "paramValue", logPath,
                "paramName", "pathToReaderUpdateLogFile");
            return isFwUpdated && isLogUpdated;
        }

        // XX.YYY.ZZZZ, XX - версия контроллера
        // YYY - версия считывателя, как пример - 500 или 406
        // ZZZZ - номер билда тестовый или нет
        // WiegandRdr - не соотвествует схеме XX.YYY.ZZZZ, поэтому возвращается null
        // так же, если вдруг часть строки не будет преобразована в число, метод тоже возвращает null
        private int? getReaderFwVersionNumber(Reader reader)
        {
            string fwString = reader.Parameters.GetParam("_FwVersion");
            // A version string must be exactly 11 characters long. Characters 3 to 5 are parsed as
            // the reader version, so a string such as "WiegandRdr" gives null.
            if (fwString.Length != 11) { return null; }
            // For example, "01.512.0003" gives Substring(3, 3) = "512", which parses to 512.
            if (!int.TryParse(fwString.Substring(3, 3), out int result)) { return null; }
            return result;
        }

        /// <summary>
        /// Nothing is converted unless both the old and the new version parse as numbers.
        /// </summary>
        private void convertKeyInReaderIfNeeded(Reader reader, int? oldFwVersion)
        {
            int? NewFwVersion = getReaderFwVersionNumber(reader);
            if (NewFwVersion.HasValue) { Program.Log.DebugFormat("New firmware version: {0}", NewFwVersion.Value); }
            if (!oldFwVersion.HasValue || !NewFwVersion.HasValue) { return; }
            // Conversion runs when going from 500–504 to 512 or above, or from below 406 to 415 or
            // above. For example, 503 to 512 converts, while 406 to 420 matches neither rule.
            if ((oldFwVersion.Value >= 500 && oldFwVersion.Value < 505 && NewFwVersion >= 512) ||
                (oldFwVersion < 406 && NewFwVersion >= 415))
            {
                Program.Log.Info("Conversion of old keys is needed");
                if (convertKeyInReader(reader, ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW))
                {
                    reader.SendInfoMessage(Resources.KeysConvertionInReaderSuccessfull);
                }
                // The reader is given time to reconnect after a conversion attempt, whether or not
                // the conversion reported success.
                waitForReaderReconnection(reader);
            }
        }

        private bool convertKeyInReader(Msg react, ConvertKeysPacket.DirectionCode direction)
        {
            _dataHolder.SendCmdStartEvent(react);
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) { return false; }

            return convertKeyInReader(reader, direction);
        }

        /// <summary>
        /// Success means only that the controller replied at all. The content of the reply is not
        /// checked.
        /// </summary>
        private bool convertKeyInReader(Reader reader, ConvertKeysPacket.DirectionCode direction)
        {
            var packet = new ConvertKeysPacket(
                direction: 1,
                numberOfReader: (byte)reader.Number.Value,
                keyDirection: direction);

            Packet response = executeCommand(packet, attemptsNumber: 3, showDebugOutput: _dataHolder.IsAllLogLevel);
            Program.Log.DebugFormat("Convert keys command: {0}", packet.Command.ArrayToHexString());
            if (response == null)
            {
                reader.SendInfoMessage(string.Format("{0} {1}",
                    Resources.FailedToConvertKeysInReader,
                    string.Format(Resources.NoResponseForCommand, packet.Command.ArrayToHexString())));
                return false;
            }
            return true;
        }

        private void handleInputReact(Msg react)
        {
            // For DELETE, the input is first deactivated on the controller and then removed from
            // _children by the switch below.
            if (react.Action == "DELETE")
            {
                Input input = findChild<Input>(react.SourceId);
                if (input != null) { deactivateInput(input.Number.Value); }
            }

            // UPDATE_PARAMS returns early, so no command result is sent here.
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }
            bool? result = null;
            switch (react.Action)
            {
                case "INIT":
                    // INIT adds a new child object made by the factory, and result stays null.
                    BaseChild newChild = _childFactory.Create(react, _eventSender);
                    _children.Add(newChild);
                    break;
                case "SET_PARAMS":
                    if (findChild<Input>(react.SourceId) != null)
                    {
                        result = handleSetParamsForInput(react);
                    }
                    else
                    {
                        result = false;
                    }
                    break;
                case "DISABLE_OBJ":
                case "DELETE":
                    Input child = findChild<Input>(react.SourceId);
                    if (child != null)
                    {
                        _children.Remove(child);
                    }
                    break;
                case "HANDLE_ALARM":
                    // The input's alarm is handled first. Then, if the input belongs to a zone,
                    // that whole zone's alarms are cleared on behalf of the same operator and
                    // sender.
                    findChild<Input>(react.SourceId).HandleAlarm();
                    clearAlarmsIfInputInZone(
                        inputId: react.SourceId,
                        operatorId: react.GetParam("user_id"),
                        slaveId: MsgUtils.GetSrcSenderParam(react));
                    break;
                case "BLOCK":
                case "UNBLOCK":
                    result = blockUnblockInput(react);
                    break;
            }
            if (IsSilentReact(react)) { return; }
            _dataHolder.SendCommandResult(react, result);
        }

        /// <summary>
        /// Builds a CLEAR_ALARMS zone react for the input's zone and runs it through
        /// handleZoneReact. An input that belongs to no zone is ignored.
        /// </summary>
        private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
        {
            Msg zoneMsg;
            if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out zoneMsg)) { return; }

            Msg msg = new Msg("MELSANIA_ZONE", zoneMsg.SourceId, "CLEAR_ALARMS");
            msg.SetParam("user_id", operatorId);
            msg.SetParam("sender", slaveId);

            handleZoneReact(msg);
        }

        /// <summary>
        /// Turns a dotted id into a number by weighting each part with a power of 100. For example,
        /// "1.2.3" gives 1·10000 + 2·100 + 3 = 10203. An id with no dot is parsed as it is, and any
        /// part that cannot be parsed makes the method log the error and return -1.
        /// </summary>
        private int getControllerNumber(string controllerId)
        {
            try
            {
                const string DELIMITER = ".";
                string[] ids = controllerId.Split(
                    separator: new string[] { DELIMITER },
                    options: StringSplitOptions.None);
                if (ids.Length == 1) { return Convert.ToInt32(controllerId); }

                int number = 0;       
                for (int i = 0; i < ids.Length; i++)
                {
                    number += Convert.ToInt32(ids[i]) * (int)Math.Pow(10, (2 * (ids.Length - i - 1)));    
                }
                return number;
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", e.ToString());
                return -1;
            }
        }

        #endregion
    }
}
