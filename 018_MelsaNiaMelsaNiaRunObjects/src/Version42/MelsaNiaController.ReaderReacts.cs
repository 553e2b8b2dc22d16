/*
 * Handles commands aimed at the controller's readers, zones, Kone group and scripts, choosing the
 * work by the message's action string. Reader settings and deactivations become UPDATE statements
 * run on _dbConnection, while door, LED, alarm and NFC commands go to the controller as packets
 * through executeCommand. Operator answers to pending access or zone arm/disarm requests are
 * matched against _accessRequestList and _onlineModeZoneRequestsToOperator, answered, and removed
 * from them. Most handlers return a nullable bool, which the dispatchers pass to
 * _dataHolder.SendCommandResult unless the message is marked silent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Tools;
using MelsaNia.MelsaNiaRun.UsersStorage;
using DebugForm;
using MelsaNia.MelsaNiaRun.Objects.Version42.Exceptions;
using JaldeRen;
using MelsaNia.BririFen.EventHubModels;
using MelsaNia.MelsaNiaRun.AccessInterfaces;
using System.Text;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Exceptions;
using MelsaNia.MelsaNiaRun.UsersStorage.ParseResult;
using System.Net.NetworkInformation;
using Renci.SshNet;
using HaikuClient;
using System.Windows.Forms;
using Microsoft.Win32;
using MelsaNia.MelsaNiaRun.Configuration.Model;
using MelsaNia.MelsaNiaRun.Hosting;
using MelsaNia.MelsaNiaRun.ServiceHosting;
using System.Data;
using System.Data.SqlClient;
using MelsaNia.MelsaNiaRun.Objects.Version42.Exceptions.Crash;
using System.Data.SQLite;
using MelsaNia.MelsaNiaRun.Objects.Version42.Helpers;
using MelsaNia.MelsaNiaRun.Objects.Version42.Exceptions.Polling;
using System.IO;
using MelsaNia.MelsaNiaRun.Objects.Interfaces;
using MelsaNia.MelsaNiaRun.Objects.Version42.Xml;
using MelsaNia.MelsaNiaRun.Objects.Version42.InterlocksAndAntiPassback.Enums;
using MelsaNia.MelsaNiaRun.Objects.Version42.CardValidators;
using static MelsaNia.BririFen.AlrarexMonitoring.MonitoringObjectStatesEntity;
using static MelsaNia.MelsaNiaRun.PelverenHandler.XmlSettings.XmlConst;
using System.Timers;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region handling reader
		/// <summary>
		/// Writes one reader's configuration as two statements in a single command: the kdReaders
		/// row whose numRdr equals the "_number" parameter, and UsePinCard on the
		/// axxAccessLevelItem rows whose ReaderAddress equals reader.Number. Afterwards the
		/// reader's in-memory state is set from "_active".
		/// </summary>
		void writeReaderSettings(Reader reader)
		{
			// A missing or non-numeric timezone id is stored as 0.
			int blockTimezoneId = 0;
			if (int.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId) == false)
				blockTimezoneId = 0;

			int unBlockTimezoneId = 0;
			if (int.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezoneId) == false)
				unBlockTimezoneId = 0;

			// A value of 0 is written as SQL NULL in the UPDATE below.
			int pinOnOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
			// Becomes 0 when "_ignore_link_lost" is set. Otherwise the configured threshold is
			// used, with 0 replaced by 5: a threshold of 0 gives 5, and a threshold of 12 gives
			// 12.
			int readerConnectedCurrentThreshold = reader.Parameters.GetParamAsBool("_ignore_link_lost") ? 0 : (reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0) ? 5 : reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold");

			// Packs seven LED and reading flags into bits 0 to 6 in the order below. If only
			// _redOnAccessDenied and _readCsn are set, the result is 2 + 64 = 66.
			int configBits = 0;
			configBits = BitUtils.SetBit(configBits, 0, reader.Parameters.GetParamAsBool("_redOffAtStandby"));
			configBits = BitUtils.SetBit(configBits, 1, reader.Parameters.GetParamAsBool("_redOnAccessDenied"));
			configBits = BitUtils.SetBit(configBits, 2, reader.Parameters.GetParamAsBool("_greenAtStandby"));
			configBits = BitUtils.SetBit(configBits, 3, reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen"));
			configBits = BitUtils.SetBit(configBits, 4, reader.Parameters.GetParamAsBool("_redConstantlyOnIfArmed"));
			configBits = BitUtils.SetBit(configBits, 5, reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin"));
			configBits = BitUtils.SetBit(configBits, 6, reader.Parameters.GetParamAsBool("_readCsn"));

			// Puts the NFC reader id in the upper 16 bits, ORs the client id into the low bits,
			// then uses bit 15 for the unlocked-device flag. Reader 3 with client 5 gives 196613,
			// or 229381 with the flag. Because nothing masks the client id, the fields stay
			// separate only while it is below 32768.
			int nfcReaderId = reader.Parameters.GetParamAsInt32("_nfcReaderId") << 16;
			nfcReaderId |= reader.Parameters.GetParamAsInt32("_nfcClientId");
			nfcReaderId = BitUtils.SetBit(nfcReaderId, 15, reader.Parameters.GetParamAsBool("_nfcRequireUnlockedDevice"));

			// Maps the NFC mode to a fixed app id; see GetAndroidAppId.
			long nfcAndroidAppId = GetAndroidAppId(reader.Parameters.GetParamAsInt32("_nfcMode"));

			var onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
			// Values 2 through 9 are written as 1. The values 0, 1 and anything 10 or above are
			// written unchanged.
			if (onlineComEnable > 1 && onlineComEnable < 10)
			{// for backwards compatibility
				onlineComEnable = 1;
			}
			using (var cmd = _dbConnection.CreateCommand())
			{
				// The arguments after the table name form 42 column/value pairs, followed by the
				// WHERE pair, and their order must match the placeholder numbers. Adding a column
				// needs two new placeholders and renumbered WHERE indices. Values written as
				// "@name" are bound as parameters below, while numbers and the literal NULL are
				// inlined into the text.
				cmd.CommandText = string.Format(@"UPDATE {0} SET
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
							{83} = {84}
							WHERE {85} = {86}",
						 "kdReaders", 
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
						 "closeRelayDelayTime",reader.Parameters.GetParamAsInt32("_closeRelayDelayTime"),
						 "cancelAlarmsIfPossible", reader.Parameters.GetParamAsInt32("_cancelAlarmsIfPossible"),
						 "blockTimezoneId", blockTimezoneId,
						 "unBlockTimezoneId", unBlockTimezoneId,
						 "onlineComEnable", onlineComEnable,						 
						 "onlineComReqTime", reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
						 "onlineComWhatToDoAfterTime", reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
						 "pinOnOtherReader", (pinOnOtherReader == 0) ? "NULL" : pinOnOtherReader.ToString(),
						 "readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
						 "rcpDefaultMode", "@rcpDefaultMode",
						 "readerConnectedCurrentThreshold", readerConnectedCurrentThreshold,
						 "accessForAllCards", reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
						 "bistableMode", 0,
						 "evacuationInput", reader.Parameters.GetParamAsInt32("_evacuationInput"),
						 "otherEventForButton", "NULL",
						 "configBits", configBits,
						 "nfcActive", reader.Parameters.GetParamAsInt32("_nfcActive"),
						 "nfcClientId", nfcReaderId,
						 "nfcAndroidAppId", nfcAndroidAppId,
						 "nfcKeys", string.IsNullOrWhiteSpace(reader.Parameters.GetParam("_nfcKey")) ? "NULL" : "@nfcKey",
						 "numer_wyjscia_rygiel_2", reader.GetOutput2Number(),
						 "disabledFactor", reader.GetMultiplyFactor(),
						 "numRdr", "@number"
						 );
				cmd.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
				cmd.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
				cmd.Parameters.AddWithValue("@alarmOutput", reader.Parameters.GetParam("_alarm_output"));
				cmd.Parameters.AddWithValue("@outputTime", reader.Parameters.GetParam("_output_time"));
				cmd.Parameters.AddWithValue("@alarmOutputTime", reader.Parameters.GetParam("_alarm_output_time"));
				cmd.Parameters.AddWithValue("@holdTime", reader.Parameters.GetParam("_hold_time"));
				cmd.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
				cmd.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
				cmd.Parameters.AddWithValue("@accInEvent", reader.Parameters.GetParam("_acc_in_event"));
				// Only TNA readers store their access-in event code as the RCP default mode; all
				// other readers store "0".
				cmd.Parameters.AddWithValue("@rcpDefaultMode", reader.Parameters.GetParamAsBool("_isTNAReader") ? reader.Parameters.GetParam("_acc_in_event") : "0");
				cmd.Parameters.AddWithValue("@nfcKey", reader.Parameters.GetParam("_nfcKey"));
				cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));
				// Appends a second statement after a semicolon so that both run in the one
				// ExecuteNonQueryAndLog call.
				cmd.CommandText += string.Format(";\r\nUPDATE {0} SET {1} = {2} WHERE {3}={4};",
					"axxAccessLevelItem",
					"UsePinCard", reader.Parameters.GetParamAsInt32("_pin"),
					"ReaderAddress", reader.Number);
				DbUtils.ExecuteNonQueryAndLog(cmd);
				// Runs only after the database write, so the in-memory state follows what was just
				// stored.
				reader.UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));		
			}
		}

		/// <summary>
		/// Modes 1 and 2 each have their own fixed id. Every other mode, 0 included, gets the
		/// default id.
		/// </summary>
		long GetAndroidAppId(int nfcMode)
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
		/// Computes the elevatorRdr code. When a DOP/COP type is set, it returns 4 if "_kone_type"
		/// is 4, otherwise 2 for the group DOP type and 3 for any other type. When no DOP/COP type
		/// is set, it returns 1 if a virtual reader of any IOX elevator points at this reader's
		/// IntellectId, and 0 if none does.
		/// </summary>
		int isItElevatorReader(Reader reader)
		{
			var intellectReaderType = reader.Parameters.GetParamAsInt32("_kone_type");
			var copType = reader.Parameters.GetParam("_dop_cop_type");
			if (!string.IsNullOrEmpty(copType))
			{
				if (intellectReaderType == 4) {
					return 4;
				}
				return (copType == "MELSANIA_KONE_GROUP_DOP") ? 2 : 3;
			}

			var allWindas = findAllIoxWindas();
			foreach (var winda in allWindas)
			{
				// A direct cast, so any item that is not an IoxWinda throws InvalidCastException.
				var windaIOX = (IoxWinda)winda;
				foreach (var virtReader in windaIOX.VirtualReaders.Values)
				{
					if (reader.IntellectId == virtReader.Parameters.GetParam("_reader_id"))
					{
						return 1;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Clears a reader's row without deleting it. The active flag, inputs, outputs, timezones,
		/// RCP mode and online mode are set to 0 and pinOnOtherReader to NULL; the other columns
		/// keep their values.
		/// </summary>
		void deactivateReader(int number)
		{
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14},
							{15} = {16},
							{17} = {18},
							{19} = {20} 
							WHERE {21} = {22}",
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
						 "numRdr", number
						 );
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}

		/// <summary>
		/// Resets an input's sensorsNas row to inactive defaults. Sensitivity goes to 80, while
		/// every other listed column goes to 0.
		/// </summary>
		void deactivateInput(int number)
		{
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = string.Format(@"UPDATE {0} SET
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
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}

		/// <summary>
		/// Entry point for reader messages. UPDATE_PARAMS returns at once without sending a command
		/// result. DELETE and INIT do their first step before the switch and then continue through
		/// it. Any action not listed leaves result null, and that null is still reported unless the
		/// message is silent.
		/// </summary>
		void handleReaderReact(Msg react)
		{
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}

			if (react.Action == "DELETE")
			{
				// The database row has to be cleared before the switch below removes the reader
				// from _children, because after removal findChild can no longer return it.
				var reader = findChild<Reader>(react.SourceId);
				if (reader != null)
				{
					deactivateReader(reader.Number.Value);
				}
			}

			if (react.Action == "INIT")
			{
				// INIT has no case in the switch, so it is reported with a null result.
				BaseChild child = _childFactory.Create(react, _eventSender);				
				_children.Add(child);
			}

			bool? result = null;

			switch (react.Action)
			{
				case "SET_PARAMS":
					{
						// SET_PARAMS for a reader that is not among the children is reported as a
						// failure.
						if (findChild<Reader>(react.SourceId) == null)
							result = false;
						else
						{
							result = handleSetParamsForReader(react);
						}
						break;
					}
				case "DISABLE_OBJ":
				case "DELETE":
					{
						var reader = findChild<Reader>(react.SourceId);
						if (reader != null)
						{
							_children.Remove(reader);
						}
						break;
					}
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					{
						result = sendReaderCommand(react);
						break;
					}
				case "UPDATE_READER_FIRMWARE":
					{
						// The click time is taken before the firmware update runs and sent with
						// its result. This case returns directly, so it replies even when the
						// message is silent.
						DateTime? dateTimeClicked = DateTime.Now;
						result = updateReaderFirmware(react);
						_dataHolder.SendCommandResult(react, result, null, null, dateTimeClicked);
						//end of the method
						return;
					}
				case "RESTART_READER":
					{
						result = restartReader(react);
						break;
					}
				case "WRITE_NFC_KEY":
					{
						result = writeNfcKeys(react);
						break;
					}
				case "ALLOW_ACCESS":
				case "PROHIBIT_ACCESS":
					{
						// A null here means no pending access request matched. The same answer is
						// then tried as a reply to a pending zone arm/disarm request.
						result = handleRequestAccessReact(react);
						if (result == null)
						{
							result = handleZoneRequestResponse(react);
						}						
						break;
					}
				case "DELAY_ACCESS_REQUEST":
					{
						result = handleDelayAccessRequest(react);
						break;
					}
				case "EMULATE_PASS":
					{
						result = handleEmulatePass(react);
						break;
					}
				case "CLEAR_ALARMS":
					{
						result = clearAlarms(react);
						break;
					}
				case "CONVERT_KEYS_A2B":
					{
						result = convertKeyInReader(react, ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW);
						break;
					}
				case "CONVERT_KEYS_B2A":
					{
						result = convertKeyInReader(react, ConvertKeysPacket.DirectionCode.FROM_NEW_TO_OLD);
						break;
					}
				case "SET_LED_BEEP":
					{
						result = setReaderLedsAndBeep(react);
						break;
					}
			}

			// Silent messages get no command result.
			if ( IsSilentReact(react) )
			{
				return;
			}

			_dataHolder.SendCommandResult(react, result, null, null, null);
		}

		/// <summary>
		/// True when the "silent" parameter equals "NO_EVENT" or reads as true through
		/// GetParamAsBool. False when the parameter is absent.
		/// </summary>
		private static bool IsSilentReact(Msg react)
		{
			const string paramName = "silent";
			if ( react.ContainsParam(paramName) )
			{
				return react.GetParam(paramName) == "NO_EVENT" || react.GetParamAsBool(paramName);
			}
			return false;
		}

		bool? restartReader(Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			return restartReader(reader);
		}

		/// <summary>
		/// Returns false for a null reader. Otherwise it sends a restart packet addressed by the
		/// reader number cast to byte and returns true only when executeCommand returns a response.
		/// </summary>
		bool restartReader(Reader reader)
		{
			if (reader == null) return false;

			var packet = new RestartReaderPacket(1, (byte)reader.Number.Value);
			var pkt = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

			return (pkt != null);
		}

		bool? writeNfcKeys(Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			return writeNfcKeys(reader);
		}

		bool writeNfcKeys(Reader reader)
		{
			if (reader == null)
				return false;

			var packet = new WriteNfcKeysPacket(1, (byte)reader.Number.Value);
			var pkt = executeCommand(packet, 3, true);
			return (pkt != null);
		}

		/// <summary>
		/// Resets DoorWasCracked only after the controller answers the clear-alarms packet; a
		/// missing answer leaves the flag unchanged.
		/// </summary>
		bool? clearAlarms(Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			if (reader == null) return false;

			var packet = new ClearAlarmsPacket(1, (byte)reader.Number.Value);
			var pkt = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

			if (pkt == null)
				return false;

			DoorWasCracked = false;
			return true;
		}

		bool? setReaderLedsAndBeep(Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			if (reader == null) return false;

			var packet = new SetReaderPacket(1, reader, react);
			var pkt = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

			return (pkt != null);
		}

		/// <summary>
		/// Both "card" and "facility_code" must parse as ulong, otherwise the result is false. The
		/// card is passed as the 8 bytes from BitConverter, in machine byte order. Success returns
		/// null rather than true.
		/// </summary>
		bool? handleEmulatePass(Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			if (reader == null) return false;

			ulong card;
			if (ulong.TryParse(react.GetParam("card"), out card) == false)
				return false;

			ulong fcode;
			if (ulong.TryParse(react.GetParam("facility_code"), out fcode) == false)
				return false;

			byte cardBits = react.GetParamAsByte("card_bits");
			var b = BitConverter.GetBytes(card);

			var packet = new EmulatePassPacket(1, (byte)reader.Number.Value, cardBits, b);
			var pkt = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

			if (pkt == null) return false;

			return null;
		}

		/// <summary>
		/// Finds the pending request by reader type, reader id and the user id in "param1", then
		/// sends the "delay_request" byte with that request's EventId. The request stays in
		/// _accessRequestList, so a later ALLOW_ACCESS or PROHIBIT_ACCESS can still answer it.
		/// Success returns null, while no match or no controller answer returns false.
		/// </summary>
		bool? handleDelayAccessRequest(Msg react)
		{
			var userId = react.GetParam("param1");
			var delay = react.GetParamAsByte("delay_request");

			var req = _accessRequestList.Find(ar_ => ar_.Reader.IntellectType == react.SourceType
				&& ar_.Reader.IntellectId == react.SourceId
				&& ar_.User != null
				&& ar_.User.Id == userId);

			if (req == null) return false;

			var packet = new DelayAccessPacket(1, req.EventId, delay);
			var pkt = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

			if (pkt == null) return false;

			return null;
		}

		/// <summary>
		/// Returns null when no pending request matches, which makes handleReaderReact try the zone
		/// requests instead. A grant sends the positive response. A denial uses the code-1 overload
		/// when the request was flagged as suspicious, and the all-zero overload otherwise.
		/// </summary>
		bool? handleRequestAccessReact(Msg react)
		{
			AccessRequestStruct req = GetAccessRequestByReact(react);

			if (req == null)
			{
				Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
				return null;
			}

			bool isAccessGranted = (react.Action == "ALLOW_ACCESS");
			if (isAccessGranted)
			{
				sendPositiveAccessRequestResponsePacket(req, react);
			}
			else if (req.SuspeciousBehavior)
			{
				sendNegativeAccessRequestResponsePacket(req, 1, react, false);
			}
			else
			{
				sendNegativeAccessRequestResponsePacket(req, 0, 0, 0, 0, react, false);
			}

			if (req.User != null)
			{
				// Keeps the reply's "param2" under a "reader|user" key: reader "12" and user "7"
				// give "12|7". A later answer for the same pair overwrites the stored value.
				string readerUserToken = GetParam2Key(req.Reader.IntellectId, req.User.Id);
				_readerAndUserActionToParam2[readerUserToken] = react.GetParam("param2");
			}
			// Removed after answering so the same request cannot be answered twice.
			_accessRequestList.Remove(req);
			return true;
		}

		/// <summary>
		/// Returns null when no pending zone request matches. A grant sends the arm or disarm given
		/// by req.ToArm; a refusal sends the refusal. In both cases the request is then dropped
		/// from the list.
		/// </summary>
		bool? handleZoneRequestResponse(Msg react)
		{
			OnlineModeZoneRequestToOperator req = GetZoneRequestByReact(react);
			if (req == null)
			{
				Program.Log.InfoFormat("Cannot find request. Reader: {0}", react.SourceId);
				return null;
			}

			var isAccessGranted = (react.Action == "ALLOW_ACCESS");
			if (isAccessGranted)
			{
				sendArmDisarmZoneToController(req.ToArm, req.EventId, req.ZoneNumber, req.Reader, req.User);
			}
			else
			{
				sendRefusedToArmDisarmZoneToController(req.EventId, req.ZoneNumber, req.ToArm, req.Reader, false);
			}
			_onlineModeZoneRequestsToOperator.Remove(req);
			return true;
		}

		string GetParam2Key(string readerId, string userId)
		{
			return readerId + "|" + userId;
		}

		/// <summary>
		/// Searches pending requests on the message's reader in four steps. It tries the "event_id"
		/// if positive, compared with the first 4 bytes of the stored EventId; then the user id in
		/// "param1"; then the card and facility code read from the message. As a last resort it
		/// takes the first pending request on that reader in list order. A step that finds nothing
		/// falls through to the next one, and the result is null only when the reader has no
		/// pending request at all.
		/// </summary>
		AccessRequestStruct GetAccessRequestByReact(Msg react)
		{
			ulong card;
			ulong fcode;

			var eventId = react.GetParamAsInt32("event_id");
			var userId = react.GetParam("param1");

			if (eventId > 0)
			{
				var reqEvent = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId 
					&& ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);

				if (reqEvent != null)
				{
					return reqEvent;
				}
			}

			if (!string.IsNullOrWhiteSpace(userId))
			{
				var reqUser = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId 
					&& ar_.User != null 
					&& ar_.User.Id == userId);
				if (reqUser != null)
				{
					return reqUser;
				}
			}

			if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out fcode, out card))
			{
				var reqCard = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId 
					&& ar_.Card == card 
					&& ar_.FacilityCode == fcode);

				if (reqCard != null)
				{
					return reqCard;
				}
			}

			var req = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
			return req;
		}

		/// <summary>
		/// Same four-step search as GetAccessRequestByReact, but over the pending zone arm/disarm
		/// requests.
		/// </summary>
		OnlineModeZoneRequestToOperator GetZoneRequestByReact(Msg react)
		{
			ulong card;
			ulong fcode;

			var eventId = react.GetParamAsInt32("event_id");
			var userId = react.GetParam("param1");

			if (eventId > 0)
			{
				var reqEvent = _onlineModeZoneRequestsToOperator.Find(ar_ => ar_.Reader.IntellectId == react.SourceId 
				&& ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);

				if (reqEvent != null)
				{
					return reqEvent;
				}
			}
			if (!string.IsNullOrWhiteSpace(userId))
			{
				var reqUser = _onlineModeZoneRequestsToOperator.Find(ar_ => ar_.Reader.IntellectId == react.SourceId
				&& ar_.User != null
				&& ar_.User.Id == userId);
				if (reqUser != null)
				{
					return reqUser;
				}
			}
			if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out fcode, out card))
			{
				var reqCard = _onlineModeZoneRequestsToOperator.Find(ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.Card == card && ar_.FacilityCode == fcode);

				if (reqCard != null)
				{
					return reqCard;
				}
			}
			var req = _onlineModeZoneRequestsToOperator.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
			return req;
		}
		#endregion	
		#region handling zone
		/// <summary>
		/// Arm, disarm and clear-alarm actions go straight to the controller. Configuration, enable
		/// and disable actions record a send time and then rewrite the whole zone configuration.
		/// Actions not listed report null. The reply text carries the controller's "name"
		/// parameter.
		/// </summary>
		void handleZoneReact(Msg react)
		{
			bool? success = null;
			DateTime? toSend = null;
			switch (react.Action)
			{
				case "ARM":
				case "DISARM":
				case "CLEAR_ALARMS":
					{
						// let's not check if it's zone alarms and let controller work
						success = handleArmZoneReacts(react);
						break;
					}
				case "SET_PARAMS":
				case "SEND_CFG":
				{
					toSend = DateTime.Now;
					success = handleWriteZoneConfigReact(react);
					break;
				}
				case "DISABLE_OBJ":
				case "ENABLE_OBJ":
					{
						toSend = DateTime.Now;
						success = handleWriteZoneConfigReact(react);
						break;
					}
			}

			if ( IsSilentReact(react) )
			{
				return;
			}

			_dataHolder.SendCommandResult(react, success, string.Format("- {0} ", _dataHolder.Params.Value.GetParam("name")), null, toSend);
		}

		/// <summary>
		/// Acts only on messages from the Kone group named in "_kone_group"; messages from any
		/// other source get no reply. The disconnection is delayed before any action runs. An
		/// exception from any action is logged and reported as false, and an action not listed is
		/// reported as null.
		/// </summary>
		void handleKoneGroupReact(Msg react)
		{
			if (react.SourceId == _dataHolder.Params.Value.GetParam("_kone_group"))
			{
				delayDissconnection(20, true);

				bool? result = null;

				try
				{
					switch (react.Action)
					{
						case "SEND_CFG":
							{
								// The start event is sent before the configuration. True is
								// reported once sendKoneCfg returns without throwing.
								_dataHolder.SendCmdStartEvent(react, null);
								sendKoneCfg();
								result = true;
								break;
							}
						case "SEND_GLOBAL_DOP_MASK":
							{
								result = sendDopGlobalMask(react);
								break;
							}
						case "CLEAR_GLOBAL_DOP_MASK":
							{
								result = clearDopGlobalMask(react);
								break;
							}
						case "SEND_GLOBAL_COP_MASK":
							{
								result = sendCopGlobalMask(react);
								break;
							}
						case "CLEAR_GLOBAL_COP_MASK":
							{
								result = clearCopGlobalMask(react);
								break;
							}
						case "DISCONNECT_WITH_CONTROLLERS":
							{
								result = disconnectWithEvriDors(react);
								break;
							}
						case "DOP_SEND_MASK":
							{
								result = sendDopSpecMask();
								break;
							}
						case "DOP_CLEAR_MASK":
							{
								result = clearDopSpecMask();
								break;
							}
						case "COP_SEND_MASK":
							{
								result = sendCopSpecMask();
								break;
							}
						case "COP_CLEAR_MASK":
							{
								result = clearCopSpecMask();
								break;
							}
					}
				}
				catch (Exception ex)
				{
					Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", ex.ToString());
					result = false;
				}

				_dataHolder.SendCommandResult(react, result, _dataHolder.Params.Value.SourceId, null, null);
			}
		}

		/// <summary>
		/// Deletes or updates a script. Actions not listed leave success null, and the send time is
		/// recorded for every action.
		/// </summary>
		void handleScriptReact(Msg msg)
		{
			bool? success = null;
			DateTime? toSend = DateTime.Now;

			switch (msg.Action)
			{
				case "DELETE":
					{
						success = deleteScript(msg);
						break;
					}
				case "SET_PARAMS":
					{
						success = updateScript(msg);
						break;
					}
			}

			// The reply uses the controller's own source type and id with the script's action, so
			// the result is reported against the controller rather than the script.
			Msg replay = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, msg.Action);

			_dataHolder.SendCommandResult(replay, success, string.Format("- {0} ", msg.GetParam("name")), null, toSend);
		}

		/// <summary>
		/// Loads the zone's stored settings, clears its existing input and output configuration,
		/// and sends the new configuration. It then sets extOpt in kdUpdateConf and waits for the
		/// change to be applied. It returns false without sending anything if the settings are
		/// missing or the clearing fails. The result is true only when the wait returns Success.
		/// </summary>
		bool? handleWriteZoneConfigReact(Msg react)
		{			
			Msg zoneSettings;
			if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zoneSettings))
			{
				Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react.ToString());
				return false;
			}

			if (!removeZoneInputsAndOutputsConfig(zoneSettings))
			{
				return false;
			}

			sendZoneConfig(zoneSettings);
			return (updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202) == UpdateAndWaitResult.Success);			
		}

		#endregion

	}
}
