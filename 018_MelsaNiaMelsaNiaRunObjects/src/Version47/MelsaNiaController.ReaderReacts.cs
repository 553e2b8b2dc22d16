/*
 * Handles commands aimed at readers, zones, the elevator group and scripts on this controller, and
 * keeps the reader and input rows of the controller database in line with reader parameters.
 * handleReaderReact, handleZoneReact, handleKoneGroupReact and handleScriptReact each switch on
 * the message's Action and usually report the outcome through _dataHolder.SendCommandResult. Most
 * reader commands look up the Reader child by the message's SourceId, build a packet addressed
 * with 1 and the reader number, and pass it to executeCommand, where a non-null reply counts as
 * success. Pending operator decisions live in _accessRequestList and
 * _onlineModeZoneRequestsToOperator. Answered access requests also leave the message's param2 in
 * _readerAndUserActionToParam2.
 */
using DRAREREX;
using DRAREREX.Misc;
using DRAREREX.Objects.DBModel;
using DRAREREX.SprParser;
using DRAREREX.SprParser.CardFormat;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Cache;
using MelsaNia.MelsaNiaRun.Locales;
using MelsaNia.MelsaNiaRun.Objects.ActiveState;
using MelsaNia.MelsaNiaRun.Objects.AndroidMobileAccesses;
using MelsaNia.MelsaNiaRun.Objects.Antipass;
using MelsaNia.MelsaNiaRun.Objects.AxxController;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.B1ControllerEvents.Abstract;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.B1EmData;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.B1EmModbus;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.B1EmUtils;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.Enums;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.EventsInfo;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.InformationLog;
using MelsaNia.MelsaNiaRun.Objects.B1ControllerForEm.Parameters;
using MelsaNia.MelsaNiaRun.Objects.BulgariaTax;
using MelsaNia.MelsaNiaRun.Objects.CredLtAcc.Enums;
using MelsaNia.MelsaNiaRun.Objects.EasyCom.EmData;
using MelsaNia.MelsaNiaRun.Objects.Elevator;
using MelsaNia.MelsaNiaRun.Objects.Events;
using MelsaNia.MelsaNiaRun.Objects.EventsExecutor.AutomationRule;
using MelsaNia.MelsaNiaRun.Objects.Globals;
using MelsaNia.MelsaNiaRun.Objects.HuaWeiMqqt;
using MelsaNia.MelsaNiaRun.Objects.Interfaces;
using MelsaNia.MelsaNiaRun.Objects.IoxWinda.B1Em;
using MelsaNia.MelsaNiaRun.Objects.PoweRelayController;
using MelsaNia.MelsaNiaRun.Objects.SpellChecker.GPN;
using MelsaNia.MelsaNiaRun.Objects.Strings;
using MelsaNia.MelsaNiaRun.Objects.Support;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.UsersStorage.Enums;
using MelsaNia.MelsaNiaRun.Utils;
using MelsaNia.Protocols.Srvp.Requests;
using Renci.SshNet;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.Web;
using Timer = System.Threading.Timer;
using Version43 = MelsaNia.MelsaNiaRun.Objects.Version43;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Builds one UPDATE of the reader's kdReaders row from its parameters, then a second
        /// UPDATE of the PIN flag in axxAccessLevelItem, and runs both as a single command. The
        /// reader's in-memory state is updated only after the command returns.
        /// </summary>
        private void writeReaderSettings(Reader reader)
        {
            // Shared out variable for the two TryParse calls below; each one overwrites it before
            // it is read.
            int n;
            // A missing or non-numeric time zone id is stored as 0; for example "abc" gives 0 and
            // "7" gives 7.
            var blockTimezoneId = int.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out n) ? n : 0;
            var unBlockTimezoneId = int.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out n) ? n : 0;

            
            // Zero is later written as the literal NULL in the SQL text instead of the number 0.
            var pinOnOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
            
            // With _ignore_link_lost set the threshold is forced to 0; otherwise a stored 0
            // becomes 5 and any other value, for example 12, is kept.
            var readerConnectedCurrentThreshold =
                reader.Parameters.GetParamAsBool("_ignore_link_lost") ?
                    0 :
                    reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0 ?
                        5 :
                        reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold");

            // Starts from 0 and sets or clears one ReaderConfigBits flag per boolean parameter, so
            // every flag in the result comes from the current parameters.
            var configBits = BitUtils.SetBit(0, (int)ReaderConfigBits.RedOffAtStandby, reader.Parameters.GetParamAsBool("_redOffAtStandby"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.RedOnAccessDenied, reader.Parameters.GetParamAsBool("_redOnAccessDenied"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.GreenOnAtStandby, reader.Parameters.GetParamAsBool("_greenAtStandby"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.OffIfRelayOpen, reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.RedConstantlyOnIfArmed, reader.Parameters.GetParamAsBool("_redConstantlyOnIfArmed"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.GreenBlinkingWaitingPin, reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.ReadCsn, reader.Parameters.GetParamAsBool("_readCsn"));
            configBits = BitUtils.SetBit(configBits, (int)ReaderConfigBits.RevertReaderTamperLogic, reader.Parameters.GetParamAsBool("_revert_reader_tamper_logic"));
            // The optic tamper level is ORed in from bit 19 upward; a level of 3 adds 3 << 19 =
            // 1572864 to the flags set above.
            configBits |= reader.Parameters.GetParamAsInt32("_opticTamperTriggerLevel") << 19;

            // Packs the NFC reader id into bits 16 and up and ORs the client id into the low bits;
            // reader id 2 with client id 5 gives 131077.
            var nfc = reader.Parameters.GetParamAsInt32("_nfcReaderId") << 16;
            nfc |= reader.Parameters.GetParamAsInt32("_nfcClientId");
            // Bit 15 carries _nfcRequireUnlockedDevice; in the example above, setting it turns
            // 131077 into 163845.
            nfc = BitUtils.SetBit(nfc, 15, reader.Parameters.GetParamAsBool("_nfcRequireUnlockedDevice"));

            // Values 2 to 9 collapse to 1, while 0, 1 and values of 10 or more pass through
            // unchanged; for example 4 becomes 1 and 12 stays 12.
            int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
            if (onlineComEnable > 1 && onlineComEnable < 10)
            {
                onlineComEnable = 1;
            }

            // An empty or missing BLE name is replaced with the fixed default text below.
            string nameEnv = reader.Parameters.GetParam("_bleNameEn");
            if (string.IsNullOrEmpty(nameEnv))
            {
                nameEnv = "CYROVEX Reader";
            }

            // Read here but bound later, so that a blank key can be stored as DBNull.
            string nfcKey = reader.Parameters.GetParam("_nfcKey");

            // The command comes from _dbConnection, so this write shares the controller's single
            // database connection.
            using (var cmd = _dbConnection.CreateCommand())
            {
                // Column names and the integer-valued settings are formatted straight into the SQL
                // text. The string-valued settings appear as @ placeholders that are bound below,
                // and the row is chosen by numRdr = @number.
                cmd.CommandText = string.Format(
                    @"UPDATE {0} SET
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
							{85} = {86},
							{87} = {88},
							{89} = {90},
							{91} = {92}
							WHERE {93} = {94}", "kdReaders",
                                                "aktywny", "@active",
                                                "numer_wyjscia_rygiel", "@output",
                                                "numer_wyjscia_alarm", "@alarmOutput",
                                                "czas_rygla", "@outputTime",
                                                "czas_alarmu", "@alarmOutputTime",
                                                "czas_na_zamkniecie_drzwi", "@holdTime",
                                                "numer_wejscia_kontaktron", "@input",
                                                "numer_wejscia_przycisk", "@button",
                                                "kod_zdarzenia_upr", "@accInEvent",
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
                                                "onlineComEnable", onlineComEnable,
                                                "onlineComReqTime", reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
                                                "onlineComWhatToDoAfterTime", reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
                                                "pinOnOtherReader", pinOnOtherReader == 0 ? "NULL" : pinOnOtherReader.ToString(),
                                                "readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
                                                "rcpDefaultMode", "@rcpDefaultMode",
                                                "readerConnectedCurrentThreshold", readerConnectedCurrentThreshold,
                                                "accessForAllCards", reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
                                                "bistableMode", "0",
                                                "evacuationInput", reader.Parameters.GetParamAsInt32("_evacuationInput"),
                                                "otherEventForButton", "NULL",
                                                "configBits", configBits,
                                                "nfcActive", reader.Parameters.GetParamAsInt32("_nfcActive"),
                                                "nfcClientId", nfc,
                                                "nfcAndroidAppId", GetAndroidAppId(reader.Parameters.GetParamAsInt32("_nfcMode")),
                                                "nfcKeys", "@nfcKeys",
                                                "numer_wyjscia_rygiel_2", reader.GetOutput2Number(),
                                                "disabledFactor", reader.GetMultiplyFactor(),
                                                "sswinAlarmTime", reader.Parameters.GetParamAsInt32("_alarm_time_ias"),
                                                "bleNameEn", "@bleNameEn",
                                                "bleRssiT1", reader.Parameters.GetParamAsInt32("_bleRssiT1"),
                                                "bleRssiT2", reader.Parameters.GetParamAsInt32("_bleRssiT2"),
                                                "numRdr", "@number");

                // Appended after a semicolon so that one ExecuteNonQueryAndLog call runs both
                // statements. This one sets UsePinCard from _pin for the rows whose ReaderAddress
                // equals reader.Number.
                cmd.CommandText += string.Format(";\r\nUPDATE {0} SET {1} = {2} WHERE {3}={4};",
                                                "axxAccessLevelItem",
                                                "UsePinCard", reader.Parameters.GetParamAsInt32("_pin"),
                                                "ReaderAddress", reader.Number);

                // Each placeholder named in the format arguments needs a matching binding here, or
                // the statement fails when it runs.
                cmd.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
                cmd.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
                cmd.Parameters.AddWithValue("@alarmOutput", reader.Parameters.GetParam("_alarm_output"));
                cmd.Parameters.AddWithValue("@outputTime", reader.Parameters.GetParam("_output_time"));
                cmd.Parameters.AddWithValue("@alarmOutputTime", reader.Parameters.GetParam("_alarm_output_time"));
                cmd.Parameters.AddWithValue("@holdTime", reader.Parameters.GetParam("_hold_time"));
                cmd.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
                cmd.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
                cmd.Parameters.AddWithValue("@accInEvent", reader.Parameters.GetParam("_acc_in_event"));
                // Only a reader flagged _isTNAReader reuses its _acc_in_event value as
                // rcpDefaultMode; any other reader gets "0".
                cmd.Parameters.AddWithValue("@rcpDefaultMode", reader.Parameters.GetParamAsBool("_isTNAReader") ? reader.Parameters.GetParam("_acc_in_event") : "0");
                // A null, empty or whitespace-only key is written as database NULL rather than as
                // an empty string.
                cmd.Parameters.AddWithValue("@nfcKeys", string.IsNullOrWhiteSpace(nfcKey) ? (object)DBNull.Value : nfcKey);
                cmd.Parameters.AddWithValue("@bleNameEn", nameEnv);
                // The WHERE clause takes the reader number from the _number parameter, not from
                // reader.Number as the second statement does.
                cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));

                cmd.ExecuteNonQueryAndLog();
                // Runs only if the database command did not throw, so a failed write leaves the
                // reader's state unchanged; _active is cast directly to ActiveState.
                reader.UpdateState((ActiveState.ActiveState)reader.Parameters.GetParamAsInt32("_active"));
            }
        }

        /// <summary>
        /// Maps the _nfcMode parameter to the id stored in nfcAndroidAppId: mode 1 and mode 2 each
        /// have their own constant, and every other mode, including 0, gets a third one.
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
        /// Returns the elevator code written to elevatorRdr. A non-empty _dop_cop_type gives 4 when
        /// _kone_type is 4, gives 2 for the group DOP type, and gives 3 otherwise. Without a
        /// DOP/COP type it gives 1 when any IoxWinda virtual reader points at this reader, and 0 in
        /// every other case.
        /// </summary>
        private int isItElevatorReader(Reader reader)
        {
            int typ = reader.Parameters.GetParamAsInt32("_kone_type");
            string dopCopType = reader.Parameters.GetParam("_dop_cop_type");
            // The _kone_type check comes first, so a reader of type 4 returns 4 even when its
            // DOP/COP type is the group DOP value.
            if (!string.IsNullOrEmpty(dopCopType))
            {
                if (typ == 4)
                {
                    return 4;
                }
                else if (dopCopType == "MELSANIA_KONE_GROUP_DOP")
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }

            // Each item from findAllIoxWindas is cast to IoxWinda, so the loop depends on that
            // method yielding only IoxWinda children.
            foreach (BaseChild baseChild in findAllIoxWindas())
            {
                // A virtual reader matches when its _reader_id parameter equals this reader's
                // IntellectId; the first match ends the search.
                foreach (KeyValuePair<string, VirtualReader> virtualReader in ((IoxWinda)baseChild).VirtualReaders)
                {
                    if (reader.IntellectId == virtualReader.Value.Parameters.GetParam("_reader_id"))
                    {
                        return 1;
                    }
                }
            }
            // Reached only when the DOP/COP type is empty and no virtual reader refers to this
            // reader.
            return 0;
        }

        /// <summary>
        /// Zeroes the activity, input, output, time zone, mode and configuration columns of the
        /// kdReaders row for this reader number, and sets pinOnOtherReader to NULL. Columns that
        /// are not listed, such as the timing and NFC fields, keep their old values.
        /// </summary>
        private void deactivateReader(int number)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                // Every value is a constant except the number, which is formatted into the WHERE
                // clause as an int.
                cmd.CommandText = string.Format(
                    @"UPDATE {0} SET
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


                cmd.ExecuteNonQueryAndLog();
            }
        }

        /// <summary>
        /// Resets the sensorsNas row for an input number to fixed defaults. Every listed column
        /// becomes 0 except sensitivity, which is set to 80.
        /// </summary>
        private void deactivateInput(int number)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                // As with deactivateReader, the input number is an int formatted directly into the
                // WHERE clause.
                cmd.CommandText = string.Format(
                    @"UPDATE {0} SET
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
                    "numerWej", number);


                cmd.ExecuteNonQueryAndLog();
            }
        }

        #region Handle Reacts

        /// <summary>
        /// Main dispatcher for messages whose source is a reader. Each branch leaves a result of
        /// true, false or null in actionResult, and that result is reported afterwards unless the
        /// message is silent.
        /// </summary>
        private void handleReaderReact(DRAREREX.Misc.Msg react)
        {
            // Parameter updates are handed off entirely and return early, so no command result is
            // sent from here for them.
            if (react.Action == "UPDATE_PARAMS")
            {
                handleUpdateParams(react);
                return;
            }

            // DELETE first clears the reader's database row, then falls through to the switch
            // below, which removes the child object in the same case as DISABLE_OBJ.
            if (react.Action == "DELETE")
            {
                Reader re = findChild<Reader>(react.SourceId);
                if (re != null)
                {
                    deactivateReader(re.Number.Value);
                }
            }
            
            // Null is the result for actions that set no outcome, such as INIT, DISABLE_OBJ,
            // DELETE and any action not listed.
            bool? actionResult = null;
            switch (react.Action)
            {
                // Creates a new child from the message through the factory and adds it to
                // _children; no existence check is made first.
                case "INIT":
                    BaseChild child = _childFactory.Create(react, _eventSender);
                    _children.Add(child);
                    break;
                // SET_PARAMS for an unknown reader fails at once with false and does not call the
                // handler.
                case "SET_PARAMS":
                    if (findChild<Reader>(react.SourceId) != null)
                    {
                        actionResult = handleSetParamsForReader(react);
                    }
                    else
                    {
                        actionResult = false;
                    }
                    break;
                // Disabling only removes the Reader from _children; its database row stays as it
                // is, unlike DELETE.
                case "DISABLE_OBJ":
                case "DELETE":
                    Reader reader = findChild<Reader>(react.SourceId);
                    if (reader == null)
                    {
                        break;
                    }

                    _children.Remove(reader);
                    break;
                // All five door commands share one packet path in sendReaderCommand.
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                case "UNLOCK":
                    actionResult = sendReaderCommand(react);
                    break;
                // The firmware update records its start time, reports its own result and returns,
                // so the silent check below is never applied to it.
                case "UPDATE_READER_FIRMWARE":
                    DateTime? cmdStartTime = DateTime.Now;
                    actionResult = updateReaderFirmware(react);
                    _dataHolder.SendCommandResult(react, actionResult, null, null, cmdStartTime);
                    return;
                case "RESTART_READER":
                    actionResult = restartReader(react);
                    break;
                case "WRITE_NFC_KEY":
                    actionResult = writeNfcKeys(react);
                    break;
                // Both actions first look for a pending access request. A null result there means
                // none matched, so the zone arm/disarm request list is tried next.
                case "ALLOW_ACCESS":
                case "PROHIBIT_ACCESS":
                    actionResult = handleRequestAccessReact(react);
                    // Falls back only on null, because handleRequestAccessReact returns null
                    // solely when it finds no request; it returns true when one is found.
                    if(!actionResult.HasValue)
                        actionResult = handleZoneRequestResponse(react);
                    break;
                // Postpones a pending access request without answering it.
                case "DELAY_ACCESS_REQUEST":
                    actionResult = handleDelayAccessRequest(react);
                    break;
                // handleEmulatePass returns null on success, so a successful emulation is reported
                // with a null result.
                case "EMULATE_PASS":
                    actionResult = handleEmulatePass(react);
                    break;
                case "CLEAR_ALARMS":
                    actionResult = clearAlarms(react);
                    break;
                // The two conversion actions differ only in the DirectionCode passed with the
                // packet.
                case "CONVERT_KEYS_A2B":
                    actionResult = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW);
                    break;
                case "CONVERT_KEYS_B2A":
                    actionResult = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_NEW_TO_OLD);
                    break;
                
                case "SET_LED_BEEP":
                    actionResult = setReaderLedsAndBeep(react);
                    break;
            }

            // Silent messages still run their action above; only the result report is skipped.
            if (IsSilentReact(react)) return;
            _dataHolder.SendCommandResult(react, actionResult);
        }

        /// <summary>
        /// A message is silent when it has a "silent" parameter whose value is either "NO_EVENT" or
        /// one that GetParamAsBool reads as true.
        /// </summary>
        private static bool IsSilentReact(Msg react)
        {
            string silentParamKey = "silent";
            // ContainsParam is checked first, so a message without the key is never silent,
            // whatever GetParam would return for it.
            return react.ContainsParam(silentParamKey) && (react.GetParam(silentParamKey) == "NO_EVENT" || react.GetParamAsBool(silentParamKey));
        }

        /// <summary>
        /// Message form: resolves the reader from SourceId and delegates; an unknown reader arrives
        /// as null and yields false.
        /// </summary>
        private bool? restartReader(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            return restartReader(reader);
        }

        /// <summary>
        /// Sends a restart packet to the reader; any non-null reply from executeCommand counts as
        /// success.
        /// </summary>
        private bool restartReader(Reader reader)
        {
            if (reader == null)
            {
                return false;
            }

            // The reader number is cast to byte, so only numbers 0 to 255 fit without wrapping;
            // for example 257 would be sent as 1.
            var pkt = new RestartReaderPacket((byte)1, (byte)reader.Number.Value);
            // The third argument here is _dataHolder.IsAllLogLevel, as in most commands in this
            // file.
            return executeCommand(pkt, 3, _dataHolder.IsAllLogLevel) != null;
        }

        /// <summary>
        /// Message form: looks up the reader by SourceId and delegates to the Reader overload.
        /// </summary>
        private bool? writeNfcKeys(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            return writeNfcKeys(reader);
        }

        /// <summary>
        /// Sends the NFC key write packet; false when the reader is null or executeCommand returns
        /// null.
        /// </summary>
        private bool writeNfcKeys(Reader reader)
        {
            if (reader == null)
            {
                return false;
            }

            var pkt = new WriteNfcKeysPacket((byte)1, (byte)reader.Number.Value);
            // Unlike the other reader commands here, this passes true as the third argument
            // instead of _dataHolder.IsAllLogLevel.
            return executeCommand(pkt, 3, true) != null;
        }

        /// <summary>
        /// Sends a clear-alarms packet to the reader and resets the controller's door-cracked flag
        /// only after the controller answers.
        /// </summary>
        private bool? clearAlarms(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null)
            {
                return false;
            }
            
            var pkt = new ClearAlarmsPacket((byte)1, (byte)reader.Number.Value);
            if (executeCommand(pkt, 3, _dataHolder.IsAllLogLevel) == null)
            {
                return false;
            }

            // If executeCommand returned null, this line is never reached, so a failed clear
            // leaves DoorWasCracked as it was.
            DoorWasCracked = false;
            
            return true;
        }

        /// <summary>
        /// Sends the LED and beep settings for this reader; the packet is built from both the
        /// reader and the whole message.
        /// </summary>
        private bool? setReaderLedsAndBeep(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null)
            {
                return false;
            }

            // The packet constructor takes the message itself, so the LED and beep values are read
            // there rather than here.
            var pkt = new SetReaderPacket(1, reader, react);
            return executeCommand(pkt, 3, _dataHolder.IsAllLogLevel) != null;
        }

        /// <summary>
        /// Makes the controller act as if the given card had been presented at this reader. The
        /// result is false when the reader is unknown, a number does not parse or no reply arrives,
        /// and null otherwise.
        /// </summary>
        private bool? handleEmulatePass(Msg react)
        {
            Reader reader = findChild<Reader>(react.SourceId);
            if (reader == null)
            {
                return false;
            }

            ulong comCard;
            // "card" must parse as an unsigned 64-bit integer; a missing or negative value ends
            // with false.
            if (!ulong.TryParse(react.GetParam("card"), out comCard))
            {
                return false;
            }
            
            ulong comFacCode;
            // "facility_code" must also parse as ulong; if it does not, the command ends with
            // false before any packet is built.
            if (!ulong.TryParse(react.GetParam("facility_code"), out comFacCode))
            {
                return false;
            }

            byte bits = react.GetParamAsByte("card_bits");
            // BitConverter gives the 8 bytes of the card number in the platform's byte order; on a
            // little-endian machine card 1 becomes {1,0,0,0,0,0,0,0}.
            byte[] card = BitConverter.GetBytes(comCard);

            // The bit count comes straight from "card_bits" and goes into the packet together with
            // the 8 card bytes.
            var pkt = new EmulatePassPacket((byte)1, (byte)reader.Number.Value, bits, card);
            if (executeCommand(pkt, 3, _dataHolder.IsAllLogLevel) == null)
            {
                return false;
            }
            // Success is reported as null, not true.
            return null;
        }

        /// <summary>
        /// Asks the controller to postpone a pending access request. The request is matched by
        /// source type, source id and the user id in param1, and it stays in _accessRequestList so
        /// that a later ALLOW_ACCESS or PROHIBIT_ACCESS can still find it.
        /// </summary>
        private bool? handleDelayAccessRequest(Msg react)
        {
            string userId = react.GetParam("param1");
            byte delayRequest = react.GetParamAsByte("delay_request");

            // Requests with no User never match here, because this search needs a user id; a
            // request known only by card cannot be delayed.
            AccessRequestStruct accessRequestStruct = _accessRequestList.Find(
                ar_ => ar_.Reader.IntellectType == react.SourceType && ar_.Reader.IntellectId == react.SourceId
                && ar_.User != null && ar_.User.Id == userId
                );

            if (accessRequestStruct == null)
            {
                return false;
            }

            // The packet carries the event id stored with the request, which ties the delay to
            // that particular controller event.
            var pkt = new DelayAccessPacket(1, accessRequestStruct.EventId, delayRequest);
            if (executeCommand(pkt, 3, _dataHolder.IsAllLogLevel) == null)
            {
                return false;
            }
            // As with handleEmulatePass, a delivered delay returns null rather than true.
            return null;
        }

        /// <summary>
        /// Answers a pending access request with a positive or negative response, stores param2 for
        /// the reader and user, and removes the request. It returns null when nothing matched, so
        /// the caller can try the zone requests instead.
        /// </summary>
        private bool? handleRequestAccessReact(Msg react)
        {
            // Matching goes through event id, then user id, then card, then any request on the
            // reader; see GetAccessRequestByReact.
            AccessRequestStruct accessRequestStruct = GetAccessRequestByReact(react);
            if (accessRequestStruct == null)
            {
                Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
                // Null, not false, signals to handleReaderReact that a zone request may be meant
                // instead.
                return null;
            }

            if (react.Action == "ALLOW_ACCESS")
            {
                // send positive response
                sendPositiveAccessRequestResponsePacket(accessRequestStruct, react);
            }
            else
            {
                // A request marked SuspeciousBehavior gets the negative response with 0x01 in
                // place of 0x00; the other arguments are the same.
                if (accessRequestStruct.SuspeciousBehavior)
                {
                    sendNegativeAccessRequestResponsePacket(accessRequestStruct, react, false, 0x01, 192);
                }
                else
                {
                    // send negative response
                    sendNegativeAccessRequestResponsePacket(accessRequestStruct, react, false, 0x00, 192);
                }
            }

            // param2 is stored only when a user is known, keyed by reader id and user id, for
            // example "7|42"; a later answer for the same pair overwrites it.
            if (accessRequestStruct.User != null)
            {
                // The indexer assignment adds the key or replaces its value, so repeated answers
                // never throw on a duplicate key.
                _readerAndUserActionToParam2[GetParam2Key(accessRequestStruct.Reader.IntellectId, accessRequestStruct.User.Id)] = react.GetParam("param2");
            }

            // Removing the request after answering means a second answer for the same event finds
            // no request and falls back to the zone list.
            _accessRequestList.Remove(accessRequestStruct);
            return true;
        }

        /// <summary>
        /// Answers a pending zone arm or disarm request. ALLOW_ACCESS confirms the request to the
        /// controller with its ToArm direction, and any other action refuses it; the request is
        /// then removed. Null means no request matched.
        /// </summary>
        private bool? handleZoneRequestResponse(Msg react)
        {
            // Uses the same lookup order as GetAccessRequestByReact, applied to
            // _onlineModeZoneRequestsToOperator.
            OnlineModeZoneRequestToOperator onlineModeZoneRequestToOperator = GetZoneRequestByReact(react);

            if (onlineModeZoneRequestToOperator == null)
            {
                Program.Log.InfoFormat("Cannot find request. Reader: {0}", react.SourceId);
                return null;
            }

            if (react.Action == "ALLOW_ACCESS")
            {
                // confirm zone arm/disarm to controller
                sendArmDisarmZoneToController(onlineModeZoneRequestToOperator.ToArm, onlineModeZoneRequestToOperator.EventId, onlineModeZoneRequestToOperator.ZoneNumber, onlineModeZoneRequestToOperator.Reader, onlineModeZoneRequestToOperator.User);
            }
            else
            {
                // deny zone arm/disarm to controller
                sendRefusedToArmDisarmZoneToController(onlineModeZoneRequestToOperator.EventId, onlineModeZoneRequestToOperator.ZoneNumber, onlineModeZoneRequestToOperator.ToArm, onlineModeZoneRequestToOperator.Reader, onlineModeZoneRequestToOperator.User, false);
            }
            // Removed whatever the answer, so each zone request is answered at most once.
            _onlineModeZoneRequestsToOperator.Remove(onlineModeZoneRequestToOperator);
            return true;
        }

        /// <summary>
        /// Joins the ids with '|'; reader "7" and user "42" give "7|42".
        /// </summary>
        private string GetParam2Key(string readerId, string userId)
        {
            return readerId + '|' + userId;
        }

        /// <summary>
        /// Finds the pending access request that a reply refers to. It tries a positive event_id
        /// first, then the user id in param1, then the card and facility code taken from the
        /// message, and finally the first request on the same reader. Only requests whose reader
        /// IntellectId equals SourceId are ever considered.
        /// </summary>
        private AccessRequestStruct GetAccessRequestByReact(Msg react)
        {
            ulong card;
            ulong facCode;
            int eventId = react.GetParamAsInt32("event_id");
            string userId = react.GetParam("param1");

            // An event_id of 0 or less, including a missing one if GetParamAsInt32 gives 0, skips
            // the event id search.
            if (eventId > 0)
            {
                // The stored EventId is a byte array whose first four bytes are read as a uint32
                // and compared with the message's event_id.
                AccessRequestStruct eventIdMatch = _accessRequestList.Find(
                    ar_ => ar_.Reader.IntellectId == react.SourceId && (long)ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0) == eventId
                    );

                if (eventIdMatch != null)
                {
                    return eventIdMatch;
                }
            }

            // A blank param1 skips the user search, so requests without a user can be matched only
            // by event id, card or the reader fallback.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                AccessRequestStruct userIdMatch = _accessRequestList.Find(
                    ar_ => ar_.Reader.IntellectId == react.SourceId
                    && ar_.User != null && ar_.User.Id == userId
                    );

                if (userIdMatch != null)
                {
                    return userIdMatch;
                }
            }

            // Card matching runs only when the card converter can extract both a facility code and
            // a card number from the message; both must equal the stored values.
            if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facCode, out card))
            {
                AccessRequestStruct cardMatch = _accessRequestList.Find(
                ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.Card == card && ar_.FacilityCode == facCode
                );
                if (cardMatch != null)
                {
                    return cardMatch;
                }
            }
            
            // if found any suspecious behavior record, we know it will be the only one - becuase suspecious behavior contains free card format too
            return _accessRequestList.Find(
                ar_ => ar_.Reader.IntellectId == react.SourceId
            );
            
        }

        /// <summary>
        /// Same four-step search as GetAccessRequestByReact (event id, user id, card, then any
        /// request on the reader), applied to the zone arm/disarm requests.
        /// </summary>
        private OnlineModeZoneRequestToOperator GetZoneRequestByReact(Msg react)
        {
            ulong card;
            ulong facCode;
            int eventId = react.GetParamAsInt32("event_id");
            string userId = react.GetParam("param1");

            if (eventId > 0)
            {
                OnlineModeZoneRequestToOperator eventIdMatch = _onlineModeZoneRequestsToOperator.Find(
                    ar_ => ar_.Reader.IntellectId == react.SourceId && (long)ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0) == eventId
                    );

                if (eventIdMatch != null)
                {
                    return eventIdMatch;
                }
            }

            if (!string.IsNullOrWhiteSpace(userId))
            {
                OnlineModeZoneRequestToOperator userIdMatch = _onlineModeZoneRequestsToOperator.Find(
                    ar_ => ar_.Reader.IntellectId == react.SourceId
                    && ar_.User != null && ar_.User.Id == userId
                    );

                if (userIdMatch != null)
                {
                    return userIdMatch;
                }
            }

            if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facCode, out card))
            {
                OnlineModeZoneRequestToOperator cardMatch = _onlineModeZoneRequestsToOperator.Find(
                ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.Card == card && ar_.FacilityCode == facCode
                );
                if (cardMatch != null)
                {
                    return cardMatch;
                }
            }

            // if found any suspecious behavior record, we know it will be the only one - becuase suspecious behavior contains free card format too
            return _onlineModeZoneRequestsToOperator.Find(
                ar_ => ar_.Reader.IntellectId == react.SourceId
            );

        }

        /// <summary>
        /// Runs zone commands. Arm, disarm and clear go to one handler, and configuration writes go
        /// to another with a start time. The result is reported with the controller's name unless
        /// the message is silent.
        /// </summary>
        private void handleZoneReact(Msg react)
        {
            bool? actionResult = null;
            DateTime? cmdStartTime = null;
            // An action outside both groups leaves actionResult and cmdStartTime null, and that
            // null result is still reported.
            switch (react.Action)
            {
                case "ARM":
                case "DISARM":
                case "CLEAR_ALARMS":
                    actionResult = handleArmZoneReacts(react);
                    break;

                // Only the configuration actions record a start time; arm, disarm and clear pass a
                // null cmdStartTime.
                case "SET_PARAMS":
                case "SEND_CFG":
                case "DISABLE_OBJ":
                case "ENABLE_OBJ":
                    cmdStartTime = DateTime.Now;
                    actionResult = handleWriteZoneConfigReact(react);
                    break;
            }

            if (IsSilentReact(react)) return;
            // The text passed to SendCommandResult is "- " plus the controller's "name" parameter
            // plus a space, taken from _dataHolder and not from the message.
            _dataHolder.SendCommandResult(react, actionResult, $"- {_dataHolder.Params.Value.GetParam("name")} ", null, cmdStartTime);
        }

        /// <summary>
        /// Runs commands for the elevator group that this controller is configured for, calls
        /// delayDissconnection(20, true) first, and always reports the result. Messages from any
        /// other group are ignored without a reply.
        /// </summary>
        private void handleKoneGroupReact(Msg react)
        {
            // Only messages whose SourceId equals this controller's _kone_group parameter are
            // handled.
            if (react.SourceId != _dataHolder.Params.Value.GetParam("_kone_group"))
            {
                return;
            }

            // Called before the switch, so it runs even for actions that match no case.
            delayDissconnection(20, true);

            bool? actionResult = null;
            try
            {
                // Any exception from these calls is caught below and turns the result into false
                // instead of leaving the handler.
                switch (react.Action)
                {
                    // A start event is sent before the configuration. The result is true once
                    // sendKoneCfg returns without throwing, since its return value is not checked.
                    case "SEND_CFG":
                        _dataHolder.SendCmdStartEvent(react);
                        sendKoneCfg();
                        actionResult = true;
                        break;
                    case "SEND_GLOBAL_DOP_MASK":
                        actionResult = sendDopGlobalMask(react);
                        break;
                    case "CLEAR_GLOBAL_DOP_MASK":
                        actionResult = clearDopGlobalMask(react);
                        break;
                    case "SEND_GLOBAL_COP_MASK":
                        actionResult = sendCopGlobalMask(react);
                        break;
                    case "CLEAR_GLOBAL_COP_MASK":
                        actionResult = clearCopGlobalMask(react);
                        break;
                    case "DISCONNECT_WITH_CONTROLLERS":
                        actionResult = disconnectWithEvriDors(react);
                        break;
                    case "DOP_SEND_MASK":
                        actionResult = sendDopSpecMask();
                        break;
                    case "DOP_CLEAR_MASK":
                        actionResult = clearDopSpecMask();
                        break;
                    case "COP_SEND_MASK":
                        actionResult = sendCopSpecMask();
                        break;
                    case "COP_CLEAR_MASK":
                        actionResult = clearCopSpecMask();
                        break;
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged, and the failure is reported through the
                // result sent below.
                Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", ex.ToString());
                actionResult = false;
            }

            // The result is always sent, with no silent check, and carries the controller's own
            // SourceId.
            _dataHolder.SendCommandResult(react, actionResult, _dataHolder.Params.Value.SourceId);
        }

        /// <summary>
        /// Deletes or updates a script and reports the result against the controller itself,
        /// labelled with the script's name from the message.
        /// </summary>
        private void handleScriptReact(Msg msg)
        {
            bool? actionResult = null;
            DateTime? cmdStartTime = DateTime.Now;
            switch (msg.Action)
            {
                case "DELETE":
                    actionResult = deleteScript(msg);
                    break;

                case "SET_PARAMS":
                    actionResult = updateScript(msg);
                    break;
            }

            // A new message with the controller's own source type and id, but the incoming action,
            // is built so that the result is sent to the controller rather than to the script
            // object.
            var react = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, msg.Action);
            _dataHolder.SendCommandResult(react, actionResult, $"- {msg.GetParam("name")} ", null, cmdStartTime);
            
        }

        #endregion
    }
}
