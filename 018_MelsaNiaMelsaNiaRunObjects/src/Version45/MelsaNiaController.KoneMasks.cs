/*
 * Rebuilds the controller's elevator-group tables in the local MySQL database from the stored KONE
 * group settings: group controllers, global and per-panel floor masks for two system states,
 * call-type masks, and reader-to-virtual-reader mappings. sendKoneCfg clears all nine tables and
 * then drives the write helpers. Each write helper builds one batched multi-statement INSERT
 * command and executes it only when text was added. Every write helper follows the same scheme: it
 * looks up the floors listed in a mask table, writes one row per floor it finds, then adds
 * all-zero rows for unlisted floors from 1 to _floor_count minus one. The send methods refresh a
 * single mask table and then call updateFieldAndWaitUntilChanged with a step code per state,
 * stopping at the first result other than Success.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using DRAREREX.Controller.EventRouter.LogEventSource;
using SignallingDebug = DebugForm.Debug;
using DRAREREX.Misc;
using DRAREREX.Controller;
using DRAREREX.EventDispatcher;
using DRAREREX.Gate;

using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using DRAREREX.Controller.EventRouter.Destinations;
using MySql.Data.MySqlClient;

namespace MelsaNia.MelsaNiaRun.Objects.Version45 {
	public partial class MelsaNiaController : IVersionSpecific {

		// Конфигурирует контроллер параметрами из KONE (lift, kone_readers)
		private void sendKoneCfg() {
			delayDissconnection(RESTART_CONTROLLER_TIMEOUT, true);

			// Чистка таблиц от старых значений
			Program.Log.Info("Cleaning of KONE related tables started");
			// All nine KONE tables are emptied in a single multi-statement command before anything
			// is read. An absent or unknown group, handled by the early returns below, therefore
			// leaves every table empty rather than holding rows from an earlier configuration.
			using (var cmd = _dbConnection.CreateCommand()) {
				cmd.CommandText = String.Format("DELETE FROM {0};\r\n", "keReader2CallType");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keReader2Cop");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keReader2Dop");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keCopSpecificAccessMask");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMaskWithCallTypes");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMask");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keCopGlobalAccessMask");
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "keDopGlobalAccessMask");
				cmd.CommandText += String.Format("DELETE FROM {0};", "keGroupControllers");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			Program.Log.Info("Cleaning of KONE related tables finished");

			// The group id comes from this controller's own parameters. Null or empty means no
			// KONE group is attached, and the method stops with the tables already cleared.
			string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
			if (String.IsNullOrEmpty(koneGroupIntellectId)) {
				return;
			}

			var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);
			if (koneGroup == null) {
				return;
			}

			// Таблица keGroupControllers
			using (var cmd = _dbConnection.CreateCommand()) {
				// controllerIndex only keeps parameter names unique, because every INSERT is
				// appended to the same command. For example, the first controller binds
				// @ipAddress0, @portTCP0, @type0 and @whatSendOnStart0, and the second binds the
				// same names ending in 1.
				int controllerIndex = 0;
				// The indexer needs the MELSANIA_KONE_GROUP_CONTROLLER key to exist, since a
				// Dictionary throws KeyNotFoundException otherwise. The same holds for the other
				// keys read below without a ContainsKey check.
				foreach (var controllerCfg in koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"]) {
					// The row id is the controller number obtained from the source id, not the
					// loop index.
					int controllerNumber = this.getControllerNumber(controllerCfg.SourceId);

					string ipAddress = controllerCfg.GetParam("_ip");
					string portTCP = controllerCfg.GetParam("_port");
					string type = controllerCfg.GetParam("_type");
					string whatSendOnStart;
					// whatSendOnStart is taken from configuration only when this controller's
					// _send_masks flag is set and the group controller's _type is the string "1".
					// Any other type, or the flag turned off, stores "0".
					if (_dataHolder.Params.Value.GetParamAsBool("_send_masks") && (type == "1")) {
						whatSendOnStart = controllerCfg.GetParam("_what_send_on_start");
					}
					else {
						whatSendOnStart = "0"; // Не отправлять ничего в контроллер лифтов
					}

					// Only the controller number is formatted into the SQL text; the string values
					// go through the indexed parameters added next.
					cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, @ipAddress{7}, @portTCP{7}, @type{7}, @whatSendOnStart{7});\r\n",
						"keGroupControllers", "id", "ipAddress", "portTCP", "type", "whatSendOnStart",
						controllerNumber, controllerIndex);
					cmd.Parameters.AddWithValue("@ipAddress" + controllerIndex, ipAddress);
					cmd.Parameters.AddWithValue("@portTCP" + controllerIndex, portTCP);
					cmd.Parameters.AddWithValue("@type" + controllerIndex, type);
					cmd.Parameters.AddWithValue("@whatSendOnStart" + controllerIndex, whatSendOnStart);
					controllerIndex++;
				}
				// CommandText stays blank when the group has no controllers, and the command is
				// then not executed.
				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			// Element 0 of MELSANIA_KONE_GROUP is the group's own record, and its _number is the
			// group id used in the virtual reader numbers below. The key must exist and its list
			// must be non-empty, or the indexer throws.
			var koneGroup1 = koneGroup["MELSANIA_KONE_GROUP"][0];

			// Each writer runs its own command against the tables cleared above. State 2 rows are
			// inserted before state 1 rows.
			this.writeDopGlobalMask(koneGroup, 2);
			this.writeDopGlobalMask(koneGroup, 1);

			this.writeCopGlobalMask(koneGroup, 2);
			this.writeCopGlobalMask(koneGroup, 1);

			// Обрабатываем ДОП'ы
			foreach (var dopSettings in koneGroup["MELSANIA_KONE_GROUP_DOP"]) {
				// Each DOP gets rows for both system states. The boolean results are not checked,
				// so a DOP whose mask is off, or whose floor cannot be resolved, simply adds no
				// rows.
				this.writeDopSpecMasks(dopSettings, koneGroup, 1);
				this.writeDopSpecMasks(dopSettings, koneGroup, 2);
			}

			// Обрабатываем КОП'ы
			foreach (var copSettings in koneGroup["MELSANIA_KONE_GROUP_COP"]) {
				// COPs follow the same pattern, with elevator id and group number keying their
				// rows.
				this.writeCopSpecMask(copSettings, koneGroup, 1);
				this.writeCopSpecMask(copSettings, koneGroup, 2);
			}

			// Обрабатываем типы вызовов ДОП'ов
			foreach (var dopCtSettings in koneGroup["MELSANIA_KONE_GROUP_DOP_CT"]) {
				// Call-type records are written per state through writeDopCtMask. Its column
				// choice per state is the reverse of the DOP and COP specific writers.
				this.writeDopCtMask(dopCtSettings, koneGroup, 1);
				this.writeDopCtMask(dopCtSettings, koneGroup, 2);
			}

			// The three reader mappings share one command and are executed together at the end. A
			// reader of neither DOP nor COP type adds no rows to any of them.
			using (var cmd = _dbConnection.CreateCommand()) {
				// ReaderNumber  <--->  Dop/Cop

				// Таблица keReader2Dop
				foreach (BaseChild reader in this.findAllReaders()) {
					// _number is the physical reader number stored in every mapping row.
					int readerNumber = reader.Parameters.GetParamAsInt32("_number");

					// Привязка DOP к считывателю
					string dopCopType = reader.Parameters.GetParam("_dop_cop_type");
					// Both conditions guard the lookup: the reader must be marked as a DOP reader,
					// and the group must have a DOP list.
					if ((dopCopType == "MELSANIA_KONE_GROUP_DOP") &&
						 (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_DOP"))) {
						var dopIntellectId = reader.Parameters.GetParam("_dop_cop_id");
						// _dop_cop_id holds the SourceId of the DOP record. A reader pointing to
						// an unknown DOP gets no row.
						var dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
						if (dopSettings != null) {
							int dopId = dopSettings.GetParamAsInt32("_terminal_id");
							int sourceSide = dopSettings.GetParamAsInt32("_source_floor_side");
							int autoSendRcgifFrame = dopSettings.GetParamAsInt32("_autoSendRcgifFrame");
							var dopFloorIntellectId = dopSettings.GetParam("_floor_id");

							// Without a floor list, nothing is written for this reader.
							if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
								var firstFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
								if (firstFloor == null) {
									// A DOP floor that cannot be found skips only this reader.
									continue;
								}
								// dopFloorId is the number of the floor where the DOP stands, read
								// from the floor record rather than from the DOP record.
								int dopFloorId = firstFloor.GetParamAsInt32("_floor_id");

								foreach (var floorCfg in koneGroup["MELSANIA_KONE_GROUP_FLOOR"]) {
									int floor = floorCfg.GetParamAsInt32("_floor_id");

									// The DOP's own floor is left out, so a group of N floor
									// records yields N−1 rows per DOP reader, one per possible
									// destination.
									if (floor != dopFloorId) {
										// The virtual reader is 100000 plus
										// MIN_VIRTUAL_READER_NUMBER times the group number, plus
										// the destination floor; group 3 and floor 7 give 100000 +
										// 3·MIN_VIRTUAL_READER_NUMBER + 7. keReader2Cop uses the
										// same formula, so a floor maps to the same virtual reader
										// for DOP and COP readers of one group.
										int virtualReader = 100000 + MelsaNiaController.MIN_VIRTUAL_READER_NUMBER * koneGroup1.GetParamAsInt32("_number") + floor;
										cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
											"keReader2Dop", "readerNumber", "dopId", "dopFloorId", "dopSourceSideId", "virtualReader", "floor", "autoSendRcgifFrame",
											readerNumber, dopId, dopFloorId, sourceSide, virtualReader, floor, autoSendRcgifFrame);
									}
								}
							}
						}
					}
				}

				// Таблица keReader2Cop
				foreach (BaseChild reader in this.findAllReaders()) {
					string dopCopType = reader.Parameters.GetParam("_dop_cop_type");
					if ((dopCopType == "MELSANIA_KONE_GROUP_COP") &&
						 (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_COP"))) {
						var copIntellectId = reader.Parameters.GetParam("_dop_cop_id");
						// A COP reader is resolved the same way as a DOP reader, by matching
						// _dop_cop_id against the COP records' SourceId.
						var copSettings = koneGroup["MELSANIA_KONE_GROUP_COP"].Find(d => d.SourceId == copIntellectId);
						if (copSettings != null) {
							int readerNumber = reader.Parameters.GetParamAsInt32("_number");
							int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
							int groupId = koneGroup1.GetParamAsInt32("_number");

							// Unlike the DOP mapping, every floor is included, the panel's own
							// floor among them. The floor list is indexed without a ContainsKey
							// check, so it must exist whenever a COP reader matches.
							foreach (var floorCfg in koneGroup["MELSANIA_KONE_GROUP_FLOOR"]) {
								int floor = floorCfg.GetParamAsInt32("_floor_id");
								int virtualReader = 100000 + MelsaNiaController.MIN_VIRTUAL_READER_NUMBER * groupId + floor;

								cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
									"keReader2Cop", "readerNumber", "elevatorId", "groupId", "virtualReader", "floor",
									readerNumber, elevatorId, groupId, virtualReader, floor);
							}
						}
					}
				}

				// Таблица keReader2CallType
				foreach (BaseChild reader in this.findAllReaders()) {
					string dopCopType = reader.Parameters.GetParam("_dop_cop_type");
					// Only the reader type is checked here. Unlike keReader2Dop, a DOP reader gets
					// call-type rows even if its _dop_cop_id matches no DOP record. The
					// MELSANIA_KONE_GROUP_CT list must exist once any DOP reader is found.
					if (dopCopType == "MELSANIA_KONE_GROUP_DOP") {
						int readerNumber = reader.Parameters.GetParamAsInt32("_number");

						int groupId = koneGroup1.GetParamAsInt32("_number");
						foreach (var callType in koneGroup["MELSANIA_KONE_GROUP_CT"]) {
							var ctNumber = callType.GetParamAsInt32("_number");
							// Call-type virtual readers use base 200000 instead of the 100000 used
							// for floors; group 3 and call type 2 give 200000 +
							// 3·MIN_VIRTUAL_READER_NUMBER + 2.
							var virtualReader = 200000 + MelsaNiaController.MIN_VIRTUAL_READER_NUMBER * groupId + ctNumber;
							// _number_bypass is stored next to the call type number, in the
							// callTypeBypass column.
							var ctBypass = callType.GetParamAsInt32("_number_bypass");

							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
								"keReader2CallType", "readerNumber", "virtualReader", "callType", "callTypeBypass",
								readerNumber, virtualReader, ctNumber, ctBypass);
						}
					}
				}

				// One execution writes all three mappings, and nothing runs when no reader
				// produced a row.
				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}

		/// <summary>
		/// Appends the group-wide DOP mask rows for one system state (conn 1 or 2) to
		/// keDopGlobalAccessMask, returning false only for any other conn. Configured rows come
		/// from the GLOB_DOP table of the group record, indexed 0 to count−1. Each listed floor
		/// found among the floor records gives one row, and floors 1 to _floor_count−1 that no row
		/// covered get an all-zero row. The table is not cleared here, so callers delete it first.
		/// </summary>
		private bool writeDopGlobalMask(Dictionary<String, List<Msg>> koneGroup, int conn) {
			string fieldDestFront, fieldDestRear, fieldSourFront, fieldSourRear;
			// The state picks the GLOB_DOP columns: state 1 reads c5–c8 and state 2 reads c1–c4,
			// in the order destination front, destination rear, source front, source rear.
			switch (conn) {
				case 1:
					fieldDestFront = "c5";
					fieldDestRear = "c6";
					fieldSourFront = "c7";
					fieldSourRear = "c8";
					break;
				case 2:
					fieldDestFront = "c1";
					fieldDestRear = "c2";
					fieldSourFront = "c3";
					fieldSourRear = "c4";
					break;
				default:
					return false;
			}

			const string GLOB_DOP = "GLOB_DOP";
			var koneGroupCfg = koneGroup["MELSANIA_KONE_GROUP"][0];
			// settedFloor collects the floor numbers already written, so the padding loop below
			// adds zeros only for floors missing from the configuration.
			var settedFloor = new HashSet<int>();

			// The row count is read from the "count" entry of the "id" column. Zero rows means
			// only padding rows are written.
			int countGlobDop = MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_DOP, "id", "count");

			using (var cmd = _dbConnection.CreateCommand()) {
				for (var i = 0; i < countGlobDop; i++) {
					// Each row's id is a floor SourceId, resolved against the floor records. An id
					// that matches no floor produces neither a row nor a settedFloor entry, so
					// that floor's number receives a zero row.
					var floorIntellectId = koneGroupCfg.GetParam(GLOB_DOP, "id", i);

					if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
						var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => (m.SourceId == floorIntellectId));
						if (floor != null) {
							int floorId = floor.GetParamAsInt32("_floor_id");
							settedFloor.Add(floorId);

							bool frontSideServed = floor.GetParamAsBool("_front_side_served");
							bool rearSideServed = floor.GetParamAsBool("_rear_side_served");

							// A side the floor does not serve is forced to 0, whatever the table
							// holds. For example, a floor with only its front served stores its
							// front values and 0 in both rear columns.
							int valueDestFront = frontSideServed ? MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_DOP, fieldDestFront, i) : 0;
							int valueDestRear = rearSideServed ? MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_DOP, fieldDestRear, i) : 0;

							int valueSourFront = frontSideServed ? MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_DOP, fieldSourFront, i) : 0;
							int valueSourRear = rearSideServed ? MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_DOP, fieldSourRear, i) : 0;
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
								"keDopGlobalAccessMask",
								"systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
								conn, floorId, valueDestFront, valueDestRear, valueSourFront, valueSourRear);
						}
					}
				}

				{ // Обрабатываем неуказанные этажи
					// Padding runs from 1 up to _floor_count−1. With _floor_count 5 and floors 2
					// and 3 configured, zero rows go to floors 1 and 4; floor 0 and a floor
					// numbered 5 get no padding row.
					int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
					for (var i = 1; i < floorCount; i++) {
						if (!settedFloor.Contains(i)) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
								"keDopGlobalAccessMask",
								"systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
								conn, i, 0, 0, 0, 0);
						}
					}
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			// true is returned even when nothing was written.
			return true;
		}

		/// <summary>
		/// Uses the same scheme as writeDopGlobalMask for keCopGlobalAccessMask, with destination
		/// columns only, taken from the GLOB_COP table of the group record and keyed by state and
		/// floor. It returns false only for a conn other than 1 or 2.
		/// </summary>
		private bool writeCopGlobalMask(Dictionary<String, List<Msg>> koneGroup, int conn) {
			string fieldDestFront, fieldDestRear;
			// State 1 reads c3/c4 and state 2 reads c1/c2 as the front/rear destination values.
			switch (conn) {
				case 1:
					fieldDestFront = "c3";
					fieldDestRear = "c4";
					break;
				case 2:
					fieldDestFront = "c1";
					fieldDestRear = "c2";
					break;
				default:
					return false;
			}

			const string GLOB_COP = "GLOB_COP";
			var koneGroupCfg = koneGroup["MELSANIA_KONE_GROUP"][0];
			var settedFloor = new HashSet<int>();

			int countGlobCop = MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_COP, "id", "count");
			using (var cmd = _dbConnection.CreateCommand()) {
				for (var i = 0; i < countGlobCop; i++) {
					var floorIntellectId = koneGroupCfg.GetParam(GLOB_COP, "id", i);

					if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
						var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => (m.SourceId == floorIntellectId));
						if (floor != null) {
							int floorId = floor.GetParamAsInt32("_floor_id");
							settedFloor.Add(floorId);

							bool frontSideServed = floor.GetParamAsBool("_front_side_served");
							bool rearSideServed = floor.GetParamAsBool("_rear_side_served");

							// Unserved sides are stored as 0, as in the DOP global mask.
							int valueDestFront = frontSideServed ? MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_COP, fieldDestFront, i) : 0;
							int valueDestRear = rearSideServed ? MsgUtils.GetParamAsInt32(koneGroupCfg, GLOB_COP, fieldDestRear, i) : 0;
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
								"keCopGlobalAccessMask",
								"systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
								conn, floorId, valueDestFront, valueDestRear);
						}
					}
				}

				{ // Обрабатываем неуказанные этажи
					// Unlisted floors from 1 to _floor_count−1 get 0 in both destination columns.
					int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
					for (var i = 1; i < floorCount; i++) {
						if (!settedFloor.Contains(i)) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
								"keCopGlobalAccessMask",
								"systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
								conn, i, 0, 0);
						}
					}
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			return true;
		}

		/// <summary>
		/// Appends one DOP's own floor mask for one system state to keDopSpecificAccessMask, keyed
		/// by state, terminal id, the DOP's floor number and the target floor. It returns true
		/// without writing when _use_mask is off. It returns false for an unknown conn, a missing
		/// floor list, or a DOP floor that matches no floor record.
		/// </summary>
		private bool writeDopSpecMasks(Msg dopSettings, Dictionary<String, List<Msg>> koneGroup, int conn) {
			if (!dopSettings.GetParamAsBool("_use_mask"))
				return true;

			string fieldDestFront, fieldDestRear;
			// State 1 reads c3/c4 and state 2 reads c1/c2, as in both COP writers.
			switch (conn) {
				case 1:
					fieldDestFront = "c3";
					fieldDestRear = "c4";
					break;
				case 2:
					fieldDestFront = "c1";
					fieldDestRear = "c2";
					break;
				default:
					return false;
			}

			const string FLOOR = "FLOOR";
			int dopId = dopSettings.GetParamAsInt32("_terminal_id");
			var dopFloorIntellectId = dopSettings.GetParam("_floor_id");
			if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
				return false;
			}
			// The DOP's _floor_id is a floor SourceId; the number stored as dopFloorId comes from
			// the matched floor record.
			var firstFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => (m.SourceId == dopFloorIntellectId));
			if (firstFloor == null) {
				return false;
			}
			int dopFloorId = firstFloor.GetParamAsInt32("_floor_id");

			// Rows come from the DOP's own FLOOR table, not from the group record.
			int countFloor = MsgUtils.GetParamAsInt32(dopSettings, FLOOR, "id", "count");
			var settedFloor = new HashSet<int>();
			using (var cmd = _dbConnection.CreateCommand()) {
				for (var i = 0; i < countFloor; i++) {
					var floorIntellectId = dopSettings.GetParam(FLOOR, "id", i);
					if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
						var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => (m.SourceId == floorIntellectId));
						if (floor != null) {
							int floorNumber = floor.GetParamAsInt32("_floor_id");
							settedFloor.Add(floorNumber);

							bool frontSideServed = floor.GetParamAsBool("_front_side_served");
							bool rearSideServed = floor.GetParamAsBool("_rear_side_served");

							// As in the global masks, an unserved side stores 0 instead of its
							// configured value.
							int valueDestFront = frontSideServed ? MsgUtils.GetParamAsInt32(dopSettings, FLOOR, fieldDestFront, i) : 0;
							int valueDestRear = rearSideServed ? MsgUtils.GetParamAsInt32(dopSettings, FLOOR, fieldDestRear, i) : 0;
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
								"keDopSpecificAccessMask",
								"systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear",
								conn, dopId, dopFloorId, floorNumber, valueDestFront, valueDestRear);
						}
					}
				}

				{ // Обрабатываем неуказанные этажи
					// Padding rows repeat dopId and dopFloorId, so every row for this DOP carries
					// its key.
					int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
					for (var i = 1; i < floorCount; i++) {
						if (!settedFloor.Contains(i)) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
								"keDopSpecificAccessMask",
								"systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear",
								conn, dopId, dopFloorId, i, 0, 0);
						}
					}
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			return true;
		}

		/// <summary>
		/// Appends one COP's floor mask for one system state to keCopSpecificAccessMask, keyed by
		/// state, elevator id, group number and floor, taken from the COP's FLOOR table. It returns
		/// true without writing when _use_mask is off, and false only for a conn other than 1 or 2.
		/// Unlike the DOP version, it needs no floor of its own.
		/// </summary>
		private bool writeCopSpecMask(Msg copSettings, Dictionary<String, List<Msg>> koneGroup, int conn) {
			if (!copSettings.GetParamAsBool("_use_mask")) {
				return true;
			}

			string fieldDestFront, fieldDestRear;
			switch (conn) {
				case 1:
					fieldDestFront = "c3";
					fieldDestRear = "c4";
					break;
				case 2:
					fieldDestFront = "c1";
					fieldDestRear = "c2";
					break;
				default:
					return false;
			}

			var koneGroup1 = koneGroup["MELSANIA_KONE_GROUP"][0];
			int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
			// groupId is the group record's _number, the same value sendKoneCfg uses in the
			// virtual reader numbers.
			int groupId = koneGroup1.GetParamAsInt32("_number");

			const string FLOOR = "FLOOR";
			int countFloor = MsgUtils.GetParamAsInt32(copSettings, FLOOR, "id", "count");
			var settedFloor = new HashSet<int>();
			using (var cmd = _dbConnection.CreateCommand()) {
				for (var i = 0; i < countFloor; i++) {
					var floorIntellectId = copSettings.GetParam(FLOOR, "id", i);
					if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
						var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => (m.SourceId == floorIntellectId));
						if (floor != null) {
							int floorNumber = floor.GetParamAsInt32("_floor_id");
							settedFloor.Add(floorNumber);

							bool frontSideServed = floor.GetParamAsBool("_front_side_served");
							bool rearSideServed = floor.GetParamAsBool("_rear_side_served");

							// Served-side flags gate the values exactly as in the other floor
							// masks.
							int valueDestFront = frontSideServed ? MsgUtils.GetParamAsInt32(copSettings, FLOOR, fieldDestFront, i) : 0;
							int valueDestRear = rearSideServed ? MsgUtils.GetParamAsInt32(copSettings, FLOOR, fieldDestRear, i) : 0;
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
								"keCopSpecificAccessMask",
								"systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
								conn, elevatorId, groupId, floorNumber, valueDestFront, valueDestRear);
						}
					}
				}

				{ // Обрабатываем неуказанные этажи
					// Padding rows carry the same elevator and group ids with both destination
					// columns set to 0.
					int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
					for (var i = 1; i < floorCount; i++) {
						if (!settedFloor.Contains(i)) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
								"keCopSpecificAccessMask",
								"systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
								conn, elevatorId, groupId, i, 0, 0);
						}
					}
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			return true;
		}

		/// <summary>
		/// Appends the call-type-specific floor mask of one DOP call-type record for one system
		/// state to keDopSpecificAccessMaskWithCallTypes. The record points to its DOP through
		/// parent_id and to its call type through _call_type. False is returned when either of
		/// these, or the DOP's floor, cannot be resolved, or when conn is not 1 or 2. The DOP,
		/// floor and call-type lists are indexed directly, so their keys must exist.
		/// </summary>
		private bool writeDopCtMask(Msg dopCtSettings, Dictionary<String, List<Msg>> koneGroup, int conn) {
			string fieldDestFront, fieldDestRear;
			// The columns are reversed relative to the DOP and COP specific writers: state 1 reads
			// c1/c2 and state 2 reads c3/c4.
			switch (conn) {
				case 1:
					fieldDestFront = "c1";
					fieldDestRear = "c2";
					break;
				case 2:
					fieldDestFront = "c3";
					fieldDestRear = "c4";
					break;
				default:
					return false;
			}

			var dopIntellectId = dopCtSettings.GetParam("parent_id");
			var dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
			if (dopSettings == null)
				return false;

			const string FLOOR = "FLOOR";
			int countFloor = MsgUtils.GetParamAsInt32(dopCtSettings, FLOOR, "id", "count");
			var settedFloor = new HashSet<int>();

			// The terminal id, floor number and call type number are kept as the strings returned
			// by GetParam and are bound as parameters, not formatted as numbers.
			var dopKoneId = dopSettings.GetParam("_terminal_id");
			var dopFloorIntellectId = dopSettings.GetParam("_floor_id");
			var firstFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
			if (firstFloor == null) {
				return false;
			}
			var dopFloorNumber = firstFloor.GetParam("_floor_id");

			var ctIntellectId = dopCtSettings.GetParam("_call_type");
			var ctSettings = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.SourceId == ctIntellectId);
			if (ctSettings == null) {
				return false;
			}
			var ctNumber = ctSettings.GetParam("_number");

			using (var cmd = _dbConnection.CreateCommand()) {
				// The three parameters are bound once, and every INSERT below refers to them by
				// name. This works because the strings "@dopKoneId", "@dopFloorNumber" and
				// "@ctNumber" are formatted into the text as literal placeholders.
				cmd.Parameters.AddWithValue("@dopKoneId", dopKoneId);
				cmd.Parameters.AddWithValue("@dopFloorNumber", dopFloorNumber);
				cmd.Parameters.AddWithValue("@ctNumber", ctNumber);

				for (var i = 0; i < countFloor; i++) {
					var floorIntellectId = dopCtSettings.GetParam(FLOOR, "id", i);

					if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
						var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => (m.SourceId == floorIntellectId));
						if (floor != null) {
							var floorNumber = floor.GetParamAsInt32("_floor_id");
							settedFloor.Add(floorNumber);

							// Unlike the other writers, served sides are not checked here; both
							// columns are stored as configured.
							int valueDestFront = MsgUtils.GetParamAsInt32(dopCtSettings, FLOOR, fieldDestFront, i);
							int valueDestRear  = MsgUtils.GetParamAsInt32(dopCtSettings, FLOOR, fieldDestRear,  i);
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
								"keDopSpecificAccessMaskWithCallTypes",
								"systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
								conn, "@dopKoneId", "@dopFloorNumber", floorNumber, "@ctNumber", valueDestFront, valueDestRear);
						}
					}
				}

				{ // Обрабатываем неуказанные этажи
					// Padding rows for unlisted floors reuse the same bound parameters, with 0 in
					// both columns.
					int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
					for (var i = 1; i < floorCount; i++) {
						if (!settedFloor.Contains(i)) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
								"keDopSpecificAccessMaskWithCallTypes",
								"systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
								conn, "@dopKoneId", "@dopFloorNumber", i, "@ctNumber", 0, 0);
						}
					}
				}

				if (!String.IsNullOrWhiteSpace(cmd.CommandText)) // Есть команды на запись
					DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			return true;
		}

		/// <summary>
		/// Rebuilds keDopGlobalAccessMask in two steps and reports whether both were confirmed.
		/// State 1 rows are written and confirmed with code 2101. State 2 rows are then added
		/// without clearing again and confirmed with 2102. Any failure returns false at once,
		/// leaving the table empty or holding only the rows written so far.
		/// </summary>
		private bool sendDopGlobalMask(Msg react) {
			// Первый патч: очищаем таблицу
			using (var cmd = _dbConnection.CreateCommand()) {
				// Clearing happens before the group lookup, so a missing group still leaves the
				// table empty.
				cmd.CommandText = String.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
			if (String.IsNullOrEmpty(koneGroupIntellectId)) { return false; }
			var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);
			if (koneGroup == null) { return false; }

			if (!this.writeDopGlobalMask(koneGroup, 1)) {
				return false;
			}

			// The call gets the kdUpdateConf table, the extOpt field, the step code and
			// APPLY_TIMEOUT. Any result other than Success is logged and ends the sequence before
			// state 2 is written.
			var res = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, MelsaNiaController.APPLY_TIMEOUT);
			if (res != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", res);
				return false;
			}

			// State 2 rows are written only after state 1 was confirmed.
			if (!this.writeDopGlobalMask(koneGroup, 2)) {
				return false;
			}

			res = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, MelsaNiaController.APPLY_TIMEOUT);
			if (res != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", res);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Runs the same two-step sequence as sendDopGlobalMask for keCopGlobalAccessMask, with
		/// step code 2105 after state 1 and 2106 after state 2.
		/// </summary>
		private bool sendCopGlobalMask(Msg react) {
			// Первый патч: очищаем таблицу
			using (var cmd = _dbConnection.CreateCommand()) {
				// The table is cleared before the group lookup, so it ends up empty when no group
				// is found.
				cmd.CommandText = String.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
			if (String.IsNullOrEmpty(koneGroupIntellectId)) { return false; }
			var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);
			if (koneGroup == null) { return false; }

			if (!this.writeCopGlobalMask(koneGroup, 1)) {
				return false;
			}

			var res = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, MelsaNiaController.APPLY_TIMEOUT);
			if (res != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", res);
				return false;
			}

			if (!this.writeCopGlobalMask(koneGroup, 2)) {
				return false;
			}

			res = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, MelsaNiaController.APPLY_TIMEOUT);
			if (res != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", res);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Rebuilds keDopSpecificAccessMask for every DOP and both states before any confirmation.
		/// It then requests step codes 2103 and 2104 one after the other, returning false on the
		/// first result other than Success. The writers' results are ignored, so DOPs without a
		/// usable mask just contribute no rows.
		/// </summary>
		private bool sendDopSpecMask() {
			// Первый патч: очищаем таблицу
			using (var cmd = _dbConnection.CreateCommand()) {
				// As in the global senders, the table is cleared before the group is looked up.
				cmd.CommandText = String.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
			if (String.IsNullOrEmpty(koneGroupIntellectId)) { return false; }
			var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);
			if (koneGroup == null) { return false; }

			// Обрабатываем ДОП'ы
			foreach (var dopSettings in koneGroup["MELSANIA_KONE_GROUP_DOP"]) {
				this.writeDopSpecMasks(dopSettings, koneGroup, 1);
				this.writeDopSpecMasks(dopSettings, koneGroup, 2);
			}

			var res = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, MelsaNiaController.APPLY_TIMEOUT);
			if (res != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", res);
				return false;
			}

			// 2104 is requested only after 2103 succeeded, and both run against the same fully
			// written table.
			res = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, MelsaNiaController.APPLY_TIMEOUT);
			if (res != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", res);
				return false;
			}

			return true;
		}
	}
}
