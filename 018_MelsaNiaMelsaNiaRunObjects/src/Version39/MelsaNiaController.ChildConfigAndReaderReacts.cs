/*
 * Rebuilds the controller's configuration tables for virtual readers, zones, inputs and readers
 * from the children this controller holds, and dispatches commands aimed at readers. Each send*Cfg
 * method first calls delayDissconnection, then clears or overwrites rows through _dbConnection.
 * Several of them then set a flag in kdUpdateConf and wait for extOpt to change, so the controller
 * picks up the new rows. Statements are often batched: one command collects many INSERTs and runs
 * once, and per-row parameter names carry an index to stay unique. handleReaderReact maps each
 * reader react to a packet or a database change, and reports the result unless the react asks to
 * stay silent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using DRAREREX.Misc;
using DRAREREX.Misc.IAS;
using log4net;
using DebugForm;
using DRAREREX.Chat;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.Base;
using MelsaNia.MelsaNiaRun.Objects.Base.Exceptions;
using MelsaNia.MelsaNiaRun.Objects.Base.Extensions;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.IAS.CardHolderContainers;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		private void sendVirtualReadersCfg()
		{
			// The whole kdVirtualReaders table is cleared and then rebuilt, so a virtual reader
			// that is no longer configured leaves no stale row behind.
			delayDissconnection(20, true);
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = string.Format("DELETE FROM {0}", "kdVirtualReaders");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			var allIoxWindas = findAllIoxWindas();
			// These are the numbers already stored on virtual readers. New numbers assigned in the
			// loop are added to this set, so two unnumbered virtual readers never receive the same
			// number in one pass.
			var usedNumVirtualRdrs = findUserNumVirtualRdrs();

			// IOX devices are visited in ascending "_number" order, which makes the numbers handed
			// to unnumbered virtual readers repeat from run to run. Devices whose Number is null
			// are skipped, because the output formula below needs that number.
			foreach (var iox in allIoxWindas.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
			{
				if (iox.Number == null)
					continue;

				// One command per IOX collects the INSERTs for all of that device's virtual
				// readers. It runs once, and only when at least one INSERT was added.
				using (var cmd = _dbConnection.CreateCommand())
				{
					foreach (var vr in ((IoxWinda) iox).VirtualReaders)
					{
						string intellectId = vr.Value.Parameters.GetParam("_reader_id");

						// A virtual reader whose "_reader_id" matches no Reader child is logged
						// and skipped, because its row needs the real reader's number.
						var reader = findChild<Reader>(intellectId);
						if (reader == null)
						{
							Program.Log.WarnFormat("Cannot find reader RdrId: {0}", intellectId);
							continue;
						}

						int numVirtualRdr = getNumVirtualRdr(vr.Value, usedNumVirtualRdrs);
						usedNumVirtualRdrs.Add(numVirtualRdr);
						// Each IOX owns a block of 16 output numbers starting at 136. For example,
						// IOX 2 with "_num_out" 3 gives 136 + 16 + 2 = 154, and IOX 1 output 1
						// gives 136.
						int vrNumOut = 136 +
						               ((int)iox.Number-1)*16 +
						               vr.Value.Parameters.GetParamAsInt32("_num_out") - 1;

						cmd.CommandText +=
							string.Format(
								"INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5},{6},{7},{8});\r\n",
								"kdVirtualReaders", "numRdr",
								"numVirtualRdr", "numOut",
								"timeOut", reader.Number.Value, numVirtualRdr,
								vrNumOut,
								vr.Value.Parameters.GetParamAsInt32("_time_out"));
					}

					// An IOX with no resolvable virtual readers leaves the text empty, and nothing
					// is executed for it.
					if (!String.IsNullOrWhiteSpace(cmd.CommandText))
					{
						DbUtils.ExecuteNonQueryAndLog(cmd);
					}
				}
			}
		}

		private void sendZonesCfg()
		{
			delayDissconnection(20, true);
			var zones = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));
			// This is a comma-separated list of the zone numbers that still exist, for example
			// "1,3,7". It becomes the NOT IN list of the delete below.
			var usedZoneNumbers = String.Join(",", zones.Select(z => z.GetParam("_number")).ToArray());
			using (var cmd = _dbConnection.CreateCommand())
			{
				// With no zones the list is empty, and "NOT IN ()" is not valid SQL, so every zone
				// row is deleted outright instead.
				if (String.IsNullOrEmpty(usedZoneNumbers))
					cmd.CommandText = String.Format("DELETE FROM {0};\r\n", "axxZones");
				else
					cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} NOT IN ({2});\r\n",
					                                "axxZones", "id", usedZoneNumbers);
				// The zone input and output tables are emptied completely, because sendZoneConfig
				// re-inserts every membership for each remaining zone.
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "axxZonesInputs");
				cmd.CommandText += String.Format("DELETE FROM {0};", "axxZonesOutputs");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			foreach (var zone in zones)
			{
				sendZoneConfig(zone);
			}

			// After all zones are written, extOpt is set to 202 and the method waits for the
			// controller to change it back. The limits are TCP_DEFAULT_TIMEOUT and APPLY_TIMEOUT.
			updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);
		}

		/// <summary>
		/// Deletes both the input rows and the output rows of one zone in a single batch, keyed by
		/// its "_number" in id_strefy, and returns true.
		/// </summary>
		private bool removeZoneInputsAndOutputsConfig(Msg zoneParams)
		{
			int zoneNumber = zoneParams.GetParamAsInt32("_number");
			if (zoneNumber == 0) {
				Program.Log.Info("Wrong zone number");
			}
			string removeCommandTemplate = "DELETE FROM {0} WHERE {1}={2};\r\n";
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(removeCommandTemplate, "axxZonesInputs",
				                                "id_strefy", zoneNumber);
				cmd.CommandText += String.Format(removeCommandTemplate, "axxZonesOutputs",
				                                 "id_strefy", zoneNumber);
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			return true;
		}

		/// <summary>
		/// Upserts one zone row and inserts its outputs in one command. It then writes the zone's
		/// inputs and readers through sendPartZoneConfig, which uses separate commands.
		/// </summary>
		private void sendZoneConfig(Msg zone)
		{
			int zoneNumber = zone.GetParamAsInt32("_number");
			var zoneName = zone.GetParam("name");

			using (var cmd = _dbConnection.CreateCommand())
			{
				// The name is cut to 64 characters before it is stored in the nazwa column.
				if (zoneName.Length > 64)
				{
					zoneName = zoneName.Substring(0, 64);
				}

				// ON DUPLICATE KEY UPDATE keeps an existing zone row and only refreshes its name,
				// so zones that survived the delete in sendZonesCfg are updated rather than
				// duplicated.
				cmd.CommandText =
					string.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},@zoneName) ON DUPLICATE KEY UPDATE {2}=@zoneName;\r\n",
					              "axxZones", "id", "nazwa",
					              zoneNumber);
				cmd.Parameters.AddWithValue("@zoneName", zoneName);

				int outputCount = zone.GetParamAsInt32("OUTPUTS.id.count");
				for (int i = 0; i < outputCount; i++)
				{
					string outputId = zone.GetParam("OUTPUTS", "id", i);

					// An output is left out when its "use" flag is 0, when its child params cannot
					// be found, when it belongs to another controller, or when its number is 0.
					if (MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "use", i) == 0)
						continue;

					Msg childOutParams;
					if (!_controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", outputId, out childOutParams))
						continue;

					if (childOutParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
						continue;

					// The device address is fixed at 0, so fullOutputNumber equals the output
					// number. For example, output 5 gives 10000*0 + 5 = 5.
					int outControllerAddressForDb = 0;
					int outputNumber = childOutParams.GetParamAsInt32("_number");
					if (outputNumber == 0)
						continue;

					int fullOutputNumber = 10000*outControllerAddressForDb + outputNumber;
					int timeSec = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "time", i);
					int type = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "typ", i);
					string outputName = MsgUtils.GetParam(childOutParams, "name", 128);
					// The index suffix keeps every name parameter distinct inside this batched
					// command, for example @outputName0 and @outputName1.
					string outputNameParam = "@outputName" + i;

					cmd.CommandText +=
						string.Format(
							"INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, {15}, {16});\r\n",
							"axxZonesOutputs",
							"id",
							"id_strefy",
							"id_dev",
							"id_out",
							"time_sec",
							"typ",
							"nazwa",
							"numerWyjscia",
							fullOutputNumber, zoneNumber, outControllerAddressForDb, 0, timeSec, type,
							outputNameParam, outputNumber);
					cmd.Parameters.AddWithValue(outputNameParam, outputName);
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText))
				{
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}
			}

			// Inputs and readers both end up in axxZonesInputs. The third argument names the
			// section of the zone message that is read, not a database table.
			sendPartZoneConfig(zone, zoneNumber, "INPUTS");
			sendPartZoneConfig(zone, zoneNumber, "READERS");
		}

		/// <summary>
		/// Inserts the zone's active inputs or readers, read from the message section tableName,
		/// into axxZonesInputs as one batch. Entries of any other type, of another controller, or
		/// with number 0 or "use" 0 are skipped.
		/// </summary>
		private void sendPartZoneConfig(Msg zone, int zoneNumber, string tableName)
		{
			int readerOrInputCount = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");

			using (var cmd = _dbConnection.CreateCommand())
			{
				for (int i = 0; i < readerOrInputCount; i++)
				{
					string id = zone.GetParam(tableName, "id", i);

					string readerOrInputType = zone.GetParam(tableName, "type", i);
					if ((readerOrInputType != "MELSANIA_INPUT") && (readerOrInputType != "MELSANIA_READER"))
						continue;

					Msg childInputOrReaderParams;
					if (
						!_controllersDataQuery.tryGetChildParams(readerOrInputType, id,
						                                         out childInputOrReaderParams) ||
						childInputOrReaderParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
						continue;

					int inputOrReaderControllerAddressForDb = 0;
					int inputOrReaderNumber = childInputOrReaderParams.GetParamAsInt32("_number");
					if (inputOrReaderNumber == 0)
						continue;
					// Reader numbers are shifted by MIN_VIRTUAL_READER_NUMBER, so a reader and an
					// input with the same "_number" get different ids in the shared axxZonesInputs
					// table.
					if (readerOrInputType == "MELSANIA_READER")
					{
						inputOrReaderNumber += MelsaNiaController.MIN_VIRTUAL_READER_NUMBER;
					}
					// Every row written here is active, because unused entries are skipped just
					// below rather than stored as inactive.
					int activeFlag = 1;
					if (MsgUtils.GetParamAsInt32(zone, tableName, "use", i) == 0)
						continue;

					int fullInputOrReaderNumber = 10000 * inputOrReaderControllerAddressForDb + inputOrReaderNumber;

					string name = MsgUtils.GetParam(childInputOrReaderParams, "name", 128);
					// The index suffix makes each name parameter unique within this command. Each
					// call builds its own command, so the INPUTS and READERS passes cannot clash.
					string nameParam = "@name" + i;

					cmd.CommandText +=
						string.Format(
							"INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
							"axxZonesInputs",
							"id",
							"id_strefy",
							"id_urzadzenia",
							"numerWejscia",
							"aktywny",
							"nazwa",
							fullInputOrReaderNumber, zoneNumber, inputOrReaderControllerAddressForDb,
							inputOrReaderNumber, activeFlag, nameParam);
					cmd.Parameters.AddWithValue(nameParam, name);
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText))
				{
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}
			}
		}

		/// <summary>
		/// Collects every virtual reader number already assigned on any IOX device. Virtual readers
		/// with a null Number are not included.
		/// </summary>
		private HashSet<int> findUserNumVirtualRdrs()
		{
			var vrs = new HashSet<int>();
			foreach (var iox in findAllIoxWindas())
			{
				foreach (var vr in ((IoxWinda) iox).VirtualReaders.Values)
				{
					var numVr = vr.Number;
					if (numVr != null) vrs.Add(numVr.Value);
				}
			}
			return vrs;
		}

		/// <summary>
		/// Returns the stored number if the virtual reader has one. Otherwise it takes the lowest
		/// free number, counting up from MIN_VIRTUAL_READER_NUMBER. For example, if MIN and MIN+1
		/// are both in the set, it returns MIN+2.
		/// </summary>
		private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
		{
			var number = vr.Number;
			if (number != null) return number.Value;
			int numVirtualRdr = MelsaNiaController.MIN_VIRTUAL_READER_NUMBER;
			while (true)
			{
				if (!usedNumVirtualRdrs.Contains(numVirtualRdr))
				{
					// The new number is written to the local parameters and also sent as an object
					// update, so the next configuration pass finds it already assigned.
					vr.Parameters.SetParam("_num_virtual_rdr", numVirtualRdr);
					this._dataHolder.SendEvent(JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType,
					                                                                         vr.Parameters.SourceId,
					                                                                         new Dictionary<string, object>
					                                                                         	{
					                                                                         		{"_num_virtual_rdr", numVirtualRdr}
					                                                                         	}));
					return numVirtualRdr;
				}
				numVirtualRdr++;
			}
		}


		/// <summary>
		/// Writes the settings of every known input. Each address from 1 to 24 that has no input
		/// gets its row reset, and then the controller is told to reload.
		/// </summary>
		private void sendInputsCfg()
		{
			delayDissconnection(20, true);

			var allInputs = findAllInputs();

			foreach (var input in allInputs)
			{
				writeInputSettings(input);
			}

			for (int addr = 1; addr <= 24; addr++)
			{
				if (findInputByAddress(addr) == null)
				{
					deactivateInput(addr);
				}
			}

			updateInputSettingsInController();
		}

		/// <summary>
		/// Raises the sensorsNas flag in kdUpdateConf, then sets extOpt to 203 and waits. A timeout
		/// or a failure throws InvalidOperationException, which also aborts sendInputsCfg.
		/// </summary>
		private void updateInputSettingsInController()
		{
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);

			var updateResult = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
			                                                  TCP_DEFAULT_TIMEOUT + 1, APPLY_TIMEOUT,
			                                                  203);
			switch (updateResult)
			{
				case MelsaNiaController.UpdateAndWaitResult.Timeout:
				case MelsaNiaController.UpdateAndWaitResult.Failure:
					throw new InvalidOperationException(string.Format("Failed to update inputs settings. Reason: {0}",
					                                                  updateResult));
				case MelsaNiaController.UpdateAndWaitResult.Success:
					Program.Log.Debug("Inputs settings were applied");
					break;
			}
		}

		private void writeInputSettings(BaseChild input)
		{
			int mode;
			bool isBlocked = input.Parameters.GetParamAsInt32("_blocked") == 1;
			// A blocked input is stored as Full_Deactivated, whatever its configured "_mode".
			if (isBlocked)
			{
				mode = (int) InputMode.Full_Deactivated;
			}
			else
			{
				mode = input.Parameters.GetParamAsInt32("_mode");
			}

			ushort action = (ushort) input.Parameters.GetParamAsInt32("_action");
			int entryDelay = 0, exitDelay = 0;

			// The entry and exit delays are taken only for the Turn_Alarm_Output action. For every
			// other action both are stored as 0.
			if (action == (int) InputAction.Turn_Alarm_Output)
			{
				entryDelay = input.Parameters.GetParamAsInt32("_entry_delay");
				exitDelay = input.Parameters.GetParamAsInt32("_exit_delay");
			}

			int sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");

			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText =
					string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}", "sensorsNas", "konfWej", mode,
					              "blockRdrBits", buildBlockRdrBitsParam(input),
					              "action", action,
					              "entry_delay", entryDelay, "exit_delay",
					              exitDelay, "sensitivity", sensitivity,
					              "numerWej",
					              "@number");
				// The row is selected by the input's "_number", passed as a parameter.
				cmd.Parameters.AddWithValue("@number", input.Parameters.GetParam("_number"));

				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			((Input) input).UpdateBlocked(isBlocked);
		}

		/// <summary>
		/// Builds a bitmask in which reader n sets bit n-1. For example, readers 1 and 3 give bits
		/// 0 and 2, which is 5. Readers that cannot be found, or that have no number, add nothing.
		/// </summary>
		private int buildBlockRdrBitsParam(BaseChild input)
		{
			int bits = 0;
			int count = input.Parameters.GetParamAsInt32("READER.id.count");
			for (int i = 0; i < count; ++i)
			{
				string key = string.Format("READER.id.{0}", i);
				string readIntellId = input.Parameters.GetParam(key);
				Reader reader = findChild<Reader>(readIntellId);
				if (reader == null) continue;
				if (reader.Number != null) bits = BitUtils.SetBit(bits, reader.Number.Value - 1, true);
			}
			return bits;
		}

		/// <summary>
		/// Works like sendInputsCfg for readers. It writes each known reader, resets addresses 1 to
		/// MAX_READER_ADDR that have no reader, then applies the result.
		/// </summary>
		private void sendReadersCfg()
		{
			delayDissconnection(30, true);

			var allReaders = findAllReaders();

			foreach (var reader in allReaders)
			{
				writeReaderSettings(reader);
			}

			for (int addr = 1; addr <= MAX_READER_ADDR; addr++)
			{
				if (findReaderByAddress(addr) == null)
				{
					deactivateReader(addr);
				}
			}

			updateReaderSettingsInController();
		}

		/// <summary>
		/// When update2001 is false, only the kdReaders flag is raised. Nothing is triggered
		/// through extOpt and no result is awaited.
		/// </summary>
		private void updateReaderSettingsInController(bool update2001 = true)
		{
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);

			if (update2001)
			{
				var updateResult = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				                                                  TCP_DEFAULT_TIMEOUT + 1, APPLY_TIMEOUT,
				                                                  203);
				switch (updateResult)
				{
					case MelsaNiaController.UpdateAndWaitResult.Timeout:
					case MelsaNiaController.UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format(
							"Failed to apply settings of reader. Reason: {0}", updateResult));
					case MelsaNiaController.UpdateAndWaitResult.Success:
						Program.Log.Debug("Settings of reader was applied");
						break;
				}
			}
		}

		private void writeReaderSettings(BaseChild reader)
		{
			int blockTimezoneId;
			// A timezone id that is missing or not numeric is stored as 0.
			blockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId)
			                  	? blockTimezoneId
			                  	: 0;
			int unBlockTimezoneId;
			unBlockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"),
			                                   out unBlockTimezoneId)
			                    	? unBlockTimezoneId
			                    	: 0;
			int pinOnOtherReader = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");

			// When "_ignore_link_lost" is set, the threshold is 0. Otherwise the configured value
			// is used, and a value of 0 is replaced by 5.
			int connectedCurrentThreshold = reader.Parameters.GetParamAsBool("_ignore_link_lost")
			                                	? 0
			                                	: reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0
			                                  	  	? 5
			                                  	  	: reader.Parameters.GetParamAsInt32(
			                                  	  		"_readerConnectedCurrentThreshold");

			// Seven LED and behaviour flags are packed into configBits, bits 0 to 6. For example,
			// only "_redOffAtStandby" and "_readCsn" set gives 1 + 64 = 65.
			int bits = BitUtils.SetBit(0, 0, reader.Parameters.GetParamAsBool("_redOffAtStandby"));
			bits = BitUtils.SetBit(bits, 1, reader.Parameters.GetParamAsBool("_redOnAccessDenied"));
			bits = BitUtils.SetBit(bits, 2, reader.Parameters.GetParamAsBool("_greenAtStandby"));
			bits = BitUtils.SetBit(bits, 3, reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen"));
			bits = BitUtils.SetBit(bits, 4, reader.Parameters.GetParamAsBool("_redConstantlyOnIfArmed"));
			bits = BitUtils.SetBit(bits, 5, reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin"));
			bits = BitUtils.SetBit(bits, 6, reader.Parameters.GetParamAsBool("_readCsn"));

			// "_nfcReaderId" goes into the upper 16 bits, "_nfcClientId" is ORed into the lower
			// bits, and bit 15 holds "_nfcRequireUnlockedDevice". For example, reader id 2, client
			// id 5 and the flag set give 131072 + 32768 + 5 = 163845.
			var externalDesfireKeyId = reader.Parameters.GetParamAsInt32("_nfcReaderId") << 16;
			externalDesfireKeyId |= reader.Parameters.GetParamAsInt32("_nfcClientId");
			externalDesfireKeyId = BitUtils.SetBit(externalDesfireKeyId, 15, reader.Parameters.GetParamAsBool("_nfcRequireUnlockedDevice"));

			// The key is bound as a parameter only when one exists. Otherwise the nfcKeys column
			// is set to SQL NULL.
			bool hasNfcKey = !string.IsNullOrWhiteSpace(reader.Parameters.GetParam("_nfcKey"));

			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText =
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
							{79} = {80}
							WHERE {81} = {82}",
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
					              "waitOnPass_En",
					              reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
					              "waitOnPass_LogWait",
					              reader.Parameters.GetParamAsInt32("_wait_for_pass"),
					              "waitOnPass_LogNotPass",
					              reader.Parameters.GetParamAsInt32("_access_without_pass"),
					              "waitOnPass_Time",
					              reader.Parameters.GetParamAsInt32("_output_time"),
					              "beepOnAlarm",
					              reader.Parameters.GetParamAsInt32("_beepOnAlarm"),
					              "czas_na_zamkniecie_log_delay",
					              reader.Parameters.GetParamAsInt32("_delay_for_log"),
					              "beepOnAccessGranted",
					              reader.Parameters.GetParamAsInt32("_beepOnAccessGranted"),
					              "czas_na_zamkniecie_drzwi_otwarcie_na_stale",
					              reader.Parameters.GetParamAsInt32("_hold_time_when_unlocked"),
					              "elevatorRdr", isItElevatorReader((Reader)reader),
					              "alarmAndLogOnForceDoor",
					              reader.Parameters.GetParamAsInt32("_alarmAndLogOnForceDoor"),
					              "closeRelayAfterOpenOrClose",
					              reader.Parameters.GetParamAsInt32("_closeRelayAfterOpenOrClose"),
					              "closeRelayDelayTime",
					              reader.Parameters.GetParamAsInt32("_closeRelayDelayTime"),
					              "cancelAlarmsIfPossible", reader.Parameters.GetParamAsInt32("_cancelAlarmsIfPossible"),
					              "blockTimezoneId", blockTimezoneId,
					              "unBlockTimezoneId", unBlockTimezoneId,
					              "onlineComEnable",
					              reader.Parameters.GetParamAsInt32("_onlineComEnable") == 0 ? 0 : 1,
					              "onlineComReqTime",
					              reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
					              "onlineComWhatToDoAfterTime",
					              reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
					              "pinOnOtherReader",
					              pinOnOtherReader == 0 ? "NULL" : pinOnOtherReader.ToString(),
					              "readerMode", reader.Parameters.GetParamAsInt32("_arm_zone"),
					              "rcpDefaultMode",
					              "@rcpDefaultMode", "readerConnectedCurrentThreshold",
					              connectedCurrentThreshold,
					              "accessForAllCards",
					              reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
					              "bistableMode", 0, "evacuationInput",
					              reader.Parameters.GetParamAsInt32("_evacuationInput"),
					              "otherEventForButton", "NULL", "configBits",
					              bits,
					              "nfcActive",
					              reader.Parameters.GetParamAsInt32("_nfcActive"),
					              "nfcClientId", externalDesfireKeyId,
					              "nfcAndroidAppId", GetAndroidAppId(reader.Parameters.GetParamAsInt32("_nfcMode")),
					              "nfcKeys", hasNfcKey ? "@nfcKey" : "NULL",
					              "numRdr", "@numRdr");

				cmd.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
				cmd.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
				cmd.Parameters.AddWithValue("@alarmOutput", reader.Parameters.GetParam("_alarm_output"));
				cmd.Parameters.AddWithValue("@outputTime", reader.Parameters.GetParam("_output_time"));
				cmd.Parameters.AddWithValue("@alarmOutputTime", reader.Parameters.GetParam("_alarm_output_time"));
				cmd.Parameters.AddWithValue("@holdTime", reader.Parameters.GetParam("_hold_time"));
				cmd.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
				cmd.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
				cmd.Parameters.AddWithValue("@accInEvent", reader.Parameters.GetParam("_acc_in_event"));
				// For a reader marked "_isTNAReader", the default mode copies "_acc_in_event".
				// Every other reader gets "0".
				cmd.Parameters.AddWithValue("@rcpDefaultMode",
				                            reader.Parameters.GetParamAsBool("_isTNAReader")
				                            	? reader.Parameters.GetParam("_acc_in_event")
				                            	: "0");
				cmd.Parameters.AddWithValue("@numRdr", reader.Parameters.GetParam("_number"));

				if (hasNfcKey)
				{
					cmd.Parameters.AddWithValue("@nfcKey", reader.Parameters.GetParam("_nfcKey"));
				}

				// Update access level item pin 

				cmd.CommandText += $";{Environment.NewLine}"
					+ $"UPDATE {"axxAccessLevelItem"} SET {"UsePinCard"} = {reader.Parameters.GetParamAsInt32("_pin")} "
					+ $"WHERE {"ReaderAddress"}={reader.Number};";

				// One execution runs both the kdReaders update and the PIN update of
				// axxAccessLevelItem. After that, the Reader object takes its "_active" value as
				// its ActiveState.
				DbUtils.ExecuteNonQueryAndLog(cmd);
				((Reader) reader).UpdateState((ActiveState) reader.Parameters.GetParamAsInt32("_active"));
			}

		}

		/// <summary>
		/// Maps "_nfcMode" 1 and 2 to their own app ids. Every other mode, 0 included, gets the
		/// third value.
		/// </summary>
		private long GetAndroidAppId(int nfcMode)
		{
			switch (nfcMode)
			{
				case 1: return 0xA10203040506B1;
				case 2: return 0xA10203040506B2;
				default: return 0xA10203040506B7;
			}
		}

		/// <summary>
		/// Returns the elevatorRdr code. When "_dop_cop_type" is set, it returns 4 for "_kone_type"
		/// 4, 2 for a group DOP, and 3 otherwise. With no such type, it returns 1 if any IOX
		/// virtual reader points at this reader, and 0 if none does.
		/// </summary>
		private int isItElevatorReader(Reader reader)
		{
			int koneType = reader.Parameters.GetParamAsInt32("_kone_type");
			var dopCopType = reader.Parameters.GetParam("_dop_cop_type");

			if (!String.IsNullOrEmpty(dopCopType))
			{
				if (koneType == 4) return 4;
				else 
					if (dopCopType == "MELSANIA_KONE_GROUP_DOP") return 2;
					else return 3;
			}

			foreach (var iox in findAllIoxWindas())
			{
				foreach (var virtualReader in ((IoxWinda)iox).VirtualReaders)
				{
					if (reader.IntellectId == virtualReader.Value.Parameters.GetParam("_reader_id"))
						return 1;
				}
			}
				return 0;
		}

		/// <summary>
		/// Keeps the reader's row but makes it inactive. It clears the input and output links,
		/// timezones, RCP mode and online communication, and sets pinOnOtherReader to NULL.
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
							{13} = {14},
							{15} = {16},
							{17} = {18},
							{19} = {20} 
							WHERE {21} = {22}",
				                                "kdReaders",
				                                "aktywny", 0, "numer_wejscia_kontaktron",
				                                0, "numer_wejscia_przycisk", 0,
				                                "numer_wyjscia_alarm", 0,
				                                "numer_wyjscia_rygiel", 0,
				                                "blockTimezoneId", 0,
				                                "unBlockTimezoneId", 0, "rcpDefaultMode", 0,
				                                "onlineComEnable", 0, 
									"pinOnOtherReader", "NULL",
				                                "numRdr", number);

				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}

		/// <summary>
		/// Resets an input row to mode 0, with no reader bits, action 0, zero delays and
		/// sensitivity 80.
		/// </summary>
		private void deactivateInput(int number)
		{
			using (var cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}", "sensorsNas", "konfWej", 0,
				                                "blockRdrBits", 0,
				                                "sensitivity",
				                                80, "action", 0,
				                                "entry_delay", 0, "exit_delay",
				                                0, "numerWej", number);

				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}

		private void handleReaderReact(Msg react)
		{
			// UPDATE_PARAMS is handed off whole and returns before the result logic below.
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}
			// For DELETE, the reader's database row is deactivated first. The switch below then
			// removes the reader object. Number.Value throws if the reader has no number.
			if (react.Action == "DELETE")
			{
				var reader = findChild<Reader>(react.SourceId);
				if (reader != null)
				{
					deactivateReader(reader.Number.Value);
				}
			}

			// The result stays null for INIT, DISABLE_OBJ, DELETE and any action not listed here.
			bool? success = null;
			switch (react.Action)
			{
				case "INIT":
					var child = _childFactory.Create(react, _eventSender);
					_children.Add(child);
					break;
				case "SET_PARAMS":
					// SET_PARAMS for a reader that is not a known child reports false without
					// trying anything.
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
					var readerToRemove = this.findChild<Reader>(react.SourceId);
					if (readerToRemove != null)
					{
						_children.Remove(readerToRemove);
					}
					break;
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					success = sendReaderCommand(react);
					break;
				// A firmware update reports its own result, including when it started, and returns
				// early. This result is therefore sent even for a silent react.
				case "UPDATE_READER_FIRMWARE":
					var start = DateTime.Now;
					var updateReaderFirmwareSuccess = updateReaderFirmware(react);
					_dataHolder.SendCommandResult(react, updateReaderFirmwareSuccess, startedAt: start);
					return; // special case
				case "RESTART_READER":
					success = restartReader(react);
					break;
				case "WRITE_NFC_KEY":
					success = writeNfcKeys(react);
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
				case "CONVERT_KEYS_A2B":
					success = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_OLD_TO_NEW);
					break;
				case "CONVERT_KEYS_B2A":
					success = convertKeyInReader(react, Packets.ConvertKeysPacket.DirectionCode.FROM_NEW_TO_OLD);
					break;
			}
			
			// A silent react does its work but sends no command result.
			if (IsSilentReact(react)) return;
			_dataHolder.SendCommandResult(react, success);
		}

		/// <summary>
		/// A react counts as silent when "silent" is present and is either "NO_EVENT" or reads as
		/// true.
		/// </summary>
		private static bool IsSilentReact(Msg react)
		{
			const string paramKey = "silent";
			return react.ContainsParam(paramKey) && (react.GetParam(paramKey) == "NO_EVENT" || react.GetParamAsBool(paramKey));
		}

		private bool? restartReader(Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);
			return restartReader(reader);
		}

		/// <summary>
		/// Sends a restart packet addressed with 1 and the reader's number, cast to byte. It
		/// succeeds only if executeCommand returns a reply within 3 seconds, and it fails at once
		/// for an unknown reader.
		/// </summary>
		private bool restartReader(Reader reader)
		{
			if (reader == null) return false;
			var packet = new RestartReaderPacket(1, (byte)reader.Number.Value);
			return executeCommand(packet, timeoutS: 3, doLog: _dataHolder.IsAllLogLevel) != null;
		}

		private bool? writeNfcKeys(Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);
			return writeNfcKeys(reader);
		}

		/// <summary>
		/// Works the same way as restartReader, but with a WriteNfcKeysPacket. Its exchange is
		/// always logged, whatever the log level.
		/// </summary>
		private bool writeNfcKeys(Reader reader)
		{
			if (reader == null) return false;
			var packet = new WriteNfcKeysPacket(1, (byte)reader.Number.Value);
			return executeCommand(packet, timeoutS: 3, doLog: true) != null;
		}

		/// <summary>
		/// Sends a ClearAlarmsPacket to the reader. DoorWasCracked is cleared only after the
		/// controller answers within the 3 second timeout.
		/// </summary>
		private bool? clearAlarms(Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);
			if (reader == null) return false;
			var packet = new ClearAlarmsPacket(1, (byte)reader.Number.Value);

			if (executeCommand(packet, timeoutS: 3, doLog: _dataHolder.IsAllLogLevel) == null)
				return false;

			DoorWasCracked = false;
			return true;
		}
	}
}
