/*
 * Keeps the controller's MySQL tables for access levels, level items, time zones, persons, cards
 * and holidays in step with the levels, time zones and users held by UsersStorage.SprParser. Each
 * sync method reads an id-to-value map from a controller table and deletes ids that SprParser no
 * longer has. It then updates ids whose stored value differs from the HashCodesCache hash and
 * inserts ids the controller lacks. Most write methods build a list of SQL strings, which
 * dbExecNonQuery joins with semicolons and sends as one command over _dbConnection. The person map
 * _userIdsAndHashesFromController is loaded by dbSyncUserIds and kept current afterwards by
 * dbInsertPerson and dbDeletePerson.
 */
using MySql.Data.MySqlClient;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
  public partial class MelsaNiaController
  {
    /// <summary>
    /// Removes an access level together with its rows in the item and person-link tables, all sent
    /// as one batched command.
    /// </summary>
    private void dbDeleteLevel(int levelId)
    {
      List<string> queries = new List<string>();

      // DELETE LEVEL
      queries.Add(String.Format("DELETE FROM {0} WHERE {1} = {2}", 
        "axxAccessLevelItem",
        "AccessLevelId",
        levelId));

      // Child rows go before the axxAccessLevel row itself, so no item or person link is left
      // pointing at a level id that no longer exists.
      queries.Add(String.Format("DELETE FROM {0} WHERE {1} = {2}", 
        "axxPerson2AccessLevel",
        "AccessLevelId",
        levelId));

      queries.Add(String.Format("DELETE FROM {0} WHERE {1} = {2}", 
        "axxAccessLevel",
        "Id", 
        levelId));
      
      dbExecNonQuery(queries);
    }

    /// <summary>
    /// Inserts a level row, its items and its hash tag; nothing is written if no hash can be
    /// computed for the level.
    /// </summary>
    private void dbInsertLevel(Level level)
    {
      int levelHash;
      // The hash is stored in the tag column, and dbSyncLevelIds compares that column with a fresh
      // hash to decide whether the level must be rewritten.
      if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHash))
      {
        Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
        return;
      }

      List<string> queries = new List<string>();
      // ADD LEVEL
      queries.Add(String.Format("INSERT INTO {0} ({1}) VALUES ({2})", 
        "axxAccessLevel", 
        "Id", 
        level.Number));

      queries.AddRange(getDbInsertAccessLevelItems(level));

      // The tag is written after the items, inside the same batch as the inserts, so the level row
      // exists before it is updated.
      queries.Add(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
        "axxAccessLevel",
        "tag",
        levelHash,
        "Id",
        level.Number));

      dbExecNonQuery(queries);
    }

    /// <summary>
    /// Unlike dbInsertLevel, this keeps the axxAccessLevel row and replaces only its items and tag.
    /// </summary>
    private void dbUpdateLevel(Level level)
    {
      int levelHash;
      if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHash))
      {
        Program.Log.WarnFormat("Failed to update access level. Level: {0}", level.Number);
        return;
      }

      List<string> queries = new List<string>();
      // All old items are dropped first, so an access point removed from the level does not
      // survive the update.
      queries.Add(String.Format("DELETE FROM {0} WHERE {1} = {2}", 
        "axxAccessLevelItem",
        "AccessLevelId",
        level.Number));

      queries.AddRange(getDbInsertAccessLevelItems(level));

      queries.Add(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
        "axxAccessLevel",
        "tag",
        levelHash,
        "Id",
        level.Number));

      dbExecNonQuery(queries);
    }

    /// <summary>
    /// Turns each access point of the level into an axxAccessLevelItem INSERT string. Points whose
    /// time zone cannot be mapped, or whose reader or group entry cannot be found, are skipped
    /// without error, so the result can be shorter than level.AccessPoints or empty.
    /// </summary>
    private List<string> getDbInsertAccessLevelItems(Level level)
    {
      List<string> queries = new List<string>();
      // Plain and virtual readers are merged into one list so a single Find can match either type
      // by IntellectType and IntellectId.
      List<BaseChild> allReaders = new List<BaseChild>();
      allReaders.AddRange(findAllReaders());
      allReaders.AddRange(findAllVirtualReaders());
      findAllKoneCTs();
      findAllKoneFloors();

      foreach (Level.AccessPoint ap in level.AccessPoints)
      {
        int dbTimezoneId;
        // getDbTimezoneId maps -1 and -2 to the always and never numbers; any other id must exist
        // in SprParser's time zones.
        if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
          continue;

        if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
        {
          BaseChild found = allReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
          if (found == null)
            continue;

          // For readers, ReaderAddress is the reader's Number, UsePinCard comes from its "_pin"
          // parameter, and the arm and disarm flags become 1 or 0.
          queries.Add(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
            //axxAccessLevelItem
            "axxAccessLevelItem",
            "AccessLevelId",
            "ReaderAddress",
            "TimezoneId", 
            "UsePinCard",
            "PermmisionToArmZone",
            "PermmisionToDisarmZone",
            
            level.Number, found.Number, dbTimezoneId, found.Parameters.GetParamAsInt32("_pin"), ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));

          continue;
        }
        else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
        {
          // Both group branches need the controller's "_kone_group" parameter; without it these
          // access points are silently dropped.
          string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
          if (string.IsNullOrEmpty(koneGroup))
            continue;

          Dictionary<string, List<Msg>> kone = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(koneGroup);
          if (kone == null || kone.ContainsKey("MELSANIA_KONE_GROUP_CT") == false)
            continue;

          // The group call-type entry is matched on SourceId equal to the access point's Id.
          Msg found = kone["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);
          if (found == null)
            continue;

          // The "_lifts" value is the starting flag word, and bit 30 follows the inverse of
          // ap.NotDownload.
          var flags = found.GetParamAsInt32("_lifts");
          flags = flags.SetBit(30, !ap.NotDownload);

          var numPassengers = found.GetParamAsInt32("_number_passengers");
          // The passenger count is added from bit 8 upward; for example, 4 passengers add 4 << 8 =
          // 1024 to the flags.
          flags = flags + (numPassengers << 8);

          // The reader address is derived from the group's "_number" (first entry under
          // "MELSANIA_KONE_GROUP") and the call-type entry's "_number".
          var address = getCallTypeReaderAddress(kone["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), found.GetParamAsInt32("_number"));
          queries.Add(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
            //axxAccessLevelItem
            "axxAccessLevelItem",
            "AccessLevelId",
            "ReaderAddress",
            "TimezoneId", 
            "PermissionKe",
            
            level.Number, address, dbTimezoneId, flags));
        }
        else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
        {
          string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
          if (string.IsNullOrEmpty(koneGroup))
            continue;

          Dictionary<string, List<Msg>> kone = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(koneGroup);
          if (kone == null || kone.ContainsKey("MELSANIA_KONE_GROUP_FLOOR") == false)
            continue;

          Msg found = kone["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);
          if (found == null)
            continue;

          // For floors, the address comes from the group number and the entry's "_floor_id"
          // instead of its "_number".
          var address = getFloorReaderAddress(kone["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), found.GetParamAsInt32("_floor_id"));
          var flags = 0;
          // The side bits start from the floor's front-served and rear-served settings.
          flags = flags.SetBit(0, found.GetParamAsBool("_front_side_served"));
          flags = flags.SetBit(1, found.GetParamAsBool("_rear_side_served"));
          
          // An arm-only point clears bit 1 and a disarm-only point clears bit 0; when both or
          // neither flag is set, the side bits stay as read. For example, both sides served and
          // Arm only gives 1 before bit 29 is applied.
          if (!ap.Arm && ap.Disarm)
            flags = flags.SetBit(0, false);
          if (ap.Arm && !ap.Disarm)
            flags = flags.SetBit(1, false);
          
          flags = flags.SetBit(29, !ap.NotDownload);
          
          queries.Add(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
            //axxAccessLevelItem
            "axxAccessLevelItem",
            "AccessLevelId",
            "ReaderAddress",
            "TimezoneId",
            "PermissionKe",
            
            level.Number, address, dbTimezoneId, flags));
        }
      }
      return queries;
    }

    /// <summary>
    /// Returns false with -1 when the id is neither a special value nor known to SprParser;
    /// otherwise ordinary ids pass through unchanged.
    /// </summary>
    private bool getDbTimezoneId(int timezoneId, out int dbTimezoneId)
    {
      switch (timezoneId)
      {
          // never
        case -2:
          dbTimezoneId = NEVER_NUMBER;
          return true;
          // always
        case -1:
          dbTimezoneId = ALWAYS_NUMBER;
          return true;
      }

      if (!UsersStorage.SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
      {
        dbTimezoneId = -1;
        return false;
      }

      dbTimezoneId = timezoneId;
      return true;
    }

    /// <summary>
    /// Clears cards and person links before the person table and logs how many seconds it took.
    /// </summary>
    private void dbDeleteAllPersons()
    {
      DateTime date = DateTime.Now;

      dbFastClearTable("kdCards");
      dbFastClearTable("axxPerson2AccessLevel");
      dbFastClearTable("axxPerson");

      Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - date).TotalSeconds);
    }

    /// <summary>
    /// Remove all records from table by using limited LIMIT queries
    /// </summary>
    private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
    {
      // Deletes in chunks of deleteRowsPerRequest until a chunk removes fewer rows. For example,
      // 120000 rows take chunks of 50000, 50000 and 20000; exactly 100000 rows need a third query
      // that removes 0.
      string query = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
      int rowsAffected;
      do
      {
        rowsAffected = dbExecNonQuery(query);
      } while (rowsAffected == deleteRowsPerRequest);
    }

    /// <summary>
    /// Returns true for blocked users without writing anything, so callers count them as handled.
    /// Returns false when the id is not an int or no hash is available.
    /// </summary>
    private bool dbInsertPerson(User user)
    {
      if (user.IsBlocked)
        return true;

      var userIdAsInt = 0;
      if (!int.TryParse(user.Id, out userIdAsInt))
      {
        Program.Log.WarnFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
        return false;
      }

      var userHash = 0;
      if (!HashCodesCache.Get().GetHashCodeForUser(user, out userHash))
      {
        Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", user.Id);
        return false;
      }

      List<string> queries = new List<string>();
      // Begin and End go through dateTimeToString, so a null date becomes SQL NULL. AccessCode is
      // either a number or NULL from getAccessCodeAsDbStr.
      queries.Add(String.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6},{7}) VALUES ({8},{9},{10},{11},{12},{13},{14})",
            //axxPerson
            "axxPerson",
            "Id",
            "Begin",
            "End",
            "PinCode",
            "passMode",
            "AccessCode",
            "tag",
            
            userIdAsInt, dateTimeToString(user.Begin), dateTimeToString(user.Expired), getPinCode(user), getPassMode(user), getAccessCodeAsDbStr(user), userHash));

      // Cards are linked by PersonId; checkCard returns true, so every card gets a row.
      foreach (User.Card c in user.Cards)
        if (checkCard(c))
          queries.Add(String.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})",
            //kdCards
            "kdCards",
            "cardPrx",
            "cardNum",
            "PersonId",
            
            c.Facility, c.Code, userIdAsInt));
      
      foreach (User.LevelInfo l in user.Levels)
      {
        int dbLevelId;
        // Levels that getDbLevelId cannot map are skipped, so the person is still inserted with
        // the remaining links.
        if (!getDbLevelId(l.Id, out dbLevelId))
          continue;

        // Temporary levels carry their own Begin and End window; permanent ones use a link row
        // without dates.
        if (l.Temporary)
        {
          queries.Add(String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
            //axxPerson2AccessLevel
            "axxPerson2AccessLevel",
            "AccessLevelId",
            "PersonId",
            "Begin",
            "End",
            
            dbLevelId, userIdAsInt, dateTimeToString(l.Begin), dateTimeToString(l.End)));
          continue;
        }

        queries.Add(String.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
            //axxPerson2AccessLevel
            "axxPerson2AccessLevel",
            "AccessLevelId",
            "PersonId",
            
            dbLevelId, userIdAsInt));
      }

      dbExecNonQuery(queries);
      // Recording the hash here lets the next user sync treat this person as up to date without
      // rewriting it.
      _userIdsAndHashesFromController[userIdAsInt] = userHash;

      Program.Log.DebugFormat(
        "User {0} was inserted to controller with levels: {1}",
        user.Id,
        string.Join(",", user.Levels.Select(li => li.Id)));

      return true;
    }

    /// <summary>
    /// A PinCode that does not parse as long is replaced by a random value in the range 1000000000
    /// to 2147483646.
    /// </summary>
    private long getPinCode(User user)
    {
      long pinCode;

      if (long.TryParse(user.PinCode, out pinCode))
        return pinCode;

      return generateLongRandom(1000000000, 2147483647);
    }

    /// <summary>
    /// Falls back to mode 0 when "access_mode" does not parse as int.
    /// </summary>
    private int getPassMode(User user)
    {
      int mode;
      if (int.TryParse(user.ExtendedParams["access_mode"], out mode))
        return mode;

      return 0;
    }

    private ulong? getAccessCode(User user)
    {
      ulong accessCode;
      if (ulong.TryParse(user.ExtendedParams["cyrovex_access_code"], out accessCode))
        return accessCode;

      return null;
    }

    /// <summary>
    /// Unparsable or zero access codes become unquoted NULL, so the column is left empty rather
    /// than set to 0.
    /// </summary>
    private string getAccessCodeAsDbStr(User user)
    {
      ulong? value = getAccessCode(user);
      return value != null && value.Value > 0 ? value.Value.ToString() : "NULL";
    }

    private long generateLongRandom(long min, long max)
    {
      byte[] buf = new byte[8];
      using (var rng = new RNGCryptoServiceProvider())
        rng.GetBytes(buf);
      // The random Int64 modulo (max - min) with Math.Abs lies in 0 to max - min - 1, so the
      // result is at least min and below max.
      return (Math.Abs(BitConverter.ToInt64(buf, 0) % (max - min)) + min);
    }

    /// <summary>
    /// Same mapping as getDbTimezoneId, but checked against SprParser's levels.
    /// </summary>
    private bool getDbLevelId(int levelId, out int dbLevelId)
    {
      switch (levelId)
      {
          // never
        case -2:
          dbLevelId = NEVER_NUMBER;
          return true;
          // always
        case -1:
          dbLevelId = ALWAYS_NUMBER;
          return true;
      }

      if (!UsersStorage.SprParser.Get().IntellectLevels.ContainsKey(levelId))
      {
        dbLevelId = -1;
        return false;
      }

      dbLevelId = levelId;
      return true;
    }

    /// <summary>
    /// Non-numeric ids become NULL; because "= NULL" never matches in SQL, the delete queries that
    /// use it then remove nothing.
    /// </summary>
    private string idToSql(string id)
    {
      int value;
      return int.TryParse(id, out value) ? value.ToString() : "NULL";
    }

    /// <summary>
    /// Deletes the person's cards by prefix and number, then any card still linked by PersonId,
    /// then the level links and finally the person row.
    /// </summary>
    private void dbDeletePerson(User user)
    {
      List<string> queries = new List<string>();

      // DELETE PERSON

      foreach (User.Card c in user.Cards)
        if (checkCard(c))
          queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}",
            "kdCards",
            "cardPrx",
            c.Facility,
            "cardNum",
            c.Code));

      queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2}", 
        "kdCards",
        "PersonId",
        idToSql(user.Id)));

      queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2}",
        "axxPerson2AccessLevel",
        "PersonId",
        idToSql(user.Id)));

      queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2}",
        "axxPerson",
        "Id",
        idToSql(user.Id)));

      dbExecNonQuery(queries);

      int userId;
      // The cached hash is removed only for numeric ids, matching how dbInsertPerson keys the map.
      if (Int32.TryParse(user.Id, out userId))
        _userIdsAndHashesFromController.Remove(userId);

      Program.Log.DebugFormat("User {0} was deleted from controller.", user.Id);
    }

    /// <summary>
    /// Same deletes as dbDeletePerson, driven by id only; no card numbers are used, and the hash
    /// map is not touched.
    /// </summary>
    private void dbDeletePersonById(string userId)
    {
      List<string> queries = new List<string>();

      // DELETE PERSON

      queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2}",
        "kdCards",
        "PersonId",
        idToSql(userId)));

      queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2}",
        "axxPerson2AccessLevel",
        "PersonId",
        idToSql(userId)));

      queries.Add(String.Format("DELETE FROM {0} WHERE {1}={2}",
        "axxPerson",
        "Id",
        idToSql(userId)));

      dbExecNonQuery(queries);

      Program.Log.DebugFormat("User {0} was deleted from controller.", userId);
    }

    /// <summary>
    /// Replaces the whole holiday table: the delete runs as its own command before the batched
    /// inserts.
    /// </summary>
    private void dbUpdateHolidays(List<DateTime> holidays)
    {
      dbDeleteHolidays();

      List<string> queries = new List<string>();

      foreach (DateTime day in holidays)
      {
        // Days more than one day before now are dropped, so only recent and future holidays are
        // sent.
        if (day < DateTime.Now.AddDays(-1))
          continue;

        queries.Add(SprSync.SqlQueryBuilder.INSERT("axxHoliday", new System.Collections.Specialized.NameValueCollection 
        {
          {"Day", dateTimeToString(day)}
        }));
      }

      dbExecNonQuery(queries);
    }

    private void dbDeleteHolidays()
    {
      dbExecNonQuery(String.Format("DELETE FROM {0}",
        "axxHoliday"));
    }

    /// <summary>
    /// Logs and runs one SQL text and returns the affected row count, which dbFastClearTable uses
    /// to decide when to stop.
    /// </summary>
    private int dbExecNonQuery(string query)
    {
      Program.Log.DebugFormat("SQL: {0}", query);

      DbCommand command = _dbConnection.CreateCommand();
      command.CommandText = query;

      return command.ExecuteNonQuery();
    }

    private int dbExecNonQuery(List<string> queryList)
    {
      // An empty list returns 0 without issuing a command.
      if (queryList.Count == 0)
        return 0;

      // Null and empty strings are left out so the join does not produce empty statements between
      // semicolons.
      var filtered = queryList.Where(c => c != null && c != string.Empty);
      string allQueries = string.Join(";", filtered.ToArray());
      return dbExecNonQuery(allQueries);
    }

    private bool checkCard(User.Card c)
    {
      return true;
    }

    /// <summary>
    /// Formats as a quoted year-month-day hour:minute:second literal with zero-padded fields; null
    /// becomes unquoted NULL for direct use in the SQL text.
    /// </summary>
    private string dateTimeToString(DateTime? dt)
    {
      if (dt == null)
        return "NULL";
      return String.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'", dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second);
    }

    private string timeToString(DateTime dt)
    {
      return String.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
    }

    /// <summary>
    /// The "_disable_level_sync" flag also turns off time zone sync.
    /// </summary>
    private void dbSyncTimezoneIds()
    {
      if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
        return;

      DateTime start = DateTime.Now;

      try
      {
        var idsInController = dbReadIds("axxTimezone");
        // The always and never time zones are inserted when missing and then removed from the
        // controller set, so they are never treated as stale and deleted.
        if (idsInController.ContainsKey(ALWAYS_NUMBER))
          idsInController.Remove(ALWAYS_NUMBER);
        else
          insertAlwaysTimezone();
        if (idsInController.ContainsKey(NEVER_NUMBER))
          idsInController.Remove(NEVER_NUMBER);
        else
          insertNeverTimezone();

        // A snapshot of SprParser's time zones is taken so the id sets and hash lookups below work
        // on one consistent copy.
        var timezonesInIntellect = UsersStorage.SprParser.Get().IntellectTimeZones.ToDictionary(entry => entry.Key, entry => entry.Value);
        var idsInIntellect = new HashSet<int>(timezonesInIntellect.Select(tz => tz.Key));
        var idsForDeletion = new HashSet<int>(idsInController.Keys);
        idsForDeletion.ExceptWith(idsInIntellect);

        foreach (var idForDeletion in idsForDeletion)
        {
          dbDeleteTimezone(idForDeletion);
          Program.Log.DebugFormat("Timezone {0} was deleted", idForDeletion);
        }

        // Intersect is evaluated lazily, so this loop must finish before the ExceptWith below
        // changes idsInIntellect.
        var candidatesForUpdate = idsInIntellect.Intersect(idsInController.Keys);
        foreach (var candidateForUpdate in candidatesForUpdate)
        {
          var hashFromController = idsInController[candidateForUpdate];
          int tzHash;
          // A hash failure for a time zone in the snapshot skips it rather than aborting the whole
          // sync.
          if (!HashCodesCache.Get().GetHashCodeForTimezone(timezonesInIntellect[candidateForUpdate], out tzHash))
          {
            Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", candidateForUpdate);
            continue;
          }
          if (hashFromController != tzHash)
          {
            dbUpdateTimezone(UsersStorage.SprParser.Get().IntellectTimeZones[candidateForUpdate]);
            Program.Log.DebugFormat("Timezone {0} was updated", candidateForUpdate);
          }
        }

        // What remains are the ids SprParser has and the controller lacks; TryGetValue rereads the
        // live dictionary in case one was removed meanwhile.
        idsInIntellect.ExceptWith(idsInController.Keys);
        foreach (var newId in idsInIntellect)
        {
          Timezone tz;
          if (UsersStorage.SprParser.Get().IntellectTimeZones.TryGetValue(newId, out tz))
          {
            dbInsertTimezone(tz);
            Program.Log.DebugFormat("Timezone {0} was inserted", newId);
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure stops the remaining steps, is logged and reported through _dataHolder, and
        // the timing line is still written.
        Program.Log.InfoFormat("Failed to dbSyncTimezoneIds. Exception: {0}", ex.ToString());
        _dataHolder.SendErrorMessage(string.Format(Resources.FailSyncTimezoneIds, ex.Message));
      }

      Program.Log.InfoFormat("Time zones ids were synchronized. It took {0}s", (DateTime.Now - start).TotalSeconds);
    }

    private void dbSyncLevelIds()
    {
      if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
        return;

      DateTime start = DateTime.Now;

      try
      {
        var idsInController = dbReadIds("axxAccessLevel");
        // Mirrors the time zone sync: the always and never levels are inserted when missing and
        // excluded from deletion.
        if (idsInController.ContainsKey(ALWAYS_NUMBER))
          idsInController.Remove(ALWAYS_NUMBER);
        else
          insertEverywhereLevel();
        if (idsInController.ContainsKey(NEVER_NUMBER))
          idsInController.Remove(NEVER_NUMBER);
        else
          insertNowhereLevel();

        var levelsInIntellect = UsersStorage.SprParser.Get().IntellectLevels.ToDictionary(entry => entry.Key, entry => entry.Value);
        var idsInIntellect = new HashSet<int>(levelsInIntellect.Select(tz => tz.Key));
        var idsForDeletion = new HashSet<int>(idsInController.Keys);
        idsForDeletion.ExceptWith(idsInIntellect);

        foreach (var idForDeletion in idsForDeletion)
        {
          dbDeleteLevel(idForDeletion);
          Program.Log.DebugFormat("Level {0} was deleted", idForDeletion);
        }

        // As with time zones, this lazy intersection is consumed before ExceptWith changes
        // idsInIntellect.
        var candidatesForUpdate = idsInIntellect.Intersect(idsInController.Keys);
        foreach (var candidateForUpdate in candidatesForUpdate)
        {
          var hashFromController = idsInController[candidateForUpdate];
          int levelHash;
          if (!HashCodesCache.Get().GetHashCodeForLevel(levelsInIntellect[candidateForUpdate], out levelHash))
          {
            Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", candidateForUpdate);
            continue;
          }
          if (hashFromController != levelHash)
          {
            // A changed level is rewritten through dbUpdateLevel, which replaces its items and
            // tag.
            dbUpdateLevel(UsersStorage.SprParser.Get().IntellectLevels[candidateForUpdate]);
            Program.Log.DebugFormat("Level {0} was updated", candidateForUpdate);
          }
        }

        idsInIntellect.ExceptWith(idsInController.Keys);
        foreach (var newId in idsInIntellect)
        {
          Level lvl;
          if (UsersStorage.SprParser.Get().IntellectLevels.TryGetValue(newId, out lvl))
          {
            dbInsertLevel(lvl);
            Program.Log.DebugFormat("Level {0} was inserted", newId);
          }
        }
      }
      catch (Exception ex)
      {
        Program.Log.InfoFormat("Failed to dbSyncLevelIds. Exception: {0}", ex.ToString());
        _dataHolder.SendErrorMessage(string.Format(Resources.FailSyncLevelIds, ex.Message));
      }

      Program.Log.InfoFormat("Access levels ids were synchronized. It took {0}s", (DateTime.Now - start).TotalSeconds);
    }

    private void dbSyncUserIds()
    {
      DateTime start = DateTime.Now;

      try
      {
        // The controller's person map is loaded even when user sync is disabled, so later inserts
        // and deletes keep it current. The early return inside the try skips the timing log.
        _userIdsAndHashesFromController = dbReadIds("axxPerson");

        if (_dataHolder.Params.Value.GetParamAsBool("_disable_user_sync"))
          return;
        
        // SprParser user keys must parse as int; a non-numeric key throws and is handled by the
        // catch below.
        var idsInIntellect = new HashSet<int>(UsersStorage.SprParser.Get().IntellectUsers.Select(user => Convert.ToInt32(user.Key)));
        var userIdsToDelete = new HashSet<int>(_userIdsAndHashesFromController.Keys);
        userIdsToDelete.ExceptWith(idsInIntellect);

        // Stale persons are deleted before changed and new persons are written.
        deleteUsersWithBatching(userIdsToDelete);
        updateAndInsertPersonsWithBatching();
      }
      catch (Exception ex)
      {
        Program.Log.InfoFormat("Failed to dbSyncUserIds. Exception: {0}", ex.ToString());
        _dataHolder.SendErrorMessage(string.Format(Resources.FailSyncUserIds, ex.Message));
      }

      Program.Log.InfoFormat("Users ids were synchronized. It took {0}s", (DateTime.Now - start).TotalSeconds);
    }

    /// <summary>
    /// Collects users that are new to the controller or whose stored hash differs, then hands them
    /// to updatePersons in one call.
    /// </summary>
    private void updateAndInsertPersonsWithBatching()
    {
      ConcurrentDictionary<string, User> personsWithModifiedHashes = new ConcurrentDictionary<string, User>();

      foreach (var pair in UsersStorage.SprParser.Get().IntellectUsers)
      {
        var userId = int.Parse(pair.Key);
        if (_userIdsAndHashesFromController.ContainsKey(userId))
        {
          var userHashFromController = _userIdsAndHashesFromController[userId];
          int userHash;
          // A user whose hash cannot be computed is left out of this pass.
          if (!HashCodesCache.Get().GetHashCodeForUser(pair.Value, out userHash))
          {
            Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", pair.Key);
            continue;
          }
          if (userHashFromController != userHash)
            personsWithModifiedHashes[pair.Key] = pair.Value;
        }
        else
          personsWithModifiedHashes[pair.Key] = pair.Value;
      }

      updatePersons(personsWithModifiedHashes);
    }

    /// <summary>
    /// Deletes stale persons in batches of up to 1000 ids, one IN list per batch applied to cards,
    /// level links and persons.
    /// </summary>
    private void deleteUsersWithBatching(HashSet<int> userIdsToDeleteHashSet)
    {
      if (userIdsToDeleteHashSet.Count == 0)
        return;

      List<int> userIdsToDeleteList = userIdsToDeleteHashSet.ToList();
      int batchSize = 1000;
      // This is the ceiling of Count / batchSize; for example, 2500 ids give (2499 / 1000) + 1 = 3
      // batches of 1000, 1000 and 500.
      int numBatches = (userIdsToDeleteList.Count - 1) / batchSize + 1;
      for (int batchNumber = 0; batchNumber < numBatches; batchNumber++)
      {
        StringBuilder personIdsSb = new StringBuilder("(");
        // Ids are taken from the front of the list and removed, so each batch starts where the
        // previous one ended.
        for (int i=0; i<batchSize && userIdsToDeleteList.Count > 0; i++)
        {
          var userIdToDelete = userIdsToDeleteList[0];
          personIdsSb.Append(userIdToDelete).Append(',');
          userIdsToDeleteList.RemoveAt(0);
        }

        // Every id is followed by a comma, so the last one is trimmed before the closing
        // parenthesis; the list is never empty here because the id count covers every batch.
        personIdsSb.Length--; // remove last comma
        personIdsSb.Append(')');

        using (MySqlCommand cmd = _dbConnection.CreateCommand())
        {
          // The three deletes share one IN list and run in one command, children before the
          // axxPerson row.
          cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
            "kdCards",
            "PersonId",
            personIdsSb);

          cmd.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
            "axxPerson2AccessLevel",
            "PersonId",
            personIdsSb);

          cmd.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
            "axxPerson",
            "Id",
            personIdsSb);

          cmd.ExecuteNonQuery();
        }
      }
    }
  }
}
