/*
 * Handles reacts aimed at the zones, outputs and readers of one controller, and runs firmware
 * updates for its peripherals. Zone arming and reader commands are written as rows into database
 * tables, while output switching and firmware updates go out as packets through executeCommand. A
 * reader or IO16 update runs up to a configured number of attempts. Each attempt starts one
 * bootloader cycle, polls its progress until a final status, waits for the peripheral to
 * reconnect, then changes the baud rate or frame length before the next try. Pending cancel reacts
 * are checked before each attempt and between progress polls, and _autoReaderFwVersionUpdate stays
 * false until an update succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using Renci.SshNet.Messages;
using log4net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Queues an arm, disarm or alarm-clear order for a zone as a database row. It returns
        /// false when the zone settings are unknown, the zone number is 0 or the action is not one
        /// of the three. It returns null when the zone is not linked to this controller, and true
        /// once the insert has run.
        /// </summary>
        bool? handleArmZoneReacts(Msg react)
        {
            Msg settings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out settings)) return false;

            var zoneNumber = settings.GetParamAsInt32("_number");
            // Zone number 0 is rejected before any row is written.
            if (zoneNumber == 0)
            {
                return false;
            }

            // Null is a third outcome, separate from false, and is used only for zones not linked
            // to this controller's source id.
            if (!ZoneStorage.Instance.IsControllerRelatedToZone(zoneNumber, _dataHolder.Params.Value.SourceId))
            {
                return null;
            }

            int command;
            // Each supported action maps to a fixed command code for the first column. For
            // example, DISARM on zone 3 inserts the row (5001, 3, user id).
            switch (react.Action)
            {
                case "ARM":
                    command = 5000;
                    break;
                case "DISARM":
                    command = 5001;
                    break;
                case "CLEAR_ALARMS":
                    command = 5002;
                    break;
                default:
                    return false;
            }

            using (var cmd = _dbConnection.CreateCommand())
            {
                // Only integers are formatted into the SQL text; the react's user id is bound as
                // the @dane2 parameter.
                cmd.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)", command, zoneNumber);
                cmd.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            return true;
        }
        /// <summary>
        /// Routes an output react in three steps: shared child handling first, then any of the four
        /// switching actions through sendOutputCommand, then a result report unless the react is
        /// silent.
        /// </summary>
        void handleOutputReact(Msg react)
        {
            // When the shared child handler takes the react, this method sends no command result
            // of its own.
            if (handleBaseChildReact<Output>(react)) return;

            // Actions other than the four listed leave result null, and that null is what gets
            // reported.
            bool? result = null;
            switch (react.Action)
            {
                case "ON":
                case "OFF":
                case "INVERSE":
                case "ON_TIME":
                    {
                        result = sendOutputCommand(react);
                        break;
                    }
            }

            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, result, null, null, null);
        }
        /// <summary>
        /// Builds one packet for the output's action and sends it through executeCommand. Success
        /// means the first byte of the reply equals the output number.
        /// </summary>
        bool sendOutputCommand(Msg react)
        {
            var output = findChild<Output>(react.SourceId);
            Packet cmd;
            // An unknown output, or one with no number, fails before any packet is built.
            if (output == null || !output.Number.HasValue) return false;
            switch (react.Action)
            {
                case "ON":
                    // ON sends NEVER_NUMBER in the time field and OFF sends 0, both with count 0.
                    // They use the same packet type as ON_TIME.
                    cmd = new SetOutputState((byte)1, (int)output.Number, NEVER_NUMBER, 0);
                    break;
                case "OFF":
                    cmd = new SetOutputState((byte)1, (int)output.Number, 0, 0);
                    break;
                case "INVERSE":
                    cmd = new InverseOutputState((byte)1, (int)output.Number);
                    break;
                case "ON_TIME":
                    {
                        // Time and count from the react override the output's stored parameters,
                        // each one separately. A react carrying only _time therefore still uses
                        // the stored _count.
                        var toutput = react.ContainsParam("_time") ? react.GetParamAsInt32("_time") : output.Parameters.GetParamAsInt32("_time");
                        var count = react.ContainsParam("_count") ? react.GetParamAsInt32("_count") : output.Parameters.GetParamAsInt32("_count");
                        cmd = new SetOutputState((byte)1, (int)output.Number, toutput, count);
                    }
                    break;

                default:
                    // Any other action returns true without sending anything.
                    return true;
            }

            Packet resp = executeCommand(cmd, 3, _dataHolder.IsAllLogLevel);
            if (resp == null) return false;
            // Example: switching output 4 succeeds only if the reply starts with byte 4; no reply
            // gives false.
            return resp.Command[0] == (int)output.Number;
        }
        /// <summary>
        /// Stores new reader parameters and then pushes out only what changed. It returns false for
        /// an unknown reader and true otherwise.
        /// </summary>
        bool? handleSetParamsForReader(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) return false;

            // Each flag compares the incoming react with the reader's current parameter strings,
            // so all of them must be computed before the parameters are replaced below, or every
            // flag would be false. A change in number, 4RS use or active state calls for a full
            // configuration resend.
            var needReconnect =
                    react.GetParam("_number") != reader.Parameters.GetParam("_number") ||
                    react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs") ||
                    react.GetParam("_active") != reader.Parameters.GetParam("_active");
            var needApplyControllerSettings = react.GetParam("_readerConnectedCurrentThreshold") != reader.Parameters.GetParam("_readerConnectedCurrentThreshold");
            var needUpdateReaderSettings = react.GetParam("_redOffAtStandby") != reader.Parameters.GetParam("_redOffAtStandby") ||
                                            react.GetParam("_redOnAccessDenied") != reader.Parameters.GetParam("_redOnAccessDenied") ||
                                            react.GetParam("_greenAtStandby") != reader.Parameters.GetParam("_greenAtStandby") ||
                                            react.GetParam("_ledOffIfRelayOpen") != reader.Parameters.GetParam("_ledOffIfRelayOpen") ||
                                            react.GetParam("_redConstantlyOnIfArmed") != reader.Parameters.GetParam("_redConstantlyOnIfArmed") ||
                                            react.GetParam("_greenBlinkingWaitingPin") != reader.Parameters.GetParam("_greenBlinkingWaitingPin") ||
                                            react.GetParam("_readCsn") != reader.Parameters.GetParam("_readCsn");
            var needUpdateReaderTimezones = react.GetParam("_unBlockTimezoneId") != reader.Parameters.GetParam("_unBlockTimezoneId") ||
                                            react.GetParam("_blockTimezoneId") != reader.Parameters.GetParam("_blockTimezoneId");

            // Script changes are also detected against the old parameters, before they are
            // overwritten.
            bool needSendScripts = checkIfScriptsWereChanged(reader.Parameters, react);

            reader.Parameters = react;
            delayDissconnection(20, true);

            writeReaderSettings(reader);
            // The controller update is told whether any LED behaviour, CSN or timezone parameter
            // changed.
            updateReaderSettingsInController(needUpdateReaderSettings || needUpdateReaderTimezones);

            if (needSendScripts)
            {
                sendScripts();
            }

            // A reconnect-level change sends the full configuration and skips
            // applyControllerSettings. Only when no reconnect is needed does a threshold change
            // apply the controller settings on their own, each after a 100 ms pause.
            if (needReconnect)
            {
                Thread.Sleep(100);
                sendControllerCfg();
            }
            else if (needApplyControllerSettings)
            {
                Thread.Sleep(100);
                applyControllerSettings();
            }

            return true;
        }
        /// <summary>
        /// Records a reader command in the kdReaders table and flags the reader section of
        /// kdUpdateConf. A blocked or unknown-state reader gives null, and an unknown reader gives
        /// false.
        /// </summary>
        bool? sendReaderCommand(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) return false;
            if (reader.Active == ActiveState.BLOCKED || reader.Active == ActiveState.UNKNOWN) return null;

            try
            {
                using (var cmd = _dbConnection.CreateCommand())
                {
                    // Table and column names are constants. Only the action's code from
                    // READER_REACT_TO_CODE and the reader number are formatted in, and the user id
                    // is bound as @rozkaz_id. An action missing from that map throws and ends in
                    // the catch block.
                    cmd.CommandText = String.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
                        "kdReaders", "rozkaz", READER_REACT_TO_CODE[react.Action], "rozkaz_id", "numRdr", reader.Number);
                    cmd.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }

                // The result of marking the update column becomes the method's result.
                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", (int)CONF_UPDATE_COLUMNS.READER);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", e.ToString());
                // Any failure here closes all connections and raises link lost before returning
                // false.
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return false;
            }
        }

        /// <summary>
        /// Uploads the three firmware images named below from the react's path. All three WriteFile
        /// calls run before their results are combined, so each file is tried; the result is true
        /// if at least one upload worked.
        /// </summary>
        bool prepareUpdateReaders(Msg react)
        {
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);

            _dataHolder.SendCmdStartEvent(react, null);

            string path = react.GetParam("path");
            bool readerframware = WriteFile(path, "rdrFw.hex.cpt");
            bool keyframware = WriteFile(path, "rdrKeyFw.hex.cpt");
            bool iox16framware = WriteFile(path, "io16Fw.hex.cpt");

            return readerframware || keyframware || iox16framware;
        }

        /// <summary>
        /// Uploads one named file from the directory to the controller's _ip, over FTP or SSH
        /// depending on _use_ssh. A file that does not exist returns false without connecting.
        /// </summary>
        bool WriteFile(string directory, string fwName)
        {
            string file = Path.Combine(directory, fwName);
            bool writed = false;
            if (File.Exists(file))
            {
                string ftpServerIP = _dataHolder.Params.Value.GetParam("_ip");
                bool useSSH = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
                string sshPrivateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");

                // The stored private key may be Base64 text; if so it is decoded, otherwise it is
                // passed on unchanged.
                if (Base64.IsBase64(sshPrivateKey))
                {
                    sshPrivateKey = Base64.DecodeFrom64(sshPrivateKey);
                }

                var ftp = BaseFtpUtils.Create(ftpServerIP, useSSH, "ftp_user", sshPrivateKey);
                // A successful upload also sends an info message with the full local path.
                writed = ftp.CopyFileToFtp(fwName, directory);
                if (writed) _dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, file));
            }

            return writed;
        }

        /// <summary>
        /// Updates readers and then IO16 modules whose addresses fall within the configured start
        /// and end range, in ascending address order. It stops at the first failure and reports the
        /// interruption.
        /// </summary>
        bool updateAllReaders(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react, null);

            int minAddress = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_start_address");
            int maxAddress = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_end_address");
            // Readers are processed only when the start address is below 13.
            if (minAddress < 13)
            {
                foreach (Reader reader in findAllReaders().Where(x => ((Reader)x).Number >= minAddress && ((Reader)x).Number <= maxAddress).OrderBy(x => ((Reader)x).Number))
                {
                    if (reader != null && updateReaderFirmware(reader) == false)
                    {
                        reader.SendInfoMessage(Resources.ReaderUpdateAborted);
                        _dataHolder.SendInfoMessage(Resources.UpdateReadersInterrupted);
                        return false;
                    }
                }
            }

            // End addresses above MAX_READER_ADDR reach IO16 modules. Both bounds are rebased by
            // subtracting MAX_READER_ADDR, and a start at or below that limit becomes 1. Example:
            // start MAX_READER_ADDR + 2 and end MAX_READER_ADDR + 5 update IO16 modules 2 to 5.
            if (maxAddress > MAX_READER_ADDR)
            {
                minAddress = Math.Max(1, minAddress - MAX_READER_ADDR);
                maxAddress = maxAddress - MAX_READER_ADDR;
                foreach (IoxWinda iox in findAllIoxWindas().Where(x => ((IoxWinda)x).Number >= minAddress && ((IoxWinda)x).Number <= maxAddress).OrderBy(x => ((IoxWinda)x).Number))
                {
                    if (iox != null && updateIo16Firmware(iox) == false)
                    {
                        iox.SendInfoMessage(Resources.ReaderUpdateAborted);
                        _dataHolder.SendInfoMessage(Resources.UpdateReadersInterrupted);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Entry point for a single-reader update react; any failure, including an unknown reader,
        /// returns false, and a known reader also gets an abort message.
        /// </summary>
        bool? updateReaderFirmware(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react, null);

            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null) return false;
            if (updateReaderFirmware(reader) == true) return true;
            reader.SendInfoMessage(Resources.ReaderUpdateAborted);
            return false;
        }

        /// <summary>
        /// Runs the whole update for one reader. _autoReaderFwVersionUpdate is cleared at the start
        /// and set again only on success, so every failure path leaves it false.
        /// </summary>
        bool updateReaderFirmware(Reader reader)
        {
            delayDissconnection(0, true);
            _autoReaderFwVersionUpdate = false;

            reader.SendInfoMessage(String.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));

            // An inactive reader in the reader address range, or a Wiegand reader, counts as done
            // without any update.
            if (reader.Parameters.GetParamAsInt32("_active") < 1 && (reader.Number < MAX_READER_ADDR + 1))
            {
                return true;
            }

            if (reader.Parameters.GetParam("_FwVersion") == "WiegandRdr")
            {
                return true;
            }

            // The retry declaration starts from the _marker value, but a known old firmware
            // version overrides it: above 500 turns it on, anything else turns it off.
            bool declareMechanismRetries = reader.Parameters.GetParam("_marker") == "CYROVEX_READER_K";
            int? oldFwVersion = getPeripheralFwVersionNumber(reader);
            if (oldFwVersion != null)
            {
                Program.Log.DebugFormat("Old firmware version: {0}", oldFwVersion);
                declareMechanismRetries = oldFwVersion > 500;
            } 


            // The flag controls how the hex file path is set on the FTP server. If setting the
            // path fails, the update ends at once.
            if (!SetPeripheralUpdateHexFilePathOnFtp(reader, declareMechanismRetries))
            { 
                reader.SendInfoMessage(Resources.SetReaderUpdateHexFilePathOnFtpError);
                return false;
            }
            
            // A setting of 0 falls back to baud code 2 and frame length 10.
            int baudrate = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate") == 0 ? 2 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_baudrate");
            int frameLength = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length") == 0 ? 10 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length");
            // This progress answer sequence triggers a baud rate switch instead of a shorter
            // frame.
            List<byte> executeCmdAnswers = new List<byte>{ 3, 248, 0 };
            // If the max attempts setting is 0 the loop never runs; updateResult stays null and
            // the update fails.
            int maxAttempts = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_max_attempts");
            
            bool? updateResult = null;
            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                if (checkForCancelUpdate("READERS_UPDATE_CANCEL"))
                {
                    return false;
                }

                reader.SendInfoMessage(String.Format(Resources.UpdateAttempt, attempt, maxAttempts));
                List<byte> answers;
                updateResult = singleUpdatePeripheralFirmwareCycle(reader, baudrate, frameLength, out answers);
                ((BaseChild)reader).UpdateState(LinkState.LINK_LOST);

                // Null means the cycle never started or was cancelled, which ends the whole update
                // with no further attempts.
                if (updateResult == null) return false; // HARD EXIT
                waitForperipheralReconnection(reader);
                if (updateResult == true && reader.IsConnected() == true) break;

                Program.Log.DebugFormat("Updating progress answers: {0}", ByteUtils.ArrayToHexString(answers));
                // When the answers are exactly 3, 248, 0, the baud code toggles between 2 and 4
                // and the frame length is kept. Any other baud code never toggles.
                if (answers.SequenceEqual(executeCmdAnswers) && (baudrate == 2 || baudrate == 4))
                {
                    //SMALL TRICK - if controller not response for updatepacket we can repaet untiil success something like pingpacket check 
                    Program.Log.Debug("NO_ANSWER_BOOTLOADER_VERSION - try to repeat with different baudrate");
                    if (baudrate == 2)
                    {
                        baudrate = 4;
                        continue;    
                    }
                    if (baudrate == 4)
                    {
                        baudrate = 2;
                        continue;
                    }
                }

                // Otherwise each failed attempt shortens the frame by one, down to 1: 10 gives 9,
                // 3 gives 2, and 2 or 1 gives 1.
                frameLength = frameLength > 2 ? frameLength - 1 : 1;
            }
            // Even a successful cycle counts only if the reader is connected. The firmware info is
            // then read again and reported.
            if (reader.IsConnected() != true)
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }
            readPeripheralFwInfo(false);
            reader.SendInfoMessage(String.Format(Resources.InfoFwReader, reader.Parameters.GetParam("_FwVersion")));

            // Receives the version read before the update; the connection is checked again after
            // this step.
            convertKeyInReaderIfNeeded(reader, oldFwVersion);

            if (reader.IsConnected() != true) 
            {
                reader.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            // A non-true result here means every attempt ran out without success.
            if (updateResult != true) return false;
            Program.Log.Info("Update reader COMPLETED. Controller ready to update next reader.");
            _autoReaderFwVersionUpdate = true;
            return true;
        }


        /// <summary>
        /// Entry point for a single IO16 update react; an unknown module or a failed update returns
        /// false.
        /// </summary>
        bool? updateIo16Firmware(Msg react)
        {
            _dataHolder.SendCmdStartEvent(react, null);

            IoxWinda iox = findChild<IoxWinda>(react.SourceId);
            if (iox == null) return false;
            if (updateIo16Firmware(iox) == true) return true;

            iox.SendInfoMessage(Resources.ReaderUpdateAborted);
            return false;
        }

        /// <summary>
        /// Follows the same flow as the reader update, with these differences: no skip for inactive
        /// or Wiegand devices, no retry declaration flag, a fixed starting baud code 4, and a baud
        /// switch triggered by the answers 2, 3, 248.
        /// </summary>
        bool updateIo16Firmware(IoxWinda iox)
        {
            delayDissconnection(0, true);
            _autoReaderFwVersionUpdate = false;

            iox.SendInfoMessage(String.Format(Resources.InfoFwIo16, iox.Parameters.GetParam("_FwVersion")));

            int? oldFwVersion = getPeripheralFwVersionNumber(iox);
            if (oldFwVersion != null)
            {
                Program.Log.DebugFormat("Old firmware version: {0}", oldFwVersion);
            }

            if (!SetPeripheralUpdateHexFilePathOnFtp(iox, false))
            {
                iox.SendInfoMessage(Resources.SetReaderUpdateHexFilePathOnFtpError);
                return false;
            }

            int baudrate = 4;
            int frameLength = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length") == 0 ? 10 : _dataHolder.Params.Value.GetParamAsInt32("_reader_update_frame_length");
            List<byte> executeCmdAnswers = new List<byte> { 2, 3, 248 };
            int maxAttempts = _dataHolder.Params.Value.GetParamAsInt32("_reader_update_max_attempts");

            bool? updateResult = null;
            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                if (checkForCancelUpdate("CANCEL_UPDATE_IO16_FIRMWARE"))
                {
                    return false;
                }

                iox.SendInfoMessage(String.Format(Resources.UpdateAttempt, attempt, maxAttempts));
                List<byte> answers;
                updateResult = singleUpdatePeripheralFirmwareCycle(iox, baudrate, frameLength, out answers);
                iox.UpdateState(LinkState.LINK_LOST);

                if (updateResult == null) return false; // HARD EXIT
                waitForperipheralReconnection(iox);
                if (updateResult == true && iox.IsConnected() == true) break;

                Program.Log.DebugFormat("Updating progress answers: {0}", ByteUtils.ArrayToHexString(answers));
                if (answers.SequenceEqual(executeCmdAnswers) && (baudrate == 2 || baudrate == 4))
                {
                    //SMALL TRICK - if controller not response for updatepacket we can repaet untiil success something like pingpacket check 
                    Program.Log.Debug("NO_ANSWER_BOOTLOADER_VERSION - try to repeat with different baudrate");
                    if (baudrate == 2)
                    {
                        baudrate = 4;
                        continue;
                    }
                    if (baudrate == 4)
                    {
                        baudrate = 2;
                        continue;
                    }
                }

                frameLength = frameLength > 2 ? frameLength - 1 : 1;
            }

            if (iox.IsConnected() != true)
            {
                iox.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            readPeripheralFwInfo(false);
            iox.SendInfoMessage(String.Format(Resources.InfoFwIo16, iox.Parameters.GetParam("_FwVersion")));

            if (iox.IsConnected() != true)
            {
                iox.SendInfoMessage(Resources.UnableReaderConnection);
                return false;
            }

            if (updateResult != true) return false;

            Program.Log.Info("Update IO16 COMPLETED. Controller ready to update next IO16.");
            _autoReaderFwVersionUpdate = true;
            return true;
        }


        /// <summary>
        /// Starts one bootloader run and polls its progress until a final status. Null means the
        /// run never started or was cancelled. False means a failed progress poll, a timeout or an
        /// error status. A final status 0 returns the verdict from getResponseDescription. answers
        /// collects byte 1 of each changed progress reply.
        /// </summary>
        bool? singleUpdatePeripheralFirmwareCycle(BaseChild peripheral, int baudrate, int frameLength, out List<byte> answers)
        {
            answers = new List<byte>();

            // IO16 modules are addressed past the reader range when GetPicVersion returns "1";
            // otherwise the raw number is sent.
            var peripheralNumber = peripheral.Number + ((peripheral is IoxWinda && GetPicVersion() == "1") ? MAX_READER_ADDR : 0);
            peripheral.SendInfoMessage(String.Format("{0} ({1})", Resources.UpdateReaderStarted, String.Format(Resources.BootloaderFrameLength, frameLength, getBaudrateSpeedStr(baudrate))));
            Packet cmd = new UpdateReaderFirmwarePacket(1, (byte)peripheralNumber, (byte)baudrate, (byte)frameLength);
            Packet resp = executeCommand(cmd, 3, _dataHolder.IsAllLogLevel);

            Program.Log.DebugFormat("Update reader firmware command: {0}", ByteUtils.ArrayToHexString(cmd.Command));
            if (resp == null)
            {
                peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToStartReaderFirmwareUpdating, String.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(cmd.Command))));
                return null;
            }
            if (resp.Command.Length == 0)
            {
                peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToStartReaderFirmwareUpdating, String.Format(Resources.BadResponseForCommand, ByteUtils.ArrayToHexString(cmd.Command))));
                return null;
            }
            Program.Log.DebugFormat("Update peripheral firmware response: {0}", ByteUtils.ArrayToHexString(resp.Command));

            // A nonzero first byte in the start reply is an error code, turned into text by
            // getErrorDescription.
            if (resp.Command[0] != 0)
            {
                peripheral.SendInfoMessage(getErrorDescription(resp.Command[0]));
                return null;
            }

            Program.Log.InfoFormat("Updating peripheral number {0} started. Wait for finish...", peripheral.Number);
            peripheral.UpdateState(LinkState.UPDATING);
            var lastAnswer = resp.Command;
            // The ten-minute deadline is counted from the start of the run, not from the last
            // change, and is checked after each poll that gets a reply.
            DateTime breakUpdate = DateTime.Now.AddMinutes(10);
            while (true)
            {
                // Waits MIN_VIRTUAL_READER_NUMBER milliseconds between progress polls.
                Thread.Sleep(MIN_VIRTUAL_READER_NUMBER);
                // Cancellation here checks "READER_UPDATE_CANCEL" as well as the per-attempt
                // cancel name used by the reader or IO16 loop for this peripheral.
                if (checkForCancelUpdate("READER_UPDATE_CANCEL") ||
                    checkForCancelUpdate(peripheral is IoxWinda ? "CANCEL_UPDATE_IO16_FIRMWARE" : "READERS_UPDATE_CANCEL")) return null;

                cmd = new CheckProgressUpdateReaderFirmwarePacket(1);
                if (_dataHolder.IsAllLogLevel) Program.Log.DebugFormat("Check peripheral firmware update process command: {0}", ByteUtils.ArrayToHexString(cmd.Command)); 
                resp = executeCommand(cmd, 10, _dataHolder.IsAllLogLevel);
                if (resp == null)
                {
                    peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToCheckReaderFirmwareUpdatingProgress, String.Format(Resources.NoResponseForCommand, ByteUtils.ArrayToHexString(cmd.Command))));
                    return false;
                }
                if (resp.Command.Length == 0)
                {
                    peripheral.SendInfoMessage(String.Format("{0} {1}", Resources.FailedToCheckReaderFirmwareUpdatingProgress, String.Format(Resources.BadResponseForCommand, ByteUtils.ArrayToHexString(cmd.Command))));
                    return false;
                }
                if (_dataHolder.IsAllLogLevel) Program.Log.DebugFormat("Check peripheral firmware update process response: {0}", ByteUtils.ArrayToHexString(resp.Command));

                if (DateTime.Now > breakUpdate)
                {
                    peripheral.SendInfoMessage(Resources.BreakingUpdateNoProgress);
                    return false;
                }

                // Identical repeated replies are ignored, so only changes in state are reported
                // and added to answers.
                if (!lastAnswer.SequenceEqual(resp.Command))
                {
                    lastAnswer = resp.Command;
                    answers.Add(resp.Command[1]);
                    string description;
                    bool isGoodResponse = getResponseDescription(resp.Command, out description);
                    // First byte 0 is final, and 1 to 3 are progress states that only send
                    // messages. Any other value leaves the loop and is reported as an error code.
                    if (resp.Command[0] == 0)
                    {
                        peripheral.SendInfoMessage(String.Format("{0} | {1}", Resources.NothingWriting, description));
                        // Example: a final reply 0, 248, 0 adds 248 and then 0 to answers.
                        if (resp.Command[1] == 248) answers.Add(resp.Command[2]);
                        return isGoodResponse;
                    }
                    else if (resp.Command[0] == 1)
                    {
                        peripheral.SendInfoMessage(String.Format("{0}", Resources.UpdateInitialization));
                    }
                    else if (resp.Command[0] == 2)
                    {
                        peripheral.SendInfoMessage(String.Format("{0}", description));
                    }
                    else if (resp.Command[0] == 3)
                    {
                        peripheral.SendInfoMessage(String.Format("{0} | {1}", Resources.UpdateApplicationStopped, description));
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Reached only through the break above, with the unexpected status byte as the error
            // code.
            peripheral.SendInfoMessage(getErrorDescription(resp.Command[0]));
            return false;
        }

        /// <summary>
        /// Looks for a pending react with the given action name. If one is found, it is answered
        /// with a success result and true is returned to signal cancellation.
        /// </summary>
        bool checkForCancelUpdate(string cancelReact)
        {
            var cancelUpdateReact = _dataHolder.Reacts.FirstOrDefault(x => x.Action == cancelReact);
            if (cancelUpdateReact == null) return false;
            _dataHolder.SendCommandResult(cancelUpdateReact, true, null, null, null);
            return true;
        }

        /// <summary>
        /// Runs up to four rounds of an 8-second sleep followed by a forced state refresh, about 32
        /// seconds at most, and stops early once the peripheral is connected. Callers check
        /// IsConnected themselves afterwards.
        /// </summary>
        void waitForperipheralReconnection(BaseChild peripheral)
        {
            for (int i = 1; i <=4; i++)
            {
                Program.Log.InfoFormat("Read events and states during waiting peripheral reconnection. peripheral {0}, attempt {1}, IsConnected = {2}", peripheral.IntellectId, i, peripheral.IsConnected());
                Thread.Sleep(8000);
                _forceUpdateState = true;
                ReadEventsAndUpdateStates();
                if (peripheral.IsConnected() == true)
                {
                    Program.Log.InfoFormat("Reader {0} is connected (attempt {1})", peripheral.IntellectId, i);
                    break;
                }
            }
        }
        /// <summary>
        /// Turns a baud code into a speed text, for example 4 gives "57600"; unknown codes are
        /// shown as the bare number.
        /// </summary>
        string getBaudrateSpeedStr(int baudrate)
        {
            switch (baudrate)
            {
                case 1: return "9600";
                case 2: return "19200";
                case 3: return "38400";
                case 4: return "57600";
                case 5: return "115200";
                default: return baudrate.ToString();

            }
        }

        /// <summary>
        /// Byte 1 of a progress reply is the step code. Codes 0 to 6 and 10 return true, while 248
        /// to 255 and unknown codes return false, and code 10 puts byte 2 into its message. This
        /// boolean becomes the cycle result when the status byte is 0.
        /// </summary>
        bool getResponseDescription(byte[] resp, out string responseDescription)
        {
            switch (resp[1])
            {
                case 0: responseDescription = Resources.UpdateApplicationNotRunning; return true;
                case 1: responseDescription = Resources.UpdateInitialization; return true;
                case 2: responseDescription = Resources.ReaderReset; return true;
                case 3: responseDescription = Resources.BootloaderVersionRequest; return true;
                case 4: responseDescription = Resources.MemoryCleaning; return true;
                case 5: responseDescription = Resources.WritingStarted; return true;
                case 6: responseDescription = Resources.UpdateSucceeded; return true;
                case 10: responseDescription = String.Format(Resources.FirmwareUpdate, resp[2]); return true;
                case 255: responseDescription = Resources.InvalidFrameLength; return false;
                case 254: responseDescription = Resources.InvalidArgumentsList; return false;
                case 253: responseDescription = Resources.MissingHexFile; return false;
                case 252: responseDescription = Resources.HexFileCannotBeOpened; return false;
                case 251: responseDescription = Resources.WrongHexFileLength; return false;
                case 250: responseDescription = Resources.ComPortCannotBeOpened; return false;
                case 249: responseDescription = Resources.HexFileReadingError; return false;
                case 248: responseDescription = Resources.NoReaderResponse; return false;
                default: responseDescription = String.Format(Resources.UnknownB1Response, resp[1].ToString()); return false;
            }
        }
        /// <summary>
        /// Codes 225 to 230 have fixed texts; any other code gives a generic message that includes
        /// the number.
        /// </summary>
        string getErrorDescription(byte errorCode)
        {
            switch (errorCode)
            {
                case 225: return Resources.WrongReaderUpdateSubcommand;
                case 226: return Resources.WrongReaderAddressUpdateInterrupted;
                case 227: return Resources.WrongReaderUpdateBoudrate;
                case 228: return Resources.MissingUpdateFile;
                case 229: return Resources.NotProductionMode;
                case 230: return Resources.MissingClientBootloaderApk;
                default: return String.Format(Resources.UnknownErrorCode, errorCode);
            }
        }
    }

}
