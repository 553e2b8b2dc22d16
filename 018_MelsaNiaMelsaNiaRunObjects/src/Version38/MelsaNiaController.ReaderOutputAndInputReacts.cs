/*
 * Handles commands ("reacts") for this controller's readers, inputs, outputs, zones and lift
 * group. Each command is dispatched on its action string. The outcome is written to database
 * tables, sent to the device as packets, or both. Most handlers report a nullable result through
 * _dataHolder.SendCommandResult, where null means neither success nor failure. Pending access
 * requests in _accessRequestList are matched by event id, user, card or reader, answered, and then
 * removed. Reader and input parameter changes are compared with the stored copy before it is
 * replaced, so the code can decide how much configuration to resend.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Communication;
using MelsaNia.MelsaNiaRun.DebugExecuter;
 using MelsaNia.MelsaNiaRun.Helpers;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
using MelsaNia.MelsaNiaRun.Objects.Workers;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.TransportEvents.Messages;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.LogReaders;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region MELSANIA_READER
		/// <summary>
		/// Writes a reader's parameters as two UPDATE statements run in one call: the kdReaders row
		/// keyed by reader number, and UsePinCard in axxAccessLevelItem keyed by ReaderAddress. The
		/// reader's state is updated from _active afterwards.
		/// </summary>
		private void writeReaderSettings(BaseChild reader)
		{
			int blockTimezoneId;
			// A missing or non-numeric timezone id falls back to 0.
			blockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId) ? blockTimezoneId : 0;
			int unBlockTimezoneId;
			unBlockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezoneId) ? unBlockTimezoneId : 0;
			// A value of 0 is written to the database as SQL NULL instead of a reader number.
			var onOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
			// Returns 0 when _ignore_link_lost is set. Otherwise the stored threshold is used,
			// with 0 replaced by 5. For example, 0 becomes 5, 12 stays 12, and any value becomes 0
			// when the ignore flag is on.
			int readerConnectedCurrentThreshold = reader.Parameters.GetParamAsBool("_ignore_link_lost") ? 0 : (reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0 ? 5 : (reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold")));
			// Packs _redOffAtStandby into bit 0 and _redOnAccessDenied into bit 1 of configBits.
			int configBits = BitUtils.SetBit(0, 0, reader.Parameters.GetParamAsBool("_redOffAtStandby"));
			configBits = BitUtils.SetBit(configBits, 1, reader.Parameters.GetParamAsBool("_redOnAccessDenied"));

			using (var command = _dbConnection.CreateCommand())
			{
				// Arguments come in order: table name, then 36 column/value pairs, then the WHERE
				// pair at {73} and {74}. Adding a column means adding two placeholders and
				// shifting the WHERE indexes. Values that are strings starting with "@" are bound
				// below as parameters. Numbers and "NULL" are pasted into the SQL as literals.
				command.CommandText = string.Format(@"UPDATE {0} SET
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
							{71} = {72}
							WHERE {73} = {74}", 
					"kdReaders", 
					"aktywny", "@active",
					"numer_wyjscia_rygiel", "@output",
					"numer_wyjscia_alarm", "@alarm_output",
					"czas_rygla", "@output_time",
					"czas_alarmu", "@alarm_output_time",
					"czas_na_zamkniecie_drzwi", "@hold_time",
					"numer_wejscia_kontaktron", "@input",
					"numer_wejscia_przycisk", "@button",
					"kod_zdarzenia_upr", "@acc_in_event",
					"waitOnPass_En", reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
					"waitOnPass_LogWait", reader.Parameters.GetParamAsInt32("_wait_for_pass"),
					"waitOnPass_LogNotPass", reader.Parameters.GetParamAsInt32("_access_without_pass"),
					"waitOnPass_Time", reader.Parameters.GetParamAsInt32("_output_time"),
					"beepOnAlarm", reader.Parameters.GetParamAsInt32("_beepOnAlarm"),
					"czas_na_zamkniecie_log_delay", reader.Parameters.GetParamAsInt32("_delay_for_log"),
					"beepOnAccessGranted", reader.Parameters.GetParamAsInt32("_beepOnAccessGranted"),
					"czas_na_zamkniecie_drzwi_otwarcie_na_stale", reader.Parameters.GetParamAsInt32("_hold_time_when_unlocked"),
					"elevatorRdr", isItElevatorReader((Reader)reader),
					"alarmAndLogOnForceDoor", reader.Parameters.GetParamAsInt32("_alarmAndLogOnForceDoor"),
					"closeRelayAfterOpenOrClose", reader.Parameters.GetParamAsInt32("_closeRelayAfterOpenOrClose"),
					"closeRelayDelayTime", reader.Parameters.GetParamAsInt32("_closeRelayDelayTime"),
					"cancelAlarmsIfPossible", reader.Parameters.GetParamAsInt32("_cancelAlarmsIfPossible"),
					"blockTimezoneId", blockTimezoneId,
					"unBlockTimezoneId", unBlockTimezoneId,
					"onlineComEnable", reader.Parameters.GetParamAsInt32("_onlineComEnable") == 0 ? 0 : 1,
					"onlineComReqTime", reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
					"onlineComWhatToDoAfterTime", reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
					"pinOnOtherReader", onOtherReader == 0 ? "NULL" : onOtherReader.ToString(),
					"readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
					"rcpDefaultMode", "@rcp_default_mode",
					"readerConnectedCurrentThreshold", readerConnectedCurrentThreshold,
					"accessForAllCards", reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
					"bistableMode", 0,
					"evacuationInput", reader.Parameters.GetParamAsInt32("_evacuationInput"),
					"otherEventForButton", "NULL",
					"configBits", configBits ,
					"numRdr", "@number");
				// These parameter names must match the "@" values placed in the format arguments
				// above. Unbound names would leave the statement incomplete.
				command.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
				command.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
				command.Parameters.AddWithValue("@alarm_output", reader.Parameters.GetParam("_alarm_output"));
				command.Parameters.AddWithValue("@output_time", reader.Parameters.GetParam("_output_time"));
				command.Parameters.AddWithValue("@alarm_output_time", reader.Parameters.GetParam("_alarm_output_time"));
				command.Parameters.AddWithValue("@hold_time", reader.Parameters.GetParam("_hold_time"));
				command.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
				command.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
				command.Parameters.AddWithValue("@acc_in_event", reader.Parameters.GetParam("_acc_in_event"));
				command.Parameters.AddWithValue("@rcp_default_mode", reader.Parameters.GetParam("_acc_in_event"));
				command.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));

				// Appended after a semicolon so both updates go through the single
				// ExecuteNonQueryAndLog call below. The pin flag and reader number are inlined as
				// literals.
				command.CommandText += string.Format(@";
							UPDATE {0} SET {1} = {2} WHERE {3}={4};",
							"axxAccessLevelItem",
							"UsePinCard", reader.Parameters.GetParamAsInt32("_pin"),
							"ReaderAddress", reader.Number);
				DbUtils.ExecuteNonQueryAndLog(command);

				(reader as Reader).UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));
			}
		}

		/// <summary>
		/// Computes the elevatorRdr column value. With a non-empty _dop_cop_type it returns 4 when
		/// _kone_type is 4, 2 for MELSANIA_KONE_GROUP_DOP, and 3 for any other type. Without one it
		/// returns 1 if an IoxWinda virtual reader's _reader_id equals this reader's IntellectId,
		/// and 0 otherwise.
		/// </summary>
		private int isItElevatorReader(Reader reader)
		{
			var kone_type = reader.Parameters.GetParamAsInt32("_kone_type");
			string dop_copType = reader.Parameters.GetParam("_dop_cop_type");
			if (!String.IsNullOrEmpty(dop_copType))
			{
				if (kone_type == 4)
				{
					return 4;
				}
				return dop_copType == "MELSANIA_KONE_GROUP_DOP" ? 2 : 3;
			}
			// The IoxWinda scan only runs when no DOP/COP type is set.
			var windas = findAllIoxWindas();
			foreach (BaseChild w in windas)
			{
				var iox = w as IoxWinda;
				foreach (var v in iox.VirtualReaders)
				{
					if (reader.IntellectId == v.Value.Parameters.GetParam("_reader_id"))
					{
						return 1;
					}
				}	
			}
			return 0;
		}

		/// <summary>
		/// Resets a kdReaders row by number. It marks the row inactive, zeroes the lock and alarm
		/// outputs, contact and button inputs, timezones, RCP mode and online communication, and
		/// sets pinOnOtherReader to NULL. Other columns keep their values.
		/// </summary>
		private void deactivateReader(int number)
		{
			using (var command = _dbConnection.CreateCommand())
			{
				command.CommandText = string.Format(@"UPDATE {0} SET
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
				DbUtils.ExecuteNonQueryAndLog(command);
			}
		}
		#endregion

		#region MELSANIA_INPUT

		/// <summary>
		/// Resets a sensorsNas row by input number: configuration, reader-block bits, action and
		/// delays go to 0, and sensitivity is set to 80.
		/// </summary>
		private void deactivateInput(int number)
		{
			using (var command = _dbConnection.CreateCommand())
			{
				command.CommandText = string.Format(@"UPDATE {0} SET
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
				DbUtils.ExecuteNonQueryAndLog(command);
			}
		}

		#endregion
		#region ControllerReact
		/// <summary>
		/// UPDATE_PARAMS is delegated and returns without reporting a result. Every other action,
		/// including unknown ones, ends with SendCommandResult.
		/// </summary>
		private void handleReaderReact(Msg react)
		{
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}
			// The database row is reset here, before the switch removes the child, while findChild
			// can still locate the reader.
			if (react.Action == "DELETE")
			{
				var r = this.findChild<Reader>(react.SourceId);
				if (r != null)
				{
					deactivateReader((int)r.Number);
				}
			}
			// Stays null for INIT, DISABLE_OBJ, DELETE and unrecognised actions.
			bool? success = null;
			switch (react.Action)
			{
				case "INIT":
					// The new child is added without checking for an existing child with the same
					// SourceId.
					BaseChild child = _childFactory.Create(react, _eventSender);
					_children.Add(child);
					break;
				case "SET_PARAMS":
					if (this.findChild<Reader>(react.SourceId) != null)
					{
						success = handleSetParamsForReader(react);
					}
					else
					{
						success = false;
					}
					break;
				case "DISABLE_OBJ":
				case "DELETE":
					Reader reader = this.findChild<Reader>(react.SourceId);
					if (reader == null)
					{
						break;
					}
					_children.Remove(reader);
					break;
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					success = sendReaderCommand(react);
					break;
				case "ALLOW_ACCESS":
				case "PROHIBIT_ACCESS":
					success = handleRequestAccessReact(react);
					break;
				case "DELAY_ACCESS_REQUEST":
					success = handleDelayAccessRequest(react);
					break;
				case "EMULATE_PASS":
					success = handleEmulatePass(react);
					break;
				case "CLEAR_ALARMS":
					success = clearAlarms(react);
					break;
			}
			_dataHolder.SendCommandResult(react, success, null);
		}

		/// <summary>
		/// Sends a clear-alarms packet for the reader's number, cast to byte. A null reply from
		/// executeCommand counts as failure.
		/// </summary>
		private bool? clearAlarms(Msg react)
		{
			Reader reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
			{
				return false;
			}

			ClearAlarmsPacket clearAlarmsPacket = new ClearAlarmsPacket(1, (byte)reader.Number);
			if (executeCommand(clearAlarmsPacket, 3, _dataHolder.IsAllLogLevel) == null)
			{
				return false;
			}

			// The reset flag is a controller field, not a per-reader one.
			DoorWasCracked = false;
			return true;
		}

		/// <summary>
		/// Parses card and facility code from the message and returns false if either is not a
		/// valid ulong. The facility code is only validated and is not placed in the packet.
		/// </summary>
		private bool? handleEmulatePass(Msg react)
		{
			Reader reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
			{
				return false;
			}

			ulong cardNumber;
			if (ulong.TryParse(react.GetParam("card"), out cardNumber) == false)
			{
				return false;
			}

			ulong facilityCode;
			if (ulong.TryParse(react.GetParam("facility_code"), out facilityCode) == false)
			{
				return false;
			}

			var cardBits = react.GetParamAsByte("card_bits");

			// GetBytes gives 8 bytes in the host's byte order.
			var cardNumberArr = BitConverter.GetBytes(cardNumber);

			EmulatePassPacket passPacket = new EmulatePassPacket(1, (byte)reader.Number, cardBits, cardNumberArr);
			if (executeCommand(passPacket, 3, _dataHolder.IsAllLogLevel) == null)
			{
				return false;
			}

			// Success is reported as null rather than true; only send failures report false.
			return null;
		}

		/// <summary>
		/// Finds the pending request from the same reader (type and id) whose user id equals
		/// param1. The request stays in the list, so a later ALLOW_ACCESS or PROHIBIT_ACCESS can
		/// still answer it.
		/// </summary>
		private bool? handleDelayAccessRequest(Msg react)
		{
			string userId = react.GetParam("param1");

			var delayRequest = react.GetParamAsByte("delay_request");

			var accessRequest = _accessRequestList.Find(ar_ => ar_.Reader.IntellectType == react.SourceType &&
						ar_.Reader.IntellectId == react.SourceId &&
						ar_.User != null &&
						ar_.User.Id == userId);

			if (accessRequest == null)
			{
				return false;
			}

			// The delay packet reuses the stored request's EventId bytes so the device can match
			// it.
			var dp = new DelayAccessPacket(1, accessRequest.EventId, delayRequest);
			if (executeCommand(dp, 3, _dataHolder.IsAllLogLevel) == null)
			{
				return false;
			}

			return null;
		}

		/// <summary>
		/// Answers a pending access request and then removes it from _accessRequestList, so the
		/// same request cannot be answered twice. Returns false only when no request matches.
		/// </summary>
		private bool handleRequestAccessReact(Msg react)
		{
			var ar = GetAccessRequestByReact(react);
			if (ar == null)
			{
				Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
				return false;
			}
			if (react.Action == "ALLOW_ACCESS")
			{
				// A count of 0 or 1 is sent as 1, while 2 or more is sent unchanged. For example,
				// 0 becomes 1 and 3 stays 3.
				byte doubleUserAuthCount = react.GetParamAsByte("double_user_authentication_number");
				sendPositiveAccessRequestResponsePacket(ar, doubleUserAuthCount > 1 ? doubleUserAuthCount : (byte)1);
			}
			else
			{
				// Suspicious requests get the single-argument negative response. Others get the
				// variant with all extra fields set to 0.
				if (ar.SuspeciousBehavior)
				{
					sendNegativeAccessRequestResponsePacket(ar, 1);
				} else
				{
					sendNegativeAccessRequestResponsePacket(ar, 0, 0, 0, 0);
				}
			}

			if (ar.User != null)
			{
				// Remembers param2 under "readerId|userId" for later use with this reader and
				// user.
				_readerAndUserActionToParam2[GetParam2Key(ar.Reader.IntellectId, ar.User.Id)] = react.GetParam("param2");
			}
			_accessRequestList.Remove(ar);

			return true;
		}

		/// <summary>
		/// For example, reader "12" and user "7" give "12|7".
		/// </summary>
		private string GetParam2Key(string readerId, string userId)
		{
			return readerId + "|" + userId;
		}

		/// <summary>
		/// Searches the reader's pending requests in a fixed order: by event id when it is above 0
		/// (compared with the first 4 bytes of EventId as UInt32), then by param1 user id, then by
		/// card and facility code. If none of these match, it returns the first request from that
		/// reader in list order. It returns null only when the reader has no pending request.
		/// </summary>
		private AccessRequestStruct GetAccessRequestByReact(Msg react)
		{
			var eventId = react.GetParamAsInt32("event_id");
			var userId = react.GetParam("param1");
			if (eventId > 0)
			{
				var ar = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId &&
							ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);
				if (ar != null)
				{
					return ar;
				}
			}

			if (string.IsNullOrWhiteSpace(userId) == false)
			{
				var ar = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId &&
							ar_.User != null &&
							ar_.User.Id == userId);
				if (ar != null)
				{
					return ar;
				}
			}

			ulong cardNumber;
			ulong facilityCode;
			if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber))
			{
				var ar = _accessRequestList.Find(ar_ =>
						ar_.Reader.IntellectId == react.SourceId &&
						ar_.Card == cardNumber &&
						ar_.FacilityCode == facilityCode);
				if (ar != null)
				{
					return ar;
				}
			}

			return _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
		}

		/// <summary>
		/// The reported result carries the controller's name, prefixed with "- ".
		/// </summary>
		private void handleZoneReact(Msg react)
		{
			bool? result = null;
			switch (react.Action)
			{
				case "ARM":
				case "DISARM":
				case "CLEAR_ALARMS":
					result = handleArmZoneReacts(react);
					break;
				case "SET_PARAMS":
				case "SEND_CFG":
					result = handleWriteZoneConfigReact(react);
					break;
			}
			_dataHolder.SendCommandResult(react, result, "- " + _dataHolder.Params.Value.GetParam("name"));
		}

		/// <summary>
		/// Only handles messages whose SourceId equals this controller's _kone_group parameter.
		/// Others get no result at all. Any exception while sending is logged and reported as
		/// false, and unknown actions report null.
		/// </summary>
		private void handleKoneGroupReact(Msg react)
		{
			if (react.SourceId == _dataHolder.Params.Value.GetParam("_kone_group"))
			{
				delayDissconnection(20);
				bool? result = null;
				try
				{
					switch (react.Action)
					{
						case "SEND_CFG":
							// The start event is sent before the configuration, which can take a
							// while.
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
				catch (Exception ex)
				{
					Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", ex.ToString());
					result = false;
				}

				_dataHolder.SendCommandResult(react, result, _dataHolder.Params.Value.SourceId);
			}
		}

		/// <summary>
		/// Looks up the stored settings for the zone and clears its input and output configuration
		/// first. Nothing new is sent if that clearing fails.
		/// </summary>
		private bool? handleWriteZoneConfigReact(Msg react)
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
			return sendZoneConfig(zoneSettings);
		}

		/// <summary>
		/// Returns false for an unknown zone or zone number 0. Returns null when the zone is not
		/// related to this controller, so other controllers can handle it. Otherwise it queues a
		/// row in kolejka: ARM maps to 5000, DISARM to 5001 and CLEAR_ALARMS to 5002, with the zone
		/// number in dane1 and the operator's user_id in dane2.
		/// </summary>
		private bool? handleArmZoneReacts(Msg react)
		{
			Msg settings;
			if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out settings))
			{
				return false;
			}

			var zoneNumber = settings.GetParamAsInt32("_number");
			if (zoneNumber == 0)
			{
				return false;
			}

			if (!ZoneStorage.Instance.IsControllerRelatedToZone(zoneNumber, _dataHolder.Params.Value.SourceId))
			{
				return null;
			}
			int kodFunkcji;
			switch (react.Action)
			{
				case "ARM":
					kodFunkcji = 5000;
					break;
				case "DISARM":
					kodFunkcji = 5001;
					break;
				case "CLEAR_ALARMS":
					kodFunkcji = 5002;
					break;
				default:
					return false;
			}

			using (var command = _dbConnection.CreateCommand())
			{
				command.CommandText = string.Format(@"INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)",
					kodFunkcji, zoneNumber);
				command.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
				DbUtils.ExecuteNonQueryAndLog(command);
			}

			return true;
		}

		/// <summary>
		/// The shared base handler returns true when it has handled the react itself, for example
		/// lifecycle actions, and then no result is sent here.
		/// </summary>
		private void handleOutputReact(Msg react)
		{
			if (this.handleBaseChildReact<Output>(react))
			{
				return;
			}
			bool? success = null;
			switch (react.Action)
			{
				case "ON":
				case "OFF":
				case "INVERSE":
				case "ON_TIME":
					success = sendOutputCommand(react);
					break;
			}
			_dataHolder.SendCommandResult(react, success, null);
		}

		/// <summary>
		/// Builds a packet from the action. ON uses NEVER_NUMBER as the time, and OFF uses 0.
		/// ON_TIME takes _time and _count from the message when present, otherwise from the
		/// output's stored parameters. The command succeeds only when the reply's first command
		/// byte equals the output number.
		/// </summary>
		private bool sendOutputCommand(Msg react)
		{
			var output = this.findChild<Output>(react.SourceId);
			if (output == null || output.Number == null)
			{
				return false;
			}

			Packet outputPacket;
			switch (react.Action)
			{
				case "ON":
					outputPacket = new SetOutputState(1, output.Number.Value, NEVER_NUMBER, 0);
					break;
				case "OFF":
					outputPacket = new SetOutputState(1, output.Number.Value, 0, 0);
					break;
				case "INVERSE":
					outputPacket = new InverseOutputState(1, output.Number.Value);
					break;
				case "ON_TIME":
					var duration = react.ContainsParam("_time") ? react.GetParamAsInt32("_time") : output.Parameters.GetParamAsInt32("_time");
					var nCount = react.ContainsParam("_count") ? react.GetParamAsInt32("_count") : output.Parameters.GetParamAsInt32("_count");
					outputPacket = new SetOutputState(1, output.Number.Value, duration, nCount);
					break;
				default:
					return true;
			}

			var result = executeCommand(outputPacket, 3, _dataHolder.IsAllLogLevel);

			if (result == null)
			{
				return false;
			}

			return result.Command[0] == output.Number.Value;
		}

		/// <summary>
		/// All comparisons must be made before Parameters is replaced, or every old/new pair would
		/// compare equal. A change to _number, _use_4rs or _active forces a full controller
		/// configuration. Otherwise a threshold change only reapplies the controller settings.
		/// </summary>
		private bool? handleSetParamsForReader(Msg react)
		{
			Reader readerChild = this.findChild<Reader>(react.SourceId);
			if (readerChild == null)
			{
				return false;
			}

			var needToWriteController = (react.GetParam("_number") != readerChild.Parameters.GetParam("_number")) ||
				(react.GetParam("_use_4rs") != readerChild.Parameters.GetParam("_use_4rs")) ||
				(react.GetParam("_active") != readerChild.Parameters.GetParam("_active"));

			var needSetReaderMode = react.GetParam("_readerConnectedCurrentThreshold") !=
				 readerChild.Parameters.GetParam("_readerConnectedCurrentThreshold");

			var changeSetCfg = react.GetParam("_redOffAtStandby") != readerChild.Parameters.GetParam("_redOffAtStandby") ||
				react.GetParam("_redOnAccessDenied") != readerChild.Parameters.GetParam("_redOnAccessDenied");

			var needToChangeTimeZones = react.GetParam("_unBlockTimezoneId") != readerChild.Parameters.GetParam("_unBlockTimezoneId") ||
				react.GetParam("_blockTimezoneId") != readerChild.Parameters.GetParam("_blockTimezoneId");

			readerChild.Parameters = react;
			delayDissconnection(20);
			writeReaderSettings(readerChild);
			// The flag is true when the LED config bits or either timezone changed.
			updateReaderSettingsInController(changeSetCfg || needToChangeTimeZones);
			if (needToWriteController)
			{
				Thread.Sleep(100);
				sendControllerCfg();
			}
			else if (needSetReaderMode)
			{
				Thread.Sleep(100);
				applyControllerSettings();
			}
			return true;
		}

		/// <summary>
		/// Blocked or inactive readers return null and nothing is written. Otherwise the command
		/// code mapped from the action and the operator's user_id are stored in the reader's
		/// kdReaders row. The result of DbUtils.UpdateField is then returned.
		/// </summary>
		private bool? sendReaderCommand(Msg react)
		{
			Reader readerChild = this.findChild<Reader>(react.SourceId);
			if (readerChild == null)
			{
				return false;
			}

			if (readerChild.Active == ActiveState.BLOCKED || readerChild.Active == ActiveState.NO)
			{
				return null;
			}

			try
			{
				using (var command = _dbConnection.CreateCommand())
				{
					// READER_REACT_TO_CODE must hold every action routed here. A missing key
					// throws and takes the catch path below.
					command.CommandText = string.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
						"kdReaders", "rozkaz", READER_REACT_TO_CODE[react.Action], "rozkaz_id", "numRdr", readerChild.Number);
					command.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
					DbUtils.ExecuteNonQueryAndLog(command);
				}

				return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", ex.ToString());
				// Any failure here closes all connections and raises link lost, not just a false
				// result.
				safeCloseAllConnectionsAndGenerateLinkLost(true);
				return false;
			}
		}
		#endregion

		#region Input_Reacts

		private void handleInputReact(Msg react)
		{
			// Unlike the reader handler, DELETE is checked before UPDATE_PARAMS. The row is reset
			// while the input is still among the children.
			if (react.Action == "DELETE")
			{
				var r = this.findChild<Input>(react.SourceId);
				if (r != null)
				{
					deactivateInput((int)r.Number);
				}
			}
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}
			bool? success = null;
			switch (react.Action)
			{
				case "INIT":
					BaseChild child = _childFactory.Create(react, _eventSender);
					_children.Add(child);
					break;
				case "SET_PARAMS":
					if (this.findChild<Input>(react.SourceId) != null)
					{
						success = handleSetParamsForInput(react);
					}
					else
					{
						success = false;
					}
					break;
				case "DISABLE_OBJ":
				case "DELETE":
					Input input = this.findChild<Input>(react.SourceId);
					if (input == null)
					{
						break;
					}
					_children.Remove(input);
					break;
				case "HANDLE_ALARM":
					// After handling the alarm on the input, any alarms in the input's zone are
					// cleared on behalf of the same operator and sender. The result is null.
					var i = this.findChild<Input>(react.SourceId);
					i.HandleAlarm();
					clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"), MsgUtils.GetSrcSenderParam(react));
					break;
				case "BLOCK":
				case "UNBLOCK":
					success = blockUnblockInput(react);
					break;
			}
			_dataHolder.SendCommandResult(react, success, null);
		}

		/// <summary>
		/// Builds a CLEAR_ALARMS zone message and passes it through handleZoneReact, which queues
		/// the clear and sends its own command result for the zone. Does nothing if the input
		/// belongs to no zone.
		/// </summary>
		private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
		{
			Msg zoneSets;
			if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out zoneSets))
			{
				return;
			}

			var clearAlarmsMsg = new Msg("MELSANIA_ZONE", zoneSets.SourceId, "CLEAR_ALARMS");
			clearAlarmsMsg.SetParam("user_id", operatorId);
			clearAlarmsMsg.SetParam("sender", slaveId);
			handleZoneReact(clearAlarmsMsg);
		}
		#endregion
		#region General

		/// <summary>
		/// A plain number is returned as is, for example "17" gives 17. Dotted ids combine parts as
		/// two decimal digits each, so "1.2.3" gives 1×10⁴ + 2×10² + 3 = 10203. Any parse failure
		/// is logged and returns -1.
		/// </summary>
		int getControllerNumber(string controllerId)
		{
			try
			{
				string[] split = controllerId.Split('.');
				if (split.Length == 1)
				{
					 return System.Convert.ToInt32(controllerId);
				}
				int number = 0;
				for (int i = 0; i < split.Length; i++)
				{
					number += System.Convert.ToInt32(split[i]) * (int)Math.Pow(10, 2 * (split.Length - i - 1));
				}
				return number;
			}
			catch (Exception ex)
			{
				Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", ex.ToString());
				return -1;
			}
		}
		#endregion
	}
}
