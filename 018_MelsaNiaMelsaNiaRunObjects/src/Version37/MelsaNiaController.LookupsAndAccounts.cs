/*
 * Finds the controller's child objects by type, Intellect id or bus address, and writes
 * access-control data (holidays, timezones, access levels, persons and cards) into the
 * controller's MySQL database. A full load goes through sendAccounts, which clears and rebuilds
 * holidays, timezones and levels and then hands off to updatePersons to write persons in batches.
 * The on*Dynamic handlers apply single insert, update or delete events instead. Timezones are
 * written before levels and levels before persons, because each later step maps Intellect ids to
 * database ids of the earlier rows through getDbTimezoneId and getDbLevelId. Both bulk paths call
 * delayDissconnection first and write nothing when checkDuplicateCards finds a card shared by two
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using DRAREREX.Data;
using DRAREREX.Misc;
using DRAREREX.Win32;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaController.Handler.Version3;
using MelsaNia.MelsaNiaController.Serial;
using MelsaNia.MelsaNiaController.Serial.Version37;
using MelsaNia.MelsaNiaRun.ConfigGeneration;
using MelsaNia.MelsaNiaRun.Controller;
using MelsaNia.MelsaNiaRun.DatabaseInterop;
using MelsaNia.MelsaNiaRun.Handler;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version37.Commands;
using MelsaNia.MelsaNiaRun.Objects.Version37.Events;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.ServerLink;
using MelsaNia.MelsaNiaRun.UsersStorage.Parser;
using JaldeRen;
using MelsaNia.MelsaNiaRun.KeyClient;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region find methods

        /// <summary>
        /// Inputs whose Number is null are the ones counted as badly configured; findAllInputs
        /// returns the complementary set, so together they cover every MELSANIA_INPUT child.
        /// </summary>
        private IEnumerable<BaseChild> findInputsWithBadConfig()
        {
            return findObjectsWithBadConfig("MELSANIA_INPUT");
        }

        private IEnumerable<BaseChild> findAllInputs()
        {
            return findAllObjects("MELSANIA_INPUT");
        }

        private IEnumerable<BaseChild> findAllZones()
        {
            return findAllObjects("MELSANIA_ZONE");
        }

        /// <summary>
        /// Returns the MELSANIA_IO16 children that have a number; the virtual-reader lookups below
        /// search only these, so virtual readers under an unnumbered IO16 are never found.
        /// </summary>
        private IEnumerable<BaseChild> findAllIoxWindas()
        {
            return findAllObjects("MELSANIA_IO16");
        }

        private IEnumerable<BaseChild> findAllOutputs()
        {
            return findAllObjects("MELSANIA_OUTPUT");
        }

        /// <summary>
        /// Lazy filter over _children: the query runs on each enumeration, so it reflects the list
        /// as it is then. Children with a null Number are left out, and findObjectsWithBadConfig
        /// returns exactly those.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number != null);
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number == null);
        }

        /// <summary>
        /// Returns the first child that is of type T with a matching IntellectId, or null when
        /// there is none, since List.Find yields null and the cast of null succeeds.
        /// </summary>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            return (T)_children.Find(ch => ch is T && ch.IntellectId == intellectId);
        }

        /// <summary>
        /// Matches on both type and id, because the same IntellectId can exist under different
        /// Intellect types.
        /// </summary>
        private BaseChild findChild(string intelType, string intelId)
        {
            return _children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        private Input findInputByAddress(int address)
        {
            return findObjectByAddress<Input>(address);
        }

        /// <summary>
        /// Physical readers are searched first; only when no Reader child has this number are the
        /// virtual readers of the numbered IO16 children searched, so a physical reader wins if
        /// both share an address.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            var retVal = findObjectByAddress<Reader>(address);
            if (retVal != null) return retVal;
            return findVirtualReaderByAddress(address);
        }

        /// <summary>
        /// Walks every numbered MELSANIA_IO16 child, casts it to IoxWinda, and returns the first
        /// virtual reader whose Number equals the address, or null.
        /// </summary>
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (var ch in findAllIoxWindas())
            {
                foreach (var virtualReader in ((IoxWinda)ch).VirtualReaders.Values)
                {
                    if (virtualReader.Number == address) return virtualReader;
                }
            }
            return null;
        }

        /// <summary>
        /// The explicit null check keeps children with no number from matching; the `as T` cast
        /// gives null when nothing is found.
        /// </summary>
        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            return _children.Find(ch => ch is T && ch.Number != null && ch.Number == address) as T;
        }

        /// <summary>
        /// Same walk as findVirtualReaderByAddress, but matching on IntellectId instead of the bus
        /// number.
        /// </summary>
        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (var ch in findAllIoxWindas())
            {
                foreach (var virtualReader in ((IoxWinda)ch).VirtualReaders.Values)
                {
                    if (virtualReader.IntellectId == intellectId) return virtualReader;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Collects IPv4 addresses of interfaces that are up and have at least one gateway, leaving
        /// out loopback; an interface with no gateway contributes nothing even if it has addresses.
        /// Returns an empty list when no interface qualifies.
        /// </summary>
        public static List<IPAddress> GetAllUsefullIpAdresses()
        {
            var retVal = new List<IPAddress>();
            foreach (var i in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (i.OperationalStatus != OperationalStatus.Up) continue;
                var properties = i.GetIPProperties();
                if (properties.GatewayAddresses.Count == 0) continue;
                foreach (var address in properties.UnicastAddresses)
                {
                    if (address.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) continue;
                    if (IPAddress.IsLoopback(address.Address)) continue;
                    retVal.Add(address.Address);
                }
            }
            return retVal;
        }

        #region DB methods

        /// <summary>
        /// Holiday changes replace the stored list through dbUpdateHolidays; a failure is logged
        /// and reported through the data holder's error message rather than rethrown to the caller.
        /// </summary>
        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            try
            {
                dbUpdateHolidays(newHolidays);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateHolidayError);
            }
        }

        /// <summary>
        /// A null old object means a new level, and a null new object means the level was removed,
        /// so the delete uses the old number; otherwise the new object overwrites the stored level.
        /// </summary>
        private void onLevelDynamic(UsersStorage.Level oldObj, UsersStorage.Level newObj)
        {
            try
            {
                if (oldObj == null)
                {
                    dbInsertLevel(newObj);
                    return;
                }
                if (newObj == null)
                {
                    dbDeleteLevel(oldObj.Number);
                    return;
                }
                dbUpdateLevel(newObj);
            }
            catch (Exception ex)
            {
                // Whichever side is non-null supplies the level number for the log line.
                var obj = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", obj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Same insert, delete and update dispatch as onLevelDynamic, but updateReaders runs after
        /// the database step so readers referring to the timezone are handled in every case.
        /// </summary>
        private void onTimeZoneDynamic(UsersStorage.Timezone objOld, UsersStorage.Timezone objNew)
        {
            try
            {
                if (objOld == null)
                {
                    dbInsertTimezone(objNew);
                }
                else if (objNew == null)
                {
                    dbDeleteTimezone(objOld.Number);
                }
                else
                {
                    dbUpdateTimezone(objNew);
                }
                updateReaders(objOld, objNew);
            }
            catch (Exception ex)
            {
                var obj = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", obj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})", Resources.UpdateTimezoneError, obj.ToNiceString()));
            }
        }

        /// <summary>
        /// On delete (objNew null), each reader whose _blockTimezoneId or _unBlockTimezoneId equals
        /// the removed number gets an update-object event clearing that parameter to an empty
        /// string; a reader referring to it in both gets two events. On insert or update, the first
        /// reader found referring to the timezone causes one write of 2001 to kdUpdateConf.extOpt,
        /// and the loop stops there.
        /// </summary>
        private void updateReaders(UsersStorage.Timezone objOld, UsersStorage.Timezone objNew)
        {
            if (objNew == null)
            {
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        var msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object> { { "_blockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }
                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        var msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object> { { "_unBlockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else
            {
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
                        reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// objOld null with objNew set is a creation, objNew null is a removal, both set is a
        /// change; obj picks whichever is present for the messages and the error log.
        /// </summary>
        private void onUserDynamic(UsersStorage.User objOld, UsersStorage.User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            var obj = objNew ?? objOld;
            DateTime begin = DateTime.Now;
            try
            {
                if (objNew == null)
                {
                    dbDeletePerson(objOld);
                    if (generatePersonUpdateEvent)
                    {
                        _dataHolder.SendInfoMessage(string.Format(Resources.PersonRemove, objOld.Name, objOld.Id));
                    }
                }
                else
                {
                    // Sent before the delete and reinsert so the connection is held during the
                    // write.
                    delayDissconnection(0);
                    // An update is done as delete then reinsert. With _fake_dynamic set and no
                    // forceWrite, an updated person is left as it is.
                    if (forceWrite || _dataHolder.SystemSettings.Value.GetParamAsInt32("_fake_dynamic") == 0)
                    {
                        dbDeletePerson(objNew);
                        dbInsertPerson(objNew);
                        if (generatePersonUpdateEvent)
                        {
                            _dataHolder.SendInfoMessage(string.Format((objOld == null) ? Resources.PersonCreate : Resources.PersonUpdate, obj.Name, obj.Id));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The operator error message is sent only when
                // GlobalOptions.SendCmdFailForUserUpdate is on; the log entry is always written.
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", obj.ToNiceString(), ex.ToString());
                if (GlobalOptions.SendCmdFailForUserUpdate)
                {
                    _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, obj.ToNiceString()));
                }
            }
            // Runs after the try/catch, so the duration is logged for failed updates as well.
            Program.Log.DebugFormat("onUserDynamic took {0}ms", (DateTime.Now - begin).TotalMilliseconds);
        }

        /// <summary>
        /// Full rebuild. Order matters: holidays first, then timezones and levels are cleared and
        /// the always/never rows reinserted, then all timezones are inserted before levels because
        /// level items carry database timezone ids. Persons are wiped last and rewritten by
        /// updatePersons, whose result becomes the return value.
        /// </summary>
        private bool sendAccounts()
        {
            delayDissconnection(0);
            // A duplicate card stops the load before any table is touched; the duplicates
            // themselves are reported inside checkDuplicateCards.
            if (!checkDuplicateCards()) return false;
            var start = DateTime.Now;
            try
            {
                dbUpdateHolidays(UsersStorage.SprParser.Get().IntellectHolidays);
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                dbInsertAlwaysNeverTimezonesAndLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);
                insertAllTimezones();
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);
                insertAllLevels();
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);
                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - start).TotalSeconds);
                return updatePersons();
            }
            catch (Exception ex)
            {
                // Any exception from a step aborts the remaining steps and returns false; rows
                // already changed by earlier steps stay as they are.
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                // The finally block logs the total time on success, failure and exception alike.
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Clears the same tables as sendAccounts but inserts nothing back, not even the
        /// always/never timezones and levels; holidays go through dbDeleteHolidays rather than
        /// being replaced.
        /// </summary>
        private bool clearAccounts()
        {
            delayDissconnection(0);
            var start = DateTime.Now;
            try
            {
                dbDeleteHolidays();
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);
                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - start).TotalSeconds);
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Works in two passes: first each timezone becomes a TimezoneSql holding preformatted
        /// value tuples, then the tuples are joined into at most three multi-row statements. A
        /// timezone whose hash code cannot be obtained is skipped completely, so none of its rows
        /// are written.
        /// </summary>
        private void insertAllTimezones()
        {
            var timezonesList = new List<TimezoneSql>();
            foreach (var obj in UsersStorage.SprParser.Get().IntellectTimeZones.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(obj, out hashCode))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", obj.Number);
                    continue;
                }
                var timezone = new TimezoneSql {Number = obj.Number, InsertIntervals = new List<string>()};
                foreach (var interval in obj.Intervals)
                {
                    // Tuple order follows the column list TimezoneId, Begin, End, Days used in the
                    // insert below; timeToString formats both times.
                    timezone.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})", obj.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
                }
                // The name is written as an empty string and the tag holds the hash code; this
                // tuple feeds the upsert that sets the tag on the rows inserted just above.
                timezone.UpdateHashCode = string.Format("({0},'',{1})", obj.Number, hashCode);
                timezonesList.Add(timezone);
            }
            var insertAxxTimezone = new StringBuilder();
            var insertAxxWeekScheduleItem = new StringBuilder();
            var updateAxxTimezone = new StringBuilder();
            foreach (var timezone in timezonesList)
            {
                insertAxxTimezone.AppendFormat("({0})", timezone.Number).Append(",");
                foreach (var interval in timezone.InsertIntervals)
                {
                    insertAxxWeekScheduleItem.Append(interval).Append(",");
                }
                updateAxxTimezone.Append(timezone.UpdateHashCode).Append(",");
            }
            // Each tuple was followed by a comma, so decrementing Length drops the last one.
            // Example: timezones 3 and 7 build "(3),(7)," which becomes "(3),(7)". An empty
            // builder means no timezone was kept, and the statement is skipped.
            if (insertAxxTimezone.Length > 0)
            {
                --insertAxxTimezone.Length;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", insertAxxTimezone.ToString()));
            }
            if (insertAxxWeekScheduleItem.Length > 0)
            {
                --insertAxxWeekScheduleItem.Length;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", insertAxxWeekScheduleItem.ToString()));
            }
            if (updateAxxTimezone.Length > 0)
            {
                --updateAxxTimezone.Length;
                // ON DUPLICATE KEY UPDATE only changes the tag, since the ids were inserted by the
                // first statement.
                dbExecNonQuery(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", updateAxxTimezone.ToString()));
            }
        }

        /// <summary>
        /// Builds rows for every access level in two forms: reader items (physical and virtual
        /// readers) and KONE lift items (group call types and floors). Both go to
        /// axxAccessLevelItem, filling different columns. Levels without a hash code are skipped,
        /// and an access point is skipped when its timezone has no database id or its target cannot
        /// be found.
        /// </summary>
        private void insertAllLevels()
        {
            // Virtual readers are added so the lookup below matches MELSANIA_VIRTUAL_READER access
            // points by type and id as well.
            var readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();
            var levelsList = new List<LevelSql>();
            foreach (var obj in UsersStorage.SprParser.Get().IntellectLevels.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForLevel(obj, out hashCode))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", obj.Number);
                    continue;
                }
                var level = new LevelSql
                {
                    Number = obj.Number,
                    InsertAccessLevelItems = new List<string>(),
                    InsertAccessLevelKoneItems = new List<string>()
                };
                foreach (var ap in obj.AccessPoints)
                {
                    int timezoneId;
                    if (!getDbTimezoneId(ap.TimeZone, out timezoneId)) continue;
                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        var reader = readers.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (reader == null) continue;
                        // Columns: level number, reader bus number, database timezone id, the
                        // reader's _pin parameter for UsePinCard, then arm and disarm flags as 1
                        // or 0.
                        level.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})",
                            obj.Number, reader.Number, timezoneId, reader.Parameters.GetParamAsInt32("_pin"),
                            ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));
                    }
                    else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        // KONE items need the _kone_group parameter to pick the group settings;
                        // without it, or without a matching call-type entry, the access point is
                        // dropped.
                        var groupNumberStr = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(groupNumberStr)) continue;
                        var koneGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(groupNumberStr);
                        if (koneGroupSettings == null || !koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_CT")) continue;
                        var child = koneGroupSettings["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);
                        if (child == null) continue;
                        var tmpPerm = child.GetParamAsInt32("_lifts");
                        // The permission word starts from the _lifts value, puts !ap.NotDownload
                        // into bit 30, then adds the passenger count shifted left by 8. Example: 2
                        // passengers add 2 << 8 = 512 to it.
                        tmpPerm = JaldeRen.BitUtils.SetBit(tmpPerm, 30, !ap.NotDownload);
                        var numPassengers = child.GetParamAsInt32("_number_passengers");
                        tmpPerm = tmpPerm + (numPassengers << 8);
                        // This assumes the group settings contain at least one
                        // MELSANIA_KONE_GROUP entry. If the list is empty, indexing [0] throws
                        // and the whole insertAllLevels call fails.
                        var readerAddres = getCallTypeReaderAddress(koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), child.GetParamAsInt32("_number"));
                        level.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})", obj.Number, readerAddres, timezoneId, tmpPerm));
                    }
                    else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                    {
                        var groupNumberStr = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(groupNumberStr)) continue;
                        var koneGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(groupNumberStr);
                        if (koneGroupSettings == null || !koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                        var child = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);
                        if (child == null) continue;
                        var readerAddres = getFloorReaderAddress(koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), child.GetParamAsInt32("_floor_id"));
                        int dataField = 0;
                        // Bit 0 carries the front side and bit 1 the rear side, taken from the
                        // floor settings.
                        dataField = JaldeRen.BitUtils.SetBit(dataField, 0, child.GetParamAsBool("_front_side_served"));
                        dataField = JaldeRen.BitUtils.SetBit(dataField, 1, child.GetParamAsBool("_rear_side_served"));
                        // Arm and Disarm narrow the served sides: Disarm alone clears the front
                        // bit, Arm alone clears the rear bit, and both or neither keep the
                        // settings as they are. Example: front and rear both served, Arm set and
                        // Disarm not, gives bits 0 only, a value of 1 before bit 29 is added.
                        if (!ap.Arm && ap.Disarm) dataField = JaldeRen.BitUtils.SetBit(dataField, 0, false);
                        if (ap.Arm && !ap.Disarm) dataField = JaldeRen.BitUtils.SetBit(dataField, 1, false);
                        // Bit 29 is filled from !ap.NotDownload, the same flag that CT items place
                        // in bit 30.
                        dataField = JaldeRen.BitUtils.SetBit(dataField, 29, !ap.NotDownload);

                        level.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                            obj.Number, readerAddres, timezoneId, dataField));
                    }
                }
                // Same name-empty, tag-hash tuple as for timezones, used for the upsert at the
                // end.
                level.UpdateHashCode = string.Format("({0},'',{1})", level.Number, hashCode);
                levelsList.Add(level);
            }
            var insertAxxAccessLevel = new StringBuilder();
            var insertAxxAccessLevelItem = new StringBuilder();
            var insertAxxAccessLevelKoneItem = new StringBuilder();
            var updateAxxAccessLevel = new StringBuilder();
            foreach (var level in levelsList)
            {
                insertAxxAccessLevel.AppendFormat("({0})", level.Number).Append(",");
                foreach (var item in level.InsertAccessLevelItems)
                {
                    insertAxxAccessLevelItem.Append(item).Append(",");
                }
                foreach (var item in level.InsertAccessLevelKoneItems)
                {
                    insertAxxAccessLevelKoneItem.Append(item).Append(",");
                }
                updateAxxAccessLevel.Append(level.UpdateHashCode).Append(",");
            }
            // Trailing commas are removed in the same way as in insertAllTimezones. The level ids
            // go in before their items, and an empty builder skips its statement.
            if (insertAxxAccessLevel.Length > 0)
            {
                --insertAxxAccessLevel.Length;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", insertAxxAccessLevel));
            }
            if (insertAxxAccessLevelItem.Length > 0)
            {
                --insertAxxAccessLevelItem.Length;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone", insertAxxAccessLevelItem));
            }
            if (insertAxxAccessLevelKoneItem.Length > 0)
            {
                --insertAxxAccessLevelKoneItem.Length;
                // KONE rows share axxAccessLevelItem with reader rows, but fill the PermissionKe
                // column instead of the PIN and arm/disarm columns.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe", insertAxxAccessLevelKoneItem));
            }
            if (updateAxxAccessLevel.Length > 0)
            {
                --updateAxxAccessLevel.Length;
                dbExecNonQuery(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", updateAxxAccessLevel));
            }
        }

        /// <summary>
        /// Keys each card on the (Code, Facility) pair; the first user seen with a pair becomes its
        /// owner. Every later holder of the same pair raises one CARD_DUPLICATE event naming both
        /// user ids, and this also applies to a user who lists the same card twice. The scan does
        /// not stop at the first clash, so all duplicates are reported in one pass, and false is
        /// returned if any was found.
        /// </summary>
        private bool checkDuplicateCards()
        {
            var ret = true;
            var cards = new Dictionary<Tuple<ulong, ulong>, string>();
            foreach (var user in UsersStorage.SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in user.Cards)
                {
                    string ownerId;
                    if (cards.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out ownerId))
                    {
                        var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", string.Format(Resources.CardDuplicate, user.Id, ownerId, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        ret = false;
                    }
                    else
                    {
                        cards[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Rewrites all unblocked persons: first every user becomes a UserSql with preformatted
        /// tuples, then the queue is drained in batches of `piece` users, each batch deleting and
        /// reinserting its persons, cards and level links. Returns true when there is nothing to
        /// write or when every batch ran, and false on a duplicate card or an exception.
        /// </summary>
        private bool updatePersons()
        {
            delayDissconnection(0);
            if (!checkDuplicateCards()) return false;
            var start = DateTime.Now;
            try
            {
                var usersList = new Queue<UserSql>();
                foreach (var spr in UsersStorage.SprParser.Get().IntellectUsers)
                {
                    var person = new UserSql();
                    // The key is escaped with MySqlHelper and wrapped in quotes, because it is
                    // placed straight into the IN list of the delete statements.
                    var deleteId = "'" + MySqlHelper.EscapeString(spr.Key) + "'";
                    person.DeleteId = deleteId;
                    // Blocked users are left out of the queue, so this pass neither deletes nor
                    // inserts them.
                    if (spr.Value.IsBlocked) continue;
                    int personId;
                    // Ids that do not parse as integers are logged and skipped, since axxPerson.Id
                    // takes the numeric value.
                    if(!int.TryParse(spr.Value.Id, out personId))
                    {
                        Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", spr.Value.Id);
                        continue;
                    }
                    var pinCode = getPinCode(spr.Value);
                    
                    person.InsertAxxPerson = string.Format("({0},{1},{2},{3})", personId,
                        dateTimeToString(spr.Value.Begin), dateTimeToString(spr.Value.Expired),
                        pinCode);
                    foreach (var c in spr.Value.Cards)
                    {
                        // Cards rejected by checkCard are not written, but the person is still
                        // inserted.
                        if (!checkCard(c)) continue;
                        person.InsertKdCards.Add(string.Format("({0},{1},{2})", c.Facility, c.Code, personId));
                    }
                    foreach (var l in spr.Value.Levels)
                    {
                        int levelId;
                        if (!getDbLevelId(l.Id, out levelId)) continue;
                        // Temporary levels carry their own begin and end dates; permanent ones
                        // store NULL in both columns.
                        if (l.Temporary)
                        {
                            person.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})", levelId, personId, dateTimeToString(l.Begin), dateTimeToString(l.End)));
                        }
                        else
                        {
                            person.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", levelId,
                                personId));
                        }
                    }
                    usersList.Enqueue(person);
                }
                if (usersList.Count < 1) return true;
                var piece = MIN_VIRTUAL_READER_NUMBER;
                // Ceiling division for the number of batches. Example: 5 users with a batch size
                // of 2 give (5 - 1) / 2 + 1 = 3 batches holding 2, 2 and 1 users; the Count check
                // in the inner loop stops the last batch early.
                var usersParts = (usersList.Count - 1) / piece + 1;
                for (int i = 0; i < usersParts; ++i)
                {
                    var deleteQ = new StringBuilder("(");
                    var insertAxxPersonQ = new StringBuilder();
                    var insertKdCardsQ = new StringBuilder();
                    var insertAxxPersonToAccessLevelQ = new StringBuilder();

                    for (int j = 0; j < piece && usersList.Count != 0; ++j)
                    {
                        var user = usersList.Dequeue();
                        deleteQ.Append(user.DeleteId).Append(',');
                        insertAxxPersonQ.Append(user.InsertAxxPerson).Append(',');
                        foreach (var card in user.InsertKdCards)
                        {
                            insertKdCardsQ.Append(card).Append(',');
                        }
                        foreach (var al in user.InsertAxxPersonToAccessLevel)
                        {
                            insertAxxPersonToAccessLevelQ.Append(al).Append(',');
                        }
                    }

                    // Each batch has at least one user, so deleteQ and insertAxxPersonQ always end
                    // in a comma to remove; deleteQ is then closed into "(…)" for the IN clause.
                    // The cards and levels builders may be empty, hence the length checks.
                    deleteQ.Length--;
                    deleteQ.Append(')');
                    insertAxxPersonQ.Length--;
                    if (insertKdCardsQ.Length > 0)
                        insertKdCardsQ.Length--;
                    if (insertAxxPersonToAccessLevelQ.Length > 0)
                        insertAxxPersonToAccessLevelQ.Length--;
                    using (var it = _dbConnection.CreateCommand())
                    {
                        // Card and level-link rows are deleted before the person rows, and the
                        // person rows are inserted before their cards and links, so child rows
                        // never point at a missing person.
                        it.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}", "kdCards",
                            "PersonId", deleteQ.ToString());
                        it.ExecuteNonQuery();
                        it.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                            "axxPerson2AccessLevel",
                            "PersonId", deleteQ.ToString());
                        it.ExecuteNonQuery();
                        it.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                            "axxPerson",
                            "Id",
                            deleteQ.ToString());
                        it.ExecuteNonQuery();
                        it.CommandText =
                            string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", "axxPerson",
                                "Id",
                                "Begin", "End",
                                "PinCode", insertAxxPersonQ);
                        it.ExecuteNonQuery();

                        if (insertKdCardsQ.Length > 0)
                        {
                            it.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}",
                                "kdCards", "cardPrx",
                                "cardNum",
                                "PersonId", insertKdCardsQ);
                            it.ExecuteNonQuery();
                        }

                        // Same emptiness test as for the cards above, done by converting the
                        // builder to a string.
                        if (!string.IsNullOrEmpty(insertAxxPersonToAccessLevelQ.ToString()))
                        {
                            it.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}",
                                "axxPerson2AccessLevel",
                                "AccessLevelId",
                                "PersonId",
                                "Begin", "End",
                                insertAxxPersonToAccessLevelQ);
                            it.ExecuteNonQuery();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                // Logs the time spent since after the duplicate check, on both success and
                // failure.
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Throttles event polling: ReadEventsAndUpdateStates runs only when more than 2 seconds
        /// have passed since the caller's stored time. The time is set after the read ends, so the
        /// gap is measured from the end of the previous read.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                var begin = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - begin).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Timezone ids are synced before level ids; if the first throws, the second is not
        /// attempted and false is returned.
        /// </summary>
        private bool syncIds()
        {
            try
            {
                dbSyncTimezoneIds();
                dbSyncLevelIds();
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to syncIds. Exception: {0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends a DelayDisconnectionPacket carrying the time as one byte; a null reply from
        /// executeCommand is treated as failure and logged at debug level. The callers in this file
        /// all pass 0 and ignore the returned flag.
        /// </summary>
        private bool delayDissconnection(int time)
        {
            var comm = new DelayDisconnectionPacket(1, (byte)time);
            if (executeCommand(comm, 3, _dataHolder.IsAllLogLevel) == null)
            {
                Program.Log.DebugFormat("Failed to delay disconnection for {0}s", time);
                return false;
            }
            Program.Log.DebugFormat("Disconnection delayed for {0}s", time);
            return true;
        }
        #endregion
    }
}
