/*
 * Rebuilds the controller's MySQL access tables from the configuration that SprParser holds.
 * clearAccounts empties them. The insertAll methods and updatePersons then build one VALUES tuple
 * per object, join the tuples with commas, drop the final comma and send one INSERT per table.
 * Time zone and level hash codes from HashCodesCache go into the tag column, and dbReadIds reads
 * that column back as an Id-to-tag map. Before bulk work the device's disconnection delay is
 * changed with delayDissconnection, and restoreDelayDisconnectionToDefault sets it back to 5.
 * Fixed "always" and "never" time zones and levels are written by
 * dbInsertAlwaysNeverTimezonesAndLevels.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Linq;
using System.Text;
using DRAREREX.Base.Interfaces;
using DRAREREX.Misc;
using DRAREREX.Objects.ControlledObject;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MySql.Data.MySqlClient;
using JaldeRen;

#endregion

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region connection and identification routine

		/// <summary>
		/// Empties holidays, time zones, levels and then persons, logging the elapsed time after
		/// each group. Any exception returns false, and tables already cleared stay cleared.
		/// </summary>
		private bool clearAccounts()
		{
			// Sends a delay of 0 before the deletes start. The bool result is not used here.
			delayDissconnection(0);
			var t1 = System.DateTime.Now;
			try
			{
				dbDeleteHolidays();
				dbDeleteAllTimezones();
				dbDeleteAllLevels();
				Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (System.DateTime.Now - t1).TotalSeconds);
				dbDeleteAllPersons();
				Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (System.DateTime.Now - t1).TotalSeconds);
				return true;
			}
			catch (Exception e)
			{
				Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", e.ToString());
				return false;
			}
			finally
			{
				Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (System.DateTime.Now - t1).TotalSeconds);
			}
		}

		/// <summary>
		/// Bulk-writes every configured time zone in three statements. Time zones with no hash code
		/// are left out of all three.
		/// </summary>
		private void insertAllTimezones()
		{
			var tzSqls = new List<TimezoneSql>();

			foreach (var tz in SprParser.Get().IntellectTimeZones.Values)
			{
				int hashCode;
				if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
				{
					Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
					continue;
				}

				var tzSql = new TimezoneSql();

				tzSql.Number = tz.Number;
				tzSql.InsertIntervals = new List<string>();
				foreach (var interval in tz.Intervals)
				{
					// One axxWeekScheduleItem tuple per interval, in the order (TimezoneId, Begin,
					// End, Days).
					tzSql.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})", tz.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
				}
				tzSql.UpdateHashCode = string.Format("({0},'',{1})", tz.Number, hashCode);
				tzSqls.Add(tzSql);
			}

			var sqlTzs = new StringBuilder();
			var sqlTzIntervals = new StringBuilder();
			var sqlIds = new StringBuilder();

			foreach (var tzSql in tzSqls)
			{
				sqlTzs.AppendFormat("({0})", tzSql.Number).Append(",");
				foreach (var insertInterval in tzSql.InsertIntervals)
				{
					sqlTzIntervals.Append(insertInterval).Append(",");
				}
				sqlIds.Append(tzSql.UpdateHashCode).Append(",");
			}

			if (sqlTzs.Length > 0)
			{
				// Drops the trailing comma added after each tuple.
				sqlTzs.Length -= 1;

				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", sqlTzs.ToString()));
			}

			if (sqlTzIntervals.Length > 0)
			{
				sqlTzIntervals.Length--;

				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxWeekScheduleItem",
					"TimezoneId", "Begin", "End", "Days", sqlTzIntervals.ToString()));
			}

			if (sqlIds.Length > 0)
			{
				sqlIds.Length--;

                dbExecNonQuery(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", sqlIds.ToString()));
			}
		}

	    /// <summary>
	    /// Builds access-level items for every configured level. Physical and virtual readers get
	    /// rows with pin and arm/disarm flags. KONE call types and floors get rows with a
	    /// PermissionKe bitmask. Levels without a hash code are skipped entirely.
	    /// </summary>
	    private void insertAllLevels()
		{
		    var allReaders = new List<BaseChild>(findAllReaders());
			allReaders.AddRange(findAllVirtualReaders());

			findAllKoneCTs();
			findAllKoneFloors();

			var als = new List<LevelSql>();
			
			foreach (var level in SprParser.Get().IntellectLevels.Values)
			{
				int hashCode;
				if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
				{
					Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
					continue;
				}

				var als_sql = new LevelSql();
				als_sql.Number = level.Number;
				als_sql.InsertAccessLevelItems = new List<string>();
			    als_sql.InsertAccessLevelKoneItems = new List<string>();

			    foreach (var ap in level.AccessPoints)
				{
					int timezoneId;
					// An access point whose time zone has no database id produces no row.
					if (!getDbTimezoneId(ap.TimeZone, out timezoneId))
						continue;

                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
					{
					    // A reader must match both the Intellect type and id. Otherwise the access
					    // point is skipped.
					    var reader = allReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
						if (reader == null)
							continue;
						// Columns: level, reader number as address, time zone, the reader's _pin
						// parameter, and arm and disarm as 1 or 0.
						als_sql.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})", level.Number, reader.Number,
							timezoneId, reader.Parameters.GetParamAsInt32("_pin"), ap.Arm? 1 : 0, ap.Disarm? 1 : 0));
					}
					else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
					{
					    // The controller's own _kone_group parameter selects the KONE settings. An
					    // empty value skips every KONE access point.
					    var koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
					    if (string.IsNullOrEmpty(koneGroup))
					        continue;

					    var cts = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(koneGroup);
					    if (cts == null || !cts.ContainsKey("MELSANIA_KONE_GROUP_CT"))
					        continue;

					    var targetCt =
					        cts["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);
					    if (targetCt == null)
					        continue;

                        // Bit 30 of the call-type's _lifts mask is set to the opposite of
                        // ap.NotDownload.
                        var lifts = targetCt.GetParamAsInt32("_lifts");
                        lifts = BitUtils.SetBit(lifts, 30, !ap.NotDownload);
					    var numberPassengers = targetCt.GetParamAsInt32("_number_passengers");
                        // The passenger count is added starting at bit 8.
                        lifts += (numberPassengers << 8);

					    // Address from the group's first entry number and the call type number.
					    // Group 2, call type 5 gives 200000 + 2 * MIN_VIRTUAL_READER_NUMBER + 5.
					    var address = getCallTypeReaderAddress(cts["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), targetCt.GetParamAsInt32("_number"));
						als_sql.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                            level.Number, address, timezoneId, lifts));
					}
					else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
					{
                        var koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroup))
                            continue;

                        var floors = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(koneGroup);
                        if (floors == null || !floors.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            continue;

                        var targetFloor =
                            floors["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);
					    if (targetFloor == null)
					        continue;

                        // Floor address uses the 100000 base. Bit 0 of the mask is front side
                        // served and bit 1 is rear side served.
                        var address = getFloorReaderAddress(floors["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), targetFloor.GetParamAsInt32("_floor_id"));
                        var bitsValue = 0;
                        bitsValue = BitUtils.SetBit(bitsValue, 0, targetFloor.GetParamAsBool("_front_side_served"));
                        bitsValue = BitUtils.SetBit(bitsValue, 1, targetFloor.GetParamAsBool("_rear_side_served"));

					    // Disarm-only access clears the front-side bit. With both sides served,
					    // Arm false and Disarm true leave only bit 1 set.
					    if (!ap.Arm && ap.Disarm)
					        bitsValue = BitUtils.SetBit(bitsValue, 0, false);

					    // Arm-only access clears the rear-side bit instead.
					    if (ap.Arm && !ap.Disarm)
					        bitsValue = BitUtils.SetBit(bitsValue, 1, false);

                        // Bit 29 marks the floor item for download unless ap.NotDownload is set.
                        bitsValue = BitUtils.SetBit(bitsValue, 29, !ap.NotDownload);

                        als_sql.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                            level.Number, address, timezoneId, bitsValue));
					}
				}

				als_sql.UpdateHashCode = string.Format("({0},'',{1})", als_sql.Number, hashCode);
				als.Add(als_sql);
			}

			var sqlIds = new StringBuilder();
			var sqlLevels = new StringBuilder();
			var sqlLevelReaders = new StringBuilder();
		    var sqlLevelCallTypes = new StringBuilder();

			foreach (var als_sql in als)
			{
				sqlIds.AppendFormat("({0})", als_sql.Number).Append(",");
				foreach (var insertAccessLevelItem in als_sql.InsertAccessLevelItems)
				{
					sqlLevelReaders.Append(insertAccessLevelItem).Append(",");
				}

			    foreach (var insertAccessLevelKoneItem in als_sql.InsertAccessLevelKoneItems)
			    {
			        sqlLevelCallTypes.Append(insertAccessLevelKoneItem).Append(",");
			    }
                
				sqlLevels.Append(als_sql.UpdateHashCode).Append(",");
			}

			// Level rows go in first, then their items, then the tag upsert. This is the same
			// order insertAllTimezones needs.
			if (sqlIds.Length > 0)
			{
				sqlIds.Length--;
				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", sqlIds));
			}

			if (sqlLevelReaders.Length > 0)
			{
				sqlLevelReaders.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}", "axxAccessLevelItem",
					"AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone", sqlLevelReaders));
			}

		    if (sqlLevelCallTypes.Length > 0)
		    {
		        sqlLevelCallTypes.Length--;
                // KONE items share axxAccessLevelItem with reader items but fill PermissionKe
                // instead of the pin and arm/disarm columns.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxAccessLevelItem",
                    "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe", sqlLevelCallTypes));
            }

			if (sqlLevels.Length > 0)
			{
				sqlLevels.Length--;
                dbExecNonQuery(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", sqlLevels.ToString()));
			}
		}

		/// <summary>
		/// Reports every card whose (Code, Facility) pair was already seen, blocked users included.
		/// The first user holding a pair is kept as its owner. Each later holder sends one
		/// CARD_DUPLICATE event naming both user ids. The scan continues after a hit, so all
		/// duplicates are reported before false is returned.
		/// </summary>
		private bool checkDuplicateCards()
		{
			bool success = true;

			var cards = new Dictionary<Tuple<ulong, ulong>, string>();
			foreach (var user in SprParser.Get().IntellectUsers.Values)
			{
				foreach (User.Card card in user.Cards)
				{
					string value;
					if (cards.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out value))
					{
						var duplicateMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
						duplicateMsg.SetParam("param0", string.Format(Resources.CardDuplicate, user.Id, value, card.Facility, card.Code));
				        _eventSender.SendEvent(duplicateMsg);

						success = false;
					}
					else
					{
						cards[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
					}
				}
			}

			return success;
		}

		/// <summary>
		/// Rewrites persons, cards and person-to-level links in batches. Nothing is written if any
		/// card is duplicated. Returns false on any exception, and batches already executed stay
		/// applied.
		/// </summary>
		private bool updatePersons()
		{
			delayDissconnection(0);

			if (!checkDuplicateCards())
			{
				return false;
			}

			var tstart = System.DateTime.Now;

			const string PARAM_SEPARATOR = ",";
			

			try
			{
                var usersSql = new Queue<UserSql>();

				foreach (var userKvp in SprParser.Get().IntellectUsers)
				{
				    var sql = new UserSql();

                    // The delete key is the dictionary key, escaped and quoted. The inserts use
                    // the Id parsed from the user value.
                    var blockedText = "'" + MySqlHelper.EscapeString(userKvp.Key) + "'";
				    sql.DeleteId = blockedText;

                    // Blocked users are never queued, so this method neither deletes nor inserts
                    // their rows.
                    if (!userKvp.Value.IsBlocked)
					{
						int personId;
						// A non-numeric Id skips the user entirely, including the delete of old
						// rows.
						if (!int.TryParse(userKvp.Value.Id, out personId))
						{
							Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", userKvp.Value.Id);
							continue;
						}

						var pinCode = getPinCode(userKvp.Value);

					    // Tuple order: Id, Begin, End, PinCode.
					    sql.InsertAxxPerson = string.Format("({0}{1}{2}{1}{3}{1}{4})", personId, PARAM_SEPARATOR, dateTimeToString(userKvp.Value.Begin), dateTimeToString(userKvp.Value.Expired), pinCode);
						
						foreach (var card in userKvp.Value.Cards)
						{
							if (!checkCard(card))
								continue;

						    // Card tuple order is (Facility, Code, PersonId), matching the
						    // cardPrx, cardNum, PersonId columns.
						    sql.InsertKdCards.Add(string.Format("({0}{2}{1}{2}{3})", card.Facility, card.Code, PARAM_SEPARATOR, personId));
						}

						foreach (var userLevelInfo in userKvp.Value.Levels)
						{
							int dblevelId;
							if (!getDbLevelId(userLevelInfo.Id, out dblevelId))
								continue;

						    if (userLevelInfo.Temporary)
						    {
						        sql.InsertAxxPersonToAccessLevel.Add(string.Format("({0}{3}{4}{3}{1}{3}{2})", dblevelId, dateTimeToString(userLevelInfo.Begin), dateTimeToString(userLevelInfo.End), PARAM_SEPARATOR, personId));
						    }
						    else
						    {
						        sql.InsertAxxPersonToAccessLevel.Add(string.Format("({0}{3}{4}{3}NULL{3}NULL)", dblevelId, dateTimeToString(userLevelInfo.Begin), dateTimeToString(userLevelInfo.End), PARAM_SEPARATOR, personId));
						    }
						}

						usersSql.Enqueue(sql);

						
					}
				}

				if (usersSql.Count < 1)
                    return true;

				// Ceiling division over the queue. With a limit of 100 and 250 users, (249 / 100)
				// + 1 gives 3 batches of 100, 100 and 50.
				var batchLimit = MIN_VIRTUAL_READER_NUMBER;
				var batches = (usersSql.Count - 1) / batchLimit + 1;

				for (int batch = 0; batch < batches; batch++)
				{
					var deleteSqlQuery = new StringBuilder();
					deleteSqlQuery.Append("(");
					var insertSqlQuery = new StringBuilder();
					var insertCardsSqlQuery = new StringBuilder();
					var insertPersonLevelSqlQuery = new StringBuilder();

					for (int i = 0; i < batchLimit; i++)
					{
						if (usersSql.Count == 0)
							break;

						var us = usersSql.Dequeue();

						deleteSqlQuery.Append(us.DeleteId).Append(PARAM_SEPARATOR);
						insertSqlQuery.Append(us.InsertAxxPerson).Append(PARAM_SEPARATOR);
						foreach (var insertKdCardSql in us.InsertKdCards)
						{
							insertCardsSqlQuery.Append(insertKdCardSql).Append(PARAM_SEPARATOR);
						}
						foreach (var personToLevel in us.InsertAxxPersonToAccessLevel)
						{
							insertPersonLevelSqlQuery.Append(personToLevel).Append(PARAM_SEPARATOR);
						}
					}

					// Each batch dequeues at least one user, so the delete list is never just "("
					// before the trailing comma is removed.
					deleteSqlQuery.Length--;
					deleteSqlQuery.Append(")");

					insertSqlQuery.Length--;

					// Cards and level links can be empty for a batch, so only non-empty lists are
					// trimmed and inserted.
					if (insertCardsSqlQuery.Length > 0)
						insertCardsSqlQuery.Length--;

					if (insertPersonLevelSqlQuery.Length > 0)
						insertPersonLevelSqlQuery.Length--;

					// One multi-statement command per batch. Card and level links are deleted
					// before axxPerson, then axxPerson is inserted before its cards and links.
					using (var com = _dbConnection.CreateCommand())
					{
						com.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
							"kdCards", "PersonId", deleteSqlQuery);
						com.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
							"axxPerson2AccessLevel", "PersonId", deleteSqlQuery);
						com.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
							"axxPerson", "Id", deleteSqlQuery);

						com.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}; ",
							"axxPerson", "Id", "Begin", "End", "PinCode", insertSqlQuery);
						if (!string.IsNullOrEmpty(insertCardsSqlQuery.ToString()))
						{
							com.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}; ",
								"kdCards", "cardPrx", "cardNum", "PersonId", insertCardsSqlQuery);
						}
						if (!string.IsNullOrEmpty(insertPersonLevelSqlQuery.ToString()))
						{
							com.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5};",
								"axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End", insertPersonLevelSqlQuery);
						}
						
						com.ExecuteNonQuery();
					}
				}
				
				return true;
			}
			catch (Exception e)
			{
				Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", e.ToString());
				return false;
			}
			finally
			{
				Program.Log.InfoFormat("sendAccouts took: {0} seconds", (System.DateTime.Now - tstart).TotalSeconds);
			}
		}

		/// <summary>
		/// Runs ReadEventsAndUpdateStates only when more than 2 seconds have passed since the
		/// caller's stored time. The stored time is reset after the read finishes, so the gap
		/// counts from the end of the previous read.
		/// </summary>
		private void checkEvents(ref System.DateTime lastReadEventsTime)
		{
			if ((System.DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
			{
				var t1 = System.DateTime.Now;
				ReadEventsAndUpdateStates();
				Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (System.DateTime.Now - t1).TotalMilliseconds);

				lastReadEventsTime = System.DateTime.Now;
			}
		}

		/// <summary>
		/// Syncs time zone ids, then level ids, then clears the integration table. The first
		/// exception stops the rest and returns false.
		/// </summary>
		private bool syncIds()
		{
			try
			{
				dbSyncTimezoneIds();
				dbSyncLevelIds();
				clearIntegrationTable();

				return true;
			}
			catch (Exception e)
			{
				Program.Log.InfoFormat("Failed to syncIds. Exception: {0}", e.ToString());
				return false;
			}
		}

        /// <summary>
        /// Only a repeated request for 5 is skipped; every other value is sent again. With no
        /// response, the default path logs an error, closes all connections and returns false. When
        /// disconnectIfFaild is false, the value is still recorded and true is returned.
        /// </summary>
        private bool delayDissconnection(int delayTime, bool disconnectIfFaild = true)
		{
            if (delayTime == 5 && _lastDelayDisconnectionValue == delayTime)
                return true;

            var packet = new DelayDisconnectionPacket(1, (byte)delayTime);
            var response = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

		    if (response == null && disconnectIfFaild)
			{
				Program.Log.ErrorFormat("Failed to delay disconnection for {0}s", delayTime);
				safeCloseAllConnectionsAndGenerateLinkLost();
                return false;
		    }

            _lastDelayDisconnectionValue = delayTime;
			Program.Log.DebugFormat("Disconnection delayed for {0}s", delayTime);
            return true;
		}

        /// <summary>
        /// Returns null without sending anything when the last value was already 5. Otherwise
        /// returns the result of sending 5.
        /// </summary>
        private bool? restoreDelayDisconnectionToDefault()
		{
            if(_lastDelayDisconnectionValue == 5)
                return default(bool?);

            Program.Log.DebugFormat("Reset disconnection delay to {0}s", 5);
			return delayDissconnection(5);
		}
		
		#endregion

		#region database

	    /// <summary>
	    /// Maps Id to tag for a table. A tag that does not parse becomes 0. An Id that does not
	    /// parse makes int.Parse throw. A repeated Id keeps the last row read.
	    /// </summary>
	    private Dictionary<int, int> dbReadIds(string tableName)
		{
			var comm = _dbConnection.CreateCommand();
			comm.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
			var returnValue = new Dictionary<int, int>();

			using (var reader = comm.ExecuteReader())
			{
				while (reader.Read())
				{
					var t = 0;
					int.TryParse(reader["tag"].ToString(), out t);
					returnValue[int.Parse(reader["Id"].ToString())] = t;
				}
			}

			return returnValue;
		}

		private void dbDeleteAllTimezones()
		{
			// Access-level items go first because they reference time zones, then schedule and
			// shift-work items, then the time zones themselves.
			dbFastClearTable("axxAccessLevelItem", 50000);
			dbFastClearTable("axxWeekScheduleItem", 50000);
			dbFastClearTable("axxShiftWorkItem", 50000);
			dbFastClearTable("axxTimezone", 50000);
		}

		/// <summary>
		/// Single-id version of dbDeleteAllTimezones, deleting in the same order.
		/// </summary>
		private void dbDeleteTimezone(int id)
		{
			dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
			dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
			dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
			dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
		}

		/// <summary>
		/// Writes the time zone row, then its intervals, then the hash tag. Nothing is written when
		/// no hash code is available.
		/// </summary>
		private void dbInsertTimezone(Timezone tz)
		{
			int hashCode;
			if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
			{
				Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
				return;
			}

			dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
			dbInsertTimezoneIntervals(tz);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", hashCode, "Id", tz.Number));
		}

		private void dbInsertTimezoneIntervals(Timezone tz)
		{
			foreach (var interval in tz.Intervals)
			{
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})", "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days",
					tz.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
			}
		}

		/// <summary>
		/// Replaces the time zone's schedule and shift-work items but keeps its axxTimezone row and
		/// the access-level items that refer to it.
		/// </summary>
		private void dbUpdateTimezone(Timezone tz)
		{
			int hashCode;
			if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
			{
				Program.Log.InfoFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
				return;
			}

            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));
			dbInsertTimezoneIntervals(tz);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", hashCode, "Id", tz.Number));
		}

	    private void dbInsertAlwaysNeverTimezonesAndLevels()
		{
			insertAlwaysTimezone();
			insertNeverTimezone();
			insertEverywhereLevel();
			insertNowhereLevel();
		}

		/// <summary>
		/// The never level links the never time zone to every physical address from 1 to
		/// MAX_READER_ADDR and to every virtual reader number.
		/// </summary>
		private void insertNowhereLevel()
		{
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection
			{
				{"Id", NEVER_NUMBER.ToString()}
			}));

			var rows = new List<string>();
			for (int number = 1; number <= MAX_READER_ADDR; number++)
			{
				rows.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, number));
			}
			for (int number = MIN_VIRTUAL_READER_NUMBER; number <= MAX_VIRTUAL_READER_NUMBER; number++)
			{
				rows.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, number));
			}

			// Empty only when both address ranges are empty.
			if (rows.Count == 0)
				return;

			var sql = new StringBuilder();
			sql.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ",
				"axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress");
			sql.Append(string.Join(",", rows));
			sql.Append(";");

			dbExecNonQuery(sql.ToString());
		}

		private void insertNeverTimezone()
		{
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection
			{
				{"Id", NEVER_NUMBER.ToString()}
			}));
			// A single schedule item of 00:00–00:00 with Days 0.
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
			{
				{"TimezoneId", NEVER_NUMBER.ToString()},
				{"Begin", timeToString(new System.DateTime(1,1,1,0,0,0))},
				{"End", timeToString(new System.DateTime(1,1,1,0,0,0))},
				{"Days", "0"}
			}));
		}

		private void insertAlwaysTimezone()
		{
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection
			{
				{"Id", ALWAYS_NUMBER.ToString()}
			}));
			// Runs from 00:00:00 to 23:59:59 with Days 127, which sets the seven low bits, against
			// 0 for the never zone.
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
			{
				{"TimezoneId", ALWAYS_NUMBER.ToString()},
				{"Begin", timeToString(new System.DateTime(1, 1, 1, 0, 0, 0))},
				{"End", timeToString(new System.DateTime(1, 1, 1, 23, 59, 59))},
				{"Days", "127"}
			}));
		}

	    /// <summary>
	    /// Floor addresses start at 100000 and call-type addresses at 200000, each offset by
	    /// MIN_VIRTUAL_READER_NUMBER times the group number. Group 1, floor 3 gives 100000 +
	    /// MIN_VIRTUAL_READER_NUMBER + 3.
	    /// </summary>
	    private int getFloorReaderAddress(int koneGroup, int floorId)
	    {
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
	    }

	    private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
	    {
	        return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
	    }

        /// <summary>
        /// Writes the always level row, then its reader, call-type and floor items.
        /// </summary>
        private void insertEverywhereLevel()
		{
			dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection
			{
				{"Id", ALWAYS_NUMBER.ToString()}
			}));

			insertEverywhereLevelReaders();
		    insertEverywhereLevelCallTypes();
		    insertEverywhereLevelFloors();
        }

	    /// <summary>
	    /// Physical addresses take the reader's _pin, or 0 when no reader is found at that address,
	    /// and allow arm and disarm. Virtual readers get pin 0 and no arm or disarm.
	    /// </summary>
	    private void insertEverywhereLevelReaders()
	    {
	        var rows = new List<string>();

	        for (int number = 1; number <= MAX_READER_ADDR; number++)
	        {
	            var pin = 0;
	            var reader = findReaderByAddress(number);
	            if (reader != null)
	                pin = (reader as Reader).Parameters.GetParamAsInt32("_pin");
	            
	            rows.Add(string.Format("({0},{1},{2},{3},1,1)", ALWAYS_NUMBER, ALWAYS_NUMBER, number, pin));
	        }
	        for (int number = MIN_VIRTUAL_READER_NUMBER; number <= MAX_VIRTUAL_READER_NUMBER; number++)
	        {
	            rows.Add(string.Format("({0},{1},{2},{3},0,0)", ALWAYS_NUMBER, ALWAYS_NUMBER, number, 0));
	        }

	        if (rows.Count == 0)
	            return;

	        var sql = new StringBuilder();
	        sql.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ",
	            "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress", "UsePinCard", "PermmisionToArmZone",
	            "PermmisionToDisarmZone");
	        sql.Append(string.Join(",", rows));
	        sql.Append(";");

	        dbExecNonQuery(sql.ToString());
	    }

	    /// <summary>
	    /// Adds one always-level item per configured KONE call type. It returns without writing
	    /// anything when the group has no settings.
	    /// </summary>
	    private void insertEverywhereLevelCallTypes()
	    {
	        var cts =
	            MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(
	                _dataHolder.Params.Value.GetParam("_kone_group"));

	        if (cts == null)
	            return;
            
	        var rows = new List<string>();

	        foreach (var ct in cts["MELSANIA_KONE_GROUP_CT"])
	        {
	            var lifts = ct.GetParamAsInt32("_lifts");
	            // Here bit 30 is always cleared, unlike insertAllLevels, which sets it from
	            // NotDownload. The passenger count is still added starting at bit 8.
	            lifts = BitUtils.SetBit(lifts, 30, false);
                var numberPassengers = ct.GetParamAsInt32("_number_passengers");
                lifts += (numberPassengers << 8);

                var address = getCallTypeReaderAddress(cts["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));

	            rows.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, address, ALWAYS_NUMBER, lifts));
	        }
            
	        if (rows.Count == 0)
	            return;

	        var sql = new StringBuilder();
	        sql.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
	        sql.Append(string.Join(",", rows));
	        sql.Append(";");

	        dbExecNonQuery(sql.ToString());
        }

		#endregion
	}
}
