/*
 * Holds the controller's helpers for four jobs: finding configured child objects, waiting for a
 * reply packet, applying live changes to the database, and the full account sync. Readers, inputs,
 * outputs, zones, IO16 boards with their virtual readers, and KONE group settings are all found by
 * filtering the controller's children or stored settings. The live-change handlers for holidays,
 * levels, timezones and persons write to the database and catch their own exceptions instead of
 * rethrowing. sendAccounts first runs checkDuplicateCards, then rebuilds holidays, timezones and
 * levels in that order, removes all persons and ends with updatePersons; clearAccounts only
 * removes. The bulk writers send one multi-row INSERT per table and call checkEvents between
 * statements, passing one lastReadEventsTime by ref.
 */
using DRAREREX;
using DRAREREX.Misc;
using DRAREREX.Misc.Configuration;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    /// <summary>
    /// Работа с контроллером
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Helper

        /// <summary>
        /// Загружаем ответ на пакет
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, 
                                            out List<Packet> newEvents)
        {
            // newEvents is always assigned, even on timeout, so a caller that gets null still
            // receives every event packet read while waiting.
            newEvents = new List<Packet>();

            // C# does not allow an out parameter inside a lambda, so the ForEach callback below
            // fills this local alias, which refers to the same list.
            List<Packet> newEventsTmp = newEvents;
            DateTime startReadResponseTime = DateTime.Now;
            while (true)
            {
                // The deadline is checked only at the top of the loop, so one ReadPackets call can
                // run past readResponseTimeout by up to readPacketTimeout.
                if ((DateTime.Now - startReadResponseTime).TotalMilliseconds > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }
                // Each pass reads whatever packets arrived within readPacketTimeout; an empty
                // batch just leads to the short sleep and another pass.
                List<Packet> packets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);

                if (packets.Count > 0)
                {

                    Packet foundPacket = null;

                    packets.ForEach((Packet packet) =>
                                        {
                                            // Packets with an empty Command cannot be event
                                            // packets, so they go straight to the sequence match.
                                            if (packet.Command.Count() != 0)
                                            {
                                                // Packets whose first command byte is 0x58 or 0x59
                                                // are set aside as events and never taken as the
                                                // reply, even if their Seq matches the request.
                                                if (packet.Command[0] == 0x58 ||
                                                    packet.Command[0] == 0x59)
                                                {
                                                    newEventsTmp.Add(packet);
                                                    return;
                                                }
                                            }
                                            // A reply is matched only by Seq. If one batch holds
                                            // several packets with that Seq, the last one read
                                            // wins, because foundPacket is overwritten.
                                            if (packet.Seq == request.Seq)
                                            {
                                                foundPacket = packet;
                                            }
                                        }
                         );

                    // A batch that holds only events or unrelated packets leaves foundPacket null,
                    // so the loop keeps waiting until the deadline.
                    if (foundPacket != null)
                    {
                        return foundPacket;
                    }
                }

                // The 1 ms sleep keeps the loop from spinning when ReadPackets returns at once.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Получение объекта из настроек
        /// </summary>
        /// <typeparam name="T">Тип объекта</typeparam>
        /// <param name="intellectId">Идентификатор</param>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            // Find returns null when nothing matches. Because T is constrained to BaseChild, the
            // cast of null to T gives null rather than throwing.
            return (T)_children.Find(ch => ch is T && ch.IntellectId == intellectId);
        }

        private BaseChild findChild(string intelType, string intelId)
        {
            // Unlike findChild<T>, this matches on the type name string, so it also finds children
            // that have no Number.
            return _children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "считыватель"
        /// </summary>
        /// <returns>Список объектов сервера интеллект</returns>
        private IEnumerable<BaseChild> findAllReaders()
        {
            return findAllObjects("MELSANIA_READER");
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "зоны"
        /// </summary>
        /// <returns>Список объектов сервера интеллект</returns>
        private IEnumerable<BaseChild> findAllZones()
        {
            return findAllObjects("MELSANIA_ZONE");
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "IO16"
        /// </summary>
        /// <returns>Список объектов сервера интеллект</returns>
        private IEnumerable<BaseChild> findAllIoxWindas()
        {
            return findAllObjects("MELSANIA_IO16");
        }

        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            // Only children with a Number count as configured. The result is a deferred LINQ
            // query, so each enumeration reads the current contents of _children.
            return _children.Where(child => child.IntellectType == objectType && child.Number.HasValue);
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "вход/выход"
        /// </summary>
        private IEnumerable<BaseChild> findAllInputs()
        {
            return findAllObjects("MELSANIA_INPUT");
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "считыватели" с плохим конфигом
        /// </summary>
        /// <returns>Список объектов сервера интеллект</returns>
        private IEnumerable<BaseChild> findReadersWithBadConfig()
        {
            return findObjectsWithBadConfig("MELSANIA_READER");
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "вход/выход" с плохим конфигом
        /// </summary>
        private IEnumerable<BaseChild> findInputsWithBadConfig()
        {
            return findObjectsWithBadConfig("MELSANIA_INPUT");
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            // This is the complement of findAllObjects for the same type: children of that type
            // with no Number.
            return _children.Where(child => child.IntellectType == objectType && !child.Number.HasValue);
        }

        /// <summary>
        /// Получить все объекты конечного устройства типа "выход"
        /// </summary>
        private IEnumerable<BaseChild> findAllOutputs()
        {
            return findAllObjects("MELSANIA_OUTPUT");
        }

        /// <summary>
        /// Найти считыватель по адресу
        /// </summary>
        /// <param name="address">Адрес</param>
        private BaseReader findReaderByAddress(int address)
        {
            // Physical readers are searched first, so a Reader and a virtual reader with the same
            // address resolve to the Reader. The match is on the Reader class, not on the
            // MELSANIA_READER type name.
            BaseReader reader = findObjectByAddress<Reader>(address);
            {
                if (reader != null)
                {
                    return reader;
                }
            }

            // Falls back to the virtual readers of the IO16 boards and returns null if no address
            // matches there either.
            return findVirtualReaderByAddress(address);
        }

        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (var io16 in findAllIoxWindas())
            {
                // The cast assumes every MELSANIA_IO16 child is an IoxWinda. Any other type throws
                // InvalidCastException.
                foreach (var reader in ((IoxWinda)io16).VirtualReaders.Values)
                {
                    // Returns the first match in the order boards and then their VirtualReaders
                    // values are enumerated; later readers with the same address are not reached.
                    if (reader.Number != null && reader.Number.Value == address)
                    {
                        return reader;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Найти вход/выход по адресу
        /// </summary>
        /// <param name="address">Адрес</param>
        private Input findInputByAddress(int address)
        {
            return findObjectByAddress<Input>(address);
        }

        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            // Number is nullable, so children without a Number never equal the address and are
            // skipped.
            return _children.Find(ch => (ch is T) && (ch.Number != null) && (ch.Number == address)) as T;
        }

        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (var io16 in findAllIoxWindas())
            {
                // Searches by IntellectId across all IO16 boards and returns the first hit. Like
                // the address search, it casts each board to IoxWinda.
                foreach (var reader in ((IoxWinda)io16).VirtualReaders.Values)
                {
                    if (reader.IntellectId == intellectId)
                    {
                        return reader;
                    }
                }
            }
            return null;
        }

        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            // Unlike findAllObjects, this builds a list when called, so later changes to the
            // boards are not reflected in it.
            List <BaseChild> childs = new List<BaseChild>();
            foreach(var io16 in findAllIoxWindas())
            {
                childs.AddRange(((IoxWinda)io16).VirtualReaders.Values);
            }
            return childs;
        }

        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            // The _kone_group parameter picks which stored KONE group settings to read; no group
            // configured means no KONE objects.
            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroup))
            {
                return new List<Msg>();
            }

            // Settings are grouped by object type name, such as MELSANIA_KONE_GROUP_CT or
            // MELSANIA_KONE_GROUP_FLOOR, each mapping to its list of messages.
            Dictionary<string, List<Msg>> settings = Storage.Inst.GetKoneGroupSettings(koneGroup);
            if (settings == null)
            {
                return new List<Msg>();
            }

            // A missing group, missing settings and a missing type all yield a new empty list, so
            // callers can enumerate without null checks.
            if (!settings.ContainsKey(objectType))
            {
                return new List<Msg>();
            }

            // Returns the list stored under that key. insertAllLevels wraps the result in a new
            // List before using it.
            return settings[objectType];
        }

        private IEnumerable<Msg> findAllKoneCTs()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_CT");
        }

        private IEnumerable<Msg> findAllKoneFloors()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_FLOOR");
        }

        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            // Holiday failures are logged and reported to the operator as an error message; the
            // exception goes no further.
            try
            {
                dbUpdateHolidays(newHolidays);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", ex);
                _dataHolder.SendErrorMessage(Resources.UpdateHolidayError);
            }
        }

        private void onLevelDynamic(Level oldObj, Level newObj)
        {
            try
            {
                // A null old object means the level was created, and a null new object means it
                // was removed. Both present means it was changed.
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
                // The log names whichever object is present, taking the new one first.
                var obj = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", obj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateLevelError);
            }
        }

        private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
        {
            try
            {
                // Same create, delete or update rule as onLevelDynamic, applied to timezones.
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

                // Runs only after the database step succeeds. If that step throws, the readers are
                // not touched.
                updateReaders(objOld, objNew);
            }
            catch (Exception ex)
            {
                var obj = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", obj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})", Resources.UpdateTimezoneError, obj.ToNiceString()));
            }
        }

        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            // A null objNew means the timezone was deleted. Any reader that refers to it by number
            // in _blockTimezoneId or _unBlockTimezoneId gets that parameter cleared through an
            // update-object event.
            if (objNew == null)
            {
                foreach (var reader in findAllReaders())
                {
                    // The block and unblock checks are separate, so a reader that uses the deleted
                    // timezone for both gets two update events.
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        Msg msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                        new Dictionary<string, object>() { { "_blockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }

                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        Msg msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                        new Dictionary<string, object>() { { "_unBlockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else
            {
                // Covers both create and update. As soon as any reader refers to the timezone, the
                // kdUpdateConf.extOpt field is set to 2001 once and the loop stops.
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
                        reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        return;
                    }
                }
            }
        }

        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            // obj is taken before the try so the error log can name the person whichever side is
            // null.
            var obj = objNew ?? objOld;
            DateTime startTime = DateTime.Now;
            try
            {
                // A null objNew means the person was removed. An info message is sent only when
                // generatePersonUpdateEvent is true.
                if (objNew == null)
                {
                    dbDeletePerson(objOld);
                    if (generatePersonUpdateEvent)
                        _dataHolder.SendInfoMessage(string.Format(Resources.PersonRemove, objOld.Name, objOld.Id));

                }
                else
                {
                    // The old record is removed before any insert, so an update is a delete
                    // followed by an insert. When _fake_dynamic is set and forceWrite is false,
                    // the person is left as it is.
                    if (forceWrite || _dataHolder.SystemSettings.Value.GetParamAsInt32("_fake_dynamic") == 0)
                    {
                        // The delete runs on objNew, so it is keyed by the new person data rather
                        // than objOld.
                        dbDeletePerson(objNew);
                        dbInsertPerson(objNew);
                        // PersonCreate is chosen when there was no old object and PersonUpdate
                        // otherwise, both filled with the new name and Id.
                        if (generatePersonUpdateEvent)
                            _dataHolder.SendInfoMessage(string.Format(
                            objOld == null ? Resources.PersonCreate : Resources.PersonUpdate, objNew.Name, objNew.Id));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged, but an operator error message is sent only when
                // GlobalOptions.SendCmdFailForUserUpdate is set.
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", obj.ToNiceString(), ex.ToString());
                if (GlobalOptions.SendCmdFailForUserUpdate)
                {
                    _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, obj.ToNiceString()));
                }
            }
            // Runs after the try/catch, so the duration is logged for failed calls too.
            Program.Log.DebugFormat("onUserDynamic took {0}ms", (DateTime.Now - startTime).TotalMilliseconds);
        }

        private bool sendAccounts()
        {
            // Duplicate cards stop the sync before the database is touched. Each duplicate has
            // already been reported as a CARD_DUPLICATE event.
            if (!checkDuplicateCards())
            {
                return false;
            }

            DateTime startTime = DateTime.Now;
            // One timestamp is passed by ref through every step, so checkEvents and the db helpers
            // all update and read the same last-read time.
            DateTime lastReadEventsTime = DateTime.Now; 
            try
            {
                // The order matters: old timezones and levels are deleted before the new ones are
                // inserted. Timezones go in before levels, because level items refer to timezone
                // ids through getDbTimezoneId.
                dbUpdateHolidays(SprParser.Get().IntellectHolidays);
                dbDeleteAllTimezones(ref lastReadEventsTime);
                dbDeleteAllLevels(ref lastReadEventsTime);
                dbInsertAlwaysNeverTimezonesAndLevels(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                insertAllTimezones(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - startTime).TotalSeconds);
                insertAllLevels(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - startTime).TotalSeconds);
                // All persons are removed only after levels are rebuilt; updatePersons then writes
                // them back and its result becomes the sync result.
                dbDeleteAllPersons(ref lastReadEventsTime);
                checkEvents(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                return updatePersons();
            }
            catch (Exception ex)
            {
                // Any exception in any step returns false and leaves the database wherever the
                // failed step stopped; no rollback is done here.
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex);
                return false;
            }
            finally
            {
                // The finally block logs the total time on success, failure and the early return
                // alike, except the duplicate-card return, which comes before the try.
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - startTime).TotalSeconds);
            }
        }

        private bool clearAccounts()
        {
            DateTime startTime = DateTime.Now;
            DateTime lastReadEventsTime = DateTime.Now;
            try
            {
                // Mirrors sendAccounts but inserts nothing. The extra checkEvents calls around the
                // person delete pass the shared timestamp between steps.
                dbDeleteHolidays();
                dbDeleteAllTimezones(ref lastReadEventsTime);
                dbDeleteAllLevels(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                checkEvents(ref lastReadEventsTime);
                dbDeleteAllPersons(ref lastReadEventsTime);
                checkEvents(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                // Returns true once every delete has finished without throwing; the caught
                // exception path returns false.
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex);
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - startTime).TotalSeconds);
            }
        }

        private void insertAllTimezones(ref DateTime lastReadEventsTime)
        {
            // Each timezone's SQL fragments are built first and joined into batched statements
            // afterwards.
            List<TimezoneSql> SqlValues = new List<TimezoneSql>();

            foreach (var timezone in SprParser.Get().IntellectTimeZones.Values)
            {
                int timezoneHash;
                // A timezone whose hash code cannot be found is skipped completely: no Id row, no
                // intervals and no tag.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(timezone, out timezoneHash))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", timezone.Number);
                    continue;
                }

                var sql = new TimezoneSql();
                sql.Number = timezone.Number;
                sql.InsertIntervals = new List<string>();

                // Each interval becomes one row tuple, so a timezone with no intervals still gets
                // its Id row but no schedule items.
                foreach (var interval in timezone.Intervals)
                {
                    sql.InsertIntervals.Add(
                        $"({timezone.Number} , {timeToString(interval.BeginTime)} , {timeToString(interval.EndTime)} , {interval.Day})"
                    );
                }

                // The hash goes into the tag column with an empty name; it is written later by an
                // upsert keyed on the timezone id.
                sql.UpdateHashCode = $"({timezone.Number},'',{timezoneHash})";

                SqlValues.Add(sql);
            }

            var insertTimezones = new StringBuilder();
            var insertWeekScheduleItems = new StringBuilder();
            var updateHashCodes = new StringBuilder();
            // Each fragment is followed by a comma. For timezones 3 and 5 the Id list becomes
            // "(3),(5)," and the last comma is removed before the statement is run.
            foreach (var sql in SqlValues)
            {
                insertTimezones.AppendFormat("({0})", sql.Number).Append(',');
                foreach (var item in sql.InsertIntervals)
                {
                    insertWeekScheduleItems.Append(item).Append(',');
                }
                updateHashCodes.Append(sql.UpdateHashCode).Append(',');
            }

            // checkEvents runs before the first statement and after each one, so long inserts are
            // broken up by event checks.
            checkEvents(ref lastReadEventsTime);

            if (insertTimezones.Length > 0)
            {
                // Shortening Length by one removes the trailing comma; the Length check above
                // makes sure there is one to remove.
                insertTimezones.Length -= 1;
                dbExecNonQuery(
                    $"INSERT INTO axxTimezone (Id) VALUES {insertTimezones.ToString()}");
                checkEvents(ref lastReadEventsTime);
            }

            if (insertWeekScheduleItems.Length > 0)
            {
                insertWeekScheduleItems.Length -= 1;
                dbExecNonQuery(
                    $"INSERT INTO axxWeekScheduleItem (TimezoneId, Begin, End, Days) VALUES {insertWeekScheduleItems.ToString()}");
                checkEvents(ref lastReadEventsTime);

            }

            if (updateHashCodes.Length > 0)
            {
                updateHashCodes.Length -= 1;
                // The Id rows already exist from the first insert, so the duplicate-key branch
                // applies and only tag changes; the empty name is used only if a row is missing.
                dbExecNonQuery(
                    $"INSERT INTO axxTimezone (id,name,tag) VALUES {updateHashCodes.ToString()} ON DUPLICATE KEY UPDATE tag = VALUES(tag)");
                checkEvents(ref lastReadEventsTime);
            }
        }


        private void insertAllLevels(ref DateTime lastReadEventsTime)
        {
            // Physical and virtual readers are put in one list so access points of either type can
            // be resolved by IntellectType and IntellectId.
            List<BaseChild> readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());
            List<Msg> KoneCTs = new List<Msg>(findAllKoneCTs());
            List<Msg> KoneFloors = new List<Msg>(findAllKoneFloors());

            List<LevelSql> SqlValues = new List<LevelSql>();

            foreach (var level in SprParser.Get().IntellectLevels.Values)
            {
                int levelHash;
                // Levels without a hash code are skipped entirely, just like timezones in
                // insertAllTimezones.
                if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHash))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                    continue;
                }

                var sql = new LevelSql();
                sql.Number = level.Number;
                sql.InsertAccessLevelItems = new List<string>();
                sql.InsertAccessLevelKoneItems = new List<string>();
                foreach (var accessPoint in level.AccessPoints)
                {
                    int timezonenNumber;
                    // An access point whose timezone has no database id is dropped; the level row
                    // itself is still written.
                    if (getDbTimezoneId(accessPoint.TimeZone, out timezonenNumber))
                    {
                        if (accessPoint.Type == "MELSANIA_READER" ||
                            accessPoint.Type == "MELSANIA_VIRTUAL_READER")
                        {
                            // The match needs both type and Id, so a physical and a virtual reader
                            // that share an Id are not mixed up.
                            var reader = readers.Find(r => r.IntellectType == accessPoint.Type &&
                                                           r.IntellectId == accessPoint.Id);
                            // Readers without a Number have no address to write and are skipped
                            // silently.
                            if (reader != null && reader.Number.HasValue)
                            {
                                // The last column takes the reader's _pin parameter read as an
                                // integer.
                                sql.InsertAccessLevelItems.Add(
                                    $"({level.Number}, {reader.Number}, {timezonenNumber}, {reader.Parameters.GetParamAsInt32("_pin")})"
                                );
                            }
                        }
                        else if (accessPoint.Type == "MELSANIA_KONE_GROUP_CT")
                        {
                            // The KONE settings are looked up again for each access point; each
                            // missing piece (group, settings, type list or matching SourceId)
                            // drops the item silently.
                            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                            if (!string.IsNullOrEmpty(koneGroup))
                            {
                                Dictionary<string, List<Msg>> dictSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
                                if (dictSettings != null)
                                {
                                    if (dictSettings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                                    {
                                        Msg setting = dictSettings["MELSANIA_KONE_GROUP_CT"].Find(c => c.SourceId == accessPoint.Id);
                                        if (setting != null)
                                        {
                                            // Starts from the configured _lifts value; bit 30 then
                                            // follows the inverse of NotDownload.
                                            int permissionKe = setting.GetParamAsInt32("_lifts");
                                            permissionKe = BitUtils.SetBit(permissionKe, 30, !accessPoint.NotDownload);
                                            int passengersNumber = setting.GetParamAsInt32("_number_passengers");
                                            // The passenger count is added after a shift of 8
                                            // bits. For example, 3 passengers adds 3 << 8 = 768 to
                                            // the value.
                                            permissionKe += (passengersNumber << 8);
                                            // This assumes the group settings always contain a
                                            // MELSANIA_KONE_GROUP entry with at least one item.
                                            // Otherwise the indexer throws and the whole sync
                                            // fails.
                                            int readerAddr = getCallTypeReaderAddress(
                                                dictSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                                                setting.GetParamAsInt32("_number"));
                                            // KONE items are kept apart from reader items because
                                            // they fill PermissionKe instead of UsePinCard.
                                            sql.InsertAccessLevelKoneItems.Add(
                                                $"({level.Number}, {readerAddr}, {timezonenNumber}, {permissionKe})");
                                        }
                                    }
                                }
                            }
                        }
                        else if (accessPoint.Type == "MELSANIA_KONE_GROUP_FLOOR")
                        {
                            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                            if (!string.IsNullOrEmpty(koneGroup))
                            {
                                Dictionary<string, List<Msg>> dictSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
                                if (dictSettings != null)
                                {
                                    if (dictSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                                    {
                                        Msg setting = dictSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(c => c.SourceId == accessPoint.Id);
                                        if (setting != null)
                                        {
                                            // The floor reader address comes from the group's
                                            // _number and the floor setting's _floor_id.
                                            int readerNumber = getFloorReaderAddress(
                                                dictSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                                                setting.GetParamAsInt32("_floor_id"));
                                            // Bit 0 takes the front-side setting and bit 1 the
                                            // rear-side setting.
                                            int permissionKe = 0;
                                            permissionKe = BitUtils.SetBit(permissionKe, 0, setting.GetParamAsBool("_front_side_served"));
                                            permissionKe = BitUtils.SetBit(permissionKe, 1, setting.GetParamAsBool("_rear_side_served"));
                                            // Only a Disarm flag clears bit 0, and only an Arm
                                            // flag clears bit 1. For example, both sides served
                                            // with Arm set and Disarm unset keeps just bit 0. Both
                                            // flags set, or neither, leaves both sides as
                                            // configured.
                                            if (!accessPoint.Arm && accessPoint.Disarm)
                                            {
                                                permissionKe = BitUtils.SetBit(permissionKe, 0, false);
                                            }
                                            if (accessPoint.Arm && !accessPoint.Disarm)
                                            {
                                                permissionKe = BitUtils.SetBit(permissionKe, 1, false);
                                            }
                                            // Floors use bit 29 for the inverse of NotDownload,
                                            // where call-type items use bit 30.
                                            permissionKe = BitUtils.SetBit(permissionKe, 29, !accessPoint.NotDownload);
                                            sql.InsertAccessLevelKoneItems.Add(
                                                $"({level.Number}, {readerNumber}, {timezonenNumber}, {permissionKe})");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Written even when no access point made it into the level, so such levels still
                // get their Id row and hash tag.
                sql.UpdateHashCode = $"({level.Number},'',{levelHash})";

                SqlValues.Add(sql);
            }

            var insertAccessLevel = new StringBuilder();
            var insertAccessLevelItem = new StringBuilder();
            var insertAccessLevelKoneItem = new StringBuilder();
            var updateHashCodes = new StringBuilder();
            // Same batching as insertAllTimezones: comma-separated tuples with the last comma
            // trimmed before each statement.
            foreach (var sql in SqlValues)
            {
                insertAccessLevel.AppendFormat("({0})", sql.Number).Append(',');
                foreach (var item in sql.InsertAccessLevelItems)
                {
                    insertAccessLevelItem.Append(item).Append(',');
                }
                foreach (var item in sql.InsertAccessLevelKoneItems)
                {
                    insertAccessLevelKoneItem.Append(item).Append(',');
                }
                updateHashCodes.Append(sql.UpdateHashCode).Append(',');
            }

            checkEvents(ref lastReadEventsTime);

            if (insertAccessLevel.Length > 0)
            {
                insertAccessLevel.Length -= 1;
                dbExecNonQuery(
                    $"INSERT INTO axxAccessLevel (Id) VALUES {insertAccessLevel}");
                checkEvents(ref lastReadEventsTime);
            }

            if (insertAccessLevelItem.Length > 0)
            {
                insertAccessLevelItem.Length -= 1;
                // Reader items and KONE items go to the same table in two statements, each naming
                // the columns it fills.
                dbExecNonQuery(
                    $"INSERT INTO axxAccessLevelItem (AccessLevelId, ReaderAddress, TimezoneId, UsePinCard) VALUES {insertAccessLevelItem}");
                checkEvents(ref lastReadEventsTime);
            }
            if (insertAccessLevelKoneItem.Length > 0)
            {
                insertAccessLevelKoneItem.Length -= 1;
                dbExecNonQuery(
                    $"INSERT INTO axxAccessLevelItem (AccessLevelId, ReaderAddress, TimezoneId, PermissionKe) VALUES {insertAccessLevelKoneItem}");
                checkEvents(ref lastReadEventsTime);
            }

            if (updateHashCodes.Length > 0)
            {
                updateHashCodes.Length -= 1;
                // Upserts the tag on the level rows inserted above, keyed by id; the empty name is
                // used only if a row is missing.
                dbExecNonQuery(string.Format(
                    "INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                    updateHashCodes.ToString()));
                checkEvents(ref lastReadEventsTime);
            }

        }

        /// <summary>
        /// Проверить наличие карт в разных ТД с одинаковыми номерами
        /// </summary>
        /// <returns>Если false, дальнейшая отправка ТД/ТЗ/уровней/карт не требуется</returns>
        private bool checkDuplicateCards()
        {
            // All users are scanned before returning, so every duplicate is reported rather than
            // only the first.
            bool checkPassed = true;
            // Ключ - (Код карты, код ТД), значение - идентификатор владельца карты
            Dictionary<Tuple<ulong, ulong>, string> cardsInfo = new Dictionary<Tuple<ulong, ulong>, string>();

            // Users are visited in the order of the IntellectUsers values; the first owner seen
            // for a code and facility pair counts as the original.
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in user.Cards)
                {
                    string info;
                    // The key is the pair of card Code and Facility. The same code under another
                    // facility is not a duplicate, but the same card listed twice for one user is.
                    if (cardsInfo.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out info))
                    {
                        // The event message carries both user ids with the facility and code, so
                        // an operator can find both owners.
                        Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", string.Format(Resources.CardDuplicate, user.Id, info, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        checkPassed = false;
                    }
                    else
                    {
                        // Only first occurrences are stored; a later duplicate never replaces the
                        // recorded owner.
                        cardsInfo[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                    }
                }
            }

            // False means at least one duplicate was found and events were sent; sendAccounts then
            // stops before any database change.
            return checkPassed;
        }
        #endregion // Helper
    }
}
