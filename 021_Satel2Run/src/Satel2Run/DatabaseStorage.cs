/*
 * Stores, in one SQLite file per `_intellectId`, three things: user ids mapped to small numbers,
 * per-number user data kept as Base64 text, and a last-update timestamp. The constructor builds
 * the file path and notes whether the file was missing. It then calls `init`, which opens one
 * connection that every later method reuses. If opening the file or creating the tables fails,
 * `init` sets the full-send flag, renames the existing file aside and retries on a fresh one.
 * Database errors are caught and logged, and each reader returns a fallback value instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Satel2Run.Satel2Run
{
    class DatabaseStorage
    {
        /// <summary>
        /// Used here only to name the file and to identify the store in the open-failure log.
        /// </summary>
        private readonly string _intellectId; 
        private readonly string _dbFileName;
        private readonly string _connString;
        /// <summary>
        /// True when the file did not exist at construction or when `init` had to give up on or
        /// replace the file; callers can reset it through `FullSendAccountsNeeded`.
        /// </summary>
        private bool _fullSendAccountsNeeded;
        // Состояние соединения с БД - оно нужно для производительности: не открывать-закрывать для каждого запроса соединения
        private SQLiteConnection _connection;
        /// <summary>
        /// Shared by `SetLastUpdateTime` and the `ParseExact` in `GetLastUpdateTime`. Changing it
        /// would make stored values fail to parse, and the reader would then fall back to the
        /// current time.
        /// </summary>
        private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        internal DatabaseStorage(string intellectId)
        {
            _intellectId = intellectId;
            var programDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // If the id converts to 7, the file is Satel2\satel2_007.db next to the assembly; `D3`
            // pads to three digits but does not truncate larger numbers.
            _dbFileName = Path.Combine(programDir, "Satel2", string.Format("satel2_{0:D3}.db", Functions.TryGetAsInt(intellectId)));
            _connString = $"Data Source=" + _dbFileName;
            // Checked before `init`, because opening the connection creates the file.
            _fullSendAccountsNeeded = !File.Exists(_dbFileName);
            init();
        }

        internal bool FullSendAccountsNeeded
        {
            get { return _fullSendAccountsNeeded; }
            set { _fullSendAccountsNeeded = value; }
        }

        /// <summary>
        /// Получить из БД всех пользователей и их номера
        /// </summary>
        internal Dictionary<string, int> GetUsers()
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT user_id, number FROM users";
                    using (var r = cmd.ExecuteReader())
                    {
                        // `user_id` is the primary key, so each id appears once. A `number` that
                        // cannot be converted to int makes the whole call return null.
                        var users = new Dictionary<string, int>();
                        while (r.Read())
                            users[r["user_id"].ToString()] = Convert.ToInt32(r["number"].ToString());
                        return users;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "GetUsers", ex.ToString());

            }
            // Null signals a failure, as distinct from an empty dictionary for an empty table.
            return null;
        }

        /// <summary>
        /// Получить номер пользователя по его идентификатору
        /// </summary>
        /// <param name="intId">Идентификатор пользователя</param>
        /// <param name="number">Вернет номер пользователя</param>
        /// <returns>Если найден номер пользователя</returns>
        internal bool TryGetNumber(string intId, out byte number)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT number FROM users WHERE user_id=@userId";
                    cmd.Parameters.AddWithValue("@userId", intId);
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // `number` is stored as TEXT. `Convert.ToByte` throws for values above
                            // 255 or non-numeric text, and the catch below turns that into false.
                            number = Convert.ToByte(r["number"].ToString());
                            return true;
                        }
                        number = 0;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "TryGetNumber", ex.ToString());
                // The out parameter must be assigned on every path, so the failure case repeats
                // the not-found result.
                number = 0;
                return false;
            }
        }

        /// <summary>
        /// Содержит ли хранилище пользователя с указанным идентификатором
        /// </summary>
        /// <param name="userId">Идентификатор пользователя</param>
        /// <returns>Если содержит указанный идентификатор</returns>
        internal bool ContainsUserId(string userId)
        {
            byte num;
            // True only when `TryGetNumber` succeeds, so a row whose number does not convert to a
            // byte counts as absent.
            return TryGetNumber(userId, out num);
        }

        /// <summary>
        /// Удалить из БД пользователя по его идентификатору
        /// </summary>
        internal void RemoveByUserId(string userId)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    // Only the `users` row is removed; the `users_data` row for the same number
                    // stays until `RemoveUserData` is called.
                    cmd.CommandText = "DELETE FROM users WHERE user_id = @userId";
                    cmd.Parameters.AddWithValue("@userId", userId);
                    cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "RemoveByUserId", ex.ToString());
            }
        }

        internal bool TryToFindUserIdByNumber(byte number, out string userId)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    // The byte is written as a bare literal, for example 5, the same form
                    // `InsertUser` uses when storing it.
                    cmd.CommandText = String.Format("SELECT user_id FROM users WHERE number={0}", number);
                    using (var r = cmd.ExecuteReader())
                    {
                        // The schema does not make `number` unique, so if several users share a
                        // number only the first row returned is used.
                        if (r.Read())
                        {
                            userId = r["user_id"].ToString();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "TryToFindUserIdByNumber", ex.ToString());
            }
            // Reached both when no row matched and after an exception.
            userId = null;
            return false;
        }

        /// <summary>
        /// Получить количество пользователей
        /// </summary>
        /// <returns>Количество пользователей</returns>
        internal int GetCount()
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT COUNT(user_id) FROM users";
                    using (var r = cmd.ExecuteReader())
                    {
                        // `COUNT` always yields exactly one row, so reading once is enough.
                        r.Read();
                        return Convert.ToInt32(r[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "GetCount", ex.ToString());
                // -1 separates a failure from an empty table, which yields 0.
                return -1;
            }
        }

        /// <summary>
        /// Содержит ли хранилище пользователя с указанным номером
        /// </summary>
        /// <param name="number">Номер пользователя</param>
        /// <returns>Если такого пользователя нет, вернет false</returns>
        internal bool ContainsNumber(byte number)
        {
            string userId;
            return TryToFindUserIdByNumber(number, out userId);
        }

        /// <summary>
        /// Same query as `GetUsers` but with byte values. On an exception it returns the rows read
        /// so far, not null.
        /// </summary>
        internal Dictionary<string, byte> GetIntellectIdToUserNumbers()
        {
            var res = new Dictionary<string, byte>();
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "select user_id, number from users";
                    using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            res[r[0].ToString()] = Convert.ToByte(r[1].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "GetIntellectIdToUserNumbers", ex.ToString());
            }
            return res;
        }

        /// <summary>
        /// Очистить таблицу пользователей
        /// </summary>
        internal void ClearUsers()
        {
            executeNonQuery("DELETE FROM users", "ClearUsers");
        }

        internal void InsertUser(string intId, byte number)
        {
            // The id goes in as a parameter and the number as a literal. A duplicate `user_id`
            // breaks the primary key, and `executeNonQuery` only logs that, so the existing row
            // stays.
            string sql = String.Format("INSERT INTO users (user_id, number) VALUES (@userId, {0})", number);
            executeNonQuery(sql, "InsertUser", new SQLiteParameter("@userId", intId));
        }

        /// <summary>
        /// Получить из БД данные пользователя по его локальному номеру
        /// </summary>
        /// <param name="number">Локальный номер пользователя</param>
        /// <param name="data">Возвратит данные пользователя</param>
        internal bool TryToGetUserData(byte number, out UserInController data)
        {
            // Assigned before the try so the out parameter is set on every return path.
            data = null;
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = string.Format("SELECT data, cards, locks FROM users_data WHERE number={0}", number);
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // Any of the three columns may be NULL, which gives a null array.
                            var userData = getByteArrFromNullableDbField(r[0]);
                            var cardData = getByteArrFromNullableDbField(r[1]);
                            var locks = getByteArrFromNullableDbField(r[2]);
                            data = new UserInController { Data = userData, ProximityCards = cardData, Locks = locks };
                            return true;
                        }
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "TryToGetUserData", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Очистить таблицу данных о пользователях
        /// </summary>
        internal void ClearUsersData()
        {
            executeNonQuery("DELETE FROM users_data", "ClearUsersData");
        }
        
        internal void RemoveUserData(byte number)
        {
            // Deletes only the data row; the `users` mapping for this number is left as is.
            string sql = String.Format("DELETE FROM users_data WHERE number={0}", number);
            executeNonQuery(sql, "RemoveUserData");
        }

        // Функция для выполнения операций, связанных с добавлением/удалением/изменением информации в базе данных
        private void executeNonQuery(string sql, string action, params SQLiteParameter[] parameters)
        {
            // Failures are only logged under `action`, so callers cannot tell whether the write
            // happened.
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // Calls without parameters pass an empty array, which adds nothing.
                    cmd.Parameters.AddRange(parameters);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to {0}. Ex: {1}", action, ex.ToString());
            }
        }


        /// <summary>
        /// The retries recurse, and each one happens only after the old file has been renamed, so
        /// the next attempt opens a new empty file. If the rename fails or there is no file to
        /// move, `init` returns without a usable store.
        /// </summary>
        private void init()
        {
            // Создание/открытие файла базы данных
            try
            {
                _connection = new SQLiteConnection(_connString);
                _connection.Open();
            }
            catch (Exception ex)
            {
                // Для файла базы данных сохраняем флаг, что необходимо полное обновление данных на контроллерах чтобы
                // данные в контроллерах были приведены в соответствие с данными в сервере. 
                _fullSendAccountsNeeded = true;
                Program.Log.InfoFormat("Failed to open sqlite database. IntellectId: {0}. Ex: {1}", _intellectId, ex.ToString());
                // Moving the unreadable file away lets the recursive call create a new one in its
                // place.
                if (tryToChangeFileName())
                {
                    init();
                }
                return;
            }

            // Создание структуры базы данных
            if (!createStructureInDatabase())
            {
                _fullSendAccountsNeeded = true;
                // The connection is closed first so the file can be moved and a new connection
                // opened in the retry.
                _connection.Close();
                if (tryToChangeFileName())
                {
                    init();
                }
            };    
        }

        private bool tryToChangeFileName()
        {
            // Returning false stops `init` from retrying when there is no file to move.
            if (!File.Exists(_dbFileName))
                return false;
            // The time uses dots instead of colons, which Windows file names cannot contain. The
            // milliseconds keep two renames within one second distinct.
            var newBackupFileName = string.Format("{0}_corrupted {1}", _dbFileName, DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss.fff"));
            try
            {
                File.Move(_dbFileName, newBackupFileName);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Cannot change file \"{0}\" name. Details: {1}", _dbFileName, ex.ToString());
                return false;
            }
            return true;
        }
        
        // Создать структуру базы данных (при ее отсутствии)
        private bool createStructureInDatabase()
        {
            try
            {
                using (var checkCmd = _connection.CreateCommand())
                {
                    // Only the `users` table is checked; if it exists, `users_data` and
                    // `special_values` are assumed to exist too.
                    checkCmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name = 'users';";
                    using (var r = checkCmd.ExecuteReader())
                    {
                        if (r.HasRows)
                            return true;
                    }
                }

                // таблица для хранения информации о пользователях: идентификатор системы Интеллект и локальный идентификатор (порядковый номер)
                using (var cmd = _connection.CreateCommand())
                {
                    // `number` is stored as TEXT, which is why readers convert it from a string.
                    cmd.CommandText = "CREATE TABLE users (user_id TEXT PRIMARY KEY, number TEXT );";
                    cmd.ExecuteNonQuery();
                }
                // таблица для хранения информации данных о пользователях: локальный идентификатор, данные, карты, замки
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE users_data (number TEXT PRIMARY KEY, data TEXT, cards TEXT, locks TEXT);";
                    cmd.ExecuteNonQuery();
                }

                using (var cmd = _connection.CreateCommand())
                {
                    // Name/value pairs; this class reads and writes only the `last_update_time`
                    // row.
                    cmd.CommandText = "CREATE TABLE special_values (name TEXT PRIMARY KEY, value TEXT);";
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to create structure in database. Ex: {0}", ex.ToString());
                // False makes `init` close the connection, rename the file and retry.
                return false;
            }
        }

        /// <summary>
        /// Upserts in two steps. The `UPDATE` changes an existing row, then `INSERT OR IGNORE` adds
        /// the row only when no row with this number exists yet. Each array is Base64-encoded and
        /// quoted, and a null array becomes SQL NULL; for example, bytes 1,2,3 are stored as
        /// 'AQID'.
        /// </summary>
        internal void InsertOrUpdateUsersData(byte number, UserInController userData)
        {
            var data = userData.Data == null ? "null" : "'" + Convert.ToBase64String(userData.Data) + "'";
            var cards = userData.ProximityCards == null ? "null" : "'" + Convert.ToBase64String(userData.ProximityCards) + "'";
            var locks = userData.Locks == null ? "null" : "'" + Convert.ToBase64String(userData.Locks) + "'";
            var query = string.Format("UPDATE users_data SET data = {0}, cards = {1}, locks = {2} WHERE number = {3}", data, cards, locks, number);
            executeNonQuery(query, "UpdateUsersData");
            query = string.Format("INSERT OR IGNORE INTO users_data(number, data, cards, locks) VALUES ({0},{1},{2},{3})", number, data, cards, locks);
            executeNonQuery(query, "InsertUsersData");
        }

        // Получить информацию о пользователях, сохраненную в БД
        internal Dictionary<byte, UserInController> GetUsersData()
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT number, data, cards, locks FROM users_data";
                    using (var r = cmd.ExecuteReader())
                    {
                        var usersData = new Dictionary<byte, UserInController>();
                        while (r.Read())
                        {
                            var data = getByteArrFromNullableDbField(r[1]);
                            var cards = getByteArrFromNullableDbField(r[2]);
                            var locks = getByteArrFromNullableDbField(r[3]);
                            // `Add` throws on a repeated key, and a number that does not fit a
                            // byte also throws; either makes the whole call return null.
                            usersData.Add(Convert.ToByte(r[0].ToString()), new UserInController { Data = data, ProximityCards = cards, Locks = locks });
                        }
                        return usersData;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown: {0}", ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Turns a Base64 TEXT column back into bytes, mapping SQL NULL (`DBNull`) to a null array.
        /// </summary>
        private byte[] getByteArrFromNullableDbField(object obj)
        {
            if (obj.GetType() == typeof (DBNull))
                return null;
            // Non-Base64 text throws `FormatException` into the caller's catch.
            return Convert.FromBase64String(obj.ToString());
        }

        /// <summary>
        /// Returns the current time when no value is stored yet or when reading or parsing fails.
        /// </summary>
        internal DateTime GetLastUpdateTime()
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT value FROM special_values WHERE name='last_update_time'";
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            // Parses with the same format `SetLastUpdateTime` writes, using the
                            // invariant culture.
                            return DateTime.ParseExact(r[0].ToString(), DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        }
                        return DateTime.Now;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Exception was thrown in {0}. Ex: {1}", "GetLastUpdateTime", ex.ToString());
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Uses the same update-then-insert-or-ignore pattern as `InsertOrUpdateUsersData`, so
        /// `name` stays unique.
        /// </summary>
        internal void SetLastUpdateTime(DateTime dt)
        {
            string str_dt = dt.ToString(DATE_TIME_FORMAT);
            var query = string.Format("UPDATE special_values SET value='{0}' WHERE name = 'last_update_time'", str_dt);
            executeNonQuery(query, "SetLastUpdateTime");
            query = string.Format("INSERT OR IGNORE INTO special_values (name, value) VALUES ('last_update_time', '{0}')", str_dt);
            executeNonQuery(query, "SetLastUpdateTime");
        }
    }
}
