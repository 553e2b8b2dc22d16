/*
 * Turns reacts (incoming Msg commands) for readers, zones, the elevator group and scripts into
 * database writes through _dbConnection or into packets sent with executeCommand, and reports each
 * outcome with _dataHolder.SendCommandResult unless the react is marked silent. Reader settings
 * are flattened from reader.Parameters into one kdReaders row plus the reader's axxAccessLevelItem
 * rows, and deactivation resets those rows to fixed values. Operator decisions on access and zone
 * requests are matched against the pending lists _accessRequestList and
 * _onlineModeZoneRequestsToOperator and removed once answered. Handlers return true, false or
 * null, and the null is passed on to the result message unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        //Для считывателя
        private void writeReaderSettings(Reader reader)
        {
            // A missing or non-numeric parameter yields 0, so "abc" or an empty value writes
            // blockTimezoneId = 0.
            var blockTimezoneId = 0;
            if(int.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId) == false)
                blockTimezoneId = 0;

            var unBlockTimezoneId = 0;
            if (int.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezoneId) == false)
                unBlockTimezoneId = 0;

            // A value of 0 here is written as SQL NULL in the update below, not as 0.
            var pinOnOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
            // With _ignore_link_lost set, the threshold is 0 whatever else is configured;
            // otherwise a configured 0 becomes 5, and any other value is kept, so 0 → 5 and 12 →
            // 12.
            var connectedThreshold = reader.Parameters.GetParamAsBool("_ignore_link_lost") ? 0 : reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0 ? 5 : reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold");
            // Eight boolean options are packed into bits 0 to 7 of one integer, starting from 0;
            // with only _redOffAtStandby (bit 0) and _readCsn (bit 6) set, configBits is 1 + 64 =
            // 65.
            int configBits = JaldeRen.BitUtils.SetBit(0, 0, reader.Parameters.GetParamAsBool("_redOffAtStandby"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 1, reader.Parameters.GetParamAsBool("_redOnAccessDenied"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 2, reader.Parameters.GetParamAsBool("_greenAtStandby"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 3, reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 4, reader.Parameters.GetParamAsBool("_redConstantlyOnIfArmed"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 5, reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 6, reader.Parameters.GetParamAsBool("_readCsn"));
            configBits = JaldeRen.BitUtils.SetBit(configBits, 7, reader.Parameters.GetParamAsBool("_revert_reader_tamper_logic"));

            // The NFC reader id goes into the upper 16 bits, the client id is OR-ed into the lower
            // bits, and bit 15 then carries _nfcRequireUnlockedDevice; reader id 2, client id 7
            // and the flag set give 131072 + 7 + 32768 = 163847.
            var nfcClientCode = reader.Parameters.GetParamAsInt32("_nfcReaderId") << 16;
            nfcClientCode |= reader.Parameters.GetParamAsInt32("_nfcClientId");
            nfcClientCode = JaldeRen.BitUtils.SetBit(nfcClientCode, 15, reader.Parameters.GetParamAsBool("_nfcRequireUnlockedDevice"));

            // Values 2 to 9 collapse to 1, while 0, 1 and anything from 10 up pass through, so 5 →
            // 1 and 10 → 10.
            var onlineModeState = reader.Parameters.GetParamAsInt32("_onlineComEnable");
            if (onlineModeState > 1 && onlineModeState < 10)
                onlineModeState = 1;

            using (var command = _dbConnection.CreateCommand())
            {
                // The placeholders run in pairs, {1} = {2} through {85} = {86}, giving 43 SET
                // columns, and {87} = {88} is the WHERE clause. Each pair must match the position
                // of its column name and value in the argument list, so adding a column means
                // adding two placeholders and two arguments at the same place. Numeric values are
                // formatted straight into the text, the literal NULL is used for pinOnOtherReader,
                // otherEventForButton and an empty NFC key, and raw string parameters go through
                // the @ placeholders bound below.
                command.CommandText =
                    string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14},
							{15} = {16},
							{17} = {18},
							{19} = {20},
							{21} = {22},
							{23} = {24},
							{25} = {26},
							{27} = {28},
							{29} = {30},
							{31} = {32},
							{33} = {34},
							{35} = {36},
							{37} = {38},
							{39} = {40},
							{41} = {42},
							{43} = {44},
							{45} = {46},
							{47} = {48},
							{49} = {50},
							{51} = {52},
							{53} = {54},
							{55} = {56},
							{57} = {58},
							{59} = {60},
							{61} = {62},
							{63} = {64},
							{65} = {66},
							{67} = {68},
							{69} = {70},
							{71} = {72},
							{73} = {74},
							{75} = {76},
							{77} = {78},
							{79} = {80},
							{81} = {82},
							{83} = {84},
							{85} = {86}
							WHERE {87} = {88}",
                        "kdReaders",
                        "aktywny", "@aktywny",
                        "numer_wyjscia_rygiel", "@numer_wyjscia_rygiel",
                        "numer_wyjscia_alarm", "@numer_wyjscia_alarm",
                        "czas_rygla", "@czas_rygla",
                        "czas_alarmu", "@czas_alarmu",
                        "czas_na_zamkniecie_drzwi", "@czas_na_zamkniecie_drzwi",
                        "numer_wejscia_kontaktron", "@numer_wejscia_kontaktron",
                        "numer_wejscia_przycisk", "@numer_wejscia_przycisk",
                        "kod_zdarzenia_upr", "@kod_zdarzenia_upr",
                        "waitOnPass_En", reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
                        "waitOnPass_LogWait", reader.Parameters.GetParamAsInt32("_wait_for_pass"),
                        "waitOnPass_LogNotPass", reader.Parameters.GetParamAsInt32("_access_without_pass"),
                        "waitOnPass_Time", reader.Parameters.GetParamAsInt32("_output_time"),
                        "beepOnAlarm", reader.Parameters.GetParamAsInt32("_beepOnAlarm"),
                        "czas_na_zamkniecie_log_delay", reader.Parameters.GetParamAsInt32("_delay_for_log"),
                        "beepOnAccessGranted", reader.Parameters.GetParamAsInt32("_beepOnAccessGranted"),
                        "czas_na_zamkniecie_drzwi_otwarcie_na_stale", reader.Parameters.GetParamAsInt32("_hold_time_when_unlocked"),
                        "elevatorRdr", isItElevatorReader(reader),
                        "alarmAndLogOnForceDoor", reader.Parameters.GetParamAsInt32("_alarmAndLogOnForceDoor"),
                        "closeRelayAfterOpenOrClose", reader.Parameters.GetParamAsInt32("_closeRelayAfterOpenOrClose"),
                        "closeRelayDelayTime", reader.Parameters.GetParamAsInt32("_closeRelayDelayTime"),
                        "cancelAlarmsIfPossible", reader.Parameters.GetParamAsInt32("_cancelAlarmsIfPossible"),
                        "blockTimezoneId", blockTimezoneId,
                        "unBlockTimezoneId", unBlockTimezoneId,
                        "onlineComEnable", onlineModeState,
                        "onlineComReqTime", reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
                        "onlineComWhatToDoAfterTime", reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
                        "pinOnOtherReader", pinOnOtherReader == 0 ? "NULL" : pinOnOtherReader.ToString(),
                        "readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
                        "rcpDefaultMode", "@rcpDefaultMode",
                        "readerConnectedCurrentThreshold", connectedThreshold,
                        "accessForAllCards", reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
                        "bistableMode", "0",
                        "evacuationInput", reader.Parameters.GetParamAsInt32("_evacuationInput"),
                        "otherEventForButton", "NULL",
                        "configBits", configBits,
                        "nfcActive", reader.Parameters.GetParamAsInt32("_nfcActive"),
                        "nfcClientId", nfcClientCode,
                        "nfcAndroidAppId", GetAndroidAppId(reader.Parameters.GetParamAsInt32("_nfcMode")),
                        "nfcKeys", string.IsNullOrWhiteSpace(reader.Parameters.GetParam("_nfcKey")) ? "NULL" : "@nfcKeys",
                        "numer_wyjscia_rygiel_2", reader.GetOutput2Number(),
                        "disabledFactor", reader.GetMultiplyFactor(),
                        "sswinAlarmTime", reader.Parameters.GetParamAsInt32("_alarm_time_ias"),
                        "numRdr", "@numRdr");
                // These values are bound as the raw parameter strings, and @numRdr (from _number)
                // selects which kdReaders row is updated.
                command.Parameters.AddWithValue("@aktywny", reader.Parameters.GetParam("_active"));
                command.Parameters.AddWithValue("@numer_wyjscia_rygiel", reader.Parameters.GetParam("_output"));
                command.Parameters.AddWithValue("@numer_wyjscia_alarm", reader.Parameters.GetParam("_alarm_output"));
                command.Parameters.AddWithValue("@czas_rygla", reader.Parameters.GetParam("_output_time"));
                command.Parameters.AddWithValue("@czas_alarmu", reader.Parameters.GetParam("_alarm_output_time"));
                command.Parameters.AddWithValue("@czas_na_zamkniecie_drzwi", reader.Parameters.GetParam("_hold_time"));
                command.Parameters.AddWithValue("@numer_wejscia_kontaktron", reader.Parameters.GetParam("_input"));
                command.Parameters.AddWithValue("@numer_wejscia_przycisk", reader.Parameters.GetParam("_button"));
                command.Parameters.AddWithValue("@kod_zdarzenia_upr", reader.Parameters.GetParam("_acc_in_event"));
                // A TNA reader gets the same event code as kod_zdarzenia_upr as its default mode,
                // and any other reader gets "0".
                command.Parameters.AddWithValue("@rcpDefaultMode", reader.Parameters.GetParamAsBool("_isTNAReader") ? reader.Parameters.GetParam("_acc_in_event") : "0");
                command.Parameters.AddWithValue("@numRdr", reader.Parameters.GetParam("_number"));
                // The binding is added in every case, but the text only references @nfcKeys when
                // the key is not blank.
                command.Parameters.AddWithValue("@nfcKeys", reader.Parameters.GetParam("_nfcKey"));

                // A second statement is appended to the same command text, so both updates go out
                // in one ExecuteNonQueryAndLog call; it sets UsePinCard on every access-level item
                // whose ReaderAddress equals reader.Number.
                command.CommandText +=
                    string.Format(@";
UPDATE {0} SET {1} = {2} WHERE {3}={4};",
                    "axxAccessLevelItem",
                    "UsePinCard", reader.Parameters.GetParamAsInt32("_pin"),
                    "ReaderAddress", reader.Number);

                DbUtils.ExecuteNonQueryAndLog(command);
                // The in-memory state follows _active cast to ActiveState and is reached only
                // after the execute call returns without throwing.
                reader.UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));
            }
        }

        /// <summary>
        /// _nfcMode 1 and 2 each map to their own fixed id, and every other value, including 0 and
        /// negatives, maps to a third one.
        /// </summary>
        private long GetAndroidAppId(int nfcMode)
        {
            switch (nfcMode)
            {
                case 1:
                    return 45319683226011313;
                case 2:
                    return 45319683226011314;
                default:
                    return 45319683226011319;
            }
        }

        /// <summary>
        /// Returns the KoneReaderType as an int for the elevatorRdr column. A non-empty
        /// _dop_cop_type decides on its own: _kone_type 4 gives MODERNIZE, then the exact text
        /// "MELSANIA_KONE_GROUP_DOP" gives DOP, and any other text gives COP. With the type empty,
        /// the reader is WINDA if any virtual reader of any IoxWinda names it in _reader_id, and
        /// NORMAL_READER otherwise. For example, _kone_type 4 with an empty _dop_cop_type does not
        /// give MODERNIZE; it goes on to the scan.
        /// </summary>
        private int isItElevatorReader(Reader reader)
        {
            int koneType = reader.Parameters.GetParamAsInt32("_kone_type");
            var cop_type = reader.Parameters.GetParam("_dop_cop_type");
            if (string.IsNullOrEmpty(cop_type) == false)
            {
                if (koneType == 4)
                    return (int)KoneReaderType.MODERNIZE;
                else if (cop_type == "MELSANIA_KONE_GROUP_DOP")
                    return (int)KoneReaderType.DOP;

                return (int)KoneReaderType.COP;
            }

            // The scan compares the reader's IntellectId with each virtual reader's _reader_id and
            // stops at the first match.
            foreach (IoxWinda iox in findAllIoxWindas())
            {
                foreach (var vrapair in iox.VirtualReaders)
                {
                    if (reader.IntellectId == vrapair.Value.Parameters.GetParam("_reader_id"))
                        return (int)KoneReaderType.WINDA;
                }
            }

            return (int)KoneReaderType.NORMAL_READER;
        }

        /// <summary>
        /// Resets 14 columns of the kdReaders row for this reader number to fixed values (zeros and
        /// a NULL pinOnOtherReader). Columns it does not list, such as the NFC settings and the
        /// times, keep their values, and everything is formatted inline without bound parameters.
        /// </summary>
        private void deactivateReader(int number)
        {
            using (var command = _dbConnection.CreateCommand())
            {
                command.CommandText =
                    string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14},
							{15} = {16},
							{17} = {18},
							{19} = {20},
							{21} = {22},
							{23} = {24},
							{25} = {26},
							{27} = {28} 
							WHERE {29} = {30}",
                        "kdReaders",
                        "aktywny", 0,
                        "numer_wejscia_kontaktron", 0,
                        "numer_wejscia_przycisk", 0,
                        "numer_wyjscia_alarm", 0,
                        "numer_wyjscia_rygiel", 0,
                        "blockTimezoneId", 0,
                        "unBlockTimezoneId", 0,
                        "rcpDefaultMode", 0,
                        "onlineComEnable", 0,
                        "pinOnOtherReader", "NULL",
                        "readerMode", 0,
                        "evacuationInput", 0,
                        "configBits", 0,
                        "numer_wyjscia_rygiel_2", 0,
                        "numRdr", number);

                DbUtils.ExecuteNonQueryAndLog(command);
            }
        }

        //Для входа
        private void deactivateInput(int number)
        {
            // Resets the sensorsNas row for one input number: configuration, reader block bits,
            // action and delays go to 0, while sensitivity is set to 80 instead.
            using (var command = _dbConnection.CreateCommand())
            {
                command.CommandText =
                    string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}",
                        "sensorsNas",
                        "konfWej", 0,
                        "blockRdrBits", 0,
                        "sensitivity", 80,
                        "action", 0,
                        "entry_delay", 0,
                        "exit_delay", 0,
                        "numerWej", number
                    );
                DbUtils.ExecuteNonQueryAndLog(command);
            }
        }

        /// <summary>
        /// Dispatches one reader react by its Action and reports the result afterwards. INIT,
        /// DISABLE_OBJ, DELETE and unlisted actions leave the result null. UPDATE_PARAMS and
        /// UPDATE_READER_FIRMWARE return early, the first without sending a result and the second
        /// after sending its own result.
        /// </summary>
        private void handleReaderReact(Msg react)
        {
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }
            bool? result = null;
            // For DELETE, the database row is deactivated before the switch removes the child,
            // because after removal findChild would no longer return the reader.
            if (react.Action == "DELETE")
            {
                var reader = findChild<Reader>(react.SourceId);
                if (reader != null)
                {
                    deactivateReader(reader.Number.Value);
                }
            }

            switch (react.Action)
            {
                case "INIT":
                    // Nothing here checks for an existing child with the same source, so each INIT
                    // appends one more child.
                    var child = _childFactory.Create(react, _eventSender);
                    _children.Add(child);
                    break;
                case "SET_PARAMS":
                    // SET_PARAMS for a source that is not a known reader reports false instead of
                    // calling the handler.
                    if (findChild<Reader>(react.SourceId) != null)
                        result = handleSetParamsForReader(react);
                    else
                        result = false;
                    break;
                case "DISABLE_OBJ":
                case "DELETE":
                    // DISABLE_OBJ and DELETE both drop the reader from _children, but only DELETE
                    // also reset its database row above; a missing reader is a no-op with a null
                    // result.
                    var readerr = findChild<Reader>(react.SourceId);
                    if (readerr == null)
                        break;
                    _children.Remove(readerr);
                    break;
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                case "UNLOCK":
                    // The five door actions share one sender and report its result.
                    result = sendReaderCommand(react);
                    break;
                case "UPDATE_READER_FIRMWARE":
                    // The start time is taken before the update runs, so the reported progress
                    // covers the whole update. The result is sent here, so this action skips the
                    // silent check below.
                    var startProgressTime = (DateTime?)DateTime.Now;
                    result = updateReaderFirmware(react);
                    _dataHolder.SendCommandResult(react, result, null, null, startProgressTime);
                    return;

                case "RESTART_READER":
                    result = restartReader(react);
                    break;

                case "WRITE_NFC_KEY":
                    result = writeNfcKeys(react);
                    break;

                case "ALLOW_ACCESS":
                case "PROHIBIT_ACCESS":
                    // A null result means no pending access request matched. The same react is
                    // then tried as an answer to a pending zone arm or disarm request, and if that
                    // also finds nothing the result stays null.
                    result = handleRequestAccessReact(react);
                    if (result != null)
                        break;

                    result = handleZoneRequestResponse(react);
                    break;
                case "DELAY_ACCESS_REQUEST":
                    result = handleDelayAccessRequest(react);
                    break;
                case "EMULATE_PASS":
                    result = handleEmulatePass(react);
                    break;
                case "CLEAR_ALARMS":
                    result = clearAlarms(react);
                    break;

                case "CONVERT_KEYS_A2B":
                    // A2B converts keys FROM_OLD_TO_NEW and B2A converts them FROM_NEW_TO_OLD.
                    result = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW);
                    break;
                case "CONVERT_KEYS_B2A":
                    result = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_NEW_TO_OLD);
                    break;
                case "SET_LED_BEEP":
                    result = setReaderLedsAndBeep(react);
                    break;
            }

            // A silent react has already been carried out; only the result message is left out.
            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, result, null, null, null);
        }

        /// <summary>
        /// A react is silent only if it has a "silent" parameter that is either "NO_EVENT" or reads
        /// as boolean true; with the parameter absent it is always reported.
        /// </summary>
        private static bool IsSilentReact(Msg react)
        {
            var silentParamName = "silent";
            return react.ContainsParam(silentParamName) && (react.GetParam(silentParamName) == "NO_EVENT" || react.GetParamAsBool(silentParamName));
        }

        /// <summary>
        /// A SourceId that matches no reader is passed on as null, and the overload below turns
        /// that into false.
        /// </summary>
        private bool? restartReader(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            return restartReader(reader);
        }

        private bool restartReader(Reader reader)
        {
            if (reader == null)
                return false;

            // The reader number is narrowed to a byte for the packet, and success means
            // executeCommand returned any non-null reply.
            var restartPack = new RestartReaderPacket(1, (byte) reader.Number);
            return executeCommand(restartPack, 3, _dataHolder.IsAllLogLevel) != null;
        }

        private bool? writeNfcKeys(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            return writeNfcKeys(reader);
        }

        private bool writeNfcKeys(Reader reader)
        {
            if (reader == null)
                return false;

            // Unlike the other reader packets, this one passes true as the log flag instead of
            // _dataHolder.IsAllLogLevel.
            var writeKeysPack = new WriteNfcKeysPacket(1, (byte)reader.Number);
            return executeCommand(writeKeysPack, 3, true) != null;
        }

        /// <summary>
        /// Sends a clear-alarms packet for the reader and returns false if the reader is missing or
        /// there is no reply.
        /// </summary>
        private bool? clearAlarms(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            var clearAlarmsPacket = new ClearAlarmsPacket(1, (byte)reader.Number);
            if (executeCommand(clearAlarmsPacket, 3, _dataHolder.IsAllLogLevel) == null)
                return false;

            // The controller-level DoorWasCracked flag is cleared only after a reply arrived, so a
            // failed send leaves it set.
            DoorWasCracked = false;
            return true;
        }

        private bool? setReaderLedsAndBeep(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            // The packet is built from the reader together with the whole react.
            var setReaderPacket = new SetReaderPacket(1, reader, react);
            return executeCommand(setReaderPacket, 3, _dataHolder.IsAllLogLevel) != null;
        }

        /// <summary>
        /// card and facility_code must both parse as unsigned integers or the result is false. The
        /// card number is sent as the 8 bytes from BitConverter.GetBytes, in the machine's byte
        /// order, so on a little-endian host card 1000 becomes E8 03 00 00 00 00 00 00.
        /// </summary>
        private bool? handleEmulatePass(Msg react)
        {
            var reader = findChild<Reader>(react.SourceId);
            if (reader == null)
                return false;

            ulong cardNumber;
            if (ulong.TryParse(react.GetParam("card"), out cardNumber) == false)
                return false;

            ulong facilityCode;
            if (ulong.TryParse(react.GetParam("facility_code"), out facilityCode) == false)
                return false;

            var cardBits = react.GetParamAsByte("card_bits");
            var cards = BitConverter.GetBytes(cardNumber);
            var emulatePacket = new EmulatePassPacket(1, (byte) reader.Number, cardBits, cards);
            // A reply gives null rather than true, and only a missing reply gives false.
            return executeCommand(emulatePacket, 3, _dataHolder.IsAllLogLevel) != null ? null : (bool?) false;
        }

        /// <summary>
        /// Finds the pending access request with the react's source type and id whose user id
        /// equals param1; requests without a user never match, and no match gives false.
        /// </summary>
        private bool? handleDelayAccessRequest(Msg react)
        {
            var userId = react.GetParam("param1");
            var delayRequest = react.GetParamAsByte("delay_request");

            var accessRequestStruct = _accessRequestList.Find(ar_ =>
                                                              ar_.Reader.IntellectType == react.SourceType &&
                                                              ar_.Reader.IntellectId == react.SourceId && ar_.User != null &&
                                                              ar_.User.Id == userId);
            if (accessRequestStruct == null)
                return false;

            // The stored EventId of the matched request identifies it to the controller, and
            // delay_request is sent as one byte; success gives null, as in handleEmulatePass.
            var delayAccessPack = new DelayAccessPacket(1, accessRequestStruct.EventId, delayRequest);
            return executeCommand(delayAccessPack, 3, _dataHolder.IsAllLogLevel) != null ? null : (bool?) false;
        }

        /// <summary>
        /// Returns null when no pending request matches, so the caller can fall back to zone
        /// requests. Otherwise it sends an allow or deny packet, stores param2 and removes the
        /// request, returning true.
        /// </summary>
        private bool? handleRequestAccessReact(Msg react)
        {
            var struc = GetAccessRequestByReact(react);
            if (struc == null)
            {
                Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
                return null;
            }

            if (react.Action == "ALLOW_ACCESS")
            {
                sendPositiveAccessRequestResponsePacket(struc, react);
            }
            else
            {
                // The deny packet differs only in its fourth argument, 1u for a request flagged as
                // suspicious and 0u otherwise.
                if (struc.SuspeciousBehavior)
                    sendNegativeAccessRequestResponsePacket(struc, react, false, 1u, 192);
                else
                    sendNegativeAccessRequestResponsePacket(struc, react, false, 0u, 192);
            }

            if (struc.User != null)
                _readerAndUserActionToParam2[GetParam2Key(struc.Reader.IntellectId, struc.User.Id)] = react.GetParam("param2");

            // Removing the answered request stops a repeated react from matching it again and
            // sending a second response.
            _accessRequestList.Remove(struc);
            return true;
        }

        /// <summary>
        /// Handles the zone counterpart: allow sends arm or disarm for the stored zone, deny sends
        /// a refusal, and the request is removed. Null means nothing matched.
        /// </summary>
        private bool? handleZoneRequestResponse(Msg react)
        {
            var struc = GetZoneRequestByReact(react);
            if (struc == null)
            {
                Program.Log.InfoFormat("Cannot find request. Reader: {0}", react.SourceId);
                return null;
            }

            if (react.Action == "ALLOW_ACCESS")
            {
                sendArmDisarmZoneToController(struc.ToArm, struc.EventId, struc.ZoneNumber, struc.Reader, struc.User);
            }
            else
            {
                sendRefusedToArmDisarmZoneToController(struc.EventId, struc.ZoneNumber, struc.ToArm, struc.Reader, struc.User, false);
            }

            _onlineModeZoneRequestsToOperator.Remove(struc);
            return true;
        }

        /// <summary>
        /// Reader "12" and user "34" give the key "12|34".
        /// </summary>
        private string GetParam2Key(string readerId, string userId)
        {
            return string.Format("{0}|{1}", readerId, userId);
        }

        /// <summary>
        /// Looks up a pending request in four steps, each limited to the react's reader and taking
        /// the first match in list order. It tries event_id when it is above 0, compared with the
        /// first 4 bytes of the stored EventId read as a UInt32, then the user id from param1, then
        /// the card and facility code from the card converter. If none of these match it takes any
        /// request of that reader. With event_id 0, an empty param1 and no card, the first pending
        /// request of the reader is answered.
        /// </summary>
        private AccessRequestStruct GetAccessRequestByReact(Msg react)
        {
            var eventId = react.GetParamAsInt32("event_id");
            var userId = react.GetParam("param1");
            if (eventId > 0)
            {
                var structByEventId = _accessRequestList.Find(ar_ =>
                    ar_.Reader.IntellectId == react.SourceId && ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);
                if (structByEventId != null)
                    return structByEventId;
            }
            if (string.IsNullOrWhiteSpace(userId) == false)
            {
                var structByUserId = _accessRequestList.Find(ar_ =>
                    ar_.Reader.IntellectId == react.SourceId && ar_.User != null && ar_.User.Id == userId);
                if (structByUserId != null)
                    return structByUserId;
            }

            ulong cardNumber;
            ulong facilityCode;
            if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber))
            {
                var structByCard = _accessRequestList.Find(ar_ =>
                    ar_.Reader.IntellectId == react.SourceId && ar_.Card == cardNumber && ar_.FacilityCode == facilityCode);
                if (structByCard != null)
                    return structByCard;
            }

            return _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
        }

        /// <summary>
        /// Uses the same four-step lookup as GetAccessRequestByReact over the zone request list, so
        /// a change to one order should be made in both.
        /// </summary>
        private OnlineModeZoneRequestToOperator GetZoneRequestByReact(Msg react)
        {
            var eventId = react.GetParamAsInt32("event_id");
            var userId = react.GetParam("param1");
            if (eventId > 0)
            {
                var structByEventId = _onlineModeZoneRequestsToOperator.Find(ar_ =>
                    ar_.Reader.IntellectId == react.SourceId && ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);
                if (structByEventId != null)
                    return structByEventId;
            }
            if (string.IsNullOrWhiteSpace(userId) == false)
            {
                var structByUserId = _onlineModeZoneRequestsToOperator.Find(ar_ =>
                    ar_.Reader.IntellectId == react.SourceId && ar_.User != null && ar_.User.Id == userId);
                if (structByUserId != null)
                    return structByUserId;
            }

            ulong cardNumber;
            ulong facilityCode;
            if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber))
            {
                var structByCard = _onlineModeZoneRequestsToOperator.Find(ar_ =>
                    ar_.Reader.IntellectId == react.SourceId && ar_.Card == cardNumber && ar_.FacilityCode == facilityCode);
                if (structByCard != null)
                    return structByCard;
            }

            return _onlineModeZoneRequestsToOperator.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
        }

        /// <summary>
        /// Arm, disarm and clear go to the arm handler, while the four configuration actions also
        /// record a start time for the progress report. Other actions report a null result, and the
        /// message is tagged with the controller's name parameter.
        /// </summary>
        private void handleZoneReact(Msg react)
        {
            bool? result = null;
            DateTime? startProgressTime = null;

            switch (react.Action)
            {
                case "ARM":
                case "DISARM":
                case "CLEAR_ALARMS":
                    result = handleArmZoneReacts(react);
                    break;

                case "SET_PARAMS":
                case "SEND_CFG":
                case "DISABLE_OBJ":
                case "ENABLE_OBJ":
                    startProgressTime = DateTime.Now;
                    result = handleWriteZoneConfigReact(react);
                    break;
            }

            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, result, string.Format("- {0} ", _dataHolder.Params.Value.GetParam("name")), null, startProgressTime);
        }

        /// <summary>
        /// Acts only on reacts whose source is this controller's configured _kone_group.
        /// delayDissconnection(20, true) is called before any action, and every action is reported,
        /// with no silent check. An exception from any action is logged and reported as false.
        /// </summary>
        private void handleKoneGroupReact(Msg react)
        {
            if (react.SourceId != _dataHolder.Params.Value.GetParam("_kone_group"))
                return;

            delayDissconnection(20, true);

            bool? result = null;

            try
            {
                switch (react.Action)
                {
                    case "SEND_CFG":
                        // The start event goes out before the config is sent, and true is reported
                        // once sendKoneCfg returns without throwing.
                        _dataHolder.SendCmdStartEvent(react, null);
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
            catch(System.Exception e)
            {
                Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", e.ToString());
                result = false;
            }

            _dataHolder.SendCommandResult(react, result, _dataHolder.Params.Value.SourceId, null, null);
        }

        /// <summary>
        /// The result is reported on a new message carrying this controller's source type and id
        /// with the script's action, named after the script's name parameter. The start time is set
        /// for every action, and unlisted actions report null.
        /// </summary>
        private void handleScriptReact(Msg msg)
        {
            bool? result = null;
            DateTime? startProgressTime = DateTime.Now;

            switch (msg.Action)
            {
                case "DELETE":
                    result = deleteScript(msg);
                    break;
                case "SET_PARAMS":
                    result = updateScript(msg);
                    break;
            }

            var message = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, msg.Action);
            _dataHolder.SendCommandResult(message, result, string.Format("- {0} ", msg.GetParam("name")), null, startProgressTime);
        }

        /// <summary>
        /// Fails with false if ZoneStorage holds no settings for the zone. Otherwise it strips
        /// input and output config, sends the zone config, then sets the ExtOptPending flag in
        /// kdUpdateConf.extOpt and waits. Only UpdateAndWaitResult.Success counts as true.
        /// </summary>
        private bool? handleWriteZoneConfigReact(Msg react)
        {
            Msg zone;

            // Берем последний полученный конфиг зоны с версии нод 10.7. И дополняем информацией о входах выходах.
            if (ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zone) == false)
            {
                Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react.ToString());
                return false;
            }

            // If removing the inputs and outputs fails, nothing is sent and the flag is not set.
            if (removeZoneInputsAndOutputsConfig(zone) == false)
                return false;

            sendZoneConfig(zone);
            return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT,
                    APPLY_TIMEOUT, (int) ZoneFlags.ExtOptPending) ==
                   UpdateAndWaitResult.Success;
        }
    }
}
