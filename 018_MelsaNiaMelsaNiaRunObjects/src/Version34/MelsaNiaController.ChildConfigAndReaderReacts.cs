/*
 * Pushes input, reader and zone-membership configuration into the controller's database tables,
 * and turns reacts for readers, zones, outputs and the kone group into database writes or command
 * packets. The config senders write one row per known child, deactivate every address with no
 * child, then raise a flag in kdUpdateConf and call updateFieldAndWaitUntilChanged, throwing if
 * that does not report Success. Each react handler switches on the action, calls a helper that
 * returns true, false or null, and reports that value through _dataHolder.SendCommandResult.
 * Shared state is _dbConnection, the _children list and the pending _accessRequestList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Layers.Translate.Version34;
using JaldeRen;
using System.Linq;
using System.Threading;
using MelsaNia.MelsaNiaRun.UsersStorage;
using DebugForm;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Services.Prv;
using MelsaNia.MelsaNiaRun.ControllersData;
using MelsaNia.MelsaNiaRun.ControllersProcessing;
using MelsaNia.MelsaNiaRun.Objects.Version34.Commands;
using MelsaNia.MelsaNiaRun.Utils;
using MelsaNia.MelsaNiaRun.Objects.ChildFactory;
using MelsaNia.MelsaNiaRun.Messages.Processing;
using MelsaNia.MelsaNiaRun.Object;
using MelsaNia.MelsaNiaRun.Objects.IAS;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Inserts one axxZonesInputs row per table row that is an input or reader, resolves to
		/// child params, belongs to this controller, has a nonzero _number and a nonzero "use"
		/// flag; any failed check skips the row silently.
		/// </summary>
		void sendPartZoneConfig(DRAREREX.Misc.Msg zone, int zoneNumber, string tableName)
		{
			var num_inputs = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");
			int input_pos = 0;
			for (int i = 0; i < num_inputs; ++i)
			{
				var id = zone.GetParam(tableName, "id", i);
				var ctype = zone.GetParam(tableName, "type", i);
				if (ctype != "MELSANIA_INPUT" && ctype != "MELSANIA_READER")
					continue;
				DRAREREX.Misc.Msg msgChild;
				// Rows whose child parameters cannot be resolved are skipped rather than failing
				// the whole zone.
				if (!_controllersDataQuery.tryGetChildParams(ctype, id, out msgChild))
					continue;
				// Only children whose parent_id equals this controller's SourceId are written.
				if (msgChild.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
					continue;
				int inputNumber = 0;
				var numChild = msgChild.GetParamAsInt32("_number");
				if (numChild == 0)
					continue;
				// Readers are shifted into the virtual-reader range, e.g. reader _number 3 is
				// stored as 3 + MIN_VIRTUAL_READER_NUMBER, while inputs keep their own number.
				if (ctype == "MELSANIA_READER")
					numChild += MIN_VIRTUAL_READER_NUMBER;

				// The use flag is read only after the child lookups, so disabled rows still cost a
				// lookup but are never inserted.
				if (MsgUtils.GetParamAsInt32(zone, tableName, "use", i) == 0)
					continue;
				// inputNumber stays 0 here, so the id equals numChild; e.g. numChild 7 gives 0 *
				// 10000 + 7 = 7.
				int id_urzadzenia = inputNumber * 10000 + numChild;
				var name = MsgUtils.GetParam(msgChild, "name", 128);
				using (var cmd = _dbConnection.CreateCommand())
				{
					// Numeric values are formatted straight into the SQL text, the aktywny column
					// is always 1, and only the name goes in as the @nazwa parameter.
					cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, @nazwa)", "axxZonesInputs", "id", "id_strefy", "id_urzadzenia", "numerWejscia", "aktywny", "nazwa", id_urzadzenia, zoneNumber, inputNumber, numChild, 1);
					cmd.Parameters.AddWithValue("@nazwa", name);
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}
			}
		}
		/// <summary>
		/// Collects every explicitly assigned virtual reader number across all IoxWinda children;
		/// getNumVirtualRdr uses this set to skip taken numbers.
		/// </summary>
		private HashSet<int> findUserNumVirtualRdrs()
		{
			var res = new HashSet<int>();
			var ioxWindas = findAllIoxWindas();
			foreach (var winda in ioxWindas)
			{
				// Each item from findAllIoxWindas is cast to IoxWinda, so that lookup must return
				// only that type.
				var vrdrs = ((IoxWinda)winda).VirtualReaders.Values;
				foreach (var vrdr in vrdrs)
				{
					int? userNum = vrdr.Number;
					if (userNum.HasValue)
						res.Add(userNum.Value);
				}
			}
			return res;
		}
		/// <summary>
		/// Returns the virtual reader's assigned number if it has one; otherwise picks the lowest
		/// free number starting at MIN_VIRTUAL_READER_NUMBER, e.g. with MIN and MIN+1 in the set it
		/// returns MIN+2.
		/// </summary>
		private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
		{
			int? userNum = vr.Number;
			if (userNum.HasValue)
				return userNum.Value;
			// The loop has no upper bound and ends at the first number not in the set.
			for (int num = MIN_VIRTUAL_READER_NUMBER; ; ++num)
			{
				if (usedNumVirtualRdrs.Contains(num))
					continue;
				// The chosen number is stored locally and also sent as an update event, so the
				// object's owner records the same value.
				vr.Parameters.SetParam("_num_virtual_rdr", num);
				_dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId,
				                                                               new Dictionary<string, object>() { { "_num_virtual_rdr", num } }));
				return num;
			}
		}
        //Inputs
        //--------------------------------------------------------------------------------------
        #region Inputs
		private void sendInputsCfg(ref System.DateTime lastReadEventsTime)
		{
			// Writes each known input, calling checkEvents after every row with the shared
			// lastReadEventsTime.
			foreach(var in_inp in findAllInputs())
			{
				writeInputSettings(in_inp);
				checkEvents(ref lastReadEventsTime);
			}
			// Input addresses 1 to 24 that have no configured input are cleared, so the controller
			// keeps no stale input settings.
			for(int i=1; i<=24; ++i)
			{
				if (findInputByAddress(i) == null)
					deactivateInput(i);
				checkEvents(ref lastReadEventsTime);
			}
			// The table rows take effect only after this apply step, which throws on failure or
			// timeout.
			updateInputSettingsInController();			
		}
		/// <summary>
		/// Raises the sensorsNas flag in kdUpdateConf, then writes 2001 to extOpt through
		/// updateFieldAndWaitUntilChanged with TCP_DEFAULT_TIMEOUT and 203.
		/// </summary>
		private void updateInputSettingsInController()
		{
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1); //inputs
			var upRes = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, TCP_DEFAULT_TIMEOUT, 203);
			// Success only logs; Failure and Timeout throw, and any other result value passes
			// without a log or exception.
			switch (upRes)
			{
				case UpdateAndWaitResult.Success:
					Program.Log.Info("Inputs settings were applied");
					break;
				case UpdateAndWaitResult.Failure:
				case UpdateAndWaitResult.Timeout:
					throw new InvalidOperationException(String.Format("Failed to update inputs settings. Reason: {0}", upRes));
			}
		}
		/// <summary>
		/// Writes one sensorsNas row keyed by the input's _number, then mirrors the blocked flag
		/// onto the Input object, so the argument must be an Input.
		/// </summary>
		private void writeInputSettings(BaseChild input)
		{
			int blocked_param;
			// A blocked input gets konfWej 0 whatever its _mode; otherwise konfWej is the _mode
			// value.
			bool blocked = input.Parameters.GetParamAsInt32("_blocked") == 1;
			if(blocked)
				blocked_param = 0;
			else
				blocked_param = input.Parameters.GetParamAsInt32("_mode");
			ushort action = (ushort)input.Parameters.GetParamAsInt32("_action");
			int entryDelay = 0;
			int exitDelay = 0;
			// Entry and exit delays are written only for action 2; every other action writes 0 for
			// both.
			if (action == 2)
			{
				entryDelay = input.Parameters.GetParamAsInt32("_entry_delay");
				exitDelay = input.Parameters.GetParamAsInt32("_exit_delay");
			}
			
			using(var cmdText = _dbConnection.CreateCommand())
			{
				cmdText.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10}
							WHERE {11} = {12}",
				                                    "sensorsNas", "konfWej", blocked_param,
				                                    "blockRdrBits", buildBlockRdrBitsParam(input),
				                                    "action", action,
				                                    "entry_delay", entryDelay,
				                                    "exit_delay", exitDelay,
				                                    "numerWej", input.Parameters.GetParamAsInt32("_number")
				                                   );
				DbUtils.ExecuteNonQueryAndLog(cmdText);
			}
			((Input)input).UpdateBlocked(blocked);
		}
		/// <summary>
		/// Builds a bitmask of the readers listed in the input's READER.id.N params, where reader
		/// number n sets bit n-1; e.g. readers 1 and 3 give binary 101 = 5.
		/// </summary>
		private int buildBlockRdrBitsParam(BaseChild input)
		{
			int res = 0;
			// With a count of 0 the mask stays 0.
			var count = input.Parameters.GetParamAsInt32("READER.id.count");
			for (int i = 0; i < count; ++i)
			{
				var readerIdName = String.Format("READER.id.{0}", i);
				var readerId = input.Parameters.GetParam(readerIdName);
				var rdr = this.findChild<Reader>(readerId);
				// Reader ids that do not match a child, or match one without a number, add no bit.
				if (rdr == null)
					continue;
				if (rdr.Number == null)
					continue;
				res = BitUtils.SetBit(res, rdr.Number.Value - 1, true);
			}
			return res;
		}
        #endregion


        #region Readers
		private void sendReadersCfg(ref System.DateTime lastReadEventsTime)
		{
			// Same pattern as the input config: write each reader, clear unused addresses up to
			// MAX_READER_ADDR, then apply.
			foreach(var rdr in findAllReaders())
			{
				writeReaderSettings(rdr);
				checkEvents(ref lastReadEventsTime);
			}
			for(int i=1; i<= MAX_READER_ADDR; ++i)
			{
				if (findReaderByAddress(i) == null)
					deactivateReader(i);
				checkEvents(ref lastReadEventsTime);
			}
			updateReaderSettingsInController();		
		}
		/// <summary>
		/// Same apply sequence as for inputs, but raises the kdReaders flag instead of sensorsNas.
		/// </summary>
		private void updateReaderSettingsInController()
		{
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1); //readers
			var upRes = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, TCP_DEFAULT_TIMEOUT, 203);
			switch (upRes)
			{
				case UpdateAndWaitResult.Success:
					Program.Log.Info("Settings of reader was applied");
					break;
				case UpdateAndWaitResult.Failure:
				case UpdateAndWaitResult.Timeout:
					throw new InvalidOperationException(String.Format("Failed to apply settings of reader. Reason: {0}", upRes));
			}
		}
		/// <summary>
		/// Maps the reader's params onto its kdReaders row keyed by numRdr, then sets the PIN flag
		/// in axxAccessLevelItem and updates the Reader object's active state.
		/// </summary>
		private void writeReaderSettings(BaseChild reader)
		{
			int blockTimezoneId, unBlockTimezoneId;
			// A missing or non-numeric timezone id is written as 0, e.g. an empty string gives 0.
			blockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId) ? blockTimezoneId : 0;
			unBlockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezoneId) ? unBlockTimezoneId : 0;
			// A value of 0 is written as SQL NULL in the pinOnOtherReader column, and any other
			// value as that number.
			var pinOnOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
			using (var cmd = _dbConnection.CreateCommand())
			{
				// waitOnPass_Time reuses _output_time, onlineComEnable is reduced to 0 or 1, and
				// monoBistableMode and rcpDefaultMode are always written as 0.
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
							{61} = {62}
							WHERE {63} = {64}",
				                                   "kdReaders", "aktywny", reader.Parameters.GetParamAsInt32("_active"),
				                                   "numer_wyjscia_rygiel", reader.Parameters.GetParamAsInt32("_output"),
				                                   "numer_wyjscia_alarm", reader.Parameters.GetParamAsInt32("_alarm_output"),
				                                   "czas_rygla", reader.Parameters.GetParamAsInt32("_output_time"),
				                                   "czas_alarmu", reader.Parameters.GetParamAsInt32("_alarm_output_time"),
				                                   "czas_na_zamkniecie_drzwi", reader.Parameters.GetParamAsInt32("_hold_time"),
				                                   "numer_wejscia_kontaktron", reader.Parameters.GetParamAsInt32("_input"),
				                                   "numer_wejscia_przycisk", reader.Parameters.GetParamAsInt32("_button"),
				                                   "kod_zdarzenia_upr", reader.Parameters.GetParamAsInt32("_acc_in_event"),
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
												   "pinOnOtherReader", pinOnOtherReader == 0 ? "NULL" : pinOnOtherReader.ToString(),
												   "readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
												   "monoBistableMode", "0",
												   "rcpDefaultMode", "0",
												   "numRdr", reader.Parameters.GetParamAsInt32("_number")
				                                  );
				DbUtils.ExecuteNonQueryAndLog(cmd);
				// The same command object is reused with new text, so this runs only after the
				// kdReaders update has executed.
				cmd.CommandText = String.Format(@"UPDATE {0} SET {1} = {2} WHERE {3}={4}", "axxAccessLevelItem", "UsePinCard", reader.Parameters.GetParamAsInt32("_pin"), "ReaderAddress", reader.Number);
				DbUtils.ExecuteNonQueryAndLog(cmd);
				((Reader)reader).UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));
			}
				
			
		}

		/// <summary>
		/// Returns the elevatorRdr code: 4, 2 or 3 when _dop_cop_type is set; 1 when any IoxWinda
		/// virtual reader's _reader_id names this reader; otherwise 0.
		/// </summary>
		private int isItElevatorReader(Reader reader)
		{
			var ktype = reader.Parameters.GetParamAsInt32("_kone_type");
			var dopCopType = reader.Parameters.GetParam("_dop_cop_type");
			if(!String.IsNullOrEmpty(dopCopType))
			{
				// The _kone_type check comes first, so type 4 returns 4 even when the group type
				// is DOP.
				if (ktype == 4) // IXL RT
					return 4;
				if(dopCopType == "MELSANIA_KONE_GROUP_DOP")
					return 2; //dop
				return 3; // cop
			}
			// This scan runs only when _dop_cop_type is empty and stops at the first matching
			// virtual reader.
			var ioxWindas = findAllIoxWindas();
			foreach(var winda in ioxWindas)
			{
				foreach(var vrdr in ((IoxWinda)winda).VirtualReaders)
				{
					if(reader.IntellectId == vrdr.Value.Parameters.GetParam("_reader_id"))
					{
						return 1; //root
					}
				}
			}
			return 0; //none 
		}

		/// <summary>
		/// Turns off the reader row for one address and zeroes its input, output and timezone
		/// links; all other columns keep their values.
		/// </summary>
		private void deactivateReader(int number)
		{
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14}
							WHERE {15} = {16}",
				                                "kdReaders", "aktywny", 0,
				                                "numer_wejscia_kontaktron", 0,
				                                "numer_wejscia_przycisk", 0,
				                                "numer_wyjscia_alarm", 0,
				                                "numer_wyjscia_rygiel", 0,
				                                "blockTimezoneId", 0,
				                                "unBlockTimezoneId", 0,
				                                "numRdr", number
				                               );
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}
		
		/// <summary>
		/// Clears the input mode and its reader mask for one address, leaving the row in place.
		/// </summary>
		private void deactivateInput(int number)
		{
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4}
							WHERE {5} = {6}",
				                                "sensorsNas", "konfWej", 0,
				                                "blockRdrBits", 0,
				                                "numerWej", number
				                               );
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}
		
		/// <summary>
		/// Dispatches a reader react; UPDATE_PARAMS returns early and sends no command result, and
		/// every other action ends with SendCommandResult.
		/// </summary>
		private void handleReaderReact(DRAREREX.Misc.Msg react)
		{
			if(react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}
			// For DELETE, the database row is deactivated here first, while the reader is still in
			// _children; the switch below then removes it.
			if(react.Action == "DELETE")
			{
				var reader = this.findChild<Reader>(react.SourceId);
				if(reader != null)
				{
					deactivateReader(reader.Number.Value);
				}
			}
			// res stays null for INIT, DISABLE_OBJ, DELETE and any action not listed.
			bool? res = null;
			switch(react.Action)
			{
				case "INIT":
					var newBaseChild = _childFactory.Create(react, _eventSender);
					_children.Add(newBaseChild);
					break;
				case "SET_PARAMS":
					// SET_PARAMS for an unknown reader reports false.
					if (this.findChild<Reader>(react.SourceId) != null)
					{
						
						res = handleSetParamsForReader(react);
					}
					else
					{
						
						res = false;
					}
					break;
				case "DISABLE_OBJ":
				case "DELETE":
					var reader = this.findChild<Reader>(react.SourceId);
					if (reader == null)
						break;
					_children.Remove(reader);
					break;
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					res = sendReaderCommand(react);
					break;
				case "ALLOW_ACCESS":
				case "PROHIBIT_ACCESS":
					res = handleRequestAccessReact(react);
					break;
				case "DELAY_ACCESS_REQUEST":
					res = handleDelayAccessRequest(react);
					break;
				case "EMULATE_PASS":
					res = handleEmulatePass(react);
					break;
				case "CLEAR_ALARMS":
					res = clearAlarms(react);
					break;
			}
			_dataHolder.SendCommandResult(react, res);
		}

		/// <summary>
		/// Sends a ClearAlarmsPacket for the reader's number cast to a byte; returns false if the
		/// reader is unknown or executeCommand returns null.
		/// </summary>
		private bool? clearAlarms(DRAREREX.Misc.Msg react)
		{
			var rdr = this.findChild<Reader>(react.SourceId);

			if (rdr == null)
				return false;

			var changeModePacket = new ClearAlarmsPacket(1, (byte)rdr.Number.Value);
			if (executeCommand(changeModePacket, 3, _dataHolder.IsAllLogLevel) == null)
				return false;

			return true;
		}

		/// <summary>
		/// Parses card and facility_code from the react, returning false if either is not an
		/// unsigned number, then sends the card's BitConverter bytes with card_bits in an
		/// EmulatePassPacket.
		/// </summary>
		private bool? handleEmulatePass(DRAREREX.Misc.Msg react)
		{
			var rdr = this.findChild<Reader>(react.SourceId);
			if (rdr == null)
				return false;

			ulong card;
			if(!ulong.TryParse(react.GetParam("card"), out card))
				return false;

			ulong facility_code;
			if (!ulong.TryParse(react.GetParam("facility_code"), out facility_code))
				return false;

			byte card_bits = react.GetParamAsByte("card_bits");

			var card_bytes = BitConverter.GetBytes(card);

			var emulatePassPakcet = new EmulatePassPacket(1, (byte)rdr.Number.Value, card_bits, card_bytes);
			if (executeCommand(emulatePassPakcet, 3, _dataHolder.IsAllLogLevel) == null)
				return false;

			// A successful send returns null rather than true, so the command result carries null.
			return null;
		}

		/// <summary>
		/// Finds the pending request for this reader's type and id and for the user in param1, then
		/// forwards delay_request with that request's EventId.
		/// </summary>
		private bool? handleDelayAccessRequest(DRAREREX.Misc.Msg react)
		{
			string userId = react.GetParam("param1");
			byte delayReq = react.GetParamAsByte("delay_request");

			var rac = _accessRequestList.Find(ar_ => ar_.Reader.IntellectType == react.SourceType && ar_.Reader.IntellectId == react.SourceId
				                                  && ar_.User != null && ar_.User.Id == userId);

			if (rac == null)
				return false;

			// Unlike an allow or prohibit answer, the request stays in _accessRequestList.
			var delayAccessPacket = new DelayAccessPacket(1, rac.EventId, delayReq);

			if (executeCommand(delayAccessPacket, 3, _dataHolder.IsAllLogLevel) == null)
				return false;

			return null;
		}

		/// <summary>
		/// Answers a pending access request and then removes it, so later lookups for the same
		/// reader no longer find it.
		/// </summary>
		private bool handleRequestAccessReact(DRAREREX.Misc.Msg react)
		{
			AccessRequestStruct request = GetAccessRequestByReact(react);

			if (request == null)
			{
				Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
				return false;
			}
			bool positive = react.Action == "ALLOW_ACCESS";
			if (positive)
			{
				byte double_user_authentication_number = react.GetParamAsByte("double_user_authentication_number");
                // The double-authentication number is sent as is only when above 1; e.g. 0 or 1
                // gives 1, and 3 gives 3.
                sendPositiveAccessRequestResponsePacket(request, double_user_authentication_number > 1 ? double_user_authentication_number : (byte)1);
			}
			else
			{
				// Requests flagged SuspeciousBehavior get the negative response with an extra
				// argument of 1.
				if(request.SuspeciousBehavior)
					sendNegativeAccessRequestResponsePacket(request, 1);
				else
					sendNegativeAccessRequestResponsePacket(request);
			}
			_accessRequestList.Remove(request);
			return true;
		}

		/// <summary>
		/// Looks up a pending request for the react's reader in priority order: event_id, then the
		/// user in param1, then card and facility code, and finally any request for that reader.
		/// </summary>
		private AccessRequestStruct GetAccessRequestByReact(DRAREREX.Misc.Msg react)
		{
			ulong card = 0;
			ulong facilityCode = 0;
			int eventId = react.GetParamAsInt32("event_id");
			string userId = react.GetParam("param1");
			if(eventId > 0)
			{
				// The stored EventId's first 4 bytes are read as a UInt32 and compared with
				// event_id, which is used only when above 0.
				var res = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId
					                                  && (long)ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);
				if (res != null)
					return res;
			}
			if(!String.IsNullOrWhiteSpace(userId))
			{
				var res = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.User != null
					                                  && ar_.User.Id == userId);
				if (res != null)
					return res;
			}
			if(SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out card))
			{
				var res = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId && ar_.Card == card && ar_.FacilityCode == facilityCode);
				if (res != null)
					return res;
			}
			// Fallback: when nothing more specific matches, any request for the same reader is
			// returned, or null if there is none.
			return _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
		}

        #endregion


        //Zones
        //--------------------------------------------------------------------------------------
        private void handleZoneReact(DRAREREX.Misc.Msg react)
		{
			// Zone results are sent with "- " plus this controller's name; unknown actions report
			// null.
			bool? res = null;
			switch(react.Action)
			{
				case "ARM":
				case "DISARM":
				case "CLEAR_ALARMS":
					res = handleArmZoneReacts(react);
					break;
				case "SEND_CFG":
					res = handleWriteZoneConfigReact(react);
					break;
			}
			_dataHolder.SendCommandResult(react, res, "- " + _dataHolder.Params.Value.GetParam("name"));
		}

		/// <summary>
		/// Reacts for a kone group other than this controller's _kone_group are ignored without
		/// sending any result.
		/// </summary>
		private void handleKoneGroupReact(DRAREREX.Misc.Msg react)
		{
			if(react.SourceId != _dataHolder.Params.Value.GetParam("_kone_group"))
				return ;
			bool? res = null;
			DateTime lastWriteConfig = DateTime.Now;
			// Any exception from a kone helper is logged and reported as false instead of leaving
			// the handler.
			try
			{
				switch(react.Action)
				{
					case "SEND_CFG":
						// SEND_CFG sends a start event before the config is written.
						_dataHolder.SendCmdStartEvent(react);
						sendKoneCfg(ref lastWriteConfig);
						res = true;
						break;
					case "SEND_GLOBAL_DOP_MASK":
						res = sendDopGlobalMask(ref lastWriteConfig, react);
						break;
					case "CLEAR_GLOBAL_DOP_MASK":
						res = clearDopGlobalMask(react);
						break;
					case "SEND_GLOBAL_COP_MASK":
						res = sendCopGlobalMask(ref lastWriteConfig, react);
						break;
					case "CLEAR_GLOBAL_COP_MASK":
						res = clearCopGlobalMask(react);
						break;
					case "DISCONNECT_WITH_CONTROLLERS":
						res = disconnectWithEvriDors(react);
						break;
					case "DOP_SEND_MASK":
						res = sendDopSpecMask(ref lastWriteConfig);
						break;
					case "DOP_CLEAR_MASK":
						res = clearDopSpecMask(ref lastWriteConfig);
						break;
					case "COP_SEND_MASK":
						res = sendCopSpecMask(ref lastWriteConfig);
						break;
					case "COP_CLEAR_MASK":
						res = clearCopSpecMask(ref lastWriteConfig);
						break;
					
				}
			}
			catch(Exception exc)
			{
				Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", exc.ToString());
				res = false;
			}
			_dataHolder.SendCommandResult(react, res, _dataHolder.Params.Value.SourceId);
		}

		/// <summary>
		/// Loads the stored zone settings and rewrites them by removing the old config first; if
		/// the removal fails, nothing is sent.
		/// </summary>
		private bool? handleWriteZoneConfigReact(DRAREREX.Misc.Msg react)
		{
			DRAREREX.Misc.Msg oldZone;
			if(!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out oldZone))
			{
				Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react.ToString());
				return false;
			}
			if(!removeZoneConfig(oldZone))
				return false;
			return sendZoneConfig(oldZone);
		}
		
		/// <summary>
		/// Queues an ARM (5000), DISARM (5001) or CLEAR_ALARMS (5002) order in kolejka with the
		/// zone number and user_id.
		/// </summary>
		private bool? handleArmZoneReacts(DRAREREX.Misc.Msg react)
		{
			DRAREREX.Misc.Msg zone;
			if(!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zone))
			{
				return false;
			}
			int zoneNum = zone.GetParamAsInt32("_number");
			// A zone number of 0 reports false.
			if (zoneNum == 0)
				return false;
			// Zones not linked to this controller report null rather than false.
			if(!ZoneStorage.Instance.IsControllerRelatedToZone(zoneNum, _dataHolder.Params.Value.SourceId))
				return null;
			int code;
			switch(react.Action)
			{
				case "ARM":
					code = 5000; break;
				case "DISARM":
					code = 5001; break;
				case "CLEAR_ALARMS":
					code = 5002; break;
				default:
					return false;
			}
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)", code, zoneNum);
				cmd.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			return true;
		}

		/// <summary>
		/// handleBaseChildReact gets the first chance; when it returns true, this handler sends no
		/// result of its own.
		/// </summary>
		private void handleOutputReact(DRAREREX.Misc.Msg react)
		{
			if(handleBaseChildReact<Output>(react))return;
			bool? res = null;
			switch(react.Action)
			{
					case "ON":
					case "OFF":
					case "INVERSE":
					case "ON_TIME":
						res = sendOutputCommand(react);
						break;
			}
			_dataHolder.SendCommandResult(react, res);

		}

		/// <summary>
		/// Builds a SetOutputState or InverseOutputState packet for the output's number and counts
		/// the command as done only when the first response byte echoes that number.
		/// </summary>
		private bool sendOutputCommand(DRAREREX.Misc.Msg react)
		{
			var output = findChild<Output>(react.SourceId);
			if (output == null || output.Number == null)
				return false;
			MelsaNia.MelsaNiaRun.Packets.Packet outputPacket;
			switch(react.Action)
			{
				case "ON":
					// ON passes NEVER_NUMBER as the time, while OFF passes 0.
					outputPacket = new SetOutputState(1, output.Number.Value, NEVER_NUMBER, 0);
					break;
				case "OFF":
					outputPacket = new SetOutputState(1, output.Number.Value, 0, 0);
					break;
				case "INVERSE":
					outputPacket = new InverseOutputState(1, output.Number.Value);
					break;
				case "ON_TIME":
					// For ON_TIME, _time and _count taken from the react override the output's
					// stored values.
					int time = !react.ContainsParam("_time") ? output.Parameters.GetParamAsInt32("_time") : react.GetParamAsInt32("_time");
					int count = react.ContainsParam("_count") ? react.GetParamAsInt32("_count") : output.Parameters.GetParamAsInt32("_count");
					outputPacket = new SetOutputState(1, output.Number.Value, time, count);
					break;
				default:
					// Only the four listed actions reach this method from handleOutputReact, so
					// this branch sends nothing.
					return true;
			}
			var res = executeCommand(outputPacket, 3, _dataHolder.IsAllLogLevel);
			if (res == null)
				return false;
			return res.Command[0] == output.Number.Value;
		}

		/// <summary>
		/// Replaces the reader's params with the react, writes and applies its row, and rewrites
		/// the whole controller config when the number, _use_4rs or _active value changed.
		/// </summary>
		private bool? handleSetParamsForReader(DRAREREX.Misc.Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);

			if (reader == null)
				return false;

			DateTime lastWriteConfig = DateTime.Now;

			// This comparison must run before the assignment below, because after it the old
			// values are gone.
			bool numberChanged = react.GetParam("_number") != reader.Parameters.GetParam("_number")
				              || react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs")
				              || react.GetParam("_active") != reader.Parameters.GetParam("_active");
			
			reader.Parameters = react;
			
			try
			{
				writeReaderSettings(reader);
				updateReaderSettingsInController();
				if (numberChanged)
				{
					// A 100 ms pause separates applying the reader settings from rewriting the
					// controller config.
					Thread.Sleep(100);
					sendControllerCfg(ref lastWriteConfig); //rewrite config as reader number have been changed
				}
			}
			catch (Exception exc)
			{
				// A failure in any of these steps is logged and reported as false, but the params
				// already replaced above stay in place.
				Program.Log.ErrorFormat("Failed set params for reader. Exception: {0}", exc.ToString());
				return false;
			}

			return true;
		}
	}
}
