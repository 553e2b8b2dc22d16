/*
 * Writes access-control data into the controller's MySQL tables: timezones with week schedules,
 * access levels with reader and KONE lift items, persons, cards and person-to-level links. The
 * data comes from SprParser and the KONE group settings. Rows are first built in memory as value
 * tuples and then joined into multi-row INSERT statements. Wherever a parent row is removed, its
 * dependent rows are removed first. Each parent row's tag column holds the hash code from
 * HashCodesCache, and dbReadIds reads those tags back as an Id-to-tag map. delayDissconnection
 * keeps the controller link open while these long database runs take place.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Security.Cryptography;
using DRAREREX.Common.Misc;
using JaldeRen;
using DRAREREX.Misc;
using System.Timers;
using System.Dynamic;
using System.Net.NetworkInformation;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System.Collections.Concurrent;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version45.Packets;
using MySql.Data.MySqlClient;

namespace MelsaNia.MelsaNiaRun.Objects.Version45 {
	public partial class MelsaNiaController : IVersionSpecific {

		/// <summary>
		/// Rebuilds every Intellect level in memory, then issues at most four batched statements:
		/// level ids, reader items, KONE items, and the tag update. A level whose hash cannot be
		/// obtained gets no rows at all.
		/// </summary>
		private void insertAllLevels() {
			// Real and virtual readers go into one list, so a single Find call can resolve both
			// MELSANIA_READER and MELSANIA_VIRTUAL_READER access points by type and Intellect id.
			var readers = new List<BaseChild>(findAllReaders());
			readers.AddRange(findAllVirtualReaders());
			findAllKoneCTs();
			findAllKoneFloors();

			List<LevelSql> levelsToInsert = new List<LevelSql>();
			foreach (var intellectLevel in SprParser.Get().IntellectLevels.Values) {
				int hashLevel;
				if (!HashCodesCache.Get().GetHashCodeForLevel(intellectLevel, out hashLevel)) {
					Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", hashLevel);
					continue;
				}

				var levelSql = new LevelSql {
					Number = intellectLevel.Number,
					InsertAccessLevelItems = new List<string>(),
					InsertAccessLevelKoneItems = new List<string>()
				};

				foreach (var accessPoint in intellectLevel.AccessPoints) {
					int timeZone = -1;

					// An access point whose timezone has no database id is dropped silently,
					// because every item row needs a TimezoneId.
					if (getDbTimezoneId(accessPoint.TimeZone, out timeZone)) {
						if (accessPoint.Type == "MELSANIA_READER" || accessPoint.Type == "MELSANIA_VIRTUAL_READER") {
							var readerList = readers.Find(c => c.IntellectType == accessPoint.Type && c.IntellectId == accessPoint.Id);
							if (readerList != null) {
								// Reader row order is (level, reader number, timezone, _pin of the
								// reader, arm flag, disarm flag). It matches the six columns of
								// the insert further below.
								levelSql.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})"
															   , intellectLevel.Number
															   , readerList.Number
															   , timeZone
															   , readerList.Parameters.GetParamAsInt32("_pin")
															   , accessPoint.Arm ? 1 : 0
															   , accessPoint.Disarm ? 1 : 0));
							}
						} else if (accessPoint.Type == "MELSANIA_KONE_GROUP_CT") {
							var koneGroupSerialized = _dataHolder.Params.Value.GetParam("_kone_group");
							// This continue skips only the current access point, because it sits
							// in the inner access-point loop.
							if (string.IsNullOrEmpty(koneGroupSerialized)) continue;

							var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupSerialized);

							if (koneGroup != null && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_CT")) {
								// The CT is matched by SourceId against the access point id. A CT
								// missing from the group settings yields no row.
								var ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == accessPoint.Id);
								if (ct != null) {
									int lifts = ct.GetParamAsInt32("_lifts");


									// SetBit receives !NotDownload, so the
									// DEACTIVATE_DEBUG_MODE_AFTER bit follows the per-point
									// download flag instead of being forced off as in
									// insertEverywhereLevelCallTypes.
									lifts = lifts.SetBit(DEACTIVATE_DEBUG_MODE_AFTER, !accessPoint.NotDownload); //deactivate debug mode of CT.  

									Int32 numberPassengers = ct.GetParamAsInt32("_number_passengers");
									// The passenger count is shifted up 8 bits and added. For
									// example, lifts 5 and 3 passengers give 5 + (3 << 8) = 5 +
									// 768 = 773.
									lifts = lifts + (numberPassengers << 8);

									// The call-type address is built from the first entry of the
									// group list, so the settings must hold at least one
									// MELSANIA_KONE_GROUP item.
									var callTypeReaderAddress = getCallTypeReaderAddress(koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));
									// KONE rows use a four-column layout (level, reader address,
									// timezone, PermissionKe), which is why they collect in a
									// separate list from the reader rows.
									levelSql.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})", intellectLevel.Number, callTypeReaderAddress, timeZone, lifts));
								}
							}
						} else if (accessPoint.Type == "MELSANIA_KONE_GROUP_FLOOR") {
							var koneGroupSerialized = _dataHolder.Params.Value.GetParam("_kone_group");
							if (string.IsNullOrEmpty(koneGroupSerialized)) continue;

							var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupSerialized);

							if (koneGroup != null && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) {
								var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == accessPoint.Id);
								if (floor != null) {
									// The floor address also takes its group number from the first
									// MELSANIA_KONE_GROUP entry, so that list must not be empty.
									var floorReaderAddress = getFloorReaderAddress(koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
									Int32 floorPermission = 0;
									// Bit 0 carries the front side and bit 1 the rear side. A
									// floor served on both sides starts at 3.
									floorPermission = floorPermission.SetBit(0, floor.GetParamAsBool("_front_side_served"));
									floorPermission = floorPermission.SetBit(1, floor.GetParamAsBool("_rear_side_served"));

									// Disarm without Arm keeps only the rear bit (3 becomes 2),
									// and Arm without Disarm keeps only the front bit (3 becomes
									// 1). With both or neither set, the served sides stay as
									// configured.
									if (!accessPoint.Arm && accessPoint.Disarm) {
										floorPermission = floorPermission.SetBit(0, false);
									}
									if (accessPoint.Arm && !accessPoint.Disarm) {
										floorPermission = floorPermission.SetBit(1, false);
									}


									// Bit 29 follows !NotDownload, the same way the CT debug bit
									// does above.
									floorPermission = floorPermission.SetBit(29, !accessPoint.NotDownload); //disable debug mode for floor.


									levelSql.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})", intellectLevel.Number, floorReaderAddress, timeZone, floorPermission));
								}
							}
						}
					}
				}
				// The name column is set to an empty string. The upsert at the end of this method
				// relies on the id rows inserted first.
				levelSql.UpdateHashCode = string.Format("({0},'',{1})", levelSql.Number, hashLevel);
				levelsToInsert.Add(levelSql);
			}

			var idsToInsert = new StringBuilder();
			var insertAccessLevelItems = new StringBuilder();
			var insertKoneAccessLevelItems = new StringBuilder();
			var updateHashCode = new StringBuilder();
			foreach (var levelSql in levelsToInsert) {
				// Each value tuple gets a trailing comma. The final comma is removed by
				// decrementing Length before the statement is executed.
				idsToInsert.AppendFormat("({0})", levelSql.Number).Append(",");
				foreach (var item in levelSql.InsertAccessLevelItems) {
					insertAccessLevelItems.Append(item).Append(",");
				}
				foreach (var item in levelSql.InsertAccessLevelKoneItems) {
					insertKoneAccessLevelItems.Append(item).Append(",");
				}
				updateHashCode.Append(levelSql.UpdateHashCode).Append(",");
			}

			// Each statement is issued only when it has at least one tuple, since an empty VALUES
			// list would be invalid SQL.
			if (idsToInsert.Length > 0) {
				--idsToInsert.Length;

				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}",
				"axxAccessLevel",
				"Id",
				idsToInsert));
			}

			if (insertAccessLevelItems.Length > 0) {
				--insertAccessLevelItems.Length;

				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}",
				"axxAccessLevelItem",
				"AccessLevelId", "ReaderAddress", "TimezoneId",
				"UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone",
				insertAccessLevelItems));
			}

			if (insertKoneAccessLevelItems.Length > 0) {
				--insertKoneAccessLevelItems.Length;
				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
				"axxAccessLevelItem",
				"AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
				insertKoneAccessLevelItems));
			}

			if (updateHashCode.Length > 0) {
				--updateHashCode.Length;
				// The level rows already exist by this point, so ON DUPLICATE KEY turns this
				// insert into a tag update for each level.
				dbExecNonQuery(
					string.Format(
						"INSERT INTO {0} (id,name,tag) VALUES {1} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
						"axxAccessLevel", updateHashCode.ToString()));
			}
		}

		/// <summary>
		/// Keys cards by (Code, Facility), and the first user seen keeps the card. Each later
		/// holder triggers a CARD_DUPLICATE event naming both user ids, so one pass reports every
		/// clash instead of stopping at the first.
		/// </summary>
		private bool checkDuplicateCards() {
			bool res = true;
			// Tuple compares its items by value, so two cards with equal code and facility collide
			// even when they are different objects.
			Dictionary<Tuple<UInt64, UInt64>, string> cardsCache = new Dictionary<Tuple<UInt64, UInt64>, string>();
			foreach (User user in SprParser.Get().IntellectUsers.Values) {
				foreach (User.Card card in user.Cards) {
					string duplicatedUserId;
					if (cardsCache.TryGetValue(new Tuple<UInt64, UInt64>(card.Code, card.Facility), out duplicatedUserId)) {
						var e = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
						e.SetParam("param0", string.Format(Properties.Resources.CardDuplicate, user.Id, duplicatedUserId, card.Facility, card.Code));
						_eventSender.SendEvent(e);
						res = false;
					} else {
						cardsCache[new Tuple<UInt64, UInt64>(card.Code, card.Facility)] = user.Id;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Replaces the database rows of the given persons in blocks: delete the old cards, level
		/// links and person row, then insert the new ones. Returns false on duplicate cards, a
		/// missing hash, or any exception.
		/// </summary>
		private bool updatePersons(ConcurrentDictionary<String, User> idToUsersMap) {
			// The delay is sent before the duplicate check so the link survives the whole
			// operation. Restoring it is left to restoreDelayDisconnectionToDefault.
			delayDissconnection(0, true); //Avoid disconnection by timeout while doing long operations like sending users to controller.
			if (!checkDuplicateCards()) {
				return false;
			}

			var beginTime = DateTime.Now;
			var endTime = DateTime.Now;

			try {
				Queue<UserSql> usrs = new Queue<UserSql>();
				foreach (KeyValuePair<string, User> pair in idToUsersMap) {
					UserSql user = new UserSql();

					// The key is escaped because it is pasted inside quotes into the DELETE ... IN
					// list.
					string personId = MySql.Data.MySqlClient.MySqlHelper.EscapeString(pair.Key);
					user.DeleteId = "'" + personId + "'";

					// A blocked user gets only a DeleteId and no inserts, so its person, card and
					// level rows are removed without being recreated.
					if (!pair.Value.IsBlocked) {
						int id;
						// A non-numeric id skips the user entirely, before enqueueing, so its
						// existing rows are neither deleted nor replaced.
						if (!int.TryParse(pair.Value.Id, out id)) {
							Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", pair.Value.Id);
							continue;
						}

						int hashCodeFromUser;
						if (!HashCodesCache.Get().GetHashCodeForUser(pair.Value, out hashCodeFromUser)) {
							Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", pair.Value.Id);
							// Unlike a bad id, a missing hash aborts the whole update before
							// anything is written.
							return false;
						}


						user.InsertAxxPerson = String.Format("({0},{1},{2},{3},{4},{5},{6})", id, dateTimeToString(pair.Value.Begin), dateTimeToString(pair.Value.Expired), getPinCode(pair.Value), getPassMode(pair.Value), getAccessCodeAsDbStr(pair.Value), hashCodeFromUser);

						foreach (User.Card card in pair.Value.Cards) {
							// Cards that fail checkCard are left out, but the person row is still
							// written.
							if (checkCard(card)) {
								user.InsertKdCards.Add(String.Format("({0},{1},{2})", card.Facility, card.Code, id));
							}
						}

						foreach (User.LevelInfo levelInfo in pair.Value.Levels) {
							int levelId;
							if (getDbLevelId(levelInfo.Id, out levelId)) {
								// Temporary levels store their begin and end. Permanent levels
								// write NULL for both.
								if (levelInfo.Temporary) {
									String begin = dateTimeToString(levelInfo.Begin);
									String end = dateTimeToString(levelInfo.End);
									user.InsertAxxPersonToAccessLevel.Add(String.Format("({0},{1},{2},{3})", levelId, id, begin, end));
								} else {
									user.InsertAxxPersonToAccessLevel.Add(String.Format("({0},{1},NULL,NULL)", levelId, id));
								}
							}
						}
					}
					usrs.Enqueue(user);
				}
				// Returns early when every user was skipped, so each later block has at least one
				// id and the "(" + ids + ")" list is never empty.
				if (usrs.Count < 1) return true;

				int blockSize = MIN_VIRTUAL_READER_NUMBER;
				// This is ceiling division. For example, 25 users with a block size of 10 give (24
				// / 10) + 1 = 3 blocks holding 10, 10 and 5 users.
				int numBlocks = (((usrs.Count - 1) / blockSize) + 1);
				for (int numBlock = 0; numBlock < numBlocks; ++numBlock) {
					StringBuilder deleteIds = new StringBuilder("(");
					StringBuilder insertInAxxPerson = new StringBuilder();
					StringBuilder insertInKdCards = new StringBuilder();
					StringBuilder insertInAxxPerson2AccessLevel = new StringBuilder();
					for (int i = 0; i < blockSize && usrs.Count != 0; ++i) {
						UserSql user = usrs.Dequeue();

						deleteIds.Append(user.DeleteId).Append(',');
						if (!String.IsNullOrEmpty(user.InsertAxxPerson)) {
							insertInAxxPerson.Append(user.InsertAxxPerson).Append(',');
						}

						if (user.InsertKdCards.Count > 0) {
							foreach (string card in user.InsertKdCards) {
								insertInKdCards.Append(card).Append(',');
							}
						}
						if (user.InsertAxxPersonToAccessLevel.Count > 0) {
							foreach (string level in user.InsertAxxPersonToAccessLevel) {
								insertInAxxPerson2AccessLevel.Append(level).Append(',');
							}
						}
					}

					// This removes the last comma of the id list before closing the parenthesis.
					--deleteIds.Length;
					deleteIds.Append(')');
					if (insertInAxxPerson.Length > 0) --insertInAxxPerson.Length;
					if (insertInKdCards.Length > 0) --insertInKdCards.Length;
					if (insertInAxxPerson2AccessLevel.Length > 0) --insertInAxxPerson2AccessLevel.Length;

					using (MySqlCommand cmd = _dbConnection.CreateCommand()) {
						// One command carries the three deletes followed by the inserts. Child
						// tables are cleared before axxPerson, and the inserts follow in
						// parent-then-child order.
						cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "kdCards", "PersonId", deleteIds);
						cmd.CommandText += String.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "axxPerson2AccessLevel", "PersonId", deleteIds);
						cmd.CommandText += String.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "axxPerson", "Id", deleteIds);
						if (insertInAxxPerson.Length > 0) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6},{7}) VALUES {8}; ", "axxPerson", "Id", "Begin", "End", "PinCode", "passMode", "AccessCode", "tag", insertInAxxPerson);
						}
						if (insertInKdCards.Length > 0) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}; ", "kdCards", "cardPrx", "cardNum", "PersonId", insertInKdCards);
						}
						if (insertInAxxPerson2AccessLevel.Length > 0) {
							cmd.CommandText += String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5};", "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End", insertInAxxPerson2AccessLevel);
						}
						cmd.ExecuteNonQuery();
					}
				}
				return true;
			} catch (Exception ex) {
				// Any database error is logged and reported as false. Blocks already executed stay
				// written.
				Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", ex.ToString());
				return false;
			} finally {
				// The elapsed time is logged in finally, so it is recorded on success, early
				// return and failure alike.
				endTime = DateTime.Now;
				Program.Log.InfoFormat("sendAccouts took: {0} seconds", (endTime - beginTime).TotalSeconds);
			}
		}
		/// <summary>
		/// Reads events only once more than 2 seconds have passed since the last read. The caller's
		/// timestamp is advanced through ref only when a read actually happens.
		/// </summary>
		private void checkEvents(ref DateTime lastReadEventsTime) {
			if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2) {
				var begin = DateTime.Now;
				ReadEventsAndUpdateStates();
				Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - begin).TotalMilliseconds);
				lastReadEventsTime = DateTime.Now;
			}
		}
		/// <summary>
		/// Sets the second UpdateState argument to true for the duration of the sync and back to
		/// false at the end. The sync runs timezones, then levels, then users, and finally clears
		/// the integration table.
		/// </summary>
		private void syncIds() {
			_dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
			delayDissconnection(0, true); //Avoid disconnection by timeout while doing long operations like sending users to controller.
			DateTime start = DateTime.Now;
			dbSyncTimezoneIds();
			dbSyncLevelIds();
			dbSyncUserIds();

			clearIntegrationTable();
			
			Program.Log.InfoFormat("syncIds finished. It took {0}s", (DateTime.Now - start).TotalSeconds);

			_dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
		}
		/// <summary>
		/// Sends a DelayDisconnectionPacket with the given delay in seconds. A request for 5 is
		/// skipped when 5 is already the last value sent, which is the value
		/// restoreDelayDisconnectionToDefault uses.
		/// </summary>
		private bool delayDissconnection(int delayTime, bool disconnectIfFaild = true) {
			if (delayTime == 5 && _lastDelayDisconnectionValue == delayTime) {
				return true;
			}
			var packet = new DelayDisconnectionPacket(1, (Byte)delayTime);
			// A null reply with disconnectIfFaild set closes all connections, raises link lost and
			// returns false, so _lastDelayDisconnectionValue keeps its previous value.
			if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null && disconnectIfFaild) {
				Program.Log.ErrorFormat("Failed to delay disconnection for {0}s", delayTime);
				safeCloseAllConnectionsAndGenerateLinkLost(true, null);
				return false;
			}
			_lastDelayDisconnectionValue = delayTime;
			Program.Log.DebugFormat("Disconnection delayed for {0}s", delayTime);
			return true;
		}
		/// <summary>
		/// Returns null when the delay is already 5 and nothing was sent. Otherwise it returns the
		/// result of sending 5.
		/// </summary>
		private Boolean? restoreDelayDisconnectionToDefault() {
			if (_lastDelayDisconnectionValue == 5)
				return null;
			Program.Log.DebugFormat("Reset disconnection delay to {0}s", 5);
			return delayDissconnection(5, true);
		}
		/// <summary>
		/// Maps each row's Id to its tag. A tag that is empty or not numeric becomes 0 because
		/// TryParse sets its output to 0 on failure, while an Id that does not parse throws.
		/// </summary>
		private Dictionary<int, int> dbReadIds(String tableName){
			var cmd = _dbConnection.CreateCommand();
			cmd.CommandText = String.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
			var result = new Dictionary<int, int>();
			using (var reader = cmd.ExecuteReader()) {
				while (reader.Read()) {
					int hashCode = 0;
					int.TryParse(reader["tag"].ToString(), out hashCode);
					result[int.Parse(reader["Id"].ToString())] = hashCode;
				}
			}
			return result;
		}

		/// <summary>
		/// Item and schedule tables that reference timezones are cleared before axxTimezone itself.
		/// </summary>
		private void dbDeleteAllTimezones() {
			dbFastClearTable("axxAccessLevelItem", 50000);
			dbFastClearTable("axxWeekScheduleItem", 50000);
			dbFastClearTable("axxTimezone", 50000);
		}

		/// <summary>
		/// Deletes the rows in four dependent tables that reference the timezone, then the timezone
		/// row last.
		/// </summary>
		private void dbDeleteTimezone(int id) {
			dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}"
				, "axxAccessLevelItem", "TimezoneId", id));
			dbExecNonQuery(String.Format("DELETE FROM {0} where {1} = {2}"
				, "axxWeekScheduleItem", "TimezoneId", id));
			dbExecNonQuery(String.Format("DELETE FROM {0} where TimezoneId = {1}"
				, "axxShiftWorkItem", id));
			dbExecNonQuery(String.Format("DELETE FROM {0} where id = {1}"
				, "axxTimezone", id));
		}

		/// <summary>
		/// The hash is fetched before any write, so a failure leaves no partial row. The tag is
		/// written last, after the intervals.
		/// </summary>
		private void dbInsertTimezone(MelsaNia.MelsaNiaRun.UsersStorage.Timezone tz) {
			int hashFromTimezone;
			if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashFromTimezone)) {
				Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
				return;
			}
			dbExecNonQuery(String.Format("INSERT INTO {0} ({1}) VALUES ({2})"
				, "axxTimezone",
				"Id", tz.Number));

			dbInsertTimezoneIntervals(tz);

			dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}"
				, "axxTimezone", "tag", hashFromTimezone, "Id", tz.Number));
		}

		private void dbInsertTimezoneIntervals(MelsaNia.MelsaNiaRun.UsersStorage.Timezone tz) {
			foreach (var interval in tz.Intervals) {
				// Each interval becomes its own INSERT, with interval.Day written directly into
				// the Days column.
				dbExecNonQuery(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})"
					, "axxWeekScheduleItem"
					, "TimezoneId"
					, "Begin"
					, "End"
					, "Days"
					, tz.Number
					, timeToString(interval.BeginTime)
					, timeToString(interval.EndTime)
					, interval.Day));
			}
		}
		/// <summary>
		/// Replaces the timezone's schedule and shift items rather than comparing them. The
		/// axxTimezone row and the access-level items that reference it are kept, and only the tag
		/// changes.
		/// </summary>
		private void dbUpdateTimezone(MelsaNia.MelsaNiaRun.UsersStorage.Timezone tz) {
			int hashFromTimezone;
			if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashFromTimezone)) {
				Program.Log.WarnFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
				return;
			}

			dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}"
				, "axxWeekScheduleItem", "TimezoneId", tz.Number));
			dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}"
				, "axxShiftWorkItem", "TimezoneId", tz.Number));
			dbInsertTimezoneIntervals(tz);

			dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}"
			, "axxTimezone", "tag", hashFromTimezone, "Id", tz.Number));
		}
		/// <summary>
		/// The timezones go in before the levels because the level items use ALWAYS_NUMBER and
		/// NEVER_NUMBER as their TimezoneId.
		/// </summary>
		private void dbInsertAlwaysNeverTimezonesAndLevels() {
			insertAlwaysTimezone();
			insertNeverTimezone();
			insertEverywhereLevel();
			insertNowhereLevel();
		}
		
		/// <summary>
		/// Creates the NEVER_NUMBER level with the NEVER_NUMBER timezone on addresses 1 to 12 and
		/// 1000 to 1063, which is 12 + 64 = 76 item rows.
		/// </summary>
		private void insertNowhereLevel() {
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",new System.Collections.Specialized.NameValueCollection{
				{"Id", NEVER_NUMBER.ToString()}
			}));

			var accessLevelItem = new List<string>();
			for (int i = 1; i <= 12; i++) {
				// Tuple order is (level, timezone, address), matching the column list of the
				// insert below.
				accessLevelItem.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
			}
			for (int i = 1000; i <= 1063; i++) {
				accessLevelItem.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
			}
			if (accessLevelItem.Count == 0) {
				return;
			}
			var sql = new StringBuilder();
			sql.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress");
			sql.Append(string.Join(",", accessLevelItem));
			sql.Append(";");
			dbExecNonQuery(sql.ToString());

		}

		private void insertNeverTimezone() {
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone",new System.Collections.Specialized.NameValueCollection()
			{
				{"Id", NEVER_NUMBER.ToString()}
			}));
			// The single schedule item starts and ends at 00:00 with Days 0.
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new System.Collections.Specialized.NameValueCollection()
			{
				{"TimezoneId",   NEVER_NUMBER.ToString()},
				{"Begin",  timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
				{"End",  timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
				{"Days",  "0" }
			}
			));

		}

		/// <summary>
		/// The single schedule item runs from 00:00:00 to 23:59:59 with Days 127, a value whose
		/// seven low bits are all set.
		/// </summary>
		private void insertAlwaysTimezone() {
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone",new System.Collections.Specialized.NameValueCollection() {
				{"Id",ALWAYS_NUMBER.ToString()}
			}));
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem",new System.Collections.Specialized.NameValueCollection(){
				{"TimezoneId", ALWAYS_NUMBER.ToString()},
				{"Begin",timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
				{"End",  timeToString(new DateTime(1, 1, 1, 23, 59, 59))},
				{"Days", "127" }
			}));
		}

		/// <summary>
		/// The address is 100000 plus MIN_VIRTUAL_READER_NUMBER times the group number plus the
		/// floor id. For example, group 2 and floor 7 give 100000 + 2 * MIN_VIRTUAL_READER_NUMBER +
		/// 7.
		/// </summary>
		private int getFloorReaderAddress(int koneGroup,int floorId)
		{
			return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
		}
		/// <summary>
		/// This uses the same stride as floors but a base of 200000, which keeps call-type
		/// addresses apart from floor addresses for the same group and number.
		/// </summary>
		private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
		{
			return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
		}
		/// <summary>
		/// The level row is inserted before its readers, call types and floors, all of which
		/// reference ALWAYS_NUMBER.
		/// </summary>
		private void insertEverywhereLevel()
		{
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",new System.Collections.Specialized.NameValueCollection{
				{"Id", ALWAYS_NUMBER.ToString()}
			}));

			insertEverywhereLevelReaders();
			insertEverywhereLevelCallTypes();
			insertEverywhereLevelFloors();
		}
		private void insertEverywhereLevelReaders()
		{
			var accessLevelItem = new List<string>();
			// Physical addresses 1 to MAX_READER_ADDR get the reader's _pin when a reader sits at
			// that address, or 0 otherwise, and always get arm and disarm set to 1.
			for (int i = 1; i <= MAX_READER_ADDR; i++) {
				int pin = 0;
				BaseReader addon;
				if ((addon = findReaderByAddress(i)) != null) {
					pin = (addon as Reader).Parameters.GetParamAsInt32("_pin");
				}
				accessLevelItem.Add(string.Format("({0},{1},{2},{3},1,1)", ALWAYS_NUMBER, ALWAYS_NUMBER, i, pin));
			}
			// Every virtual reader address gets pin 0 and no arm or disarm permission.
			for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; ++i)
			{
				accessLevelItem.Add(string.Format("({0},{1},{2},{3},0,0)", ALWAYS_NUMBER,  ALWAYS_NUMBER, i, 0));
			}
			if (accessLevelItem.Count == 0) {
				return;
			}


			var sql = new StringBuilder();
			// This column order puts TimezoneId before ReaderAddress, unlike the insert in
			// insertAllLevels, and the tuples above follow it.
			sql.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES "
				, "axxAccessLevelItem"
				, "AccessLevelId", "TimezoneId", "ReaderAddress"
				, "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone");
			sql.Append(string.Join(",", accessLevelItem));
			sql.Append(";");
			dbExecNonQuery(sql.ToString());
		}
		/// <summary>
		/// Gives the ALWAYS_NUMBER level every CT of the KONE group, using the same lift encoding
		/// as insertAllLevels except that the debug bit is always passed false.
		/// </summary>
		private void insertEverywhereLevelCallTypes()
		{
			var koneGroupSerialized = _dataHolder.Params.Value.GetParam("_kone_group");
			var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupSerialized);
			if (koneGroup == null) return;

			var accessLevelItem = new List<string>();
			foreach (var ct in koneGroup["MELSANIA_KONE_GROUP_CT"])
			{
			
				int lifts = ct.GetParamAsInt32("_lifts");
				lifts = lifts.SetBit(DEACTIVATE_DEBUG_MODE_AFTER, false); //deactivate debug mode of CT.

				Int32 numberPassengers = ct.GetParamAsInt32("_number_passengers");
				lifts = lifts + (numberPassengers << 8);

				var floorReaderAddress = getCallTypeReaderAddress(koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));
				// Tuple order is (level, address, timezone, permission), matching the PermissionKe
				// insert below.
				accessLevelItem.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, floorReaderAddress, ALWAYS_NUMBER, lifts));
			}

			if (accessLevelItem.Count == 0) return;

			var sql = new StringBuilder();

			sql.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES "
				, "axxAccessLevelItem"
				, "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
			sql.Append(string.Join(",", accessLevelItem));
			sql.Append(";");
			dbExecNonQuery(sql.ToString());
		}
		
		/// <summary>
		/// Gives the ALWAYS_NUMBER level every configured floor with its served sides in bits 0 and
		/// 1. There is no arm or disarm masking and no bit 29.
		/// </summary>
		private void insertEverywhereLevelFloors()
		{
			var koneGroupSerialized = _dataHolder.Params.Value.GetParam("_kone_group");
			var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupSerialized);
			if (koneGroup == null) return;

			var accessLevelItem = new List<string>();
			foreach (var floor in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
			{
				var floorReaderAddress = getFloorReaderAddress(koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
				Int32 floorPermission = 0;
				floorPermission = floorPermission.SetBit(0, floor.GetParamAsBool("_front_side_served"));
				floorPermission = floorPermission.SetBit(1, floor.GetParamAsBool("_rear_side_served"));

				accessLevelItem.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, floorReaderAddress, ALWAYS_NUMBER, floorPermission));
			}

			if (accessLevelItem.Count == 0) return;

			var sql = new StringBuilder();

			sql.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES "
				, "axxAccessLevelItem"
				, "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
			sql.Append(string.Join(",", accessLevelItem));
			sql.Append(";");
			dbExecNonQuery(sql.ToString());
		}

		/// <summary>
		/// Person links and items are cleared before the axxAccessLevel rows they reference.
		/// </summary>
		private void dbDeleteAllLevels() {
			dbFastClearTable("axxPerson2AccessLevel", 50000);
			dbFastClearTable("axxAccessLevelItem", 50000);
			dbFastClearTable("axxAccessLevel", 50000);
		}

		/// <summary>
		/// Deletes the level's items and person links before the level row itself.
		/// </summary>
		private void dbDeleteLevel(int levelId) {
			dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}"
				, "axxAccessLevelItem", "AccessLevelId", levelId));
			dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}"
				, "axxPerson2AccessLevel", "AccessLevelId", levelId));
			dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}"
						, "axxAccessLevel", "Id", levelId));
		}
		/// <summary>
		/// Mirrors dbInsertTimezone: get the hash first, insert the row, insert its items, then
		/// write the tag last.
		/// </summary>
		private void dbInsertLevel(MelsaNia.MelsaNiaRun.UsersStorage.Level level) {
			int hashFromLevel;
			if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashFromLevel)) {
				Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", hashFromLevel);
				return;
			}

			dbExecNonQuery(String.Format("INSERT INTO {0} ({1}) VALUES ({2})"
				, "axxAccessLevel"
				, "Id"
				, level.Number));

			dbInsertAccessLevelItems(level);

			dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}"
				, "axxAccessLevel", "tag", hashFromLevel, "Id", level.Number));
		}
	};
}
