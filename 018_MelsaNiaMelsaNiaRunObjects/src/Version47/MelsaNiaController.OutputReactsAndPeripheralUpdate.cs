/*
 * Carries out incoming command messages for zones, outputs and readers, and drives firmware
 * updates of readers and IO16 peripherals. Each handler looks up its target by the message's
 * SourceId. It then acts through one of three routes: a controller packet sent with
 * executeCommand, a row written to a database table, or a config change that is applied and then
 * waited on. Firmware updating happens in stages: files are copied to the controller, then an
 * attempt loop runs per peripheral, and each attempt starts the update and polls its progress. The
 * updaters share the _autoReaderFwVersionUpdate and _forceUpdateState fields with the rest of the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using DRAREREX.Constant;
using DRAREREX.DebugForm;
using DRAREREX.Misc;
using DRAREREX.CyrovexApi;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.EMV;
using MelsaNia.MelsaNiaRun.Exceptions;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using Timer = System.Threading.Timer;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region private functions

        /// <summary>
        /// Writes a zone's stored settings to the controller and reports whether the applied config
        /// was confirmed. The order is fixed: the old zone inputs and outputs are removed first,
        /// then the new zone config is sent, then the apply is triggered. A missing settings entry
        /// or a failed removal returns false before anything is sent.
        /// </summary>
        private bool? handleWriteZoneConfigReact(Msg react)
        {
            if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out var settingsMsg))
            {
                Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react);
                return false;
            }

            var success = removeZoneInputsAndOutputsConfig(settingsMsg);
            if (!success)
                return false;

            sendZoneConfig(settingsMsg);

            // Применить конфигурацию
            var sendConfigResult = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 
                TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);

            // Only a Success result counts; a timeout or any other wait result makes the react
            // fail.
            return sendConfigResult == UpdateAndWaitResult.Success;
        }

        /// <summary>
        /// Queues an arm, disarm or clear-alarms order for a zone as a row in the kolejka table.
        /// Returns false on bad input, null when another controller owns the zone, and true once
        /// the row is inserted.
        /// </summary>
        private bool? handleArmZoneReacts(Msg react)
        {
            if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out var settingsMsg))
            {
                return false;
            }

            var zoneNumber = settingsMsg.GetParamAsInt32("_number");
            // A zone number of 0 means the settings carry no usable number, so no order is queued.
            if (zoneNumber == 0)
            {
                return false;
            }

            if (!ZoneStorage.Instance.IsControllerRelatedToZone(zoneNumber, _dataHolder.Params.Value.SourceId))
            {
                // обработка зоны другим возможно уже переписанным контроллером
                return null;
            }

            // Maps the three supported actions to fixed order codes. Any other action fails with
            // false and nothing is written.
            int rozkaz;

            switch (react.Action)
            {
                case "ARM":
                    rozkaz = 5000;
                    break;

                case "DISARM":
                    rozkaz = 5001;
                    break;

                case "CLEAR_ALARMS":
                    rozkaz = 5002;
                    break;

                default:
                    return false;
            }

            using (var dbCommand = _dbConnection.CreateCommand())
            {
                // The order code and zone number come from code-controlled integers and are
                // formatted inline. The user id supplied by the react is bound as a parameter.
                dbCommand.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)", rozkaz, zoneNumber);
                dbCommand.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
                dbCommand.ExecuteNonQueryAndLog();
            }

            return true;
        }

        /// <summary>
        /// Dispatches output reacts. Generic child actions are consumed by handleBaseChildReact
        /// first. The four switching actions go to the controller, and any other action leaves the
        /// result null. The result is then reported unless the react is silent.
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
            {
                return;
            }

            _dataHolder.SendCommandResult(react, result, null);
        }

        /// <summary>
        /// Builds the output packet that matches the action and sends it with up to 3 tries.
        /// Success means the first byte of the response equals the output's number.
        /// </summary>
        private bool sendOutputCommand(Msg react)
        {
            var output = findChild<Output>(react.SourceId);
            // An output without a number cannot be addressed, so the command fails without sending
            // anything.
            if (output == null || !output.Number.HasValue)
                return false;

            Packet packet;
            switch (react.Action)
            {
                case "ON":
                    // ON is sent with NEVER_NUMBER in the time slot, and OFF is sent with 0 there.
                    // Both pass 0 as the repeat count.
                    packet = new SetOutputState(1, output.Number.Value, NEVER_NUMBER, 0);
                    break;
                case "OFF":
                    packet = new SetOutputState(1, output.Number.Value, 0, 0);
                    break;
                case "INVERSE":
                    packet = new InverseOutputState(1, output.Number.Value);
                    break;
                case "ON_TIME":
                    // Values in the react take precedence over the output's stored parameters. For
                    // example, a react carrying only _time uses that time together with the stored
                    // _count.
                    var outputTime = react.ContainsParam("_time")
                        ? react.GetParamAsInt32("_time")
                        : output.Parameters.GetParamAsInt32("_time");

                    var outputTimes = react.ContainsParam("_count")
                        ? react.GetParamAsInt32("_count")
                        : output.Parameters.GetParamAsInt32("_count");

                    packet = new SetOutputState(1, output.Number.Value, outputTime, outputTimes);
                    break;
                default:
                    // This branch is reached only for actions outside the four the caller passes
                    // in, and it reports success without sending.
                    return true;
            }

            var resp = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
            if (resp == null)
                return false;

            return resp.Command[0] == output.Number.Value;
        }

        /// <summary>
        /// Stores new reader parameters and pushes only the parts of the controller configuration
        /// that changed. Each needX flag compares the incoming react with the reader's current
        /// parameters. The flags must be computed before reader.Parameters is replaced, because
        /// after that the comparison would always find no change.
        /// </summary>
        private bool? handleSetParamsForReader(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            var needResetState = react.GetParam("_number") != reader.Parameters.GetParam("_number")
                || react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs")
                || react.GetParam("_active") != reader.Parameters.GetParam("_active");

            var needUpdateCfg = react.GetParam("_readerConnectedCurrentThreshold") != reader.Parameters.GetParam("_readerConnectedCurrentThreshold");
            var needApplyRdrCfg = react.GetParam("_redOffAtStandby") != reader.Parameters.GetParam("_redOffAtStandby")
                || react.GetParam("_redOnAccessDenied") != reader.Parameters.GetParam("_redOnAccessDenied")
                || react.GetParam("_greenAtStandby") != reader.Parameters.GetParam("_greenAtStandby")
                || react.GetParam("_ledOffIfRelayOpen") != reader.Parameters.GetParam("_ledOffIfRelayOpen")
                || react.GetParam("_redConstantlyOnIfArmed") != reader.Parameters.GetParam("_redConstantlyOnIfArmed")
                || react.GetParam("_greenBlinkingWaitingPin") != reader.Parameters.GetParam("_greenBlinkingWaitingPin")
                || react.GetParam("_readCsn") != reader.Parameters.GetParam("_readCsn");
            var needApplyReaderTimezones = react.GetParam("_unBlockTimezoneId") != reader.Parameters.GetParam("_unBlockTimezoneId")
                || react.GetParam("_blockTimezoneId") != reader.Parameters.GetParam("_blockTimezoneId");
            var needUpdateScripts = checkIfScriptsWereChanged(reader.Parameters, react);

            // From here the react becomes the reader's parameter set. The disconnection delay
            // keeps the link open while several writes follow.
            reader.Parameters = react;
            delayDissconnection(20, true);
            writeReaderSettings(reader);
            // The reader-config apply step runs only when LED or readCsn options, or the block or
            // unblock timezones, changed.
            updateReaderSettingsInController(needApplyRdrCfg || needApplyReaderTimezones);

            if (needUpdateScripts) sendScripts();

            // Changing the number, 4RS use or active flag needs the full controller config to be
            // resent. A change to the connected-current threshold alone only re-applies controller
            // settings. Each of these waits 100 ms after the previous write.
            if (needResetState)
            {
                Thread.Sleep(100);
                sendControllerCfg();
            }
            else
            {
                if (needUpdateCfg)
                {
                    Thread.Sleep(100);
                    applyControllerSettings();
                }
            }

            return true;
        }

        /// <summary>
        /// Sends a reader order by updating the reader's row in kdReaders and then marking
        /// kdReaders for reload in kdUpdateConf. A blocked or inactive reader gets null and no
        /// write.
        /// </summary>
        private bool? sendReaderCommand(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            if (reader.Active == ActiveState.BLOCKED || reader.Active == ActiveState.NOT_ACTIVE)
                return null;

            try
            {
                using (var dbCommand = _dbConnection.CreateCommand())
                {
                    // The table and column names are constants. The order code comes from
                    // READER_REACT_TO_CODE for the action, and the reader number fills the WHERE
                    // clause. The user id supplied by the react is bound as a parameter.
                    dbCommand.CommandText = string.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
                        "kdReaders", "rozkaz", READER_REACT_TO_CODE[react.Action], "rozkaz_id", "numRdr", reader.Number);
                    dbCommand.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
                    dbCommand.ExecuteNonQueryAndLog();
                }

                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", ex.ToString());
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return false;
            }
        }

        /// <summary>
        /// Copies whichever firmware files are present in the react's path to the controller and
        /// reports whether any copy succeeded. All three uploads always run, because each result is
        /// stored before the results are combined with ||.
        /// </summary>
        private bool prepareUpdateReaders(Msg react)
        {
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
            _dataHolder.SendCmdStartEvent(react);

            var path = react.GetParam("path");

            var updatingOldReaders = WriteFile(path, "rdrFw.hex.cpt");
            var updatingVirdiReaders = WriteFile(path, "rdrKeyFw.hex.cpt");
            var updatingIo16 = WriteFile(path, "io16Fw.hex.cpt");

            return updatingOldReaders || updatingVirdiReaders || updatingIo16;
        }

        /// <summary>
        /// Uploads one firmware file when it exists in the directory. The connection uses the
        /// controller's IP, its SSH flag and its SSH private key. It returns false when the file is
        /// missing or the copy fails.
        /// </summary>
        private bool WriteFile(string directory, string fwName)
        {
            var filePath = Path.Combine(directory, fwName);

            var needUpdateFiles = false;

            if (File.Exists(filePath))
            {
                var ip = _dataHolder.Params.Value.GetParam("_ip");
                var useSsh = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
                var sshPrivateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                
                // The stored key may be held either base64-encoded or as plain text. Only the
                // encoded form is decoded.
                if (Base64.IsBase64(sshPrivateKey))
                {
                    sshPrivateKey = Base64.DecodeFrom64(sshPrivateKey);
                }

                var ftp = BaseFtpUtils.Create(ip, useSsh, 
                    "NDRintll", sshPrivateKey);
                needUpdateFiles = ftp.CopyFileToFtp(fwName, directory);
                if(needUpdateFiles)
                    _dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, filePath));
            }

            return needUpdateFiles;
        }

        /// <summary>
        /// Updates every reader and then every IoxWinda whose address falls in the configured
        /// start-end range, in ascending order. It stops at the first failure and returns false.
        /// </summary>
        private bool updateAllReaders(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);

            var reAddrMin = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_start_address");
            var reAddrMax = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_end_address");

            // Readers are processed only when the range starts below 13.
            if (reAddrMin < 13)
            {
                var readers = findAllReaders().Where(x => x.Number >= reAddrMin && x.Number <= reAddrMax).OrderBy(x => x.Number);
                foreach (Reader reader in readers)
                {
                    if (reader != null)
                    {
                        if (!updateReaderFirmware(reader))
                        {
                            reader.SendInfoMessage(Resources.ReaderUpdateAborted);
                            _dataHolder.SendInfoMessage(Resources.UpdateReadersInterrupted);
                            return false;
                        }
                    }
                }
            }

            // Addresses above MAX_READER_ADDR refer to IoxWinda units, so the range is shifted
            // down by MAX_READER_ADDR. The lower bound is clamped to 1: a start of 5 becomes
            // max(1, 5 − MAX_READER_ADDR), which is 1 whenever MAX_READER_ADDR is 4 or more.
            if (reAddrMax > MAX_READER_ADDR)
            {
                reAddrMin = Math.Max(1, reAddrMin - MAX_READER_ADDR);
                reAddrMax = reAddrMax - MAX_READER_ADDR;

                var ioxWindas = findAllIoxWindas().Where(x => x.Number >= reAddrMin && x.Number <= reAddrMax).OrderBy(x => x.Number);
                foreach (IoxWinda io in ioxWindas)
                {
                    if (io != null)
                    {
                        if (!updateIo16Firmware(io))
                        {
                            io.SendInfoMessage(Resources.ReaderUpdateAborted);
                            _dataHolder.SendInfoMessage(Resources.UpdateReadersInterrupted);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Entry point for a single-reader update react. It reports the start, finds the reader and
        /// adds the aborted message when the update fails.
        /// </summary>
        private bool? updateReaderFirmware(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);

            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            if (updateReaderFirmware(reader))
            {
                return true;
            }

            reader.SendInfoMessage(Resources.ReaderUpdateAborted);
            return false;
        }

        /// <summary>
        /// Runs the full firmware update of one reader through repeated attempts, adapting the baud
        /// rate or frame length between them. Automatic firmware-version updating is switched off
        /// for the whole run and switched back on only on success. Every failure path returns false
        /// with it still off.
        /// </summary>
        private bool updateReaderFirmware(Reader reader)
        {
            delayDissconnection(0, true);

            _autoReaderFwVersionUpdate = false;
            // сообщаем текущую версию прошивки до начала обновления
            reader.SendInfoMessage(string.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));

            // Readers that are inactive and numbered below 13, and readers reporting WiegandRdr,
            // are skipped with true. This lets a batch update go on to the next peripheral.
            if (reader.Parameters.GetParamAsInt32("_active") < 1 && reader.Number < 13)
            {
                return true;
            }

            if (reader.Parameters.GetParam("_FwVersion") == "WiegandRdr")
            {
                return true;
            }

            var isCyrovex1 = reader.Parameters.GetParam("_marker") == "CYROVEX_READER_K";

            var readerOldFwVersion = getPeripheralFwVersionNumber(reader);
            if (readerOldFwVersion != null)
            {
                Program.Log.DebugFormat("Old firmware version: {0}", readerOldFwVersion.Value);
                // A readable old version overrides the marker: above 500 selects the Cyrovex1
                // firmware file.
                isCyrovex1 = readerOldFwVersion > 500;
            }

            var srInPathSended = SetPeripheralUpdateHexFilePathOnFtp(reader, isCyrovex1);
            if (!srInPathSended)
            {
                reader.SendInfoMessage(Resources.SetReaderUpdateHexFilePathOnFtpError);
                return false;
            }

            // A zero setting means not configured, so 19200 and a frame length of 10 are used as
            // defaults.
            var baudrate = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate") == 0
                ? (int)UpdateReaderBaudrates.BAUDRATE_19200 // 19200
                : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate");

            var frameLength = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length") == 0
                ? 10
                : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length");

            // Step codes from getResponseDescription: 3 is the bootloader-version request and 248
            // is no reader response, followed by the extra byte 0. When the answers collected in
            // an attempt match this exact sequence, the bootloader did not answer.
            var noAnswerBootloaderVersion = new List<byte> { 3, 248, 0 };

            var numberOfAttempts = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_max_attempts");

            bool? updatingResult = null;
            // With a zero or negative attempt count the loop does not run and updatingResult stays
            // null. Only the connection checks below then decide the result.
            for (int i = 1; i <= numberOfAttempts; i++)
            {
                if (checkForCancelUpdate("READERS_UPDATE_CANCEL"))
                    return false;

                reader.SendInfoMessage(string.Format(Resources.UpdateAttempt, i, numberOfAttempts));
                updatingResult = singleUpdatePeripheralFirmwareCycle(reader, baudrate, frameLength, out var firmwareUpdateAnswers);

                reader.UpdateState(LinkState.LINK_LOST);

                // A null result means the update could not be started at all. In that case no
                // further attempt is made.
                if (updatingResult == null)
                    return false;

                // The peripheral restarts during an update, so the link is first marked lost and
                // then the code waits for it to come back. An attempt succeeds only if the cycle
                // returned true and the reader is connected again.
                waitForperipheralReconnection(reader);

                if (updatingResult == true && reader.IsConnected() == true)
                {
                    break;
                }

                Program.Log.DebugFormat("Updating progress answers: {0}", ByteUtils.ArrayToHexString(firmwareUpdateAnswers));

                if (firmwareUpdateAnswers.SequenceEqual(noAnswerBootloaderVersion))
                {
                    // When the bootloader did not answer, the next attempt switches between 19200
                    // and 57600 and keeps the current frame length.
                    if (baudrate == (int)UpdateReaderBaudrates.BAUDRATE_19200 || baudrate == (int)UpdateReaderBaudrates.BAUDRATE_57600)
                    {
                        Program.Log.Debug("NO_ANSWER_BOOTLOADER_VERSION - try to repeat with different baudrate");
                        if (baudrate == (int)UpdateReaderBaudrates.BAUDRATE_19200)
                        {
                            baudrate = (int)UpdateReaderBaudrates.BAUDRATE_57600;
                            continue;
                        }

                        if (baudrate == (int)UpdateReaderBaudrates.BAUDRATE_57600)
                        {
                            baudrate = (int)UpdateReaderBaudrates.BAUDRATE_19200;
                            continue;
                        }
                    }
                }

                // Any other failure shrinks the frame by one for the next attempt, for example 10,
                // 9, 8. At 2 or below it drops to MIN_FRAME_LEN_1.
                frameLength = frameLength <= 2
                    ? (int)UpdateReaderMinFrameLen.MIN_FRAME_LEN_1
                    : frameLength - 1;
            }

            if (reader.IsConnected() == false)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            // Re-reads peripheral firmware info so that _FwVersion shows the new version. The old
            // version number is then passed to convertKeyInReaderIfNeeded.
            readPeripheralFwInfo(false);
            reader.SendInfoMessage(string.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));

            convertKeyInReaderIfNeeded(reader, readerOldFwVersion);

            if (reader.IsConnected() == false)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            // A final false attempt fails the update even when the reader is connected.
            if (updatingResult != null && updatingResult == false)
                return false;

            Program.Log.Info("Update reader COMPLETED. Controller ready to update next reader.");

            _autoReaderFwVersionUpdate = true;

            return true;
        }

        /// <summary>
        /// Entry point for a single-IO16 update react. It mirrors the reader entry point but uses
        /// the IoxWinda child.
        /// </summary>
        private bool? updateIo16Firmware(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react);

            var iox = findChild<IoxWinda>(react.SourceId);
            if (iox == null)
                return false;

            if (updateIo16Firmware(iox))
            {
                return true;
            }

            iox.SendInfoMessage(Resources.ReaderUpdateAborted);
            return false;
        }

        /// <summary>
        /// Follows the same attempt loop as the reader updater. It always starts at 57600, uses no
        /// Cyrovex file selection, performs no key conversion and has its own cancel action.
        /// </summary>
        private bool updateIo16Firmware(IoxWinda iox)
        {
            delayDissconnection(0, true);

            _autoReaderFwVersionUpdate = false;
            // сообщаем текущую версию прошивки до начала обновления
            iox.SendInfoMessage(string.Format(Resources.InfoFwIo16, iox.Parameters.GetParam("_FwVersion")));

            var iox16OldFwVersion = getPeripheralFwVersionNumber(iox);
            if (iox16OldFwVersion != null)
            {
                Program.Log.DebugFormat("Old firmware version: {0}", iox16OldFwVersion.Value);
            }

            var srInPathSended = SetPeripheralUpdateHexFilePathOnFtp(iox, false);
            if (!srInPathSended)
            {
                iox.SendInfoMessage(Resources.SetReaderUpdateHexFilePathOnFtpError);
                return false;
            }

            var baudrate = (int)UpdateReaderBaudrates.BAUDRATE_57600;

            var frameLength = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length") == 0
                ? 10
                : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length");

            // This is the expected answer sequence for a non-answering IO16 bootloader, matched
            // against the step codes collected in one cycle.
            var noAnswerBootloaderVersion = new List<byte> { 2, 3, 248 };

            var numberOfAttempts = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_max_attempts");

            bool? updatingResult = null;
            for (int i = 1; i <= numberOfAttempts; i++)
            {
                if (checkForCancelUpdate("CANCEL_UPDATE_IO16_FIRMWARE"))
                    return false;

                iox.SendInfoMessage(string.Format(Resources.UpdateAttempt, i, numberOfAttempts));
                updatingResult = singleUpdatePeripheralFirmwareCycle(iox, baudrate, frameLength, out var firmwareUpdateAnswers);

                iox.UpdateState(LinkState.LINK_LOST);

                if (updatingResult == null)
                    return false;

                waitForperipheralReconnection(iox);

                if (updatingResult == true && iox.IsConnected() == true)
                {
                    break;
                }

                Program.Log.DebugFormat("Updating progress answers: {0}", ByteUtils.ArrayToHexString(firmwareUpdateAnswers));

                if (firmwareUpdateAnswers.SequenceEqual(noAnswerBootloaderVersion))
                {
                    if (baudrate == (int)UpdateReaderBaudrates.BAUDRATE_19200 || baudrate == (int)UpdateReaderBaudrates.BAUDRATE_57600)
                    {
                        Program.Log.Debug("NO_ANSWER_BOOTLOADER_VERSION - try to repeat with different baudrate");
                        if (baudrate == (int)UpdateReaderBaudrates.BAUDRATE_19200)
                        {
                            baudrate = (int)UpdateReaderBaudrates.BAUDRATE_57600;
                            continue;
                        }

                        if (baudrate == (int)UpdateReaderBaudrates.BAUDRATE_57600)
                        {
                            baudrate = (int)UpdateReaderBaudrates.BAUDRATE_19200;
                            continue;
                        }
                    }
                }

                frameLength = frameLength <= 2
                        ? (int)UpdateReaderMinFrameLen.MIN_FRAME_LEN_1
                        : frameLength - 1;
            }

            if (iox.IsConnected() == false)
            {
                iox.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            readPeripheralFwInfo(false);
            iox.SendInfoMessage(string.Format(Resources.InfoFwIo16, iox.Parameters.GetParam("_FwVersion")));

            if (iox.IsConnected() == false)
            {
                iox.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            if (updatingResult != null && updatingResult == false)
                return false;

            Program.Log.Info("Update IO16 COMPLETED. Controller ready to update next IO16.");

            _autoReaderFwVersionUpdate = true;

            return true;
        }

        /// <summary>
        /// Runs one update attempt: it starts the update and then polls progress until the process
        /// finishes, fails, is cancelled or times out. Null means the start failed and the caller
        /// aborts. False means the progress check failed. Otherwise the outcome from
        /// getResponseDescription is returned. Each changed progress step byte is added to answers
        /// so the caller can detect a bootloader that does not answer.
        /// </summary>
        private bool? singleUpdatePeripheralFirmwareCycle(BaseChild peripheral, int baudrate, int frameLength, out List<byte> answers)
        {
            answers = new List<byte>();
            peripheral.SendInfoMessage(String.Format("{0} ({1})", Resources.UpdateReaderStarted, String.Format(Resources.BootloaderFrameLength, frameLength, getBaudrateSpeedStr(baudrate))));

            // When PIC version is "1", IoxWinda units are addressed after the reader range, at
            // their number plus MAX_READER_ADDR.
            var readerNumber = peripheral.Number + ((peripheral is IoxWinda && GetPicVersion() == "1") ? MAX_READER_ADDR : 0);
            var packet = new UpdateReaderFirmwarePacket(1, (byte)readerNumber, (byte)baudrate, (byte)frameLength);
            var response = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

            Program.Log.DebugFormat("Update reader firmware command: {0}", ByteUtils.ArrayToHexString(packet.Command));

            if (response == null)
            {
                peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToStartReaderFirmwareUpdating, String.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(packet.Command))));
                return null;
            }

            if (response.Command.Length == 0)
            {
                peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToStartReaderFirmwareUpdating, String.Format(Resources.BadResponseForCommand, ByteUtils.ArrayToHexString(packet.Command))));
                return null;
            }

            Program.Log.DebugFormat("Update peripheral firmware response: {0}", ByteUtils.ArrayToHexString(response.Command));

            // A non-zero first byte in the start response is an error code, and it is reported
            // through getErrorDescription.
            if (response.Command[0] != 0)
            {
                peripheral.SendInfoMessage(getErrorDescription(response.Command[0]));
                return null;
            }

            Program.Log.InfoFormat("Updating peripheral number {0} started. Wait for finish...", peripheral.Number);

            peripheral.UpdateState(LinkState.UPDATING);

            // Only responses that differ from the previous one are processed. Repeated identical
            // polls just keep waiting, up to 10 minutes from the start.
            var previousCommand = response.Command;
            var breakingTime = DateTime.Now.AddMinutes(10.0);
            while (true)
            {
                Thread.Sleep(MIN_VIRTUAL_READER_NUMBER);

                if (checkForCancelUpdate("READER_UPDATE_CANCEL"))
                    return null;

                packet = new CheckProgressUpdateReaderFirmwarePacket(1);

                if (_dataHolder.IsAllLogLevel)
                    Program.Log.DebugFormat("Check peripheral firmware update process command: {0}", ByteUtils.ArrayToHexString(packet.Command));

                response = executeCommand(packet, 10, _dataHolder.IsAllLogLevel);
                if (response == null)
                {
                    peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToCheckReaderFirmwareUpdatingProgress, String.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(packet.Command))));
                    return false;
                }

                if (response.Command.Length == 0)
                {
                    peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToCheckReaderFirmwareUpdatingProgress, String.Format(Resources.BadResponseForCommand, ByteUtils.ArrayToHexString(packet.Command))));
                    return false;
                }

                if (_dataHolder.IsAllLogLevel)
                    Program.Log.DebugFormat("Check peripheral firmware update process response: {0}", ByteUtils.ArrayToHexString(response.Command));

                // The deadline is checked only after a valid response arrives. A missing or empty
                // response fails the attempt first.
                if (DateTime.Now > breakingTime)
                {
                    peripheral.SendInfoMessage(Resources.BreakingUpdateNoProgress);
                    return false;
                }

                if (!previousCommand.SequenceEqual(response.Command))
                {
                    previousCommand = response.Command;
                    answers.Add(response.Command[1]);

                    var success = getResponseDescription(response.Command, out string responseDescription);
                    // Status 0 means the process has ended, and the step byte tells how. For step
                    // 248 the following byte is recorded as well.
                    if (response.Command[0] == 0)
                    {
                        peripheral.SendInfoMessage(String.Format("{0} | {1}", Resources.NothingWriting, responseDescription));

                        if (response.Command[1] == 248)
                        {
                            answers.Add(response.Command[2]);
                        }

                        return success;
                    }
                    else if (response.Command[0] == 1)
                    {
                        peripheral.SendInfoMessage(String.Format("{0}", Resources.UpdateInitialization));
                        continue;
                    }
                    else if (response.Command[0] == 2)
                    {
                        peripheral.SendInfoMessage(responseDescription);
                        continue;
                    }
                    else if (response.Command[0] == 3)
                    {
                        peripheral.SendInfoMessage(String.Format("{0} | {1}", Resources.UpdateApplicationStopped, responseDescription));
                        continue;
                    }

                    // A status byte other than 0 to 3 leaves the loop. Its error description is
                    // then reported and the attempt fails.
                    break;
                }
            }

            peripheral.SendInfoMessage(getErrorDescription(response.Command[0]));

            return false;
        }

        /// <summary>
        /// Looks for a pending react with the given cancel action. If one is found, it is
        /// acknowledged as successful and true is returned so the caller stops. Otherwise false is
        /// returned.
        /// </summary>
        private bool checkForCancelUpdate(string cancelReact)
        {
            var cancelMsg = _dataHolder.Reacts.FirstOrDefault(x => x.Action == cancelReact);
            if (cancelMsg == null)
            {
                return false;
            }

            _dataHolder.SendCommandResult(cancelMsg, true);

            return true;
        }

        // ждем пока отключится и подключится переферийное
        private void waitForperipheralReconnection(BaseChild peripheral)
        {
            // Makes up to 4 rounds, each an 8-second wait followed by a forced state refresh, for
            // at most about 32 seconds. It stops early once the peripheral reports connected.
            for (int i = 1; i <= 4; i++)
            {
                Program.Log.InfoFormat(
                    "Read events and states during waiting peripheral reconnection. peripheral {0}, attempt {1}, IsConnected = {2}",
                    peripheral.IntellectId, i, peripheral.IsConnected());

                Thread.Sleep(8000);
                _forceUpdateState = true;
                ReadEventsAndUpdateStates();

                if (peripheral.IsConnected().Value)
                {
                    Program.Log.InfoFormat("Reader {0} is connected (attempt {1})", peripheral.IntellectId, i); 
                    break;
                }
            }
        }

        /// <summary>
        /// Converts a baud-rate code from 1 to 5 into its speed text, for example 4 gives "57600".
        /// Any other value is printed as the number itself.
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

        /// <summary>
        /// Describes the progress step byte resp[1]. Steps 0–6 and 10 are normal progress and
        /// return true. Steps 248–255 and unknown values are errors and return false. For step 10,
        /// resp[2] is inserted into the message as the progress value.
        /// </summary>
        private bool getResponseDescription(byte[] resp, out string responseDescription)
        {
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
                case 10:  // 00 0A 0A 2D 00
                    responseDescription = String.Format(Resources.FirmwareUpdate, resp[2]);
                    return true;
                case 255: // 00 FF 00
                    responseDescription = Resources.InvalidFrameLength;
                    return false;
                case 254: // 00 FE 00
                    responseDescription = Resources.InvalidArgumentsList;
                    return false;
                case 253: // 00 FD 00
                    responseDescription = Resources.MissingHexFile;
                    return false;
                case 252: // 00 FC 00
                    responseDescription = Resources.HexFileCannotBeOpened;
                    return false;
                case 251: // 00 FB 00
                    responseDescription = Resources.WrongHexFileLength;
                    return false;
                case 250: // 00 FA 00
                    responseDescription = Resources.ComPortCannotBeOpened;
                    return false;
                case 249: // 00 F9 00
                    responseDescription = Resources.HexFileReadingError;
                    return false;
                case 248: // 00 F8 00 03
                    responseDescription = Resources.NoReaderResponse;
                    return false;
                default:
                    responseDescription = String.Format(Resources.UnknownB1Response, resp[1].ToString());
                    return false;
            }
        }

        #endregion
    }
}
