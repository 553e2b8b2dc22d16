/*
 * Copies the access-control configuration held by SprParser into the controller's MySQL tables:
 * timezones with their week-schedule items, access levels with their reader items, persons with
 * their cards and level links, and holidays. Every statement is built as SQL text and run through
 * dbExecNonQuery on the shared _dbConnection, or, in updatePersons, through one command per batch.
 * The bulk paths (insertAllLevels, updatePersons and the clear-table helpers) put many rows into
 * each statement and call checkEvents between statements, so ReadEventsAndUpdateStates keeps
 * running during long writes. The single-item paths insert, update or delete one timezone, level
 * or person, and remove child rows before their parent rows. Source ids -1 and -2 map to
 * ALWAYS_NUMBER and NEVER_NUMBER, whose timezone and level rows are created by
 * dbInsertAlwaysNeverTimezonesAndLevels. HashCodesCache values are written to the tag column, and
 * dbReadIds reads them back as an Id-to-tag map.
 */
using DRAREREX.DeviceManager.Drivers.Common;
using DRAREREX.Misc;
using DRAREREX.MelsaNia.MelsaNiaRun.Objects;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils;
using DRAREREX.MelsaNia.MelsaNiaRun.UTC;
using MySql.Data.MySqlClient;
using MelsaNia.AlarmReaction;
using MelsaNia.SmartKeys;
using MelsaNia.LogDbClear;
using MelsaNia.TemperatureSchedule;
using MelsaNia.MelsaNiaRun.Objects;
using DRAREREX.MelsaNia.MelsaNiaRun;
using MelsaNia.MelsaNiaRun.SprStorage;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils;
using MelsaNia.MelsaNiaRun.Utils.TempSchedule;
using MelsaNia.MelsaNiaRun.Utils.TempScheduleReact.TempScheduleBySensor;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Timers;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils.PInCode;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils.Schedule;
using MelsaNia.MelsaNiaRun.Utils.TempScheduleReact.TempScheduleByWiegandReader;
using DRAREREX.GuardMaster.GuardMasterObjects;
using Newtonsoft.Json;
using DRAREREX.Api;
using Newtonsoft.Json.Linq;
using MelsaNia.MelsaNiaRun.Utils.GroupTimablesCommand;
using MelsaNia.MelsaNiaRun.Utils.RegistredCardRules;
using MelsaNia.MelsaNiaRun.Utils.AntipassbackReset;
using MelsaNia.MelsaNiaRun.Utils.Lbs;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils.Ksb.Ksb;
using System.Net.Http;
using System.Security.Cryptography;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils.Ksb.BdApi;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils.Ksb;
using DRAREREX.MelsaNia.MelsaNiaRun.Utils.Schedule.v2;
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Writes every level in three multi-row statements: the level ids, their reader items, and
		/// a tag upsert. A level whose hash code cannot be obtained is skipped completely. An
		/// access point is dropped without a log when no physical or virtual reader matches it or
		/// when its timezone does not map through getDbTimezoneId. The level rows go in before the
		/// items that reference them, and tags are set last.
		/// </summary>
		private void insertAllLevels(ref DateTime lastReadEventsTime)
		{
			// Physical and virtual readers are searched together because an access point may name
			// either kind; a reader matches on the pair IntellectType and IntellectId.
			List<BaseChild> list = new List<BaseChild>(this.findAllReaders());
			list.AddRange(this.findAllVirtualReaders());
			List<MelsaNiaController.LevelSql> list2 = new List<MelsaNiaController.LevelSql>();
			foreach (Level level in SprParser.Get().IntellectLevels.Values)
			{
				int num;
				if (!HashCodesCache.Get().GetHashCodeForLevel(level, out num))
				{
					Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", new object[]
					{
						num
					});
				}
				else
				{
					MelsaNiaController.LevelSql levelSql = new MelsaNiaController.LevelSql();
					levelSql.Number = level.Number;
					levelSql.InsertAccessLevelItems = new List<string>();
					foreach (Level.AccessPoint ap in level.AccessPoints)
					{
						// Find returns the first matching reader, or null when there is none,
						// which skips the access point.
						BaseChild baseChild = list.Find((BaseChild r) => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
						int item;
						if (baseChild != null && this.getDbTimezoneId(ap.TimeZone, out item))
						{
							// Example: level 5, reader number 3, timezone 7 and a _pin parameter
							// of 1 give the tuple "(5, 3, 7, 1)".
							levelSql.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3})", new object[]
							{
								level.Number,
								baseChild.Number,
								item,
								baseChild.Parameters.GetParamAsInt32("_pin")
							}));
						}
					}
					// The empty name and the hash as tag feed the upsert at the end of this
					// method; the level row already exists by then, so only its tag changes.
					levelSql.UpdateHashCode = string.Format("({0},'',{1})", levelSql.Number, num);
					list2.Add(levelSql);
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder stringBuilder2 = new StringBuilder();
			StringBuilder stringBuilder3 = new StringBuilder();
			foreach (MelsaNiaController.LevelSql current in list2)
			{
				// Each builder collects tuples that end in a comma; the trailing comma is cut off
				// later, and only when the builder is not empty.
				stringBuilder.AppendFormat("({0})", current.Number).Append(",");
				foreach (string current2 in current.InsertAccessLevelItems)
				{
					stringBuilder2.Append(current2).Append(",");
				}
				stringBuilder3.Append(current.UpdateHashCode).Append(",");
			}
			// Building the tuples can take a while, so events are polled once before the first
			// statement.
			this.checkEvents(ref lastReadEventsTime);
			if (stringBuilder.Length > 0)
			{
				// Drops the trailing comma, for example "(1),(2)," becomes "(1),(2)".
				stringBuilder.Length--;
				this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", new object[]
				{
					"axxAccessLevel",
					"Id",
					stringBuilder
				}));
				this.checkEvents(ref lastReadEventsTime);
			}
			if (stringBuilder2.Length > 0)
			{
				stringBuilder2.Length--;
				this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", new object[]
				{
					"axxAccessLevelItem",
					"AccessLevelId",
					"ReaderAddress",
					"TimezoneId",
					"UsePinCard",
					stringBuilder2
				}));
				this.checkEvents(ref lastReadEventsTime);
			}
			if (stringBuilder3.Length > 0)
			{
				stringBuilder3.Length--;
				// ON DUPLICATE KEY UPDATE hits the rows inserted above, so this statement sets
				// only their tag column.
				this.dbExecNonQuery(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", stringBuilder3.ToString()));
				this.checkEvents(ref lastReadEventsTime);
			}
		}
		/// <summary>
		/// Reports every card whose (Code, Facility) pair is already held by an earlier user,
		/// blocked users included. The first holder of a pair is remembered, and each later holder
		/// raises its own CARD_DUPLICATE event naming both user ids. The loop does not stop at the
		/// first duplicate. The method returns false when any duplicate was found.
		/// </summary>
		private bool checkDuplicateCards()
		{
			bool flag = true;
			Dictionary<Tuple<ulong, ulong>, string> dictionary = new Dictionary<Tuple<ulong, ulong>, string>();
			foreach (User current in SprParser.Get().IntellectUsers.Values)
			{
				foreach (User.Card current2 in current.Cards)
				{
					string arg;
					if (dictionary.TryGetValue(new Tuple<ulong, ulong>(current2.Code, current2.Facility), out arg))
					{
						Msg msg = new Msg(this._dataHolder.Params.Value.SourceType, this._dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
						msg.SetParam("param0", string.Format(Properties.Resources.CardDuplicate, new object[]
						{
							current.Id,
							arg,
							current2.Facility,
							current2.Code
						}));
						this._eventSender.SendEvent(msg);
						flag = false;
					}
					else
					{
						// A pair is stored only on first sight, so arg above always names the
						// first owner.
						dictionary[new Tuple<ulong, ulong>(current2.Code, current2.Facility)] = current.Id;
					}
				}
			}
			return flag;
		}
		/// <summary>
		/// Rewrites the rows of every user that is not blocked and has an integer Id, in batches of
		/// up to 1000. For each batch it deletes the cards, level links and person rows by person
		/// id, then inserts fresh rows. Blocked users and users with unparsable ids are never
		/// queued, so their existing rows are left as they are. It returns true when there was
		/// nothing to write or when all batches ran. On an exception it logs and returns false, and
		/// batches already executed stay in place.
		/// </summary>
		private bool updatePersons()
		{
			DateTime now = DateTime.Now;
			DateTime lastReadEventsTime = DateTime.Now;
			bool result;
			try
			{
				Queue<MelsaNiaController.UserSql> queue = new Queue<MelsaNiaController.UserSql>();
				foreach (KeyValuePair<string, User> current in SprParser.Get().IntellectUsers)
				{
					MelsaNiaController.UserSql userSql = new MelsaNiaController.UserSql();
					// The escaped key is joined into the IN list of the delete statements.
					string deleteId = MySqlHelper.EscapeString(current.Key);
					userSql.DeleteId = deleteId;
					if (!current.Value.IsBlocked)
					{
						int num;
						if (!int.TryParse(current.Value.Id, out num))
						{
							Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", new object[]
							{
								current.Value.Id
							});
						}
						else
						{
							// getPinCode falls back to a random value when the stored PIN is not
							// numeric.
							long pinCode = this.getPinCode(current.Value);
							// Example: id 42 with null Begin and Expired and PIN 1234 gives
							// "(42,NULL,NULL,1234)".
							userSql.InsertAxxPerson = string.Format("({0},{1},{2},{3})", new object[]
							{
								num,
								this.dateTimeToString(current.Value.Begin),
								this.dateTimeToString(current.Value.Expired),
								pinCode
							});
							foreach (User.Card c in current.Value.Cards)
							{
								if (this.checkCard(c))
								{
									// Tuple order follows the columns cardPrx, cardNum and
									// PersonId.
									userSql.InsertKdCards.Add(string.Format("({0},{1},{2})", c.Facility, c.Code, num));
								}
							}
							foreach (User.LevelInfo levelInfo in current.Value.Levels)
							{
								int num2;
								// Unknown level ids are skipped; -1 and -2 map to the always and
								// never levels.
								if (this.getDbLevelId(levelInfo.Id, out num2))
								{
									if (levelInfo.Temporary)
									{
										userSql.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})", new object[]
										{
											num2,
											num,
											this.dateTimeToString(levelInfo.Begin),
											this.dateTimeToString(levelInfo.End)
										}));
									}
									else
									{
										// A permanent level link stores NULL for both Begin and
										// End.
										userSql.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", num2, num));
									}
								}
							}
							queue.Enqueue(userSql);
						}
					}
				}
				// An empty queue returns success without touching the database.
				if (queue.Count < 1)
				{
					result = true;
				}
				else
				{
					this.checkEvents(ref lastReadEventsTime);
					int num3 = 1000;
					// Ceiling division: 2500 users give 2499/1000+1 = 3 batches, and exactly 1000
					// users give 999/1000+1 = 1.
					int num4 = (queue.Count - 1) / num3 + 1;
					for (int i = 0; i < num4; i++)
					{
						StringBuilder stringBuilder = new StringBuilder("(");
						StringBuilder stringBuilder2 = new StringBuilder();
						StringBuilder stringBuilder3 = new StringBuilder();
						StringBuilder stringBuilder4 = new StringBuilder();
						// The last batch ends early when the queue runs out.
						for (int j = 0; j < num3 && queue.Count != 0; j++)
						{
							MelsaNiaController.UserSql userSql2 = queue.Dequeue();
							stringBuilder.Append(userSql2.DeleteId).Append(',');
							stringBuilder2.Append(userSql2.InsertAxxPerson).Append(',');
							foreach (string current2 in userSql2.InsertKdCards)
							{
								stringBuilder3.Append(current2).Append(',');
							}
							foreach (string current3 in userSql2.InsertAxxPersonToAccessLevel)
							{
								stringBuilder4.Append(current3).Append(',');
							}
						}
						// Each batch holds at least one user, so these two trims are safe. The
						// leading "(" plus the closing ")" turn "1,2,3," into "(1,2,3)".
						stringBuilder.Length--;
						stringBuilder.Append(')');
						stringBuilder2.Length--;
						// A batch may contain no cards or no level links at all, so these builders
						// can be empty.
						if (stringBuilder3.Length > 0)
						{
							stringBuilder3.Length--;
						}
						if (stringBuilder4.Length > 0)
						{
							stringBuilder4.Length--;
						}
						this.checkEvents(ref lastReadEventsTime);
						// One command object is reused for all six statements of the batch.
						using (MySqlCommand mySqlCommand = this._dbConnection.CreateCommand())
						{
							// The child tables are cleared before axxPerson so that no card or
							// level link is left pointing at a deleted person.
							mySqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}", new object[]
							{
								"kdCards",
								"PersonId",
								stringBuilder
							});
							mySqlCommand.ExecuteNonQuery();
							this.checkEvents(ref lastReadEventsTime);
							mySqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}", new object[]
							{
								"axxPerson2AccessLevel",
								"PersonId",
								stringBuilder
							});
							mySqlCommand.ExecuteNonQuery();
							this.checkEvents(ref lastReadEventsTime);
							mySqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}", new object[]
							{
								"axxPerson",
								"Id",
								stringBuilder
							});
							mySqlCommand.ExecuteNonQuery();
							this.checkEvents(ref lastReadEventsTime);
							// Persons are inserted before the cards and level links that reference
							// them.
							mySqlCommand.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", new object[]
							{
								"axxPerson",
								"Id",
								"Begin",
								"End",
								"PinCode",
								stringBuilder2
							});
							mySqlCommand.ExecuteNonQuery();
							this.checkEvents(ref lastReadEventsTime);
							if (stringBuilder3.Length > 0)
							{
								mySqlCommand.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}", new object[]
								{
									"kdCards",
									"cardPrx",
									"cardNum",
									"PersonId",
									stringBuilder3
								});
								mySqlCommand.ExecuteNonQuery();
								this.checkEvents(ref lastReadEventsTime);
							}
							// Same test as Length > 0: skips the insert when no user in the batch
							// has a level link.
							if (!string.IsNullOrEmpty(stringBuilder4.ToString()))
							{
								mySqlCommand.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", new object[]
								{
									"axxPerson2AccessLevel",
									"AccessLevelId",
									"PersonId",
									"Begin",
									"End",
									stringBuilder4
								});
								mySqlCommand.ExecuteNonQuery();
								this.checkEvents(ref lastReadEventsTime);
							}
						}
					}
					result = true;
				}
			}
			catch (Exception ev)
			{
				// The failure is logged at Info level, and the caller only sees false.
				Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", new object[]
				{
					ev.ToString()
				});
				result = false;
			}
			finally
			{
				// Runs on both success and failure and logs the total elapsed time.
				Program.Log.InfoFormat("sendAccouts took: {0} seconds", new object[]
				{
					(DateTime.Now - now).TotalSeconds
				});
			}
			return result;
		}
		/// <summary>
		/// Throttles event reading: ReadEventsAndUpdateStates runs only when more than 2 seconds
		/// have passed since lastReadEventsTime. Example: after a read at t=0, a call at 1.5 s does
		/// nothing and a call at 2.1 s reads.
		/// </summary>
		private void checkEvents(ref DateTime lastReadEventsTime)
		{
			if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2.0)
			{
				DateTime now = DateTime.Now;
				this.ReadEventsAndUpdateStates();
				Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", new object[]
				{
					(DateTime.Now - now).TotalMilliseconds
				});
				// The timestamp is taken after the read, so the next interval is measured from the
				// end of the read and its duration is not counted.
				lastReadEventsTime = DateTime.Now;
			}
		}
		/// <summary>
		/// Timezone ids are synced before level ids. If the timezone sync throws, the level sync
		/// does not run and false is returned.
		/// </summary>
		private bool syncIds()
		{
			try
			{
				this.dbSyncTimezoneIds();
				this.dbSyncLevelIds();
			}
			catch (Exception ev)
			{
				Program.Log.InfoFormat("Failed to syncIds. Exception: {0}", new object[]
				{
					ev.ToString()
				});
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns a map from Id to tag for the table. A tag that does not parse as int, such as a
		/// NULL column (whose DBNull text is empty), becomes 0. An Id that is not an integer makes
		/// int.Parse throw.
		/// </summary>
		private Dictionary<int, int> dbReadIds(string tableName)
		{
			MySqlCommand mySqlCommand = this._dbConnection.CreateCommand();
			mySqlCommand.CommandText = string.Format("SELECT {0}, {1} from {2}", new object[]
			{
				"Id",
				"tag",
				tableName
			});
			Dictionary<int, int> result;
			using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
			{
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				while (mySqlDataReader.Read())
				{
					int value = 0;
					int.TryParse(mySqlDataReader["tag"].ToString(), out value);
					dictionary[int.Parse(mySqlDataReader["Id"].ToString())] = value;
				}
				result = dictionary;
			}
			return result;
		}
		/// <summary>
		/// Level items, week schedule items and shift work items reference timezones, so they are
		/// cleared before axxTimezone itself.
		/// </summary>
		private void dbDeleteAllTimezones(ref DateTime lastReadEventsTime)
		{
			// Each table is emptied in chunks of 30000 rows, with events polled between chunks.
			this.dbFastClearTable("axxAccessLevelItem", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxWeekScheduleItem", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxShiftWorkItem", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxTimezone", ref lastReadEventsTime, 30000);
		}
		/// <summary>
		/// Deletes one timezone in the same child-first order, without polling events.
		/// </summary>
		private void dbDeleteTimezone(int id)
		{
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxAccessLevelItem",
				"TimezoneId",
				id
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}", new object[]
			{
				"axxWeekScheduleItem",
				"TimezoneId",
				id
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
		}
		/// <summary>
		/// Writes the timezone row, then its intervals, and sets the tag last; if an interval
		/// insert throws, the row is left with its tag unset. When no hash code is available, a
		/// warning is logged and nothing is written.
		/// </summary>
		private void dbInsertTimezone(Timezone tz)
		{
			int num;
			if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out num))
			{
				Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", new object[]
				{
					tz.Number
				});
				return;
			}
			this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
			this.dbInsertTimezoneIntervals(tz);
			this.dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", new object[]
			{
				"axxTimezone",
				"tag",
				num,
				"Id",
				tz.Number
			}));
		}
		/// <summary>
		/// Issues one INSERT per interval; times are written as quoted 'HH:mm:ss' and Days is taken
		/// from interval.Day.
		/// </summary>
		private void dbInsertTimezoneIntervals(Timezone tz)
		{
			foreach (Timezone.Interval interval in tz.Intervals)
			{
				this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})", new object[]
				{
					"axxWeekScheduleItem",
					"TimezoneId",
					"Begin",
					"End",
					"Days",
					tz.Number,
					this.timeToString(interval.BeginTime),
					this.timeToString(interval.EndTime),
					interval.Day
				}));
			}
		}
		/// <summary>
		/// Replaces the week-schedule and shift-work items of an existing timezone and refreshes
		/// its tag. The axxTimezone row and the access-level items that reference it are kept. A
		/// missing hash code is treated as a removed timezone, and the method returns without
		/// changes.
		/// </summary>
		private void dbUpdateTimezone(Timezone tz)
		{
			int num;
			if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out num))
			{
				Program.Log.InfoFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", new object[]
				{
					tz.Number
				});
				return;
			}
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxWeekScheduleItem",
				"TimezoneId",
				tz.Number
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxShiftWorkItem",
				"TimezoneId",
				tz.Number
			}));
			this.dbInsertTimezoneIntervals(tz);
			this.dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", new object[]
			{
				"axxTimezone",
				"tag",
				num,
				"Id",
				tz.Number
			}));
		}
		/// <summary>
		/// The timezones are inserted first because the items of the always and never levels
		/// reference their ids.
		/// </summary>
		private void dbInsertAlwaysNeverTimezonesAndLevels()
		{
			this.insertAlwaysTimezone();
			this.insertNeverTimezone();
			this.insertEverywhereLevel();
			this.insertNowhereLevel();
		}
		/// <summary>
		/// Creates the never level with one item per reader address, 1 through MAX_READER_ADDR, and
		/// one per virtual reader number. Every item uses the NEVER timezone, and UsePinCard is not
		/// set.
		/// </summary>
		private void insertNowhereLevel()
		{
			this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection
			{

				{
					"Id",
					NEVER_NUMBER.ToString()
				}
			}));
			for (int i = 1; i <= MAX_READER_ADDR; i++)
			{
				this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevelItem", new NameValueCollection
				{

					{
						"AccessLevelId",
						NEVER_NUMBER.ToString()
					},

					{
						"ReaderAddress",
						i.ToString()
					},

					{
						"TimezoneId",
						NEVER_NUMBER.ToString()
					}
				}));
			}
			for (int j = MIN_VIRTUAL_READER_NUMBER; j <= MAX_VIRTUAL_READER_NUMBER; j++)
			{
				this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevelItem", new NameValueCollection
				{

					{
						"AccessLevelId",
						NEVER_NUMBER.ToString()
					},

					{
						"ReaderAddress",
						j.ToString()
					},

					{
						"TimezoneId",
						NEVER_NUMBER.ToString()
					}
				}));
			}
		}
		/// <summary>
		/// Creates the always level with the same shape but with the ALWAYS timezone. A physical
		/// address takes UsePinCard from the _pin parameter of the reader found there, or 0 when no
		/// reader is at that address.
		/// </summary>
		private void insertEverywhereLevel()
		{
			this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection
			{

				{
					"Id",
					ALWAYS_NUMBER.ToString()
				}
			}));
			for (int i = 1; i <= MAX_READER_ADDR; i++)
			{
				int num = 0;
				BaseReader reader;
				if ((reader = this.findReaderByAddress(i)) != null)
				{
					num = (reader as Reader).Parameters.GetParamAsInt32("_pin");
				}
				this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevelItem", new NameValueCollection
				{

					{
						"AccessLevelId",
						ALWAYS_NUMBER.ToString()
					},

					{
						"ReaderAddress",
						i.ToString()
					},

					{
						"TimezoneId",
						ALWAYS_NUMBER.ToString()
					},

					{
						"UsePinCard",
						num.ToString()
					}
				}));
			}
			for (int j = MIN_VIRTUAL_READER_NUMBER; j <= MAX_VIRTUAL_READER_NUMBER; j++)
			{
				// Virtual reader numbers always get UsePinCard 0.
				this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevelItem", new NameValueCollection
				{

					{
						"AccessLevelId",
						ALWAYS_NUMBER.ToString()
					},

					{
						"ReaderAddress",
						j.ToString()
					},

					{
						"TimezoneId",
						ALWAYS_NUMBER.ToString()
					},

					{
						"UsePinCard",
						"0"
					}
				}));
			}
		}
		/// <summary>
		/// The never timezone gets a single week-schedule item from 00:00:00 to 00:00:00 with Days
		/// 0.
		/// </summary>
		private void insertNeverTimezone()
		{
			this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection
			{

				{
					"Id",
					NEVER_NUMBER.ToString()
				}
			}));
			this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
			{

				{
					"TimezoneId",
					NEVER_NUMBER.ToString()
				},

				{
					"Begin",
					this.timeToString(new DateTime(1, 1, 1, 0, 0, 0))
				},

				{
					"End",
					this.timeToString(new DateTime(1, 1, 1, 0, 0, 0))
				},

				{
					"Days",
					"0"
				}
			}));
		}
		/// <summary>
		/// The always timezone gets a single item covering 00:00:00 to 23:59:59. The year-1 date is
		/// ignored because timeToString writes only the time of day.
		/// </summary>
		private void insertAlwaysTimezone()
		{
			this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection
			{

				{
					"Id",
					ALWAYS_NUMBER.ToString()
				}
			}));
			this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
			{

				{
					"TimezoneId",
					ALWAYS_NUMBER.ToString()
				},

				{
					"Begin",
					this.timeToString(new DateTime(1, 1, 1, 0, 0, 0))
				},

				{
					"End",
					this.timeToString(new DateTime(1, 1, 1, 23, 59, 59))
				},

				{
					"Days",
					"127"
				}
			}));
		}
		/// <summary>
		/// Person links are cleared first, then level items, then the levels, so no row is left
		/// referencing a deleted level.
		/// </summary>
		private void dbDeleteAllLevels(ref DateTime lastReadEventsTime)
		{
			this.dbFastClearTable("axxPerson2AccessLevel", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxAccessLevelItem", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxAccessLevel", ref lastReadEventsTime, 30000);
		}
		/// <summary>
		/// Deletes one level child-first, without polling events.
		/// </summary>
		private void dbDeleteLevel(int levelId)
		{
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxAccessLevelItem",
				"AccessLevelId",
				levelId
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxPerson2AccessLevel",
				"AccessLevelId",
				levelId
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxAccessLevel",
				"Id",
				levelId
			}));
		}
		/// <summary>
		/// Mirrors dbInsertTimezone: level row, then items, then tag. When the hash code is
		/// missing, a warning is logged and nothing is written.
		/// </summary>
		private void dbInsertLevel(Level level)
		{
			int num;
			if (!HashCodesCache.Get().GetHashCodeForLevel(level, out num))
			{
				Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", new object[]
				{
					num
				});
				return;
			}
			this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", new object[]
			{
				"axxAccessLevel",
				"Id",
				level.Number
			}));
			this.dbInsertAccessLevelItems(level);
			this.dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", new object[]
			{
				"axxAccessLevel",
				"tag",
				num,
				"Id",
				level.Number
			}));
		}
		/// <summary>
		/// Replaces only the reader items and the tag. The level row and its person links stay in
		/// place.
		/// </summary>
		private void dbUpdateLevel(Level level)
		{
			int num;
			if (!HashCodesCache.Get().GetHashCodeForLevel(level, out num))
			{
				Program.Log.InfoFormat("Failed to update access level. Level: {0}", new object[]
				{
					level.Number
				});
				return;
			}
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", new object[]
			{
				"axxAccessLevelItem",
				"AccessLevelId",
				level.Number
			}));
			this.dbInsertAccessLevelItems(level);
			this.dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", new object[]
			{
				"axxAccessLevel",
				"tag",
				num,
				"Id",
				level.Number
			}));
		}
		/// <summary>
		/// Issues one INSERT per access point and uses the same reader-matching and timezone rules
		/// as insertAllLevels.
		/// </summary>
		private void dbInsertAccessLevelItems(Level level)
		{
			List<BaseChild> list = new List<BaseChild>(this.findAllReaders());
			list.AddRange(this.findAllVirtualReaders());
			foreach (Level.AccessPoint ap in level.AccessPoints)
			{
				BaseChild baseChild = list.Find((BaseChild r) => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
				int timezoneId;
				if (baseChild != null && this.getDbTimezoneId(ap.TimeZone, out timezoneId))
				{
					this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})", new object[]
					{
						"axxAccessLevelItem",
						"AccessLevelId",
						"ReaderAddress",
						"TimezoneId",
						"UsePinCard",
						level.Number,
						baseChild.Number,
						timezoneId,
						baseChild.Parameters.GetParamAsInt32("_pin")
					}));
				}
			}
		}
		/// <summary>
		/// Maps a source timezone id to the id stored in the database: -2 gives NEVER_NUMBER and -1
		/// gives ALWAYS_NUMBER. An id present in IntellectTimeZones maps to itself, for example 15
		/// gives 15 and true. Any other id gives -1 and false.
		/// </summary>
		private bool getDbTimezoneId(int timezoneId, out int dbTimezoneId)
		{
			if (timezoneId != -2)
			{
				if (timezoneId == -1)
				{
					dbTimezoneId = ALWAYS_NUMBER;
					return true;
				}
			}
			else
			{
				dbTimezoneId = NEVER_NUMBER;
				return true;
			}
			if (SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
			{
				dbTimezoneId = timezoneId;
				return true;
			}
			dbTimezoneId = -1;
			return false;
		}
		/// <summary>
		/// Cards, then level links, then persons, so each child table is empty before its parent.
		/// </summary>
		private void dbDeleteAllPersons(ref DateTime lastReadEventsTime)
		{
			this.dbFastClearTable("kdCards", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxPerson2AccessLevel", ref lastReadEventsTime, 30000);
			this.dbFastClearTable("axxPerson", ref lastReadEventsTime, 30000);
		}
		/// <summary>
		/// Repeats DELETE ... LIMIT until a chunk removes fewer rows than the limit, polling events
		/// after each chunk. Example: 65000 rows with a limit of 30000 take chunks of 30000, 30000
		/// and 5000. Exactly 60000 rows need a third chunk, which removes 0 rows and ends the loop.
		/// </summary>
		private void dbFastClearTable(string tableName, ref DateTime lastReadEventsTime, int deleteRowsPerRequest = 30000)
		{
			string query = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
			int num;
			do
			{
				num = this.dbExecNonQuery(query);
				this.checkEvents(ref lastReadEventsTime);
			}
			while (num == deleteRowsPerRequest);
		}
		/// <summary>
		/// Same loop without event polling, with a default chunk size of 50000.
		/// </summary>
		private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
		{
			string query = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
			int num;
			do
			{
				num = this.dbExecNonQuery(query);
			}
			while (num == deleteRowsPerRequest);
		}
		/// <summary>
		/// Inserts one person with cards and level links. The parsed id only validates user.Id,
		/// which is written as given. A permanent level link leaves out the Begin and End columns
		/// instead of writing NULL.
		/// </summary>
		private void dbInsertPerson(User user)
		{
			if (user.IsBlocked)
			{
				return;
			}
			int num;
			if (!int.TryParse(user.Id, out num))
			{
				Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", new object[]
				{
					user.Id
				});
				return;
			}
			long pinCode = this.getPinCode(user);
			this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})", new object[]
			{
				"axxPerson",
				"Id",
				"Begin",
				"End",
				"PinCode",
				user.Id,
				this.dateTimeToString(user.Begin),
				this.dateTimeToString(user.Expired),
				pinCode
			}));
			foreach (User.Card current in user.Cards)
			{
				if (this.checkCard(current))
				{
					this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})", new object[]
					{
						"kdCards",
						"cardPrx",
						"cardNum",
						"PersonId",
						current.Facility,
						current.Code,
						user.Id
					}));
				}
			}
			foreach (User.LevelInfo current2 in user.Levels)
			{
				int num2;
				if (this.getDbLevelId(current2.Id, out num2))
				{
					if (current2.Temporary)
					{
						this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})", new object[]
						{
							"axxPerson2AccessLevel",
							"AccessLevelId",
							"PersonId",
							"Begin",
							"End",
							num2,
							user.Id,
							this.dateTimeToString(current2.Begin),
							this.dateTimeToString(current2.End)
						}));
					}
					else
					{
						this.dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})", new object[]
						{
							"axxPerson2AccessLevel",
							"AccessLevelId",
							"PersonId",
							num2,
							user.Id
						}));
					}
				}
			}
			// The log lists every level id of the user, including ids that getDbLevelId rejected.
			Program.Log.InfoFormat("User {0} was inserted to controller with levels: {1}", user.Id, string.Join<int>(",", from li in user.Levels
			select li.Id));
		}
		/// <summary>
		/// Returns the numeric PIN when PinCode parses as long. A null, empty or non-numeric
		/// PinCode gets a random value in the range 1000000000 to int.MaxValue - 1.
		/// </summary>
		private long getPinCode(User user)
		{
			long result;
			if (long.TryParse(user.PinCode, out result))
			{
				return result;
			}
			return this.generateLongRandom(1000000000L, 2147483647L);
		}
		/// <summary>
		/// Takes eight bytes from the system cryptographic generator as a long, reduces it modulo
		/// the range width, takes the absolute value and adds min. Example: min 10, max 20 and a
		/// raw value of -37 give -37 % 10 = -7, then 7, then 17.
		/// </summary>
		private long generateLongRandom(long min, long max)
		{
			byte[] array = new byte[8];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(array);
			}
			return Math.Abs(BitConverter.ToInt64(array, 0) % (max - min)) + min;
		}
		/// <summary>
		/// Maps level ids the same way getDbTimezoneId maps timezone ids, checking against
		/// IntellectLevels.
		/// </summary>
		private bool getDbLevelId(int levelId, out int dbLevelId)
		{
			if (levelId != -2)
			{
				if (levelId == -1)
				{
					dbLevelId = ALWAYS_NUMBER;
					return true;
				}
			}
			else
			{
				dbLevelId = NEVER_NUMBER;
				return true;
			}
			if (SprParser.Get().IntellectLevels.ContainsKey(levelId))
			{
				dbLevelId = levelId;
				return true;
			}
			dbLevelId = -1;
			return false;
		}
		/// <summary>
		/// First deletes each card by its facility and code pair, whatever person row holds it. It
		/// then deletes the remaining cards, level links and the person row by the escaped, quoted
		/// person id.
		/// </summary>
		private void dbDeletePerson(User user)
		{
			foreach (User.Card current in user.Cards)
			{
				if (this.checkCard(current))
				{
					this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}", new object[]
					{
						"kdCards",
						"cardPrx",
						current.Facility,
						"cardNum",
						current.Code
					}));
				}
			}
			string personId = MySqlHelper.EscapeString(user.Id);
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}='{2}'", new object[]
			{
				"kdCards",
				"PersonId",
				personId
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}='{2}'", new object[]
			{
				"axxPerson2AccessLevel",
				"PersonId",
				personId
			}));
			this.dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}='{2}'", new object[]
			{
				"axxPerson",
				"Id",
				personId
			}));
			Program.Log.InfoFormat("User {0} was deleted from controller.", user.Id);
		}
		/// <summary>
		/// Clears every holiday, then inserts those no earlier than 24 hours before now. Example:
		/// at 12:00 the cutoff is 12:00 the previous day, so an entry at today's 00:00 is kept and
		/// one at the previous day's 00:00 is skipped.
		/// </summary>
		private void dbUpdateHolidays(List<DateTime> holidays)
		{
			this.dbDeleteHolidays();
			foreach (DateTime value in holidays)
			{
				if (!(value < DateTime.Now.AddDays(-1.0)))
				{
					this.dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday", new NameValueCollection
					{

						{
							"Day",
							this.dateTimeToString(new DateTime?(value))
						}
					}));
				}
			}
		}
		private void dbDeleteHolidays()
		{
			this.dbExecNonQuery(string.Format("DELETE FROM {0}", "axxHoliday"));
		}
		/// <summary>
		/// Logs the SQL at debug level and runs it on the shared connection. The returned
		/// affected-row count is what dbFastClearTable uses to decide when to stop.
		/// </summary>
		private int dbExecNonQuery(string query)
		{
			Program.Log.DebugFormat("SQL: {0}", new object[]
			{
				query
			});
			MySqlCommand command = this._dbConnection.CreateCommand();
			command.CommandText = query;
			return command.ExecuteNonQuery();
		}
		private bool checkCard(User.Card c)
		{
			return true;
		}
		/// <summary>
		/// Returns an unquoted NULL for a missing value, otherwise a quoted, zero-padded
		/// 'yyyy-MM-dd HH:mm:ss' literal without fractions of a second. Example: new DateTime(1, 1,
		/// 1, 9, 5, 0) gives '0001-01-01 09:05:00'.
		/// </summary>
		private string dateTimeToString(DateTime? dt)
		{
			if (!dt.HasValue)
			{
				return "NULL";
			}
			return string.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'", new object[]
			{
				dt.Value.Year,
				dt.Value.Month,
				dt.Value.Day,
				dt.Value.Hour,
				dt.Value.Minute,
				dt.Value.Second
			});
		}
		/// <summary>
		/// Writes only the time of day as a quoted literal, for example 23:59:59 gives '23:59:59';
		/// the date part is dropped.
		/// </summary>
		private string timeToString(DateTime dt)
		{
			return string.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
		}
	}
}
