/*
 * Handles commands ("reacts") sent to this controller's readers, zones, lift group and scripts,
 * and writes reader settings into the controller's MySQL tables. handleReaderReact dispatches on
 * the action string. Parameter changes reach kdReaders and axxAccessLevelItem through
 * writeReaderSettings. Deletion blanks the reader row and drops the child object. Door, firmware,
 * NFC and LED commands become packets sent through executeCommand. Operator answers to pending
 * access or zone requests are matched against _accessRequestList or
 * _onlineModeZoneRequestsToOperator, answered by packet and then removed from that list. Most
 * handlers end by reporting a nullable bool result through _dataHolder.SendCommandResult unless
 * the react is marked silent.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.DeviceConfigSenders;
using MelsaNia.MelsaNiaRun.Firmware;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Kone;
using MelsaNia.MelsaNiaRun.Objects.Readers;
using MelsaNia.MelsaNiaRun.Objects.Version45.Packets;
using MelsaNia.MelsaNiaRun.QueryParsers;
using MelsaNia.MelsaNiaRun.Settings;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		private void writeReaderSettings(Reader reader)
		{
			// A missing or non-numeric timezone parameter falls back to 0 here. The same goes for
			// the unblock timezone on the next line.
			int blockTimezoneId = int.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId) ? blockTimezoneId : 0;
			int unBlockTimezoneId = int.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezoneId) ? unBlockTimezoneId : 0;
			int pinOnOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
			// Gives 0 when link loss is ignored. Otherwise it uses the configured threshold, or 5
			// when that threshold is 0. For example, a threshold of 0 gives 5 and a threshold of
			// 12 gives 12.
			int timeToPresenceMonitor = reader.Parameters.GetParamAsBool("_ignore_link_lost") ? 0 : (reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0 ? 5 : reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold"));
			//configBits:
			// 0 - czerwona dioda led nieświeci w stanie czuwania.
			// 1 - wlaczenie czerwonej diody nr. 2 przy braku dostępu.
			// 2 - wlączenie zielonej diody led na stałe w trybie czuwania
			// 3 - nie oznajmiaj przekaznika Nr.2 (lub żadej alarmowej) - nie włączaj diody led w tym przypadku.
			// 4 - świeci czerwona dioda led na stalo na porcie1 gdy działa TYLKO 2-gi przekaznik + EConfg2 - NoederConfig = Option Function = Reader LED problem + Reader is NOT ARMED)
			// 5 - green diode is always on and wait for pass - ok. LED: stand by
			// 6 - Read nfc card CSN (8 byt) (bajty 'KeyA[]' karogrupy MIFARE_CLASSIC)
			int configBits = JaldeRen.BitUtils.SetBit(0, 0, reader.Parameters.GetParamAsBool("_redOffAtStandby"));
			// Each SetBit call takes the value built so far, so the chain must keep feeding
			// configBits forward. With the bit indexes from the table above, _redOffAtStandby and
			// _readCsn both true give 1 + 64 = 65.
			configBits = JaldeRen.BitUtils.SetBit(configBits, 1, reader.Parameters.GetParamAsBool("_redOnAccessDenied"));
			configBits = JaldeRen.BitUtils.SetBit(configBits, 2, reader.Parameters.GetParamAsBool("_greenAtStandby"));
			configBits = JaldeRen.BitUtils.SetBit(configBits, 3, reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen"));
			configBits = JaldeRen.BitUtils.SetBit(configBits, 4, reader.Parameters.GetParamAsBool("_redConstantlyOnIfArmed"));
			configBits = JaldeRen.BitUtils.SetBit(configBits, 5, reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin"));
			configBits = JaldeRen.BitUtils.SetBit(configBits, 6, reader.Parameters.GetParamAsBool("_readCsn"));
			// Packs the reader id into the upper 16 bits and the client id into the lower half,
			// then sets bit 15 for the unlocked-device flag. Example: reader 3, client 5 and the
			// flag on give 196608 | 5 | 32768 = 229381. Only client ids below 32768 stay clear of
			// the flag bit.
			int nfcKeyAccess = reader.Parameters.GetParamAsInt32("_nfcReaderId") << 16;
			nfcKeyAccess |= reader.Parameters.GetParamAsInt32("_nfcClientId");
			nfcKeyAccess = JaldeRen.BitUtils.SetBit(nfcKeyAccess, 15, reader.Parameters.GetParamAsBool("_nfcRequireUnlockedDevice"));

			int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
			// Values 2 to 9 collapse to 1, while 0, 1 and anything from 10 up are stored
			// unchanged. For example, 5 becomes 1 and 10 stays 10.
			if (onlineComEnable > 1 && onlineComEnable < 10) onlineComEnable = 1;

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				// Placeholders come in name/value pairs, {1} = {2} up to {83} = {84}, with the key
				// in {85} = {86}. Adding a column means renumbering every later index, including
				// the WHERE pair. Numeric values are inlined as text. Values read as raw strings
				// go through the @-named parameters bound below. pinOnOtherReader 0 becomes SQL
				// NULL. rcpDefaultMode reuses @accInEvent only for TNA readers, and nfcKeys is
				// NULL when the key parameter is blank.
				cmd.CommandText = String.Format(@"UPDATE {0} SET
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
								"kdReaders", "aktywny", "@active",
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
								"pinOnOtherReader", ( pinOnOtherReader == 0 ? "NULL" : pinOnOtherReader.ToString()),
								"readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
								"rcpDefaultMode", reader.Parameters.GetParamAsBool("_isTNAReader") ? "@accInEvent" : "0",

								"readerConnectedCurrentThreshold", timeToPresenceMonitor,
								"accessForAllCards", reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
								"bistableMode", "0",
								"evacuationInput", reader.Parameters.GetParamAsInt32("_evacuationInput"),
								"otherEventForButton", "NULL",
								"configBits", configBits,
								"nfcActive", reader.Parameters.GetParamAsInt32("_nfcActive"),
								"nfcClientId", nfcKeyAccess,
								"nfcAndroidAppId", GetAndroidAppId(reader.Parameters.GetParamAsInt32("_nfcMode")),
								"nfcKeys", String.IsNullOrWhiteSpace(reader.Parameters.GetParam("_nfcKey")) ? "NULL" : "@nfcKeys",
								"numer_wyjscia_rygiel_2", reader.GetOutput2Number(),
								"disabledFactor", reader.GetMultiplyFactor(),
								"numRdr", "@numRdr");

				// Appends a second statement to the same command text, so both updates run in one
				// ExecuteNonQueryAndLog call. This one sets UsePinCard on every access level item
				// of this reader's address.
				cmd.CommandText += String.Format(";\r\nUPDATE {0} SET {1} = {2} WHERE {3}={4};", 
					"axxAccessLevelItem", 
					"UsePinCard", reader.Parameters.GetParamAsInt32("_pin"), 
					"ReaderAddress", reader.Number);

				// Binds the values referenced as @-names in the text above. @nfcKeys is added even
				// when the text used NULL instead.
				cmd.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
				cmd.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
				cmd.Parameters.AddWithValue("@alarmOutput", reader.Parameters.GetParam("_alarm_output"));
				cmd.Parameters.AddWithValue("@outputTime", reader.Parameters.GetParam("_output_time"));
				cmd.Parameters.AddWithValue("@alarmOutputTime", reader.Parameters.GetParam("_alarm_output_time"));
				cmd.Parameters.AddWithValue("@holdTime", reader.Parameters.GetParam("_hold_time"));
				cmd.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
				cmd.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
				cmd.Parameters.AddWithValue("@accInEvent", reader.Parameters.GetParam("_acc_in_event"));
				cmd.Parameters.AddWithValue("@numRdr", reader.Parameters.GetParam("_number"));
				cmd.Parameters.AddWithValue("@nfcKeys", reader.Parameters.GetParam("_nfcKey"));

				cmd.ExecuteNonQueryAndLog();
				// Runs after the write, so the in-memory active state matches the value just
				// stored from _active.
				reader.UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));
			}
		}

		/// <summary>
		/// Only modes 1 and 2 have their own id; every other mode, including 0, gets the third
		/// constant.
		/// </summary>
		private long GetAndroidAppId(int nfcMode)
		{
			switch(nfcMode)
			{
				case 1:
					return 45319683226011313L;
				case 2: 
					return 45319683226011314L;
				default: 
					return 45319683226011319L;
			}
		}

		/// <summary>
		/// Проверяет какогроуппе лежит данный ридер.
		/// </summary>
		/// <param name="reader">Ридер</param>
		/// <returns>0 - не принадлеит одной из этих 3х груп, 1 - ридер лежит в группе лифтов VirtualDCPReaders
		/// 2 - ридер лежит в группе лифтов DOP, 3 - ридер лежит в группе лифтов COP, 4 - группа неопределенная</returns>
		private int isItElevatorReader(Reader reader)
		{
			int koneType = reader.Parameters.GetParamAsInt32("_kone_type");
			string copDopType = reader.Parameters.GetParam("_dop_cop_type");

			// A non-empty _dop_cop_type decides the result from parameters alone. _kone_type 4
			// wins with 4, the DOP group marker gives 2, and any other non-empty value gives 3.
			if (!String.IsNullOrEmpty(copDopType))
			{
				if (koneType == 4) 
				{
					return 4;
				}
				
				if (copDopType == "MELSANIA_KONE_GROUP_DOP") 
				{
					return 2;
				}
				
				return 3;
			}

			// проверяем к какой группе лежит
			foreach (var childInterface in findAllIoxWindas())
			{
				// Without that parameter, every virtual reader of every IoxWinda child is scanned.
				// The first whose _reader_id equals this reader's IntellectId yields 1, and 0
				// follows only when none match.
				var winda = (IoxWinda)childInterface;

				foreach (KeyValuePair<string, VirtualReader> vReaders in winda.VirtualReaders)
				{
					if (reader.IntellectId == vReaders.Value.Parameters.GetParam("_reader_id"))
					{
						return 1;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Zeroes the inputs, outputs, timezones, mode and config bits of the kdReaders row whose
		/// numRdr equals number, and sets pinOnOtherReader to NULL. Columns not listed, such as the
		/// relay times, keep their values.
		/// </summary>
		private void deactivateReader(int number)
		{
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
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
					"kdReaders", "aktywny", 0,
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
		/// Resets the sensorsNas row for input number. Configuration, blocking bits, action and
		/// delays go to 0, while sensitivity goes to 80.
		/// </summary>
		private void deactivateInput(int number)
		{
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}",
							"sensorsNas", "konfWej", 0,
							"blockRdrBits", 0,
							"sensitivity", 80,
							"action", 0,
							"entry_delay", 0,
							"exit_delay", 0,
							"numerWej", number);

				cmd.ExecuteNonQueryAndLog();
			}
		}

		private void handleReaderReact(Msg react)
		{
			// UPDATE_PARAMS is handled entirely by handleUpdateParams and reports nothing from
			// here.
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}

			// For DELETE the database row is cleared first, while findChild can still locate the
			// reader. The switch below then removes the child, and after that the lookup would
			// return null.
			if (react.Action == "DELETE")
			{
				Reader findReader = findChild<Reader>(react.SourceId);

				if (findReader != null)
				{
					deactivateReader(findReader.Number.Value);
				}
			}

			// Stays null for INIT, DELETE, DISABLE_OBJ and unlisted actions, so those report a
			// null result.
			bool? result = null;

			switch (react.Action)
			{
				case "INIT":
					// The new child is appended without checking for an existing child with the
					// same id.
					BaseChild resultChild = _childFactory.Create(react, _eventSender);
					_children.Add(resultChild);
					break;
				case "SET_PARAMS":
					// An unknown reader reports false without calling the settings handler.
					result = findChild<Reader>(react.SourceId) == null ? false : handleSetParamsForReader(react);
					break;
				case "DISABLE_OBJ":
				case "DELETE":
					Reader deletedReader = findChild<Reader>(react.SourceId);

					if (deletedReader != null)
					{
						_children.Remove(deletedReader);
					}
					
					break;
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					result = sendReaderCommand(react);
					break;
				case "UPDATE_READER_FIRMWARE":
					// The start time is taken before the firmware update so the report can carry
					// it. This case returns early, so the silent check and the final report below
					// are skipped.
					DateTime? commandStartTime = DateTime.Now;

					result = updateReaderFirmware(react);

					_dataHolder.SendCommandResult(react, result, null, null, commandStartTime);

					return;
				case "RESTART_READER":
					result = restartReader(react);
					break;
				case "WRITE_NFC_KEY":
					result = writeNfcKeys(react);
					break;
				case "ALLOW_ACCESS":
				case "PROHIBIT_ACCESS":
					// A null result means no pending access request matched, so the answer is
					// tried against pending zone requests. If neither matches, null is reported.
					result = handleRequestAccessReact(react);

					if(!result.HasValue) result = handleZoneRequestResponse(react);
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
					result = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW);
					break;
                case "CONVERT_KEYS_B2A":
                    result = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_NEW_TO_OLD);
                    break;
				case "SET_LED_BEEP":
					result = setReaderLedsAndBeep(react);
					break;
			}

			// Silencing only suppresses the report; the action above has already run.
			if (IsSilentReact(react)) return;

			_dataHolder.SendCommandResult(react, result);
		}

		/// <summary>
		/// Silent when the "silent" parameter exists and is either "NO_EVENT" or a true boolean.
		/// </summary>
		private static bool IsSilentReact(Msg react)
		{
			const string SILENCED = "silent";
			return react.ContainsParam(SILENCED) && (react.GetParam(SILENCED) == "NO_EVENT" || react.GetParamAsBool(SILENCED));
		}

		private bool? restartReader(Msg react)
		{
			Reader reader = findChild<Reader>(react.SourceId);

			return restartReader(reader);
		}
		/// <summary>
		/// Returns false for a null reader. The reader number is cast to byte, so numbers above 255
		/// wrap. True means executeCommand returned a reply within timeout 3.
		/// </summary>
		private bool restartReader(Reader reader)
		{
			if (reader == null) return false;

			RestartReaderPacket packet = new RestartReaderPacket(1, (byte)reader.Number);
			var ms = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

			return ms != null;
		}

		private bool? writeNfcKeys(Msg react)
		{
			Reader reader = findChild<Reader>(react.SourceId);

			return writeNfcKeys(reader);
		}
		/// <summary>
		/// Unlike restart and clear alarms, the result is always logged here instead of following
		/// IsAllLogLevel.
		/// </summary>
		private bool writeNfcKeys(Reader reader)
		{
			if (reader == null) return false;

			WriteNfcKeysPacket packet = new WriteNfcKeysPacket(1, (byte)reader.Number);
			var ms = executeCommand(packet, timeOut: 3, logResult: true);

			return ms != null;
		}

		private bool? clearAlarms(Msg react)
		{
			Reader reader = findChild<Reader>(react.SourceId);

			if (reader == null) return false;

			ClearAlarmsPacket packet = new ClearAlarmsPacket(1, (byte)reader.Number);
			var ms = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
			// DoorWasCracked is cleared only after the controller replied to the clear-alarms
			// packet.
			if (ms == null) return false;

			// drzwi zostaly zamkniete recznie, wiec chyba odrazu mozna wyczyscic ten blad
			DoorWasCracked = false;

			return true;
		}

		private bool? setReaderLedsAndBeep(Msg react)
		{
			Reader reader = findChild<Reader>(react.SourceId);

			if (reader == null) return false;

			// The packet is built from the react itself, so the LED and beep settings come from
			// its parameters.
			SetReaderPacket packet = new SetReaderPacket(1, reader, react);

			return executeCommand(packet, 3, _dataHolder.IsAllLogLevel) != null;
		}

		private bool? handleEmulatePass(Msg react)
		{
			Reader reader = findChild<Reader>(react.SourceId);

			if (reader == null) return false;

			ulong card;

			// Card and facility code must both parse as unsigned 64-bit numbers, or the command
			// reports false.
			if (!UInt64.TryParse(react.GetParam("card"), out card)) return false;

			ulong facilityCode;

			if (!UInt64.TryParse(react.GetParam("facility_code"), out facilityCode)) return false;

			byte cardBits = react.GetParamAsByte("card_bits");

			// Gives 8 bytes in the machine's byte order. On little-endian hosts, card 258 becomes
			// 02 01 00 00 00 00 00 00.
			byte[] cardBytes = BitConverter.GetBytes(card);

			EmulatePassPacket packet = new EmulatePassPacket(1, (byte)reader.Number, cardBits, cardBytes);

			if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null) return false;

			// Success returns null rather than true, so the reported result is null; only failures
			// report false.
			return null;
		}

		private bool? handleDelayAccessRequest(Msg react)
		{
			string userId = react.GetParam("param1");
			byte delayRequest = react.GetParamAsByte("delay_request");

			// Matches on reader type, reader id and the user id from param1. Pending requests
			// without a user never match.
			AccessRequestStruct accessRequestStruct =
				_accessRequestList.Find(ar_ =>
					ar_.Reader.IntellectType == react.SourceType
					&& ar_.Reader.IntellectId == react.SourceId
					&& ar_.User != null
					&& ar_.User.Id == userId
				);

			if (accessRequestStruct == null) return false;

			// The packet reuses the EventId stored with the pending request, and the delay byte
			// comes from delay_request.
			DelayAccessPacket packet = new DelayAccessPacket(1, accessRequestStruct.EventId, delayRequest);

			if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null) return false;

			return null;
		}

		private bool? handleRequestAccessReact(Msg react)
		{
			var accessRequestStruct = GetAccessRequestByReact(react);

			if(accessRequestStruct == null)
			{
				Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
				// Null, rather than false, lets handleReaderReact fall back to the zone request
				// lookup.
				return null;
			}

			if (react.Action == "ALLOW_ACCESS")
			{
				sendPositiveAccessRequestResponsePacket(accessRequestStruct, react);

			}
			else
			{
				// The fourth argument is 1 for requests flagged as suspicious and 0 otherwise. The
				// other arguments are the same in both calls.
				if (accessRequestStruct.SuspeciousBehavior) sendNegativeAccessRequestResponsePacket(accessRequestStruct, react, false, 1, 192);
				else sendNegativeAccessRequestResponsePacket(accessRequestStruct, react, false, 0, 192);
			}

			if (accessRequestStruct.User != null)
			{
				// Stores param2 under the reader and user key; a later answer for the same pair
				// overwrites it.
				_readerAndUserActionToParam2[GetParam2Key(accessRequestStruct.Reader.IntellectId, accessRequestStruct.User.Id)] = react.GetParam("param2");
			}

			// The answered request leaves the list, so a repeated answer matches another pending
			// request or none.
			_accessRequestList.Remove(accessRequestStruct);

			return true;
		}

		private bool? handleZoneRequestResponse(Msg react)
		{
			var zoneRequest = GetZoneRequestByReact(react);

			if (zoneRequest == null)
			{
				Program.Log.InfoFormat("Cannot find request. Reader: {0}", react.SourceId);
				return null;
			}

			if (react.Action == "ALLOW_ACCESS")
			{
				// An allowed request sends the arm or disarm that was asked for. A refused one
				// sends the refusal with the same event, zone, reader and user.
				sendArmDisarmZoneToController(zoneRequest.ToArm, zoneRequest.EventId, zoneRequest.ZoneNumber, zoneRequest.Reader, zoneRequest.User);
			}
			else
			{
				sendRefusedToArmDisarmZoneToController(zoneRequest.EventId, zoneRequest.ZoneNumber, zoneRequest.ToArm, zoneRequest.Reader, zoneRequest.User, false);
			}

			// The request is dropped once answered, as with access requests.
			_onlineModeZoneRequestsToOperator.Remove(zoneRequest);

			return true;
		}

		private string GetParam2Key(string readerId, string userId)
		{
			// Example: reader "12" and user "7" give "12|7".
			return readerId + "|" + userId;
		}

		/// <summary>
		/// Lookup order is event id, then user id from param1, then card plus facility code. Last
		/// comes any pending request of the same reader, all restricted to react.SourceId.
		/// </summary>
		private AccessRequestStruct GetAccessRequestByReact(Msg react)
		{
			ulong cardNumber;
			ulong facilityCode;
			int eventId = react.GetParamAsInt32("event_id");
			string userId = react.GetParam("param1");

			if (eventId > 0)
			{
				//eventid jest wiekszy od 0 (zachowanie STARE z param1 i param2), szukamy po evencie (NOWE zachowanie)
				AccessRequestStruct arsByEventId = _accessRequestList.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
						&& ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId 
				);

				if (arsByEventId != null)
				{
					return arsByEventId;
				}
			}

			if (!String.IsNullOrWhiteSpace(userId))
			{
				AccessRequestStruct arsByUserName = _accessRequestList.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
						&& ar_.User != null
						&& ar_.User.Id == userId
				);

				if (arsByUserName != null)
				{
					return arsByUserName;
				}
			}

			if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber))
			{
				AccessRequestStruct arsByCard = _accessRequestList.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
						&& ar_.Card == cardNumber
						&& ar_.FacilityCode == facilityCode
				);

				if (arsByCard != null)
				{
					return arsByCard;
				}
			}

			// When several requests of the reader are pending, List.Find returns the earliest in
			// list order, whatever its user or card.
			return _accessRequestList.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
				);
		}

		/// <summary>
		/// Uses the same four-step lookup as GetAccessRequestByReact, over the zone request list.
		/// </summary>
		private OnlineModeZoneRequestToOperator GetZoneRequestByReact(Msg react)
		{
			ulong cardNumber;
			ulong facilityCode;
			int eventId = react.GetParamAsInt32("event_id");
			string userId = react.GetParam("param1");

			if (eventId > 0)
			{
				//eventid jest wiekszy od 0 (zachowanie STARE z param1 i param2), szukamy po evencie (NOWE zachowanie)
				OnlineModeZoneRequestToOperator arsByEventId = _onlineModeZoneRequestsToOperator.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
						&& ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId
				);

				if (arsByEventId != null)
				{
					return arsByEventId;
				}
			}

			if (!String.IsNullOrWhiteSpace(userId))
			{
				OnlineModeZoneRequestToOperator arsByUserName = _onlineModeZoneRequestsToOperator.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
						&& ar_.User != null
						&& ar_.User.Id == userId
				);

				if (arsByUserName != null)
				{
					return arsByUserName;
				}
			}

			if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber))
			{
				OnlineModeZoneRequestToOperator arsByCard = _onlineModeZoneRequestsToOperator.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
						&& ar_.Card == cardNumber
						&& ar_.FacilityCode == facilityCode
				);

				if (arsByCard != null)
				{
					return arsByCard;
				}
			}

			return _onlineModeZoneRequestsToOperator.Find(
					ar_ =>
						ar_.Reader.IntellectId == react.SourceId
				);
		}

		private void handleZoneReact(Msg react)
		{
			bool? result = null;

			DateTime? commandStartTime = null;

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
					// Only configuration actions record a start time; arm, disarm and clear alarms
					// report without one.
					commandStartTime = DateTime.Now;
					result = handleWriteZoneConfigReact(react);
					break;
			}

			if (IsSilentReact(react)) return;

			// The report text carries this controller's name parameter.
			_dataHolder.SendCommandResult(react, result, String.Format("- {0} ", _dataHolder.Params.Value.GetParam("name")), commandStartTime: commandStartTime);
		}

		private void handleKoneGroupReact(Msg react)
		{
			// Only reacts whose SourceId equals this controller's _kone_group parameter are
			// handled. Any other react is ignored with no report.
			if (react.SourceId == _dataHolder.Params.Value.GetParam("_kone_group"))
			{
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

						// отправить DOP mask в контроллер dop
						case "DOP_SEND_MASK":
							result = sendDopSpecMask();
							break;
						// очистить DOP mask с контроллера dop
						case "DOP_CLEAR_MASK":
							result = clearDopSpecMask();
							break;
						// отправить COP mask в контроллер cop
						case "COP_SEND_MASK":
							result = sendCopSpecMask();
							break;
						// очистить COP mask с контроллера cop
						case "COP_CLEAR_MASK":
							result = clearCopSpecMask();
							break;
					}
				}
				catch (Exception ex)
				{
					// Any exception from the mask or config senders is logged and reported as
					// false instead of propagating.
					Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", ex.ToString());
					result = false;
				}

				// Every handled action, including unlisted ones with a null result, is reported
				// once here.
				_dataHolder.SendCommandResult(react, result, _dataHolder.Params.Value.SourceId);
			}
		}

		private void handleScriptReact(Msg msg)
		{
			bool? result = null;

			DateTime? commandStartTime = DateTime.Now;

			switch (msg.Action)
            {
				case "DELETE":
					result = deleteScript(msg);
					break;
				case "SET_PARAMS":
					result = updateScript(msg);
					break;
			}
			
			// The reply is addressed to this controller, not the script, and keeps the script
			// react's action. The script's name goes into the text.
			Msg responseMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, msg.Action);

			_dataHolder.SendCommandResult(responseMsg, result, String.Format("- {0} ", msg.GetParam("name")), commandStartTime: commandStartTime);
		}

		private bool? handleWriteZoneConfigReact(Msg react)
		{
			Msg zoneSettings;

			// Without stored settings for the zone, nothing is sent and false is returned.
			if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zoneSettings))
			{
				Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react);

				return false;
			}

			// The zone's old input and output configuration is removed first; if that fails, the
			// new config is not sent.
			if (!removeZoneInputsAndOutputsConfig(zoneSettings))
			{
				return false;
			}

			sendZoneConfig(zoneSettings);

			// After sending, extOpt in kdUpdateConf is set to 202 and the code waits for the
			// change. Only UpdateAndWaitResult.Success counts as true.
			UpdateAndWaitResult updateAndWaitResult = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);

			return updateAndWaitResult == UpdateAndWaitResult.Success;
		}
	}
}
