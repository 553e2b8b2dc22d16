/*
 * Rebuilds the controller's local tables for group controllers, access masks and
 * reader-to-virtual-reader mappings, and for single tables also tells the controller to apply
 * them. sendKoneCfg empties all nine ke tables in one batch, then reads the group settings named
 * by the _kone_group parameter and fills the tables again: controller rows, global masks, per-DOP
 * and per-COP specific masks, DOP call-type masks and the reader mappings. Each write method takes
 * a conn of 1 or 2, which picks the c-columns read from a settings array and is stored as
 * systemState. Each write method also pads every floor from 1 to _floor_count − 1 that the array
 * did not name with a zero row. The send methods clear one table, write it again and then set
 * kdUpdateConf.extOpt to a per-table value, waiting for each update to finish before the next
 * step.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		private void sendKoneCfg()
		{
			// Runs before any table is touched, so the delay covers the whole rebuild that
			// follows.
			delayDissconnection(MelsaNiaController.RESTART_CONTROLLER_TIMEOUT);
			Program.Log.Info("Cleaning of KONE related tables started");
			// All nine tables are emptied in one batch before the settings are read. An empty
			// _kone_group or missing group settings therefore leaves them empty rather than
			// holding stale rows.
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				dbCommand.CommandText = string.Format("DELETE FROM {0};\r\n", "keReader2CallType");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keReader2Cop");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keReader2Dop");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keCopSpecificAccessMask");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMaskWithCallTypes");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMask");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keCopGlobalAccessMask");
				dbCommand.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopGlobalAccessMask");
				dbCommand.CommandText += string.Format("DELETE FROM {0};", "keGroupControllers");
				DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}

			Program.Log.Info("Cleaning of KONE related tables finished");
			// An empty group id or no stored settings ends the method here, with every table
			// cleared and nothing written.
			var groupIntelliId = this._dataHolder.Params.Value.GetParam("_kone_group");
			if (string.IsNullOrEmpty(groupIntelliId))
				return;
			var koneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(groupIntelliId);
			if (koneGroup == null)
				return;

			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				// rowIndex suffixes every parameter name so they stay distinct within the one
				// batched command: the first controller binds @ip0, @port0 and so on, and the
				// second binds @ip1.
				int rowIndex = 0;
				// The dictionary indexer needs the controller key to be present, or it throws
				// KeyNotFoundException; an empty list just produces no rows.
				foreach (DRAREREX.Misc.Msg controllerInfo in koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"])
				{
					var controllerNumber = this.getControllerNumber(controllerInfo.SourceId);
					var ip = controllerInfo.GetParam("_ip");
					var port = controllerInfo.GetParam("_port");
					var controllerType = controllerInfo.GetParam("_type");
					string whatSendOnStart;
					// whatSendOnStart is taken from the controller only when the _send_masks flag
					// is set and the controller type is "1"; every other controller stores "0".
					if (this._dataHolder.Params.Value.GetParamAsBool("_send_masks") && controllerType == "1")
						whatSendOnStart = controllerInfo.GetParam("_what_send_on_start");
					else
						whatSendOnStart = "0";
					// The id column gets the number returned by getControllerNumber, formatted
					// straight into the SQL. The other four values are bound through the row's
					// parameters.
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
						"keGroupControllers", 
						"id", 
						"ipAddress", 
						"portTCP", 
						"type", 
						"whatSendOnStart",
						controllerNumber, "@ip" + rowIndex, "@port" + rowIndex, "@type" + rowIndex, "@whatSendOnStart" + rowIndex);
					dbCommand.Parameters.AddWithValue("@ip" + rowIndex, ip);
					dbCommand.Parameters.AddWithValue("@port" + rowIndex, port);
					dbCommand.Parameters.AddWithValue("@type" + rowIndex, controllerType);
					dbCommand.Parameters.AddWithValue("@whatSendOnStart" + rowIndex, whatSendOnStart);
					rowIndex++;
				}
				// With no controller entries CommandText stays empty and the execute is skipped.
				if(!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}

			// The first MELSANIA_KONE_GROUP entry supplies the group _number used in the virtual
			// reader numbers below. The list must hold at least one entry.
			var group = koneGroup["MELSANIA_KONE_GROUP"][0];

			// Global masks go conn 2 before conn 1, while the specific and call-type masks below
			// go conn 1 then conn 2. Each call runs its own batch, and a false result does not
			// stop the sequence.
			this.writeDopGlobalMask(koneGroup, 2);
			this.writeDopGlobalMask(koneGroup, 1);
			this.writeCopGlobalMask(koneGroup, 2);
			this.writeCopGlobalMask(koneGroup, 1);

			// Each DOP, COP and DOP call-type entry gets rows for both conns. DOP and COP entries
			// with _use_mask off are skipped inside the write methods.
			foreach (var dopSettings in koneGroup["MELSANIA_KONE_GROUP_DOP"])
			{
				this.writeDopSpecMasks(dopSettings, koneGroup, 1);
				this.writeDopSpecMasks(dopSettings, koneGroup, 2);
			}

			foreach (var copSettings in koneGroup["MELSANIA_KONE_GROUP_COP"])
			{
				this.writeCopSpecMask(copSettings, koneGroup, 1);
				this.writeCopSpecMask(copSettings, koneGroup, 2);
			}

			foreach (var dopCtSettings in koneGroup["MELSANIA_KONE_GROUP_DOP_CT"])
			{
				this.writeDopCtMask(dopCtSettings, koneGroup, 1);
				this.writeDopCtMask(dopCtSettings, koneGroup, 2);
			}

			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				// The three loops below append to one shared command, which is sent as a single
				// batch at the end.
				var childs = this.findAllReaders();
				foreach (var child in childs)
				{
					var number = child.Parameters.GetParamAsInt32("_number");
					// A reader linked to a DOP gets one keReader2Dop row for each floor except the
					// DOP's own floor. A reader is skipped when its DOP, the floor list or the
					// DOP's floor can't be resolved.
					if (child.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP" && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_DOP"))
					{
						var dopIntellectId = child.Parameters.GetParam("_dop_cop_id");
						var dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => { return d.SourceId == dopIntellectId; });
						if (dopSettings == null)
							continue;
						var terminalId = dopSettings.GetParamAsInt32("_terminal_id");
						var sourceSide = dopSettings.GetParamAsInt32("_source_floor_side");
						var autoSendRcgifFrame = dopSettings.GetParamAsInt32("_autoSendRcgifFrame");
						var dopFloorIntellectId = dopSettings.GetParam("_floor_id");
						if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
							continue;
						var floorInfo = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => { return f.SourceId == dopFloorIntellectId; });
						if (floorInfo == null)
							continue;
						var dopFloorNumber = floorInfo.GetParamAsInt32("_floor_id");

						foreach (var floor in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
						{
							var floorNumber = floor.GetParamAsInt32("_floor_id");
							if (floorNumber == dopFloorNumber)
								continue;
							// Floor virtual readers are 100000 + MIN_VIRTUAL_READER_NUMBER × group
							// number + floor. Group 2 and floor 5 give 100000 + 2 ×
							// MIN_VIRTUAL_READER_NUMBER + 5, the same value the COP loop gives
							// that floor.
							var virtualReaderNumber = 100000 + MelsaNiaController.MIN_VIRTUAL_READER_NUMBER * group.GetParamAsInt32("_number") + floorNumber;
							// All values here are integers formatted directly into the SQL text,
							// not bound as parameters.
							dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
								"keReader2Dop", "readerNumber",
								"dopId", "dopFloorId",
								"dopSourceSideId", "virtualReader",
								"floor", "autoSendRcgifFrame",
								number, terminalId, dopFloorNumber, sourceSide, virtualReaderNumber, floorNumber, autoSendRcgifFrame);
						}
					}
				}

				foreach (var child in childs)
				{
					// A reader linked to a COP gets one keReader2Cop row for every floor, own
					// floor included. The row takes elevatorId from _elevator_id and groupId from
					// the group's _number.
					if (child.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_COP" && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_COP"))
					{
						var copIntellectId = child.Parameters.GetParam("_dop_cop_id");
						var copSettings = koneGroup["MELSANIA_KONE_GROUP_COP"].Find(d => { return d.SourceId == copIntellectId; });
						if (copSettings == null)
							continue;
						var number = child.Parameters.GetParamAsInt32("_number");
						var elevator = copSettings.GetParamAsInt32("_elevator_id");
						var elevatorGroup = group.GetParamAsInt32("_number");
						// The floor list is read here without a ContainsKey check, so the key must
						// exist once any COP reader finds its settings.
						foreach (var floor in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
						{
							var floorNumber = floor.GetParamAsInt32("_floor_id");
							var virtualReaderNumber = 100000 + MelsaNiaController.MIN_VIRTUAL_READER_NUMBER * elevatorGroup + floorNumber;
							dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
								"keReader2Cop", "readerNumber",
								"elevatorId", "groupId",
								"virtualReader", "floor",
								number, elevator, elevatorGroup, virtualReaderNumber, floorNumber);
						}
					}
				}

				foreach (var child in childs)
				{
					// Every DOP-linked reader gets one keReader2CallType row per call-type entry,
					// whether or not its DOP is found in the settings.
					if (child.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP")
					{
						var readerNumber = child.Parameters.GetParamAsInt32("_number");
						var groupNumber = group.GetParamAsInt32("_number");
						foreach (var ct in koneGroup["MELSANIA_KONE_GROUP_CT"])
						{
							var number = ct.GetParamAsInt32("_number");
							// Call-type virtual readers use the 200000 base with the call type's
							// _number in place of a floor. Group 2 and call type 3 give 200000 + 2
							// × MIN_VIRTUAL_READER_NUMBER + 3.
							var virtualReaderNumber = 200000 + MelsaNiaController.MIN_VIRTUAL_READER_NUMBER * groupNumber + number;
							var bypassed = ct.GetParamAsInt32("_number_bypass");
							dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
								"keReader2CallType", "readerNumber",
								"virtualReader", "callType", 
								"callTypeBypass",
								readerNumber, virtualReaderNumber, number, bypassed);
						}
					}
				}
				// Skipped when no reader produced a row.
				if (!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}
		}
		
		//Conn # for DOPs is swapped in firmware
		private bool writeDopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
		{
			string floorF;
			string floorR;
			string lobbyF;
			string lobbyR;
			// conn picks which four columns of the GLOB_DOP array are read and is also written as
			// systemState: conn 1 reads c5 to c8 and conn 2 reads c1 to c4. Any other value
			// returns false before anything is written.
			switch (conn)
			{
				case 1:
					floorF = "c5";
					floorR = "c6";
					lobbyF = "c7";
					lobbyR = "c8";
					break;
				case 2:
					floorF = "c1";
					floorR = "c2";
					lobbyF = "c3";
					lobbyR = "c4";
					break;
				default:
					return false;
			}

			var groupName = "GLOB_DOP";
			var group = koneGroup["MELSANIA_KONE_GROUP"][0];
			HashSet<int> processedFloorNumbers = new HashSet<int>();

			// The GLOB_DOP array on the first group entry is read by index. Its id count gives the
			// number of entries, and each entry's id names a floor entry by SourceId.
			int countXmlArray = MsgUtils.GetParamAsInt32(group, groupName, "id", "count");
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				for (int i = 0; i < countXmlArray; i++)
				{
					var floorIntellectId = group.GetParam(groupName, "id", i);
					// Entries whose floor can't be found are skipped, and so are all entries when
					// the group has no floor list. Those floors are then zero-filled by the
					// padding loop, if they fall in its range.
					if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
						continue;
					var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => { return m.SourceId == floorIntellectId; });
					if (floor == null)
						continue;
					var floorNumber = floor.GetParamAsInt32("_floor_id");
					processedFloorNumbers.Add(floorNumber);
					// A side the floor does not serve is written as 0 in both its destination and
					// source columns, whatever the array holds.
					bool frontAllowed = floor.GetParamAsBool("_front_side_served");
					bool rearAllowed = floor.GetParamAsBool("_rear_side_served");

					// For example, conn 2 with entry 0 naming floor 3, which serves only the front
					// side, gives the row (2, 3, c1[0], 0, c3[0], 0).
					int destinationFloorF = frontAllowed ? MsgUtils.GetParamAsInt32(group, groupName, floorF, i) : 0;
					int destinationFloorR = rearAllowed ? MsgUtils.GetParamAsInt32(group, groupName, floorR, i) : 0;
					int destinationLobbyF = frontAllowed ? MsgUtils.GetParamAsInt32(group, groupName, lobbyF, i) : 0;
					int destinationLobbyR = rearAllowed ? MsgUtils.GetParamAsInt32(group, groupName, lobbyR, i) : 0;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
						"keDopGlobalAccessMask",
						"systemState",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						"allowedSourceFront",
						"allowedSourceRear",
						conn, floorNumber, 
						destinationFloorF, destinationFloorR,
						destinationLobbyF, destinationLobbyR);
				}
				// Padding covers floors 1 through _floor_count − 1 that no entry resolved to. With
				// _floor_count 5 and floors 2 and 3 written, zero rows are added for floors 1 and
				// 4. Floor 0 and _floor_count itself are never padded.
				int totalFloorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
				for (int i = 1; i < totalFloorCount; i++)
				{
					if (processedFloorNumbers.Contains(i))
						continue;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
						"keDopGlobalAccessMask",
						"systemState",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						"allowedSourceFront",
						"allowedSourceRear",
						conn, i, 
						0, 0, 0, 0);
				}
				// Returns true even when nothing was written; only an unknown conn yields false.
				if(!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}
			return true;
		}

		private bool writeCopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
		{
			string lobbyF;
			string lobbyR;
			// conn 1 reads c3 and c4 of GLOB_COP and conn 2 reads c1 and c2. These lobby columns
			// fill the allowedDestination columns; this table has no source columns.
			switch (conn)
			{
				case 1:
					lobbyF = "c3";
					lobbyR = "c4";
					break;
				case 2:
					lobbyF = "c1";
					lobbyR = "c2";
					break;
				default:
					return false;
			}

			var groupName = "GLOB_COP";
			var group = koneGroup["MELSANIA_KONE_GROUP"][0];
			HashSet<int> processedFloorNumbers = new HashSet<int>();

			int countXmlArray = MsgUtils.GetParamAsInt32(group, groupName, "id", "count");
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				for (int i = 0; i < countXmlArray; i++)
				{
					var floorIntellectId = group.GetParam(groupName, "id", i);
					if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
						continue;
					var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => { return m.SourceId == floorIntellectId; });
					if (floor == null)
						continue;
					var floorNumber = floor.GetParamAsInt32("_floor_id");
					processedFloorNumbers.Add(floorNumber);
					// As in the DOP global mask, an unserved side is written as 0.
					bool frontAllowed = floor.GetParamAsBool("_front_side_served");
					bool rearAllowed = floor.GetParamAsBool("_rear_side_served");

					int destinationLobbyF = frontAllowed ? MsgUtils.GetParamAsInt32(group, groupName, lobbyF, i) : 0;
					int destinationLobbyR = rearAllowed ? MsgUtils.GetParamAsInt32(group, groupName, lobbyR, i) : 0;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
						"keCopGlobalAccessMask",
						"systemState",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, floorNumber,
						destinationLobbyF, destinationLobbyR);
				}
				// The same padding as the DOP global mask: floors 1 to _floor_count − 1 not named
				// by a resolved entry get zeros.
				int totalFloorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
				for (int i = 1; i < totalFloorCount; i++)
				{
					if (processedFloorNumbers.Contains(i))
						continue;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
						"keCopGlobalAccessMask",
						"systemState",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, i,
						0, 0);
				}
				if (!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}
			return true;
		}

		private bool writeDopSpecMasks(Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
		{
			// A DOP with _use_mask off is skipped and counts as success, so it gets no rows at all
			// rather than zero rows.
			if (!dopSettings.GetParamAsBool("_use_mask"))
				return true;
			string floorF;
			string floorR;
			// conn 1 reads c3 and c4 of the DOP's FLOOR array and conn 2 reads c1 and c2.
			switch (conn)
			{
				case 1:
					floorF = "c3";
					floorR = "c4";
					break;
				case 2:
					floorF = "c1";
					floorR = "c2";
					break;
				default:
					return false;
			}

			var groupName = "FLOOR";
			var dopNumber = dopSettings.GetParamAsInt32("_terminal_id");
			var dopFloorIntellectId = dopSettings.GetParam("_floor_id");
			// Every row is keyed by the DOP's _terminal_id and the _floor_id of its own floor. If
			// that floor can't be resolved, the method returns false and writes nothing for this
			// conn.
			if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
				return false;
			var floorInfo = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => { return m.SourceId == dopFloorIntellectId; });
			if (floorInfo == null)
				return false;
			var dopFloorNumber = floorInfo.GetParamAsInt32("_floor_id");

			int countXmlArray = MsgUtils.GetParamAsInt32(dopSettings, groupName, "id", "count");
			HashSet<int> processedFloors = new HashSet<int>();
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				for (int i = 0; i < countXmlArray; i++)
				{
					var floorIntellectId = dopSettings.GetParam(groupName, "id", i);
					if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
						continue;
					var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => { return m.SourceId == floorIntellectId; });
					if (floor == null)
						continue;
					var floorNumber = floor.GetParamAsInt32("_floor_id");
					processedFloors.Add(floorNumber);
					bool frontAllowed = floor.GetParamAsBool("_front_side_served");
					bool rearAllowed = floor.GetParamAsBool("_rear_side_served");

					// Unserved sides are forced to 0, as in the global masks.
					int destinationFront = frontAllowed ? MsgUtils.GetParamAsInt32(dopSettings, groupName, floorF, i) : 0;
					int destinationRear = rearAllowed ? MsgUtils.GetParamAsInt32(dopSettings, groupName, floorR, i) : 0;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
						"keDopSpecificAccessMask",
						"systemState",
						"dopId",
						"dopFloorId",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, dopNumber, dopFloorNumber,floorNumber, destinationFront, destinationRear);
				}
				// Padding rows carry the same DOP keys, with zero destinations for each floor from
				// 1 to _floor_count − 1 not written above.
				int totalFloorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
				for (int i = 1; i < totalFloorCount; i++)
				{
					if (processedFloors.Contains(i))
						continue;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
						"keDopSpecificAccessMask",
						"systemState",
						"dopId",
						"dopFloorId",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, dopNumber, dopFloorNumber ,i, 0, 0);
				}
				if (!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}
			return true;
		}

		private bool writeCopSpecMask(Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
		{
			// A COP with _use_mask off is skipped and counts as success.
			if (!copSettings.GetParamAsBool("_use_mask"))
				return true;
			string floorF;
			string floorR;
			// The conn-to-column mapping matches writeDopSpecMasks: conn 1 reads c3/c4 and conn 2
			// reads c1/c2.
			switch (conn)
			{
				case 1:
					floorF = "c3";
					floorR = "c4";
					break;
				case 2:
					floorF = "c1";
					floorR = "c2";
					break;
				default:
					return false;
			}

			// Rows are keyed by the COP's _elevator_id and the first group entry's _number, so
			// that entry must exist.
			var group = koneGroup["MELSANIA_KONE_GROUP"][0];

			var copNumber = copSettings.GetParamAsInt32("_elevator_id");
			var copGroupNumber = group.GetParamAsInt32("_number");

			var groupName = "FLOOR";
			int countXmlArray = MsgUtils.GetParamAsInt32(copSettings, groupName, "id", "count");
			HashSet<int> processedFloors = new HashSet<int>();
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				for (int i = 0; i < countXmlArray; i++)
				{
					var floorIntellectId = copSettings.GetParam(groupName, "id", i);
					if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
						continue;
					var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => { return m.SourceId == floorIntellectId; });
					if (floor == null)
						continue;
					var floorNumber = floor.GetParamAsInt32("_floor_id");
					processedFloors.Add(floorNumber);
					bool frontAllowed = floor.GetParamAsBool("_front_side_served");
					bool rearAllowed = floor.GetParamAsBool("_rear_side_served");

					// Unserved sides are forced to 0.
					int destinationFront = frontAllowed ? MsgUtils.GetParamAsInt32(copSettings, groupName, floorF, i) : 0;
					int destinationRear = rearAllowed ? MsgUtils.GetParamAsInt32(copSettings, groupName, floorR, i) : 0;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
						"keCopSpecificAccessMask",
						"systemState",
						"elevatorId",
						"elevatorGroupId",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, copNumber, copGroupNumber, floorNumber, destinationFront, destinationRear);
				}
				// Padding uses the same elevator and group keys for the floors not written above.
				int totalFloorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
				for (int i = 1; i < totalFloorCount; i++)
				{
					if (processedFloors.Contains(i))
						continue;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
						"keCopSpecificAccessMask",
						"systemState",
						"elevatorId",
						"elevatorGroupId",
						"floor",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, copNumber, copGroupNumber, i, 0, 0);
				}
				if (!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}
			return true;
		}

		private bool writeDopCtMask(Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
		{
			string floorF;
			string floorR;
			// Here conn 1 reads c1 and c2 and conn 2 reads c3 and c4, the reverse of the DOP and
			// COP specific masks.
			switch (conn)
			{
				case 1:
					floorF = "c1";
					floorR = "c2";
					break;
				case 2:
					floorF = "c3";
					floorR = "c4";
					break;
				default:
					return false;
			}

			// The call-type entry points to its DOP through parent_id. If that DOP is not found,
			// the method returns false.
			var dopIntellectId = dopCtSettings.GetParam("parent_id");
			var dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => { return d.SourceId == dopIntellectId; });
			if (dopSettings == null)
				return false;

			var groupName = "FLOOR";
			int countXmlArray = MsgUtils.GetParamAsInt32(dopCtSettings, groupName, "id", "count");
			HashSet<int> processedFloors = new HashSet<int>();

			var dopNumber = dopSettings.GetParam("_terminal_id");
			var dopFloorIntellectId = dopSettings.GetParam("_floor_id");
			// The floor list and call-type list are read without ContainsKey checks, so both keys
			// must exist. A missing DOP floor or call type returns false before any row is built.
			var floorInfo = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => { return f.SourceId == dopFloorIntellectId; });
			if (floorInfo == null)
				return false;
			var dopFloorNumber = floorInfo.GetParam("_floor_id");

			var ctIntellectId = dopCtSettings.GetParam("_call_type");
			var ctInfo = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => { return ct.SourceId == ctIntellectId; });
			if (ctInfo == null)
				return false;
			var ctNumber = ctInfo.GetParam("_number");

			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				// dopId, dopFloorId and callType are the same for every row, so they are bound
				// once as shared parameters that each INSERT refers to by name.
				dbCommand.Parameters.AddWithValue("@dopId", dopNumber);
				dbCommand.Parameters.AddWithValue("@dopFloorId", dopFloorNumber);
				dbCommand.Parameters.AddWithValue("@callType", ctNumber);
				for (int i = 0; i < countXmlArray; i++)
				{
					var floorIntellectId = dopCtSettings.GetParam(groupName, "id", i);
					if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
						continue;
					var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => { return m.SourceId == floorIntellectId; });
					if (floor == null)
						continue;
					var floorNumber = floor.GetParamAsInt32("_floor_id");
					processedFloors.Add(floorNumber);

					// There is no served-side check here: the array values are written exactly as
					// read.
					var destinationFront = MsgUtils.GetParamAsInt32(dopCtSettings, groupName, floorF, i); 
					var destinationRear = MsgUtils.GetParamAsInt32(dopCtSettings, groupName, floorR, i);
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
						"keDopSpecificAccessMaskWithCallTypes",
						"systemState",
						"dopId",
						"dopFloorId",
						"floor",
						"callType",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, "@dopId", "@dopFloorId", floorNumber, "@callType", destinationFront, destinationRear);
				}
				// Padding rows reuse the shared parameters, with zero destinations.
				int totalFloorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
				for (int i = 1; i < totalFloorCount; i++)
				{
					if (processedFloors.Contains(i))
						continue;
					dbCommand.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
						"keDopSpecificAccessMaskWithCallTypes",
						"systemState",
						"dopId",
						"dopFloorId",
						"floor",
						"callType",
						"allowedDestinationFront",
						"allowedDestinationRear",
						conn, "@dopId", "@dopFloorId", i, "@callType", 0, 0);
				}
				if (!string.IsNullOrWhiteSpace(dbCommand.CommandText))
					DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}
			return true;
		}

		private bool sendDopGlobalMask(Msg react)
		{
			// The table is cleared before the settings are looked up. A missing group id or
			// missing settings returns false with the table left empty.
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				dbCommand.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
				DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}

			var groupIntelliId = this._dataHolder.Params.Value.GetParam("_kone_group");
			if (string.IsNullOrEmpty(groupIntelliId))
				return false;
			var koneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(groupIntelliId);
			if (koneGroup == null)
				return false;

			// Conn 1 rows are written and applied first. The conn 2 rows are then added to the
			// same table without clearing it, so the second update sees both sets, told apart by
			// systemState.
			if (!this.writeDopGlobalMask(koneGroup, 1))
				return false;

			// Sets kdUpdateConf.extOpt to the conn-1 value and waits up to APPLY_TIMEOUT for the
			// change. Any result other than Success is logged and stops the sequence before conn 2
			// is written.
			var updateResult = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int) G2Util.KdUpdateConfValue.DOP_GLOBAL_ACCESS_CONN1, MelsaNiaController.APPLY_TIMEOUT);
			if (updateResult != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", updateResult);
				return false;
			}

			if (!this.writeDopGlobalMask(koneGroup, 2))
				return false;

			// The conn-2 update follows the same rule; only when both succeed does the method
			// return true.
			updateResult = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)G2Util.KdUpdateConfValue.DOP_GLOBAL_ACCESS_CONN2, MelsaNiaController.APPLY_TIMEOUT);
			if (updateResult != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", updateResult);
				return false;
			}

			return true;
		}

		private bool sendCopGlobalMask(Msg react)
		{
			// Uses the same clear, write, apply order as sendDopGlobalMask, with the COP global
			// table and the COP_GLOBAL_ACCESS values.
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				dbCommand.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
				DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}

			var groupIntelliId = this._dataHolder.Params.Value.GetParam("_kone_group");
			if (string.IsNullOrEmpty(groupIntelliId))
				return false;
			var koneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(groupIntelliId);
			if (koneGroup == null)
				return false;

			if (!this.writeCopGlobalMask(koneGroup, 1))
				return false;

			// A failed conn-1 update returns false, and conn 2 is never written.
			var updateResult = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)G2Util.KdUpdateConfValue.COP_GLOBAL_ACCESS_CONN1, MelsaNiaController.APPLY_TIMEOUT);
			if (updateResult != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", updateResult);
				return false;
			}

			if (!this.writeCopGlobalMask(koneGroup, 2))
				return false;

			updateResult = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)G2Util.KdUpdateConfValue.COP_GLOBAL_ACCESS_CONN2, MelsaNiaController.APPLY_TIMEOUT);
			if (updateResult != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", updateResult);
				return false;
			}

			return true;
		}

		private bool sendDopSpecMask()
		{
			using (var dbCommand = this._dbConnection.CreateCommand())
			{
				dbCommand.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
				DbUtils.ExecuteNonQueryAndLog(dbCommand);
			}

			var groupIntelliId = this._dataHolder.Params.Value.GetParam("_kone_group");
			if (string.IsNullOrEmpty(groupIntelliId))
				return false;
			var koneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(groupIntelliId);
			if (koneGroup == null)
				return false;

			// Unlike the global senders, both conns are written for every DOP before either
			// update. A false from writeDopSpecMasks does not stop the updates.
			foreach (var dopSettings in koneGroup["MELSANIA_KONE_GROUP_DOP"])
			{
				this.writeDopSpecMasks(dopSettings, koneGroup, 1);
				this.writeDopSpecMasks(dopSettings, koneGroup, 2);
			}

			// The conn-1 and conn-2 updates run in turn. A failed first update returns false
			// without issuing the second.
			var updateResult = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)G2Util.KdUpdateConfValue.DOP_SPECIFIC_ACCESS_CONN1, MelsaNiaController.APPLY_TIMEOUT);
			if (updateResult != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", updateResult);
				return false;
			}

			updateResult = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)G2Util.KdUpdateConfValue.DOP_SPECIFIC_ACCESS_CONN2, MelsaNiaController.APPLY_TIMEOUT);
			if (updateResult != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", updateResult);
				return false;
			}

			return true;
		}
	}
}
