/*
 * Looks up this controller's child objects and keeps the controller database's holidays,
 * timezones, access levels, persons and cards in step with the data held by SprParser. The lookup
 * helpers filter the shared _children list by IntellectType, IntellectId or Number, and virtual
 * readers are searched inside each IoxWinda's VirtualReaders dictionary. The change handlers apply
 * one insert, update or delete per changed object, and they log and report failures instead of
 * throwing. sendAccounts does a full reload in a fixed order: holidays, clearing timezones and
 * levels, base rows, timezones, levels, and persons last. updatePersons refuses to write anything
 * while checkDuplicateCards finds a card held twice.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

using DebugForm;

using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.UsersStorage;
using DRAREREX.Misc;
using JaldeRen;
using DRAREREX.WebService;
using MySql.Data.MySqlClient;
using log4net;
using MySql.Data.Types;
using MelsaNia.MelsaNiaRun.Objects;
using Renci.SshNet;
using MelsaNia.MelsaNiaRun.Objects.Telepass;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Helpers

        /// <summary>
        /// Outputs are the children whose IntellectType is "MELSANIA_OUTPUT". As with
        /// findAllObjects, only those with a Number are returned.
        /// </summary>
        private IEnumerable<MelsaNia.MelsaNiaRun.Objects.BaseChild> findAllOutputs()
        {
            return this.findAllObjects("MELSANIA_OUTPUT");
        }

        /// <summary>
        /// Returns the children of the given type that have a Number. Those with a null Number go
        /// to findObjectsWithBadConfig instead, so the two methods split each type into disjoint
        /// sets. The result is a lazy LINQ query, so _children is read each time it is enumerated.
        /// </summary>
        private IEnumerable<MelsaNia.MelsaNiaRun.Objects.BaseChild> findAllObjects(string objectType)
        {
            return this._children.Where((child) => child.IntellectType == objectType && child.Number != null);
        }

        /// <summary>
        /// This is the complement of findAllObjects: children of the given type whose Number is
        /// null.
        /// </summary>
        private IEnumerable<MelsaNia.MelsaNiaRun.Objects.BaseChild> findObjectsWithBadConfig(string objectType)
        {
            return this._children.Where((child) => child.IntellectType == objectType && child.Number == null);
        }

        /// <summary>
        /// Returns the first child that is of type T and has the given IntellectId, or null when
        /// there is none. The `as T` cast always succeeds after the `is T` test in the predicate.
        /// </summary>
        private T findChild<T>(string intellectId) where T : MelsaNia.MelsaNiaRun.Objects.BaseChild
        {
            return this._children.Find((ch) => ch is T && ch.IntellectId == intellectId) as T;
        }

        /// <summary>
        /// Both the type string and the id must match. The result is null when no child matches.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Objects.BaseChild findChild(string intelType, string intelId)
        {
            return this._children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        /// <summary>
        /// Inputs are matched by comparing their Number with the address.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Objects.Input findInputByAddress(int address)
        {
            return this.findObjectByAddress<MelsaNia.MelsaNiaRun.Objects.Input>(address);
        }

        /// <summary>
        /// Physical Reader children are searched first. Virtual readers are searched only when no
        /// Reader has this Number, so a physical reader wins when both share an address.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Objects.BaseReader findReaderByAddress(int address)
        {
            var reader = this.findObjectByAddress<Reader>(address);
            if (reader != null) return reader;

            //поиск среди вирутальных считывателей
            return findVirtualReaderByAddress(address);
        }

        /// <summary>
        /// Walks every IoxWinda and each value in its VirtualReaders dictionary, and returns the
        /// first reader whose Number equals the address. Readers without a Number are skipped. The
        /// result is null when nothing matches or when there are no IoxWinda objects.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Objects.VirtualReader findVirtualReaderByAddress(int address)
        {
            var ioxWindas = this.findAllIoxWindas();

            foreach (var iox in ioxWindas)
            { // не важно из какого контроллера вирт. СКУД считыватель, потому что данные о времени разблокировки и дебаге для всех одинаковы
                var dictionary = ((MelsaNia.MelsaNiaRun.Objects.IoxWinda)iox).VirtualReaders;
                foreach (var vcs in dictionary.Values)
                {
                    if (vcs.Number.HasValue && vcs.Number.Value == address)
                        return vcs;
                }
            }

            return null;
        }

        /// <summary>
        /// Shared address lookup: the first child of type T whose non-null Number equals the
        /// address, or null.
        /// </summary>
        private T findObjectByAddress<T>(int address) where T : MelsaNia.MelsaNiaRun.Objects.BaseChild
        {
            return this._children.Find((ch) => ch is T && ch.Number != null && ch.Number == address) as T;
        }

        /// <summary>
        /// Same nested scan as findVirtualReaderByAddress, but matched by IntellectId. The first
        /// match across all IoxWinda objects is returned.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Objects.VirtualReader findVirtualReader(string intellectId)
        {
            var ioxWindas = this.findAllIoxWindas();
            foreach (var iox in ioxWindas)
            {
                foreach (var vr in ((MelsaNia.MelsaNiaRun.Objects.IoxWinda)iox).VirtualReaders.Values)
                {
                    if (vr.IntellectId == intellectId)
                        return vr;
                }
            }

            return null;
        }

        /// <summary>
        /// Static, so it uses no controller state. It returns the IPv4 unicast addresses of
        /// interfaces that are Up and have at least one gateway, leaving out loopback and IPv6
        /// addresses. The list is empty when no interface qualifies.
        /// </summary>
        public static List<System.Net.IPAddress> GetAllUsefullIpAdresses()
        {
            List<System.Net.IPAddress> usefullIps = new List<System.Net.IPAddress>();

            // Получаем массив сетевых интерфейсов
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface inter in interfaces)
            {
                if (inter.OperationalStatus != OperationalStatus.Up)
                    continue;

                IPInterfaceProperties properties = inter.GetIPProperties();
                // An interface with no gateway entries contributes no addresses, even if it is up.
                if (properties.GatewayAddresses.Count == 0)
                    continue;

                foreach (UnicastIPAddressInformation unicastIPAddressInformation in properties.UnicastAddresses)
                {
                    if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork
                        && !IPAddress.IsLoopback(unicastIPAddressInformation.Address))
                    {
                        usefullIps.Add(unicastIPAddressInformation.Address);
                    }
                }
            }

            return usefullIps;
        }

        #region Intellect Event Handlers

        /// <summary>
        /// Hands the full new holiday list to dbUpdateHolidays. A failure is logged and sent as a
        /// user-facing error message but is not rethrown, so the caller carries on.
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
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateHolidayError);
            }
        }

        /// <summary>
        /// The nulls choose the operation. A null oldObj means a new level to insert, a null newObj
        /// means a deletion by the old Number, and two objects mean an update with the new values.
        /// </summary>
        private void onLevelDynamic(Level oldObj, Level newObj)
        {
            try
            {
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
            catch (Exception ex)
            {
                // Whichever side is not null names the level in the log.
                var obj = newObj ?? oldObj;

                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", obj.Number, ex.ToString());

                _dataHolder.SendErrorMessage(Properties.Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Uses the same null convention as onLevelDynamic. Because updateReaders runs inside the
        /// same try block, its failures are also reported, with the timezone's description in the
        /// error message.
        /// </summary>
        private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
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
                // Runs only after the database step has succeeded. An exception there jumps to the
                // catch and skips the reader adjustment.
                updateReaders(objOld, objNew);
            }
            catch (Exception ex)
            {
                var obj = objNew ?? objOld;

                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", obj.Number, ex.ToString());

                _dataHolder.SendErrorMessage($"{Properties.Resources.UpdateTimezoneError} ({obj.ToNiceString()})");
            }
        }

        /// <summary>
        /// Всё, что здесь происходит, должно выполняться быстро, т.к. 
        /// <para>синхронно с этим срабатывает промежуточная обработка Intellect Manager'а</para>
        /// <para> В противном случае, если зависнет Intellect Manager, то дальше события выстрелят три раза подряд</para></summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            // When a timezone is deleted, each reader that references its number in
            // _blockTimezoneId or _unBlockTimezoneId gets an update event that sets that parameter
            // to an empty string. The two parameters are tested separately, so a reader that uses
            // the timezone for both gets two events.
            if (objNew == null)
            {
                foreach (var r in findAllReaders())
                {
                    if (r.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        var msg = CoreMessageHelper.GetUpdateObjectMessage(r.IntellectType, r.IntellectId, new Dictionary<string, object> { ["_blockTimezoneId"] = string.Empty });
                        _eventSender.SendEvent(msg);
                    }

                    if (r.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        var msg = CoreMessageHelper.GetUpdateObjectMessage(r.IntellectType, r.IntellectId, new Dictionary<string, object> { ["_unBlockTimezoneId"] = string.Empty });
                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else
            {
                // When a timezone is added or changed, the first reader found that references it
                // by either parameter triggers one write of 2001 to kdUpdateConf.extOpt, and the
                // method returns. At most one write is made, however many readers match.
                foreach (var r in findAllReaders())
                {
                    if (r.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number || r.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        //Tag = 2001 самый большой, раз он равен либо больше Tag axxUser, то контроллеру отправится весь справочник SprParser, обновление TZ
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// A null objNew deletes the person. Otherwise the person is deleted and re-inserted,
        /// unless the hash check below finds the controller copy already current. The elapsed time
        /// is logged at the end.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            // Whichever side is not null is used for ids and names in messages. For an update this
            // is the new user.
            var obj = objNew ?? objOld;

            DateTime start = DateTime.Now;
            try
            {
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
                    int personId;
                    // The skip check runs only when forceWrite is off, the id parses as an int,
                    // and the controller reported a hash for that id. For example, with id "42", a
                    // controller hash of 1234 and a computed hash of 1234, the method returns at
                    // once and writes nothing. That early return also bypasses the timing log at
                    // the end. If the hash cannot be computed, a warning is logged and the write
                    // still goes ahead.
                    if (!forceWrite && int.TryParse(objNew.Id, out personId) && _userIdsAndHashesFromController.ContainsKey(personId))
                    {
                        int userHashCode;
                        if (HashCodesCache.Get().GetHashCodeForUser(objNew, out userHashCode))
                        {
                            if (_userIdsAndHashesFromController[personId] == userHashCode)
                            {
                                Program.Log.DebugFormat("No need to update user {0}: the same hashcodes", objNew.Id);
                                return;
                            }
                        }
                        else
                        {
                            Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", obj.Id);
                        }
                    }

                    delayDissconnection();
                    //_fake_dynamic - добавлен для того, чтобы драйвер не обновлял сотрудников в контроллере при изменении их в основном интеллекте.
                    if (forceWrite || !_dataHolder.SystemSettings.Value.GetParamAsBool("_fake_dynamic"))
                    {
                        // An update is done as a delete followed by an insert, so new and changed
                        // users take the same path. If the insert returns false after the delete,
                        // only the FailUpdatePerson error is sent.
                        dbDeletePerson(objNew);
                        var res = dbInsertPerson(objNew);
                        if (res && generatePersonUpdateEvent)
                        {
                            // A null objOld picks the create wording; otherwise the update wording
                            // is used.
                            _dataHolder.SendInfoMessage(string.Format(objOld == null ? Properties.Resources.PersonCreate : Properties.Resources.PersonUpdate,
                                                                      obj.GetNameAndSurname(), obj.Id));
                        }
                        else if (!res)
                        {
                            _dataHolder.SendErrorMessage($"{Properties.Resources.FailUpdatePerson}: {obj.ToNiceString()}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", obj.ToNiceString(), ex.ToString());
                // The exception is always logged. The user-facing error is sent only when
                // GlobalOptions.SendCmdFailForUserUpdate is set.
                if (GlobalOptions.SendCmdFailForUserUpdate)
                {
                    _dataHolder.SendErrorMessage($"{Properties.Resources.FailUpdatePerson}: {obj.ToNiceString()}");
                }
            }
            // Calls of 3000 ms or less are logged at debug level; longer ones are warned about.
            // For example, 3500 ms gives a warning.
            var total = (DateTime.Now - start).TotalMilliseconds;
            if (total > 3000)
            {
                Program.Log.WarnFormat("onUserDynamic took {0}ms (user ID: {1}) - it's very long!!", total, obj.Id);
            }
            else
            {
                Program.Log.DebugFormat("onUserDynamic took {0}ms (user ID: {1})", total, obj.Id);
            }
        }

        #endregion

        #endregion

        #region setters

        /// <summary>
        /// Full reload. If any card is duplicated, it returns false before touching the database.
        /// Holidays are replaced first. Then all timezones and levels are deleted and the base rows
        /// from dbInsertAlwaysNeverTimezonesAndLevels are inserted. Timezones and then levels are
        /// rebuilt from SprParser, all persons are deleted, and the method returns updatePersons'
        /// result. Any exception gives false.
        /// </summary>
        private bool sendAccounts()
        {
            delayDissconnection();

            if (!checkDuplicateCards())
                return false;

            // A single start time is kept, so each progress log shows the seconds elapsed since
            // the start, not that step's own duration.
            var t = DateTime.Now;
            try
            {
                dbUpdateHolidays(SprParser.Get().IntellectHolidays);

                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                dbInsertAlwaysNeverTimezonesAndLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - t).TotalSeconds);

                insertAllTimezones();
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - t).TotalSeconds);

                insertAllLevels();
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - t).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - t).TotalSeconds);

                // updatePersons runs the duplicate-card check again before writing the persons.
                return updatePersons(SprParser.Get().IntellectUsers);
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - t).TotalSeconds);
            }

        }

        /// <summary>
        /// Performs the same deletions as sendAccounts without reloading anything. It makes no
        /// duplicate-card check and inserts no base timezone or level rows. It returns true only if
        /// every delete finished without an exception.
        /// </summary>
        private bool clearAccounts()
        {
            delayDissconnection();

            var t = DateTime.Now;
            try
            {
                dbDeleteHolidays();

                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - t).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - t).TotalSeconds);

                return true;
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - t).TotalSeconds);
            }
        }

        /// <summary>
        /// Builds three multi-row statements from SprParser's timezones: the axxTimezone ids, one
        /// axxWeekScheduleItem row per interval, and a final upsert that stores each timezone's
        /// hash in the tag column. A timezone whose hash cannot be obtained is left out of all
        /// three.
        /// </summary>
        private void insertAllTimezones()
        {
            var timesones = new List<TimezoneSql>();
            foreach (var tz in SprParser.Get().IntellectTimeZones.Values)
            {
                int tzHashCode;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out tzHashCode))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                    continue;
                }
                var item = new TimezoneSql();
                item.Number = tz.Number;
                item.InsertIntervals = new List<string>();
                foreach (var i in tz.Intervals)
                {
                    // Each interval becomes the tuple "(number , begin , end , day)", with the
                    // times formatted by timeToString.
                    item.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})", tz.Number, timeToString(i.BeginTime), timeToString(i.EndTime),
                        i.Day));
                }
                // Hash tuple for the closing upsert. For example, timezone 5 with hash 777 gives
                // "(5,'',777)".
                item.UpdateHashCode = string.Format("({0},'',{1})", tz.Number, tzHashCode);
                timesones.Add(item);
            }

            var inserAxxTimesoneTimezones = new StringBuilder();
            var inserAxxWeekScheduleItems = new StringBuilder();
            var updateHashCodes = new StringBuilder();
            foreach (var tr in timesones)
            {
                // Every tuple is followed by a comma. The trailing comma is removed below by
                // shortening the builder by one character.
                inserAxxTimesoneTimezones.AppendFormat("({0})", tr.Number).Append(",");
                foreach (var str in tr.InsertIntervals)
                {
                    inserAxxWeekScheduleItems.Append(str).Append(",");
                }
                updateHashCodes.Append(tr.UpdateHashCode).Append(",");
            }

            // Each statement is sent only when it has at least one tuple. With no timezones, no
            // statements are issued at all.
            if (inserAxxTimesoneTimezones.Length > 0) //remove the last comma if it exists
            {
                inserAxxTimesoneTimezones.Length--;

                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", inserAxxTimesoneTimezones.ToString()));
            }

            if (inserAxxWeekScheduleItems.Length > 0) //remove the last comma if it exists
            {
                inserAxxWeekScheduleItems.Length--;

                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", inserAxxWeekScheduleItems.ToString()));
            }

            if (updateHashCodes.Length > 0) //remove the last comma if it exists
            {
                updateHashCodes.Length--;

                // Runs after the plain insert of the same ids, so ON DUPLICATE KEY UPDATE finds
                // existing rows and only their tag changes.
                dbExecNonQuery(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} " +
                                             "ON DUPLICATE KEY UPDATE tag = VALUES(tag)", updateHashCodes.ToString()));
            }
        }

        /// <summary>
        /// Builds the access-level rows from SprParser's levels. Physical and virtual readers are
        /// pooled into one list. Each access point of a level with a known hash becomes a row, as
        /// long as its timezone maps to a database id. Reader points fill the pin and arm/disarm
        /// columns, while MELSANIA_KONE_GROUP_CT and MELSANIA_KONE_GROUP_FLOOR points fill
        /// PermissionKe.
        /// </summary>
        private void insertAllLevels()
        {
            List<BaseChild> allReaders = new List<BaseChild>(findAllReaders());
            allReaders.AddRange(findAllVirtualReaders());
            var koneCTs = findAllKoneCTs();
            var koneFloors = findAllKoneFloors();

            List<LevelSql> levels = new List<LevelSql>();
            foreach (var level in SprParser.Get().IntellectLevels.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                    continue;
                }
                var item = new LevelSql();
                item.Number = level.Number;
                item.InsertAccessLevelItems = new List<string>();
                //KONE
                item.InsertAccessLevelKoneItems = new List<string>();
                foreach (var ap in level.AccessPoints)
                {
                    int dbTimezoneId;
                    // An access point whose timezone getDbTimezoneId cannot resolve is dropped
                    // without a log entry.
                    if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                        continue;

                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        // Both type and id are compared because physical and virtual readers share
                        // allReaders. An access point with no matching reader adds no row.
                        var apReader = allReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (apReader != null)
                        {
                            // Tuple: level number, the reader's Number as its address, the
                            // database timezone id, the reader's _pin parameter, and 1 or 0 for
                            // Arm and for Disarm.
                            item.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})", level.Number, apReader.Number, dbTimezoneId, apReader.Parameters.GetParamAsInt32("_pin"),
                                ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));
                        }
                    }
                    else if(ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        //KONE
                        var kone_group_id = this._dataHolder.Params.Value.GetParam("_kone_group");

                        // Without a _kone_group parameter on this controller, such access points
                        // add nothing.
                        if (string.IsNullOrEmpty(kone_group_id) == false)
                        {
                            var kone_group_objects = Storage.Inst.GetKoneGroupSettings(kone_group_id);

                            // The group settings must exist and hold a MELSANIA_KONE_GROUP_CT
                            // list. The entry used is the one whose SourceId equals the access
                            // point id.
                            if (kone_group_objects != null && kone_group_objects.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                            {
                                var ct_message = kone_group_objects["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);

                                if (ct_message != null)
                                {
                                    // Bit 30 records NotDownload == false, and the passenger count
                                    // is added after being shifted left by 8. For example, _lifts
                                    // 5, NotDownload false and 3 passengers give 5 + 1073741824 +
                                    // 768 = 1073742597.
                                    int permission = ct_message.GetParamAsInt32("_lifts");

                                    permission = permission.SetBit(30, ap.NotDownload == false);

                                    int number_passengers = ct_message.GetParamAsInt32("_number_passengers");

                                    permission += (number_passengers << 8);

                                    // The first MELSANIA_KONE_GROUP entry is assumed to exist.
                                    // An empty list would throw and abort the whole level upload.
                                    var call_type_reader_address = getCallTypeReaderAddress(kone_group_objects["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct_message.GetParamAsInt32("_number"));

                                    item.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})", level.Number, call_type_reader_address, dbTimezoneId, permission));
                                }
                            }
                        }

                    }
                    else if(ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                    {
                        var kone_group_id = this._dataHolder.Params.Value.GetParam("_kone_group");

                        if (string.IsNullOrEmpty(kone_group_id) == false)
                        {
                            var kone_group_objects = Storage.Inst.GetKoneGroupSettings(kone_group_id);

                            if (kone_group_objects != null && kone_group_objects.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            {
                                var floor_msg = kone_group_objects["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);

                                if (floor_msg != null)
                                {
                                    // The address comes from the group's _number and the floor
                                    // entry's _floor_id, with the floor entry matched by SourceId
                                    // like the CT entry above.
                                    var floor_reader_address = getFloorReaderAddress(kone_group_objects["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor_msg.GetParamAsInt32("_floor_id"));

                                    // Bit 0 comes from _front_side_served and bit 1 from
                                    // _rear_side_served. Disarm-only clears the front bit and
                                    // Arm-only clears the rear bit, while both or neither keep the
                                    // settings. Bit 29 records NotDownload == false. For example,
                                    // with both sides served, Arm true, Disarm false and
                                    // NotDownload false, the value is 1 + 536870912 = 536870913.
                                    int floor_permission = 0;
                                    floor_permission = floor_permission.SetBit(0, floor_msg.GetParamAsBool("_front_side_served"));
                                    floor_permission = floor_permission.SetBit(1, floor_msg.GetParamAsBool("_rear_side_served"));

                                    if (ap.Arm == false && ap.Disarm == true)
                                    {
                                        floor_permission = floor_permission.SetBit(0, false);
                                    }

                                    if(ap.Arm == true && ap.Disarm == false)
                                    {
                                        floor_permission = floor_permission.SetBit(1, false);
                                    }

                                    floor_permission = floor_permission.SetBit(29, ap.NotDownload == false);

                                    item.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})", level.Number, floor_reader_address, dbTimezoneId, floor_permission));
                                }
                            }
                        }

                    }
                }
                // The hash tuple is produced even for a level that produced no item rows, so every
                // level with a hash gets an axxAccessLevel row.
                item.UpdateHashCode = string.Format("({0},'',{1})", item.Number, hashCode);
                levels.Add(item);
            }

            var insertAxxAccessLevels = new StringBuilder();
            var insertAxxAccessLevelItem = new StringBuilder();
            var insertAxxAccessLevelItemKone = new StringBuilder();

            var updateHashCodes = new StringBuilder();
            foreach (var item in levels)
            {
                insertAxxAccessLevels.AppendFormat("({0})", item.Number).Append(",");
                foreach (var str in item.InsertAccessLevelItems)
                {
                    insertAxxAccessLevelItem.Append(str).Append(",");
                }
                // KONE
                foreach (var str in item.InsertAccessLevelKoneItems)
                {
                    insertAxxAccessLevelItemKone.Append(str).Append(",");
                }
                updateHashCodes.Append(item.UpdateHashCode).Append(",");
            }

            if (insertAxxAccessLevels.Length > 0) //remove the last comma if it exists
            {
                insertAxxAccessLevels.Length--;

                // Level ids are inserted before any items. Reader items and the other items then
                // go in as separate INSERTs into the same table, because each fills different
                // columns.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", insertAxxAccessLevels));
            }

            if (insertAxxAccessLevelItem.Length > 0) //remove the last comma if it exists
            {
                insertAxxAccessLevelItem.Length--;

                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}",
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone", insertAxxAccessLevelItem));
            }

            if (insertAxxAccessLevelItemKone.Length > 0) //remove the last comma if it exists
            {
                insertAxxAccessLevelItemKone.Length--;

                // These rows set PermissionKe in place of the pin and arm/disarm columns. The
                // other columns get whatever the table assigns.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe", insertAxxAccessLevelItemKone));
            }

            if (updateHashCodes.Length > 0) //remove the last comma if it exists
            {
                updateHashCodes.Length--;

                // Upsert of the level hashes into tag, working as it does for timezones: the ids
                // were inserted above.
                dbExecNonQuery(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} " +
                                             "ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                    updateHashCodes.ToString()));
            }
        }

        /// <summary>
        /// Scans SprParser's users, not any map passed in by a caller. The (Code, Facility) pair is
        /// the key, and the first user seen with a pair keeps it. For example, if users 10 and 20
        /// both hold facility 1, code 555, whichever is reached second gets a CARD_DUPLICATE event
        /// naming the other. Scanning continues so that every duplicate is reported, then false is
        /// returned.
        /// </summary>
        private bool checkDuplicateCards()
        {
            bool noDuplicates = true;
            var allCards = new Dictionary<Tuple<ulong, ulong>, string>();
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in user.Cards)
                {
                    string userWithSuchCard;
                    if (allCards.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out userWithSuchCard))
                    {
                        var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", String.Format(Properties.Resources.CardDuplicate, user.Id, userWithSuchCard, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        noDuplicates = false;
                        continue;
                    }
                    allCards[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                }
            }
            return noDuplicates;
        }

        /// <summary>
        /// Обновляет в контроллере всех сотрудников. Для этого удаляет всех старых сотрудников и заново их заливает. Всё делается "ASAP"
        /// </summary>
        private bool updatePersons(System.Collections.Concurrent.ConcurrentDictionary<string, User> idToUsersMap)
        {
            delayDissconnection();

            if (!checkDuplicateCards())
                return false;

            var t = DateTime.Now;
            try
            {
                // Phase one turns each map entry into a UserSql holding a delete key and optional
                // insert tuples. Phase two sends them in batches.
                var usersSql = new Queue<UserSql>();

                //удаляем всех сотрудников и их карточки
                foreach (var user_pair in idToUsersMap)
                {
                    var userSql = new UserSql();
                    // The dictionary key is escaped with MySqlHelper.EscapeString and
                    // single-quoted for the DELETE ... IN lists. The inserted rows instead use the
                    // user's Id parsed as an int.
                    var id_string = "'" + MySqlHelper.EscapeString(user_pair.Key) + "'";

                    //удаляем также и заблокированных сотрудников
                    userSql.DeleteId = id_string;

                    // Blocked users get only a delete key, so they are removed without being
                    // re-inserted.
                    if (!user_pair.Value.IsBlocked)//добавляем только разешённых сотрудников
                    {
                        //добавляем нового сотрудника
                        int idd;
                        if (!int.TryParse(user_pair.Value.Id, out idd))
                        {
                            Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user_pair.Value.Id);
                            // Skipping here also skips the Enqueue below, so a user with a
                            // non-numeric Id is neither deleted nor inserted.
                            continue;
                        }

                        int userHashCode;
                        if (!HashCodesCache.Get().GetHashCodeForUser(user_pair.Value, out userHashCode))
                        {
                            Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}",  user_pair.Value.Id);
                            // A missing hash ends the whole update with false. No SQL has run yet,
                            // because every statement is executed in phase two.
                            return false;
                        }

                        // The tuple follows the column order of the axxPerson INSERT below: Id,
                        // Begin, End, PinCode, passMode, AccessCode, tag.
                        userSql.InsertAxxPerson = string.Format("({0},{1},{2},{3},{4},{5},{6})", idd.ToString(),
                                                                            dateTimeToString(user_pair.Value.Begin),
                                                                            dateTimeToString(user_pair.Value.Expired),
                                                                            getPinCode(user_pair.Value),
                                                                            getPassMode(user_pair.Value),
                                                                            getAccessCodeAsDbStr(user_pair.Value), 
                                                                            userHashCode);

                        //добавляем связь axxPerson и kdCards
                        foreach (var cd in user_pair.Value.Cards)
                        {
                            // Cards rejected by checkCard are left out, but the person is still
                            // inserted.
                            if (checkCard(cd) == false)
                            {
                                continue;
                            }
                            userSql.InsertKdCards.Add(string.Format("({0},{1},{2})", cd.Facility, cd.Code, idd.ToString()));
                        }

                        //добавляем уровень доступа сотрудника
                        foreach (var level in user_pair.Value.Levels)
                        {
                            int dbLevelId;
                            if (!getDbLevelId(level.Id, out dbLevelId))
                            {
                                continue;
                            }

                            // Temporary levels carry their own begin and end dates. Permanent
                            // levels are stored with NULL in both columns.
                            if (level.Temporary)
                            {
                                userSql.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})", dbLevelId, idd, dateTimeToString(level.Begin), dateTimeToString(level.End)));
                            }
                            else
                            {
                                userSql.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", dbLevelId, idd));
                            }
                        }
                    }
                    usersSql.Enqueue(userSql);
                }

                // An empty map returns true with nothing deleted.
                if (usersSql.Count < 1)
                {
                    return true;
                }

                //разбиваем запрос, чтобы количество результатов в одном подзапросе вида "IN (number1,number2,...)" было не больше maxN
                int maxN = 1000;
                // Ceiling division. For example, 2500 users give (2499 / 1000) + 1 = 3 batches of
                // 1000, 1000 and 500, and exactly 1000 users give 1 batch.
                int subqueriesNumber = (usersSql.Count - 1) / maxN + 1;
                for (int i = 0; i < subqueriesNumber; i++)
                {
                    //формируем запрос на удаление и вставку по очереди maxN сотрудников
                    var inString = new StringBuilder("(");
                    var insertAxxPerson = new StringBuilder();
                    var insertKdCard = new StringBuilder();
                    var insertAccLevel = new StringBuilder();
                    // The inner loop stops after maxN users or when the queue runs out, so only
                    // the last batch can be smaller.
                    for (int k = 0; k < maxN && usersSql.Count != 0; k++)
                    {
                        var temp = usersSql.Dequeue();
                        inString.Append(temp.DeleteId).Append(',');
                        if (!string.IsNullOrEmpty(temp.InsertAxxPerson))
                        {
                            insertAxxPerson.Append(temp.InsertAxxPerson).Append(',');
                        }
                        if (temp.InsertKdCards.Count > 0)
                        {
                            foreach (var card in temp.InsertKdCards)
                            {
                                insertKdCard.Append(card).Append(',');
                            }
                        }
                        if (temp.InsertAxxPersonToAccessLevel.Count > 0)
                        {
                            foreach (var a in temp.InsertAxxPersonToAccessLevel)
                            {
                                insertAccLevel.Append(a).Append(',');
                            }
                        }
                    }
                    // Every batch dequeues at least one user, so there is always a trailing comma
                    // to drop. For example, "('1','2'," becomes "('1','2')".
                    inString.Length -= 1;//remove the last comma
                    inString.Append(')');
                    if (insertAxxPerson.Length > 0) insertAxxPerson.Length -= 1;
                    if (insertKdCard.Length > 0) insertKdCard.Length -= 1;
                    if (insertAccLevel.Length > 0) insertAccLevel.Length -= 1;

                    // One command per batch carries all the statements, separated by semicolons.
                    // kdCards and axxPerson2AccessLevel rows are deleted before axxPerson, and the
                    // inserts follow the deletes.
                    using (var command = _dbConnection.CreateCommand())
                    {
                        command.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "kdCards", "PersonId", inString);
                        command.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "axxPerson2AccessLevel", "PersonId", inString);
                        command.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "axxPerson", "Id", inString);
                        if (insertAxxPerson.Length > 0)
                        {
                            command.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6},{7}) VALUES {8}; ",
                                "axxPerson", "Id", "Begin", "End", "PinCode", "passMode", "AccessCode", "tag", insertAxxPerson);
                        }
                        if (insertKdCard.Length > 0)
                        {
                            command.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}; ", "kdCards",
                                "cardPrx", "cardNum", "PersonId", insertKdCard);
                        }
                        if (insertAccLevel.Length > 0)
                        {
                            command.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5};",
                                "axxPerson2AccessLevel",
                                "AccessLevelId", "PersonId", "Begin", "End", insertAccLevel);
                        }

                        // An exception in any batch is caught below and gives false. Batches that
                        // already ran are not undone here.
                        command.ExecuteNonQuery();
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
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - t).TotalSeconds);
            }
        }

        /// <summary>
        /// Calls ReadEventsAndUpdateStates only when more than 2 seconds have passed since the
        /// caller's timestamp. The timestamp is updated through ref after the read finishes, so the
        /// gap is counted from the end of the last read. For example, with the last read at
        /// 10:00:00.0, a call at 10:00:01.5 does nothing and a call at 10:00:02.1 reads.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                var t = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - t).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }
        #endregion
    }
}
