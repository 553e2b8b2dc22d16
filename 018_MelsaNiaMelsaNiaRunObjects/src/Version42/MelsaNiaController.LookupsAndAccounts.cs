/*
 * Looks up the controller's child objects by type, id or numeric address, and writes the user
 * database (holidays, timezones, access levels, persons and cards) into the device's MySQL
 * database as batched multi-row SQL statements. The on*Dynamic handlers apply one insert, update
 * or delete at a time, catching and logging their own exceptions so a failed change never
 * propagates to the caller. sendAccounts does a full rebuild in a fixed order: duplicate-card
 * check, holidays, wipe and reinsert timezones, then levels, then wipe and rewrite persons via
 * updatePersons. Level rows carry device timezone ids and person rows carry device level ids, so
 * that order must be kept. clearAccounts performs only the wipe, and checkEvents throttles event
 * reading using a caller-held timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    /// Performs communication with a system that supports protocol and has dynamic objects (connects with MelsaNia).
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Private search methods
        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            // The Where is deferred, so _children is scanned each time the result is enumerated,
            // not when this method is called; a child counts as badly configured when it has the
            // requested type but no Number (address) at all.
            return _children.Where(child => child.IntellectType == objectType && child.Number == null);
        }

        private T findChild<T>(string intellectId) where T : BaseChild
        {
            // Matches on runtime type T and IntellectId only, ignoring IntellectType; the first
            // match in list order wins and null is returned when nothing matches, since the cast
            // after a successful match cannot fail.
            return _children.Find(ch => ch is T && ch.IntellectId == intellectId) as T;
        }

        //not cast like others
        private BaseChild findChild(string intelType, string intelId)
        {
            // Requires both the IntellectType string and the IntellectId to match; returns the
            // first such child as BaseChild, or null.
            return _children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        //Special search methods for enetred address parameters
        private Input findInputByAddress(int address)
        {
            // Only children of type Input held directly in _children are searched; unlike readers
            // there is no second lookup inside IoxWinda objects.
            return findObjectByAddress<Input>(address);
        }

        private BaseReader findReaderByAddress(int address)
        {
            // A physical Reader in _children takes precedence over a virtual reader with the same
            // address; null is returned only when neither search finds a match.
            var res = findObjectByAddress<Reader>(address);
            if (res != null)
            {
                return res;
            }

            return findVirtualReaderByAddress(address);
        }
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            // Walks the VirtualReaders dictionary of every IoxWinda in turn and returns the first
            // virtual reader whose Number equals the address; readers without a Number are
            // skipped, and null means no virtual reader has that address.
            foreach (IoxWinda iox in findAllIoxWindas())
            {
                foreach (VirtualReader vr in iox.VirtualReaders.Values)
                {
                    if (vr.Number != null && vr.Number == address)
                    {
                        return vr;
                    }
                }
            }

            return null;
        }

        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            // Number is nullable, so children that have no address never match; for example,
            // address 5 returns the first child that is a T and has Number 5, and null when none
            // does.
            return _children.Find(ch => ch is T &&
                ch.Number != null && ch.Number == address) as T;
        }

        private VirtualReader findVirtualReader(string intellectId)
        {
            // Same walk as findVirtualReaderByAddress, but keyed on IntellectId; the first virtual
            // reader with that id across all IoxWinda objects is returned, otherwise null.
            foreach (IoxWinda iox in findAllIoxWindas())
            {
                foreach (VirtualReader vr in iox.VirtualReaders.Values)
                {
                    if (vr.IntellectId == intellectId)
                    {
                        return vr;
                    }
                }
            }

            return null;
        }
        #endregion

        public static List<System.Net.IPAddress> GetAllUsefullIpAdresses()
        {
            // Collects IPv4, non-loopback unicast addresses of network interfaces that are up and
            // have at least one gateway; the list is empty when no interface qualifies.
            var result = new List<System.Net.IPAddress>();

            foreach (var iface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (iface.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up)
                    continue;
                var properties = iface.GetIPProperties();
                // Interfaces without any gateway address are left out entirely, even if they carry
                // valid IPv4 addresses.
                if (properties.GatewayAddresses.Count == 0)
                    continue; // Skip this device

                foreach (var addr in properties.UnicastAddresses)
                {
                    // IPv6 addresses are skipped, so only InterNetwork (IPv4) entries reach the
                    // result.
                    if (addr.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        continue;
                    }


                    if (System.Net.IPAddress.IsLoopback(addr.Address))
                    {
                        continue;
                    }

                    result.Add(addr.Address);
                }
            }
            return result;
        }
        #region Private Database Update Methods
        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            try
            {
                // The whole holiday list is handed to dbUpdateHolidays at once; any exception is
                // logged with its full text and reported as an error message instead of being
                // rethrown.
                dbUpdateHolidays(newHolidays);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", e.ToString());
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateHolidayError);
            }
        }
        private void onLevelDynamic(MelsaNia.MelsaNiaRun.UsersStorage.Level oldObj, MelsaNia.MelsaNiaRun.UsersStorage.Level newObj)
        {
            try
            {
                // The null pattern selects the operation: no old object means insert, no new
                // object means delete by the old number, and both present means update. The caller
                // must supply at least one non-null object, since the catch block reads Number
                // from whichever is set.
                if (oldObj == null)
                {
                    dbInsertLevel(newObj);
                }
                else if (newObj == null)
                {
                    dbDeleteLevel(oldObj.Number);
                }
                else
                {
                    dbUpdateLevel(newObj);
                }
            }
            catch (Exception e)
            {
                // The new object is preferred for logging, falling back to the old one on
                // deletion.
                var obj = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", obj.Number, e.ToString());
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateLevelError);
            }
        }

        private void onTimeZoneDynamic(MelsaNia.MelsaNiaRun.UsersStorage.Timezone objOld, MelsaNia.MelsaNiaRun.UsersStorage.Timezone objNew)
        {
            try
            {
                // Same insert/delete/update selection as for levels; reader parameters are then
                // adjusted by updateReaders, which runs only if the database step did not throw.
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
            catch (Exception e)
            {
                var obj = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", obj.Number, e.ToString());
                // The error text sent to the operator includes the timezone's readable form, taken
                // from the new object or, on deletion, the old one.
                _dataHolder.SendErrorMessage(
                    $"{Properties.Resources.UpdateTimezoneError} ({obj.ToNiceString()})");
            }
        }

        private void updateReaders(MelsaNia.MelsaNiaRun.UsersStorage.Timezone objOld, MelsaNia.MelsaNiaRun.UsersStorage.Timezone objNew)
        {
            // A deletion clears references to the removed timezone number on readers; any other
            // call, including an insert, takes the second branch and checks whether readers
            // reference the new timezone number.
            if (objNew == null)//deleting TZ
            {
                foreach (BaseChild br in findAllReaders())
                {
                    // Block and unblock references are checked separately, so one reader that uses
                    // the deleted timezone for both gets two update messages, each setting its
                    // parameter to an empty string.
                    if (br.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        Msg msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(br.IntellectType, br.IntellectId, new Dictionary<string, object>() { { "_blockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }

                    if (br.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        Msg msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(br.IntellectType, br.IntellectId, new Dictionary<string, object>() { { "_unBlockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else //updating TZ
            {
                foreach (BaseChild br in findAllReaders())
                {
                    // A reader matches when either its block or its unblock timezone equals the
                    // changed timezone number.
                    if (br.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
                        br.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        // The field is written once and the loop stops at the first referencing
                        // reader, so any number of matches causes a single database update; with
                        // no match nothing is written.
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        return;
                    }
                }
            }
        }

        private void onUserDynamic(MelsaNia.MelsaNiaRun.UsersStorage.User objOld, MelsaNia.MelsaNiaRun.UsersStorage.User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            // Used for messages and the timing log, preferring the new user and falling back to
            // the old one on deletion.
            var obj = objNew ?? objOld;
            var start = DateTime.Now;
            //Performing DB operations
            try
            {
                // A null new user means deletion: only the old user's rows are removed, and an
                // info message follows when generatePersonUpdateEvent is set.
                if (objNew == null)
                {
                    dbDeletePerson(objOld);

                    if (generatePersonUpdateEvent)
                    {
                        _dataHolder.SendInfoMessage(string.Format(Properties.Resources.PersonRemove, objOld.GetNameAndSurname(), objOld.Id));
                    }
                }
                else
                {
                    // Called before any person write on this path, with the same arguments as in
                    // sendAccounts; the deletion branch above does not make this call.
                    delayDissconnection(waitTime: 0, shouldStop: true);

                    // When the system setting _fake_dynamic is true and forceWrite is false,
                    // nothing is written for a create or update, and no message is sent.
                    if (forceWrite || !_dataHolder.SystemSettings.Value.GetParamAsBool("_fake_dynamic"))
                    {
                        // Deleting before inserting turns both create and update into a replace,
                        // so a stale row left for the same person cannot collide with the insert.
                        dbDeletePerson(objNew);

                        bool success = dbInsertPerson(objNew);
                        // On success the message text depends on whether an old user existed
                        // (update) or not (create); a failed insert always produces an error
                        // message, regardless of generatePersonUpdateEvent.
                        if (success && generatePersonUpdateEvent)
                        {
                            _dataHolder.SendInfoMessage(string.Format(
                            objOld == null ? Properties.Resources.PersonCreate : Properties.Resources.PersonUpdate,
                            obj.GetNameAndSurname(), obj.Id));
                        }
                        else if (!success)
                        {
                            _dataHolder.SendErrorMessage($"{Properties.Resources.FailUpdatePerson}: {obj.ToNiceString()}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", obj.ToNiceString(), e.ToString());
                // The exception is always logged, but the operator sees an error message only when
                // the global SendCmdFailForUserUpdate option is on.
                if (GlobalOptions.SendCmdFailForUserUpdate)
                {

                    _dataHolder.SendErrorMessage($"{Properties.Resources.FailUpdatePerson}: {obj.ToNiceString()}");
                }
            }

            var end = DateTime.Now;
            var msPassed = (end - start).TotalMilliseconds;
            // Durations above 3000 ms are logged as a warning and the method returns, skipping the
            // debug line; for example, 3500 ms gives a warning and 800 ms gives only a debug
            // entry.
            if (msPassed > 3000)//if an operation is very long
            {
                Program.Log.WarnFormat("onUserDynamic took {0}ms (user ID: {1}) - it's very long!!", msPassed, obj.Id);
                return;
            }
            Program.Log.DebugFormat("onUserDynamic took {0}ms (user ID: {1})", msPassed, obj.Id);
        }

        /// <summary>
        /// Send all persons, levels and timezones
        /// </summary>
        /// <returns>false if connection was dropped during send</returns>
        private bool sendAccounts()
        {
            delayDissconnection(waitTime: 0, shouldStop: true);//day connection will never be terminated until we finish sending

            // If any card is held by two people, nothing is written and false is returned;
            // updatePersons repeats the same check when reached.
            if (!checkDuplicateCards())
            {
                return false;
            }

            // Timing starts after the duplicate check, so the logged durations cover only the
            // database work.
            var start = DateTime.Now;
            try
            {
                //Holidays
                dbUpdateHolidays(UsersStorage.SprParser.Get().IntellectHolidays);

                // Existing timezones and levels are removed before the always/never entries are
                // inserted, and all of this happens before the parsed timezones and levels are
                // written.
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                dbInsertAlwaysNeverTimezonesAndLevels();

                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);

                // Timezones go in before levels because each level item row stores a device
                // timezone id resolved by getDbTimezoneId.
                insertAllTimezones();
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);
                insertAllLevels();
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);

                // All persons are deleted here, and updatePersons still deletes each batch's ids
                // before inserting them.
                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - start).TotalSeconds);

                // The overall result is whatever updatePersons returns; an exception anywhere in
                // the sequence gives false, and the finally block logs the total time in every
                // case.
                return updatePersons();
            }
            catch (Exception e)
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", e.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        private bool clearAccounts()
        {
            // Performs the same wipe as sendAccounts, but without a duplicate-card check, without
            // always/never entries and without reinserting anything; it returns true only if every
            // delete completed without an exception.
            delayDissconnection(waitTime: 0, shouldStop: true);//day connection will never be terminated until we finish sending

            var start = DateTime.Now;
            try
            {
                //Holidays
                dbDeleteHolidays();

                dbDeleteAllTimezones();
                dbDeleteAllLevels();

                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - start).TotalSeconds);

                return true;
            }
            catch (Exception e)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", e.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// inserts all timezones into db
        /// </summary>
        private void insertAllTimezones()
        {
            //we will split all data into this structures, so we can combine multiple insert queries into one
            var tzes = new List<TimezoneSql>();
            // Each parsed timezone becomes one TimezoneSql holding its id row, one row per
            // interval and a hash-tag row; timezones whose hash code cannot be obtained are logged
            // and left out of all three statements.
            foreach (MelsaNia.MelsaNiaRun.UsersStorage.Timezone tz in UsersStorage.SprParser.Get().IntellectTimeZones.Values)
            {
                int hash;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hash))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                    continue;
                }

                var sql = new TimezoneSql();
                sql.Number = tz.Number;
                sql.InsertIntervals = new List<string>();
                foreach (var interval in tz.Intervals)
                {
                    // Each interval row is (timezone number, begin, end, day), with the times
                    // formatted by timeToString; a timezone with no intervals still gets its id
                    // row and tag row.
                    sql.InsertIntervals.Add(
                        string.Format("({0} , {1} , {2} , {3})",
                        tz.Number,
                        timeToString(interval.BeginTime), timeToString(interval.EndTime),
                        interval.Day));
                }

                // The hash goes into the tag column with an empty name; for example, timezone 4
                // with hash 123 yields (4,'',123).
                sql.UpdateHashCode = string.Format("({0},'',{1})", tz.Number, hash);

                tzes.Add(sql);
            }

            var insertTimezones = new StringBuilder();
            var insertTimezones1 = new StringBuilder();
            var insertTimezones2 = new StringBuilder();
            foreach (var sql in tzes)
            {
                // Every fragment is followed by a comma that is trimmed before execution; for
                // example, timezones 3 and 4 give "(3),(4)," which becomes "(3),(4)".
                insertTimezones.AppendFormat("({0})", sql.Number).Append(",");

                foreach (var intervalQuery in sql.InsertIntervals)
                {
                    insertTimezones1.Append(intervalQuery).Append(",");
                }

                insertTimezones2.Append(sql.UpdateHashCode).Append(",");
            }

            // Each statement runs only when its builder is non-empty, so an empty timezone set
            // sends no SQL at all.
            if (insertTimezones.Length > 0)
            {
                insertTimezones.Length--;

                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", insertTimezones.ToString()));
            }
            if (insertTimezones1.Length > 0)
            {
                insertTimezones1.Length--;
                dbExecNonQuery(
                    string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxWeekScheduleItem",
                    "TimezoneId", "Begin", "End", "Days",
                    insertTimezones1.ToString()));
            }
            // The id rows already exist from the first insert, so ON DUPLICATE KEY UPDATE only
            // sets the tag on them rather than failing on the key.
            if (insertTimezones2.Length > 0)
            {
                insertTimezones2.Length--;
                dbExecNonQuery(string.Format(
                    "INSERT INTO {0} (id,name,tag) VALUES {1} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                   "axxTimezone", insertTimezones2.ToString()));
            }
        }

        /// <summary>
        /// inserts all access levels into db
        /// </summary>
        private void insertAllLevels()
        {
            // Physical and virtual readers are gathered into one list, so an access point of
            // either reader type is matched by type and id in a single Find.
            var ioxReaders = findAllReaders().Concat(findAllVirtualReaders()).ToList();

            findAllKoneCTs();
            findAllKoneFloors();

            var sqls1 = new List<LevelSql>();
            //combine all queries
            foreach (var level in UsersStorage.SprParser.Get().IntellectLevels.Values)
            {
                int hash;
                if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hash))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                    continue;
                }

                var sql = new LevelSql();
                sql.Number = level.Number;
                sql.InsertAccessLevelItems = new List<string>();
                sql.InsertAccessLevelKoneItems = new List<string>();
                // Access points whose timezone cannot be mapped to a device timezone id are
                // skipped, so every item row carries a resolved timezone.
                foreach (var ap in level.AccessPoints)
                {
                    int dbTimezoneId;
                    if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                    {
                        continue;
                    }

                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        // A reader or virtual reader that is not found produces no row; when
                        // found, the row stores its address, the _pin parameter and the arm and
                        // disarm flags as 1 or 0.
                        var readerOrVr = ioxReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (readerOrVr != null)
                        {
                            sql.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})",
                                                                            level.Number, readerOrVr.Number, dbTimezoneId,
                                                                            readerOrVr.Parameters.GetParamAsInt32("_pin"),
                                                                            ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));
                        }
                    }
                    else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        // Lift call-type items need the _kone_group parameter, group settings
                        // containing call-type entries, and an entry whose SourceId equals the
                        // access point id; if any of these is missing, no row is added.
                        var gr = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (!string.IsNullOrEmpty(gr))
                        {
                            var children = KONE.Storage.Inst.GetKoneGroupSettings(gr);
                            if (children != null && children.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                            {
                                var ct = children["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);
                                if (ct != null)
                                {

                                    var day1 = ct.GetParamAsInt32("_lifts");
                                    // The lift mask from _lifts gets one flag bit set from the
                                    // access point's NotDownload value.
                                    day1 = BitUtils.SetBit(day1, DEACTIVATE_DEBUG_MODE_AFTER, !ap.NotDownload);
                                    var day2 = ct.GetParamAsInt32("_number_passengers");

                                    // The passenger count is shifted into the bits from 8 upward;
                                    // ignoring the flag bit, _lifts 5 and 3 passengers give 5 + (3
                                    // << 8) = 773.
                                    day1 += day2 << 8;

                                    // The reader address is derived from the _number of the
                                    // group's first entry together with the call type's own
                                    // _number.
                                    var ctNumber = getCallTypeReaderAddress(children["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));
                                    sql.InsertAccessLevelKoneItems.Add(string.Format(
                                            "({0}, {1}, {2}, {3})", level.Number, ctNumber, dbTimezoneId, day1));

                                }
                            }
                        }
                    }
                    else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                    {
                        var gr = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (!string.IsNullOrEmpty(gr))
                        {
                            var children = KONE.Storage.Inst.GetKoneGroupSettings(gr);
                            if (children != null && children.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            {
                                var floor = children["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);
                                if (floor != null)
                                {

                                    // The floor address is derived from the group's first entry
                                    // number and the floor's _floor_id, in the same way as for
                                    // call types.
                                    var floor_number = getFloorReaderAddress(children["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
                                    int day1 = 0;
                                    //front side served
                                    day1 = BitUtils.SetBit(day1, 0, floor.GetParamAsBool("_front_side_served"));
                                    //rear side served
                                    day1 = BitUtils.SetBit(day1, 1, floor.GetParamAsBool("_rear_side_served"));
                                    //Checbox1 = близок контроллер (дает команду "-"="Arm")
                                    //Checbox2 = далек контроллер (дает команду "+"="Disarm")
                                    if (!ap.Arm && ap.Disarm)
                                    {
                                        day1 = BitUtils.SetBit(day1, 0, false);
                                    }
                                    if (ap.Arm && !ap.Disarm)
                                    {
                                        day1 = BitUtils.SetBit(day1, 1, false);
                                    }

                                    //Allow Remote Auth for DIR_FLOOR 29
                                    day1 = BitUtils.SetBit(day1, 29, !ap.NotDownload);

                                    // Lift rows carry only level, address, timezone and the packed
                                    // permission value, and are inserted separately from reader
                                    // rows.
                                    sql.InsertAccessLevelKoneItems.Add(string.Format(
                                            "({0}, {1}, {2}, {3})", level.Number, floor_number, dbTimezoneId, day1));

                                }
                            }
                        }
                    }
                }

                // The tag row is added even when the level ends up with no items, so the stored
                // hash always matches the parsed level.
                sql.UpdateHashCode = string.Format("({0},'',{1})", sql.Number, hash);

                sqls1.Add(sql);
            }

            // Same trailing-comma batching as for timezones, but reader items and lift items form
            // two separate inserts into axxAccessLevelItem because they fill different column
            // sets.
            var insertLevels = new StringBuilder();
            var insertLevelsItems = new StringBuilder();
            var insertLevelsKoneItems = new StringBuilder();
            var insertLevels1 = new StringBuilder();
            foreach (var sql in sqls1)
            {
                insertLevels.AppendFormat("({0})", sql.Number).Append(",");
                foreach (var item in sql.InsertAccessLevelItems)
                {
                    insertLevelsItems.Append(item).Append(",");
                }

                foreach (var item in sql.InsertAccessLevelKoneItems)
                {
                    insertLevelsKoneItems.Append(item).Append(",");
                }

                insertLevels1.Append(sql.UpdateHashCode).Append(",");
            }

            if (insertLevels.Length > 0)
            {
                insertLevels.Length--;
                // The StringBuilder is passed straight to string.Format, which uses its ToString.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", insertLevels));
            }
            if (insertLevelsItems.Length > 0)
            {
                insertLevelsItems.Length--;

                dbExecNonQuery(
                    string.Format(
                    "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}",
                    "axxAccessLevelItem",
                     "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone",
                     insertLevelsItems));
            }
            if (insertLevelsKoneItems.Length > 0)
            {
                insertLevelsKoneItems.Length--;

                dbExecNonQuery(
                    string.Format(
                    "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxAccessLevelItem",
                     "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                     insertLevelsKoneItems));
            }
            if (insertLevels1.Length > 0)
            {
                insertLevels1.Length--;
                // The level id rows already exist from the first insert, so this statement only
                // updates their tag with the hash.
                dbExecNonQuery(string.Format(
                    "INSERT INTO {0} (id,name,tag) VALUES {1} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                   "axxAccessLevel", insertLevels1.ToString()));
            }
        }

        private bool checkDuplicateCards()
        {
            bool retVal = true;
            // Maps each (Code, Facility) pair to the id of the first user seen holding it.
            var cardsperson = new Dictionary<Tuple<ulong, ulong>, string>();
            foreach (UsersStorage.User user in UsersStorage.SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in user.Cards)
                {
                    string prevPerson;
                    // Every later holder of a known card raises its own CARD_DUPLICATE event
                    // naming both users, and the scan continues so all duplicates are reported,
                    // including a card listed twice on the same user.
                    if (cardsperson.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out prevPerson))
                    {
                        var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", string.Format(Properties.Resources.CardDuplicate, user.Id, prevPerson, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        retVal = false;
                    }
                    else
                    {
                        cardsperson[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// Send updates for all persons
        /// </summary>
        /// <returns>false if connection was dropped during send</returns>
        private bool updatePersons()
        {
            // Can run on its own, so it repeats the connection delay and the duplicate check that
            // sendAccounts performs.
            delayDissconnection(waitTime: 0, shouldStop: true);//day connection will never be terminated until we finish sending
            if (!checkDuplicateCards())
            {
                return false;
            }
            var start = DateTime.Now;
            try
            {
                #region Insert/update accounts
                // One UserSql is queued per user, so each person's delete and insert fragments
                // stay together inside a batch.
                var sqls = new Queue<UserSql>();
                foreach (KeyValuePair<string, UsersStorage.User> pair in UsersStorage.SprParser.Get().IntellectUsers)
                {
                    var sql = new UserSql();

                    //Calculations for composing insert queries for persons
                    var wrappedId = "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(pair.Key) + "'";
                    // The id to delete comes from the dictionary key, escaped and quoted, while
                    // the inserted rows use the numeric Id parsed from the user object.
                    sql.DeleteId = wrappedId;

                    // Blocked users keep only their delete id, so their existing rows are removed
                    // and nothing is reinserted for them.
                    if (!pair.Value.IsBlocked)
                    {
                        int personId;
                        // A non-numeric Id skips the user before it is queued, so their existing
                        // rows are not deleted by this pass either.
                        if (!int.TryParse(pair.Value.Id, out personId))
                        {
                            Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", pair.Value.Id);
                            continue;
                        }

                        var pinCode = getPinCode(pair.Value);
                        var passMode = getPassMode(pair.Value);

                        // The person row holds id, validity begin and end, PIN code and pass mode.
                        sql.InsertAxxPerson = string.Format("({0},{1},{2},{3},{4})", personId,
                                                               dateTimeToString(pair.Value.Begin), dateTimeToString(pair.Value.Expired),
                                                               pinCode, passMode);

                        foreach (var card in pair.Value.Cards)
                        {
                            // Only cards accepted by checkCard are written, each as (facility,
                            // code, person id).
                            if (checkCard(card))
                            {
                                sql.InsertKdCards.Add(string.Format("({0},{1},{2})",
                                                                           card.Facility, card.Code, personId));
                            }
                        }

                        foreach (var lvl in pair.Value.Levels)
                        {
                            int lvlId;
                            // Levels that cannot be mapped to a device level id are dropped;
                            // temporary levels store their own begin and end, and permanent ones
                            // store NULL for both.
                            if (getDbLevelId(lvl.Id, out lvlId))
                            {
                                if (lvl.Temporary)
                                {
                                    sql.InsertAxxPersonToAccessLevel.Add(
                                        string.Format("({0},{1},{2},{3})",
                                        lvlId, personId,
                                        dateTimeToString(lvl.Begin), dateTimeToString(lvl.End)));
                                }
                                else
                                {
                                    sql.InsertAxxPersonToAccessLevel.Add(
                                        string.Format("({0},{1},NULL,NULL)",
                                        lvlId, personId));
                                }

                            }
                        }
                    }

                    sqls.Enqueue(sql);
                }

                // With no users queued, no statement is executed and true is returned.
                if (sqls.Count < 1)
                {
                    return true;
                }

                // Users are written in batches of portionSize to keep each command below the MySQL
                // packet limit; the iteration count is a ceiling division, so 250 users with a
                // portion of 100 would give 249 / 100 + 1 = 3 batches.
                int portionSize = MIN_VIRTUAL_READER_NUMBER;//to avoid Max Allowed MySql Packet size error
                int iterationCount = (sqls.Count - 1) / portionSize + 1;
                for (int i = 0; i < iterationCount; i++)
                {
                    //Joining multiple query calculations
                    var deleteBuilder = new StringBuilder("(");
                    var insertAxxPersonBuilder = new StringBuilder();
                    var insertKdCardsBuilder = new StringBuilder();
                    var insertAxxPerson2AccessLevelsBuilder = new StringBuilder();
                    // The inner loop stops when the portion is full or the queue is empty, so the
                    // last batch may be smaller.
                    for (int j = 0; j < portionSize && sqls.Count != 0; j++)
                    {
                        UserSql sql = sqls.Dequeue();
                        deleteBuilder.Append(sql.DeleteId).Append(',');

                        if (!string.IsNullOrEmpty(sql.InsertAxxPerson))
                        {
                            insertAxxPersonBuilder.Append(sql.InsertAxxPerson).Append(',');
                        }

                        if (sql.InsertKdCards.Count > 0)
                        {
                            foreach (string kdCard in sql.InsertKdCards)
                            {
                                insertKdCardsBuilder.Append(kdCard).Append(',');
                            }
                        }

                        if (sql.InsertAxxPersonToAccessLevel.Count > 0)
                        {
                            foreach (string lvl in sql.InsertAxxPersonToAccessLevel)
                            {
                                insertAxxPerson2AccessLevelsBuilder.Append(lvl).Append(',');
                            }
                        }
                    }

                    //Trimming trailing commas > 
                    deleteBuilder.Length--;
                    // The delete list always holds at least one id, because every queued user has
                    // a DeleteId, so after trimming it forms a valid list such as ('1','2').
                    deleteBuilder.Append(')');
                    if (insertAxxPersonBuilder.Length > 0)
                    {
                        insertAxxPersonBuilder.Length--;
                    }

                    if (insertKdCardsBuilder.Length > 0)
                    {
                        insertKdCardsBuilder.Length--;
                    }

                    if (insertAxxPerson2AccessLevelsBuilder.Length > 0)
                    {
                        insertAxxPerson2AccessLevelsBuilder.Length--;
                    }

                    //Executing queries
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        // Card and level-link rows are deleted before the person rows, then person
                        // rows are inserted before their cards and links, and all of it is sent as
                        // one multi-statement command per batch.
                        cmd.CommandText = string.Format(
                            "DELETE FROM {0} WHERE {1} IN {2}; ",
                            "kdCards", "PersonId", deleteBuilder.ToString());

                        cmd.CommandText += string.Format(
                            "DELETE FROM {0} WHERE {1} IN {2}; ",
                            "axxPerson2AccessLevel", "PersonId", deleteBuilder.ToString());

                        cmd.CommandText += string.Format(
                                "DELETE FROM {0} WHERE {1} IN {2}; ",
                                "axxPerson", "Id", deleteBuilder.ToString());

                        if (insertAxxPersonBuilder.Length > 0)
                        {
                            cmd.CommandText += string.Format(
                                 "INSERT INTO {0} ({1},{2},{3},{4},{5}) VALUES {6}; ",
                                 "axxPerson", "Id", "Begin", "End", "PinCode", "passMode", insertAxxPersonBuilder.ToString());
                        }

                        if (insertKdCardsBuilder.Length > 0)
                        {
                            cmd.CommandText += string.Format(
                                 "INSERT INTO {0} ({1},{2},{3}) VALUES {4}; ",
                                 "kdCards", "cardPrx", "cardNum", "PersonId", insertKdCardsBuilder.ToString());
                        }

                        if (insertAxxPerson2AccessLevelsBuilder.Length > 0)
                        {
                            cmd.CommandText += string.Format(
                                "INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5};",
                                "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End", insertAxxPerson2AccessLevelsBuilder.ToString());
                        }

                        cmd.ExecuteNonQuery();
                    }
                }
                #endregion

                return true;
            }
            catch (Exception e)
            {
                // Any failure is logged at info level and yields false; the finally block still
                // logs the elapsed time.
                Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", e.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }
        #endregion
        #region Private Database Update Methods

        /// <summary>
        /// Periodic timer
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            // Events are read only when more than two seconds have passed since the timestamp held
            // by the caller.
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                DateTime start = DateTime.Now;
                this.ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - start).TotalMilliseconds);
                // The timestamp is taken after reading, so the next two-second wait is measured
                // from the end of the read, and it reaches the caller through the ref parameter.
                lastReadEventsTime = DateTime.Now;
            }
        }

        #endregion
    }
}
