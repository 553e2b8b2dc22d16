/*
 * Builds the rows loaded into a panel's database tables from users, access points and time zones
 * read through SprParser. It wraps those rows in TransportReact actions that call
 * Wrapper.SetDeviceData or Wrapper.DeleteDeviceData on a device handle. Nested ZKTableRow
 * subclasses turn each record into tab-separated Column=Value text plus a sorted list of its
 * column names. getTableModifyAction groups rows by that list, sends each group as one SDK call
 * with rows joined by CRLF, and stops at the first nonzero result. The full upload pairs a table
 * clear with an insert for each table; the per-user paths pair a delete by Pin with an insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZKTransport;
using System.Text;
using System.Diagnostics;
using JaldeRen;
using PULLSdk;
using DBTables = zk.run.ControllerDB.DBTables;

namespace zk.run
{
    /// <summary>
    /// Обработка пакетов с записями таблиц для загрузки на панели.
    /// </summary>
    internal static class ZKSPR
    {
        /// <summary>
        /// Разбиение блока записей в таблице панели на операцию очистки таблицы и необходимое
        /// количество пакетов запроса данных в таблицу панели.
        /// </summary>
        /// <param name="blockData">Общий блок данных для вставки/удаления.</param>
        /// <param name="maxPartSize">Максимальный размер одного пакета параметрами запроса записей.</param>
        /// <param name="operation">Тип операции.</param>
        /// <returns>Список пакетов для выполнения запроса в таблицу панели.</returns>
        private static List<Packet> splitToParts(List<byte> blockData, uint maxPartSize, TableOperations operation)
        {
            // A block that fits within maxPartSize becomes one DeleteTable or WriteTable packet. A
            // larger block becomes an EnableDevice header with the total length and part size,
            // then a run of WriteData parts, then StartRefresh and Disconnect. Example: 10000
            // bytes with maxPartSize 4096 give parts at offsets 0, 4096 and 8192, of 4096, 4096
            // and 1808 bytes.
            List<Packet> packets = new List<Packet>();
            // The comparison is inclusive, so a block exactly maxPartSize long, or an empty one,
            // still goes out as a single packet.
            if (blockData.Count <= maxPartSize)
            {
                packets.Add(new Packet(operation == TableOperations.Delete ? Commands.DeleteTable : Commands.WriteTable, blockData));
            }
            else
            {
                List<byte> initData = new List<byte>();
                // Both header fields are written by BitConverter as 4 bytes in the machine's byte
                // order, total length first.
                initData.AddRange(BitConverter.GetBytes((uint)blockData.Count));
                initData.AddRange(BitConverter.GetBytes(maxPartSize));
                packets.Add(new Packet(Commands.EnableDevice, initData));
                // maddr counts the bytes still to send and curr is the offset of the next part.
                // The loop ends when maddr reaches zero, so each byte of the block lands in
                // exactly one part.
                uint maddr = (uint)blockData.Count;
                uint curr = 0;
                while (maddr > 0)
                {
                    uint blockSize = Math.Min(maxPartSize, maddr);
                    // GetRange returns a new list, so inserting the offset prefix below leaves
                    // blockData unchanged.
                    List<byte> mdat = blockData.GetRange((int)curr, (int)blockSize);
                    // Each WriteData part starts with its own 4-byte offset into the block,
                    // followed by up to maxPartSize data bytes.
                    mdat.InsertRange(0, BitConverter.GetBytes(curr));
                    packets.Add(new Packet(Commands.WriteData, mdat));
                    maddr -= blockSize;
                    curr += blockSize;
                }
                packets.Add(new Packet(Commands.StartRefresh, new List<byte>(new byte[] { 7 })));
                packets.Add(new Packet(Commands.Disconnect));
            }
            return packets;
        }

        
        /// <summary>
        /// Selects the SDK call, the options string that rows are grouped by and the raw text that
        /// is sent in getTableModifyAction.
        /// </summary>
        private enum TableOperations
        {
            Insert = 0,
            Delete
        }

        /// <summary>
        /// Returns an action on a device handle instead of running it, and rows is enumerated only
        /// when that action runs. A deferred LINQ filter passed by the caller is therefore
        /// evaluated at that moment. The action returns 0 when every group succeeds; otherwise it
        /// returns the first nonzero SDK code, and groups after the failing one are not sent.
        /// </summary>
        private static Func<IntPtr, int> getTableModifyAction(string tableName, IEnumerable<ZKTableRow> rows, TableOperations operation)
        {
            return (handle) =>
                   {
                       uint partMaxSize;
                       switch (tableName)
                       {
                           case DBTables.Users:
                               partMaxSize = ZKSPR.USERS_PART_MAX_SIZE;
                               break;
                           case DBTables.Authorizations:
                               partMaxSize = ZKSPR.AUTH_PART_MAX_SIZE;
                               break;
                           default:
                               partMaxSize = ZKSPR.DEF_PART_MAX_SIZE;
                               break;
                       }
                       List<Packet> packets = new List<Packet>();
                       // Rows with the same column list share one SDK call, because each call
                       // takes one text block with rows separated by CRLF. Example: rows whose
                       // columns are CardNo and Pin, and rows with Pin alone, go out in two
                       // separate calls.
                       foreach (var groupRow in rows.GroupBy(row => operation == TableOperations.Insert ? row.InsertOptions : row.DeleteOptions))
                       {
                           string rawData;
                           if (operation == TableOperations.Delete)
                           {
                               // Distinct drops repeated delete texts. Several authorization rows
                               // of one user all delete by the same Pin, so they yield a single
                               // delete line.
                               rawData = string.Join("\r\n", groupRow.Select(x => x.DeleteRawData).Distinct());
                           }
                           else
                           {
                               // Insert text is not de-duplicated; each row is sent as it was
                               // built.
                               rawData = string.Join("\r\n", groupRow.Select(x => x.InsertRawData));
                           }
                           // Logs the operation name, the table and the whole text of the group
                           // before the SDK call.
                           Trace.WriteLine(string.Format("zk db => ({0} in {1}): {2}", operation, tableName, rawData));
                           int res = operation == TableOperations.Insert
                                         ? Wrapper.SetDeviceData(handle, tableName, rawData, string.Empty)
                                         : Wrapper.DeleteDeviceData(handle, tableName, rawData, string.Empty);
                           // A nonzero SDK result ends the action at once with that code.
                           if (res != 0)
                           {
                               return res;
                           }
                       }

                       // Also reached when rows is empty: no SDK call is made and the action
                       // returns 0.
                       return 0;
                   };
        }
        /// <summary>
        /// Получить пакеты вставки или удаления записей в таблице пользователей.
        /// </summary>
        /// <param name="controller">Контроллер</param>
        /// <param name="tableName">Имя таблицы панели.</param>
        /// <param name="tableRows">Записи для операций вставки и удаления в таблице.</param>
        /// <returns>Упакованные пользователи.</returns>
        private static List<TransportReact> getTableModifyReacts<T>(Devices.Controller controller, string tableName, List<T> tableRows) where T : ZKTableRow
        {
            // Builds two actions for one table: a delete of every row, then an insert of only
            // those rows whose insert column list is nonempty and differs from the delete list.
            // Removal rows have no insert columns, and rows holding only the Pin key have the same
            // list on both sides. Both kinds are therefore deleted and not re-inserted, while full
            // rows are deleted by Pin and then written again.
            return new List<TransportReact>
                   {
                       new TransportReact(
                           controller,
                           getTableModifyAction(tableName, tableRows, TableOperations.Delete)
                           )
                       ,
                       new TransportReact(
                           controller,
                           getTableModifyAction(tableName, tableRows.Where(r => r.InsertOptions != r.DeleteOptions && r.InsertOptions.Length > 0), TableOperations.Insert)
                           )
                   };
        }

        /// <summary>
        /// Passes * as the delete condition for the table; getTableRefreshReacts places this before
        /// inserting the full row set.
        /// </summary>
        private static Func<IntPtr, int> getTableClear(string tableName)
        {
            return (handle) => Wrapper.DeleteDeviceData(handle, tableName, "*", string.Empty);
        }

        /// <summary>
        /// Получить пакеты очистки и последующего заполнения таблицы на панели.
        /// </summary>
        /// <param name="controller">Контроллер СКУД</param>
        /// <param name="tableRows">Данные для вставки в таблицу.</param>
        /// <param name="tableName">Имя таблицы.</param>
        /// <param name="objDesrInfo">Описание объекта (для сообщения и лога).</param>
        /// <returns>Упакованные записи таблицы.</returns>
        private static List<TransportReact> getTableRefreshReacts<T>(Devices.Controller controller,
            List<T> tableRows, string tableName, string objDesrInfo) where T : ZKTableRow
        {
            // Clears the table and then inserts every given row. Unlike getTableModifyReacts, no
            // row is filtered out of the insert step.
            return new List<TransportReact>
                   {
                       new TransportReact(
                           controller,
                           getTableClear(tableName)
                           ),
                       new TransportReact(
                           controller,
                           getTableModifyAction(tableName, tableRows, TableOperations.Insert)
                           )
                   };
        }


        /// <summary>
        /// Each user whose Id parses as uint yields a Pin-only delete row for users and one for
        /// authorizations. With useTemplates it also yields one for templates. Null users and
        /// non-numeric Ids are skipped. An Id of 0 parses, but createForRemoving then throws
        /// ArgumentException.
        /// </summary>
        internal static List<TransportReact> GetUsersDeleteSPRPackets(Devices.Controller controller,
            bool useTemplates, IEnumerable<User> users)
        {
            List<ZKUserRow> tableUsers = new List<ZKUserRow>();
            List<ZKAuthorizationRow> tableAuths = new List<ZKAuthorizationRow>();
            List<ZKTemplateRow> tableTemplates = new List<ZKTemplateRow>();
            foreach (User user in users)
            {
                ZKUserRow userRec = ZKUserRow.ConvertForRemoving(user);
                if (userRec != null)
                {
                    tableUsers.Add(userRec);
                    tableAuths.Add(ZKAuthorizationRow.ConvertForRemoving(userRec.Key));
                    if (useTemplates)
                    {
                        tableTemplates.Add(ZKTemplateRow.ConvertForRemoving(userRec.Key));
                    }
                }
            }
            List<TransportReact> packets = new List<TransportReact>();
            // When no user converted, an empty list is returned and no table is touched.
            if (tableUsers.Count != 0)
            {
                // The users pair comes first, then authorizations, then templates, and in each
                // pair the delete action precedes the insert action. Every row here is a removal
                // row, so each insert action sends nothing.
                packets.AddRange(getTableModifyReacts(controller, DBTables.Users, tableUsers));
                packets.AddRange(getTableModifyReacts(controller, DBTables.Authorizations, tableAuths));
                if (useTemplates)
                {
                    packets.AddRange(getTableModifyReacts(controller, DBTables.TemplateV10, tableTemplates));
                }
            }
            return packets;
        }

        /// <summary>
        /// Получить пакеты обновления таблицы пользователей и таблицы доступа на панели.
        /// </summary>
        /// <param name="controller">Контроллер.</param>
        /// <param name="useTemplates">Шаблоны биометрии.</param>
        /// <param name="users">Пользователи.</param>
        /// <param name="doorsCount">Количество проходов контроллера.</param>
        /// <param name="doors">Проходы панелей Zk.</param>
        /// <returns>Упакованные пользователи.</returns>
        internal static List<TransportReact> GetUsersSPRPackets(Devices.Controller controller, bool useTemplates,
            IEnumerable<User> users, uint doorsCount, IEnumerable<Devices.Door> doors)
        {
            // ConvertFull returns either a full user row or a removal row, and appends the
            // matching authorization and template rows to the lists passed by ref. All users are
            // converted before any action is built, so each table gets a single delete and insert
            // pair.
            List<ZKUserRow> tableUsers = new List<ZKUserRow>();
            List<ZKAuthorizationRow> tableAuths = new List<ZKAuthorizationRow>();
            List<ZKTemplateRow> tableTemplates = new List<ZKTemplateRow>();
            foreach (User user in users)
            {
                ZKUserRow userRec = ZKUserRow.ConvertFull(user, useTemplates, doorsCount, doors, controller.UserDatesType, ref tableAuths, ref tableTemplates);
                if (userRec != null)
                {
                    tableUsers.Add(userRec);
                }
            }
            List<TransportReact> packets = new List<TransportReact>();
            if (tableUsers.Count != 0)
            {
                // For each table, rows are first deleted by Pin and then the rows that carry data
                // are inserted. A user's old rights and templates are thus removed before the new
                // ones are written.
                packets.AddRange(getTableModifyReacts(controller, DBTables.Users, tableUsers));
                packets.AddRange(getTableModifyReacts(controller, DBTables.Authorizations, tableAuths));
                if (useTemplates)
                {
                    packets.AddRange(getTableModifyReacts(controller, DBTables.TemplateV10, tableTemplates));
                }
            }
            return packets;
        }

        /// <summary>
        /// Получить пакеты обновления таблицы временных зон.
        /// </summary>
        /// <returns>Упакованные временные зоны.</returns>
        internal static List<TransportReact> GetTimezonesSPRPackets(Devices.Controller controller)
        {
            // Convert returns null for zone numbers outside 1 to 255, and those zones are dropped.
            // Each remaining zone gets the panel id Number + 1.
            List<ZKTimeZoneRow> timeZones = SprParser.Get().IntellectTimeZones.Values
                .Select(tz => ZKTimeZoneRow.Convert(tz))
                .Where(u => u != null).ToList();
            // The all-day zone with id 1 goes first. Converted zones are shifted up by one, so
            // none of them can take id 1.
            timeZones.Insert(0, ZKTimeZoneRow.CreateAlways());

            return new List<TransportReact>(getTableRefreshReacts(controller,
                timeZones, DBTables.TimeZones, Properties.Resources.SPR_TABLE_RIGHTS));
        }

        /// <summary>
        /// Получить все пакеты для выгрузки списка абонентов на панели.
        /// </summary>
        /// <param name="useTemplates">Шаблоны биометрии.</param>
        /// <param name="doorsCount">Количество проходов сервера.</param>
        /// <param name="doors">Распределение проходов сервера по портам панелей ZK.</param>
        /// <returns>Упакованные пользователи.</returns>
        internal static List<TransportReact> GetFullSPRPackets(Devices.Controller controller, bool useTemplates, 
            uint doorsCount, IEnumerable<Devices.Door> doors)
        {
            // Uploads the whole user list by clearing and refilling each table. A user is kept
            // only when Convert gives a row with data and ZKAuthorizationRow.Convert gives at
            // least one authorization row.
            SprParser spr = SprParser.Get();

            List<ZKUserRow> tableUsers = new List<ZKUserRow>();
            List<ZKAuthorizationRow> tableAuths = new List<ZKAuthorizationRow>();
            List<ZKTemplateRow> tableTemplates = new List<ZKTemplateRow>();
            foreach (User user in spr.IntellectUsers.Values)
            {
                ZKUserRow userRec = ZKUserRow.Convert(user, controller.UserDatesType);
                // Matching column lists mean the row carries only the Pin key. Convert builds such
                // a row for blocked or expired users, and they are not uploaded here.
                if (userRec == null || userRec.InsertOptions == userRec.DeleteOptions)
                {
                    continue;
                }

                // userRec is non-null here, so the Id has already parsed and this call cannot
                // return null for a bad Id. An empty list means the user opens no door, and the
                // user is left out of every table.
                List<ZKAuthorizationRow> authRes = ZKAuthorizationRow.Convert(user, doorsCount, doors);
                if (authRes.Count <= 0)
                {
                    continue;
                }

                tableUsers.Add(userRec);
                tableAuths.AddRange(authRes);

                if (useTemplates)
                {
                    // Templates are collected only for users that passed both checks above. A user
                    // with no fingerprint data adds nothing, which leaves no templates for that
                    // user after the table is cleared.
                    tableTemplates.AddRange(ZKTemplateRow.Convert(user, false));
                }
            }
            // Сортировка по PIN
            tableUsers.Sort((u1, u2) => u1.Key.CompareTo(u2.Key));

            // Reacts are appended as users, time zones, authorizations and templates, each a clear
            // followed by an insert. The list always holds at least six entries, so First and Last
            // below always find a react.
            List<TransportReact> packets = new List<TransportReact>();

            packets.AddRange(getTableRefreshReacts(controller, tableUsers, DBTables.Users, Properties.Resources.SPR_TABLE_USERS));

            // Time zones are built the same way as in GetTimezonesSPRPackets, with the all-day
            // zone first.
            List<ZKTimeZoneRow> timeZones =
                spr.IntellectTimeZones.Values.Select(tz => ZKTimeZoneRow.Convert(tz)).Where(u => u != null).ToList();
            timeZones.Insert(0, ZKTimeZoneRow.CreateAlways());

            packets.AddRange(getTableRefreshReacts(controller, timeZones, DBTables.TimeZones, Properties.Resources.SPR_TABLE_TIME_ZONES));
            packets.AddRange(getTableRefreshReacts(controller, tableAuths, DBTables.Authorizations, Properties.Resources.SPR_TABLE_RIGHTS));
            if (useTemplates)
            {
                packets.AddRange(getTableRefreshReacts(controller, tableTemplates, DBTables.TemplateV10, @"Биометрические данные"));
            }
            // Callback на первом    
            packets.First().SetServiceData(ServiceActions.SPRBegin, null);
            // Callback на последнем
            packets.Last().SetServiceData(ServiceActions.SPREnd, null);
            // The finish text goes on the last react. That is the templates insert when
            // useTemplates is set and the authorizations insert otherwise.
            packets.Last().Echo = Properties.Resources.SPR_FINISHED;
            return packets;
        }

        /// <summary>
        /// Column names of the time zone table: the zone id plus three interval slots per weekday.
        /// ZKTimeZoneRow._dayToOptions maps the slots to day indexes.
        /// </summary>
        private static readonly string DBC_TZ_ID = "TimezoneId";
        private static readonly string DBC_SUN_TIME_1 = "SunTime1";
        private static readonly string DBC_SUN_TIME_2 = "SunTime2";
        private static readonly string DBC_SUN_TIME_3 = "SunTime3";
        private static readonly string DBC_MON_TIME_1 = "MonTime1";
        private static readonly string DBC_MON_TIME_2 = "MonTime2";
        private static readonly string DBC_MON_TIME_3 = "MonTime3";
        private static readonly string DBC_TUE_TIME_1 = "TueTime1";
        private static readonly string DBC_TUE_TIME_2 = "TueTime2";
        private static readonly string DBC_TUE_TIME_3 = "TueTime3";
        private static readonly string DBC_WED_TIME_1 = "WedTime1";
        private static readonly string DBC_WED_TIME_2 = "WedTime2";
        private static readonly string DBC_WED_TIME_3 = "WedTime3";
        private static readonly string DBC_THU_TIME_1 = "ThuTime1";
        private static readonly string DBC_THU_TIME_2 = "ThuTime2";
        private static readonly string DBC_THU_TIME_3 = "ThuTime3";
        private static readonly string DBC_FRI_TIME_1 = "FriTime1";
        private static readonly string DBC_FRI_TIME_2 = "FriTime2";
        private static readonly string DBC_FRI_TIME_3 = "FriTime3";
        private static readonly string DBC_SAT_TIME_1 = "SatTime1";
        private static readonly string DBC_SAT_TIME_2 = "SatTime2";
        private static readonly string DBC_SAT_TIME_3 = "SatTime3";
        /// <summary>
        /// Part size limits chosen per table inside getTableModifyAction. DEF_PART_MAX_SIZE covers
        /// every table other than users and authorizations.
        /// </summary>
        private static readonly uint USERS_PART_MAX_SIZE = 5008;
        private static readonly uint AUTH_PART_MAX_SIZE = 3516;
        private static readonly uint DEF_PART_MAX_SIZE = 4096;

        #region ZK rows

        /// <summary>
        /// One column value of a row. It offers a length-prefixed binary form and the text form
        /// that ZKTableRow writes into its Column=Value pairs.
        /// </summary>
        private interface ITableRowValue
        {
            string ColumnName { get; }
            IEnumerable<byte> GetBytes();
            string GetString();
        }

        /// <summary>
        /// Holds a column name and its value. GetString defaults to ToString, which gives decimal
        /// digits for integers and the text itself for strings.
        /// </summary>
        private abstract class ZKRowValue<T> : ITableRowValue
        {
            private readonly string _columnName;
            protected readonly T _value;
            public string ColumnName { get { return _columnName; } }

            public abstract IEnumerable<byte> GetBytes();
            public virtual string GetString()
            {
                return _value.ToString();
            }

            protected ZKRowValue(string columnName, T value)
            {
                _columnName = columnName;
                _value = value;
            }
        }

        /// <summary>
        /// Integer column stored as ulong, so the uint and byte arguments used by the row factories
        /// widen without loss.
        /// </summary>
        private sealed class ZKIntegerValue : ZKRowValue<UInt64>
        {
            internal ZKIntegerValue(string columnName, ulong value) : base(columnName, value) { }

            public override IEnumerable<byte> GetBytes()
            {
                // BitConverter gives eight bytes in machine order. Trailing zero bytes are trimmed
                // while more than one byte remains, and the remaining count is put in front. On a
                // little-endian machine 300 gives 02 2C 01 and 0 gives 01 00.
                List<byte> results = BitConverter.GetBytes(_value).ToList();
                while (results.Count > 1 && results.Last() == 0)
                {
                    results.RemoveAt(results.Count - 1);
                }
                results.Insert(0, (byte)results.Count);
                return results;
            }
        }

        private sealed class ZKStringValue : ZKRowValue<string>
        {
            internal ZKStringValue(string columnName, string value) : base(columnName, value) { }

            public override IEnumerable<byte> GetBytes()
            {
                // One length byte followed by the ASCII bytes of the text. The ASCII encoder
                // replaces characters outside ASCII with a question mark.
                List<byte> results = new List<byte> { (byte)_value.Length };
                results.AddRange(Encoding.ASCII.GetBytes(_value));
                return results;
            }
        }

        /// <summary>
        /// Binary column used for fingerprint templates. The binary form is a 2-byte length plus
        /// the bytes, and the text form is Base64.
        /// </summary>
        private sealed class ZKBinaryValue : ZKRowValue<byte[]>
        {
            internal ZKBinaryValue(string columnName, byte[] value) : base(columnName, value) { }

            public override IEnumerable<byte> GetBytes()
            {
                // The length is cast to ushort and written as two bytes in machine order. The
                // iterator produces the bytes lazily, each time the sequence is enumerated.
                byte[] length = BitConverter.GetBytes((ushort)_value.Length);
                yield return length[0];
                yield return length[1];
                for (int i = 0; i < _value.Length; i++)
                {
                    yield return _value[i];
                }
            }

            /// <summary>
            /// Base64 keeps the raw template bytes readable inside the tab-separated text row.
            /// </summary>
            public override string GetString()
            {
                return Convert.ToBase64String(_value);
            }
        }

        /// <summary>
        /// Row of the users table, keyed by the numeric user id, which is written as the Pin
        /// column. Every factory here builds a delete list that holds the Pin alone.
        /// </summary>
        private class ZKUserRow : ZKTableRow
        {
            private static readonly string DBC_CARD_NO = "CardNo";
            private static readonly string DBC_PIN = "Pin";
            private static readonly string DBC_PASSWORD = "Password";
            private static readonly string DBC_GROUP = "Group";
            private static readonly string DBC_START_TIME = "StartTime";
            private static readonly string DBC_END_TIME = "EndTime";

            private ZKUserRow(uint key, IEnumerable<ITableRowValue> insertValues, IEnumerable<ITableRowValue> deleteValues)
                : base(DBTables.Users, key, insertValues, deleteValues)
            {
            }

            /// <summary>
            /// Создать запись для удаления пользователя.
            /// </summary>
            /// <param name="employee">ID пользователя</param>
            /// <returns>Запись.</returns>
            private static ZKUserRow createForRemoving(uint employee)
            {
                // Id 0 is refused, so no Pin=0 row is built. The row has no insert values, which
                // keeps it out of the insert step in getTableModifyReacts.
                if (employee == 0)
                {
                    throw new ArgumentException(@"Wrong user ID!");
                }
                ZKStringValue key = new ZKStringValue(DBC_PIN, employee.ToString());
                return new ZKUserRow(employee, Enumerable.Empty<ITableRowValue>(), new List<ITableRowValue> { key });
            }

            /// <summary>
            /// Создать запись пользователя с данными.
            /// </summary>
            /// <param name="card">Карта.</param>
            /// <param name="employee">Пользователь</param>
            /// <param name="password">Пароль</param>
            /// <param name="group">Группа.</param>
            /// <param name="startTime">Время начала действия.</param>
            /// <param name="endTime">Время конца действия.</param>
            /// <param name="isLockedOrExpired">Пользователь заблокирован или Время конца действия прошло?</param>
            /// <returns>Запись.</returns>
            private static ZKUserRow create(uint card, uint employee, string password, byte group,
                uint startTime, uint endTime, bool isLockedOrExpired)
            {
                if (employee == 0)
                {
                    throw new ArgumentException(@"Wrong user ID!");
                }

                // Pin is always written. The other columns are added only for an active user, and
                // only when they are nonzero or valid. An omitted column is absent from both the
                // text and InsertOptions.
                ZKStringValue key = new ZKStringValue(DBC_PIN, employee.ToString());
                List<ITableRowValue> added = new List<ITableRowValue>();
                added.Add(key);
                // A locked or expired user keeps only the Pin column. Its insert and delete lists
                // are then equal, and the row is handled as delete-only.
                if (!isLockedOrExpired)
                {
                    if (card != 0)
                    {
                        added.Add(new ZKIntegerValue(DBC_CARD_NO, card));
                    }

                    // A password is written only when it has 1 to 8 characters and each one is a
                    // digit; char.IsDigit also accepts non-ASCII decimal digits. Example: 1234 is
                    // kept, while 12a4 or 123456789 leave the column out.
                    if (!string.IsNullOrWhiteSpace(password)
                        && password.Length <= 8
                        && password.All(c => char.IsDigit(c)))
                    {
                        added.Add(new ZKStringValue(DBC_PASSWORD, password));
                    }
                    // Both callers in this class pass 0 as group, so they never produce the Group
                    // column.
                    if (group != 0)
                    {
                        added.Add(new ZKIntegerValue(DBC_GROUP, group));
                    }
                    if (startTime != 0)
                    {
                        added.Add(new ZKIntegerValue(DBC_START_TIME, startTime));
                    }
                    if (endTime != 0)
                    {
                        added.Add(new ZKIntegerValue(DBC_END_TIME, endTime));
                    }
                }

                List<ITableRowValue> removed = new List<ITableRowValue> { key };
                return new ZKUserRow(employee, added, removed);
            }

            /// <summary>
            /// Ограничить момент времени для SDK в формате YYYYMMDD.
            /// </summary>
            /// <param name="toMax">
            /// Момент времени is null: 
            /// true - Максимум
            /// false - Минимум
            /// </param>
            private static uint limitDateTimeYYYYMMDD(DateTime? source, bool toMax)
            {
                // A missing date becomes the SDK minimum or maximum, as toMax selects. A given
                // date is converted by MiscUtils.TimeToYYYYMMDD and clamped into the same range.
                // Callers pass toMax false for the begin date and true for the expiry, so a
                // missing expiry means the maximum.
                if (!source.HasValue)
                {
                    return toMax ? MiscUtils.SDK_YYYYMMDD_DATE_MAX_DIGITS : MiscUtils.SDK_YYYYMMDD_DATE_MIN_DIGITS;
                }
                uint val = MiscUtils.TimeToYYYYMMDD(source.Value);
                val = Math.Min(MiscUtils.SDK_YYYYMMDD_DATE_MAX_DIGITS, val);
                val = Math.Max(MiscUtils.SDK_YYYYMMDD_DATE_MIN_DIGITS, val);
                return val;
            }

            /// <summary>
            /// Ограничить момент времени для SDK в секундах.
            /// </summary>
            /// <param name="toMax">
            /// Момент времени is null: 
            /// true - Максимум
            /// false - Минимум
            /// </param>
            private static uint limitDateTime(DateTime? source, bool toMax)
            {
                // Works like limitDateTimeYYYYMMDD, but converts through MiscUtils.TimeToSecond
                // and clamps to the SDK limits in seconds.
                if (!source.HasValue)
                {
                    return toMax ? MiscUtils.SDK_DATE_TIME_MAX_DIGITS : MiscUtils.SDK_DATE_TIME_MIN_DIGITS;
                }
                uint val = MiscUtils.TimeToSecond(source.Value);
                val = Math.Min(MiscUtils.SDK_DATE_TIME_MAX_DIGITS, val);
                val = Math.Max(MiscUtils.SDK_DATE_TIME_MIN_DIGITS, val);
                return val;
            }

            /// <summary>
            /// Нужную запись пользователя для удаления (если включены шаблоны).
            /// </summary>
            private static ZKUserRow getRemoving(uint employee, bool useTemplates, ref List<ZKAuthorizationRow> auth, ref List<ZKTemplateRow> templates)
            {
                // Adds a removal row for authorizations and, with useTemplates, one for templates
                // to the caller's lists. It then returns the user's own removal row. All three
                // delete by the same Pin.
                auth.Add(ZKAuthorizationRow.ConvertForRemoving(employee));
                if (useTemplates)
                {
                    templates.Add(ZKTemplateRow.ConvertForRemoving(employee));
                }
                return createForRemoving(employee);
            }
            
            /// <summary>
            /// Конвертировать пользователя полностью.
            /// </summary>
            internal static ZKUserRow ConvertFull(User user, bool useTemplates, uint doorsCount, IEnumerable<Devices.Door> doors,
                UserDatesType userDatesType, ref List<ZKAuthorizationRow> auth, ref List<ZKTemplateRow> templates)
            {
                uint employee;
                // A null user, or an Id that does not parse as uint, produces no rows, and nothing
                // is added to the ref lists.
                if (user == null || !uint.TryParse(user.Id, out employee))
                {
                    return null;
                }

                uint card = 0;
                // Picks the first card whose Facility and Code both parse as ushort and whose
                // combined value is neither 0 nor uint.MaxValue. Facility goes in the high 16
                // bits: facility 12 and code 345 give 12 * 65536 + 345 = 786777. If no card
                // passes, card keeps the last combined value computed, or 0 when none parsed.
                foreach (User.Card c in user.Cards)
                {
                    ushort facility, code;
                    if (ushort.TryParse(c.Facility, out facility)
                        && ushort.TryParse(c.Code, out code))
                    {
                        card = ((uint)facility << 16) | code;
                        if (card != 0 && card != uint.MaxValue)
                        {
                            break;
                        }
                    }
                }

                // Пользователь заблокирован, или причина блокировки удерживается?
                if (user.IsBlocked || (user.Expired.HasValue && user.Expired.Value < DateTime.Now))
                {
                    // Blocked users, and users whose expiry is earlier than local DateTime.Now,
                    // get removal rows instead of being skipped. Rights already on the panel for
                    // them are therefore deleted.
                    return getRemoving(employee, useTemplates, ref auth, ref templates);
                }

                // Calculate returns null when doorsCount is 0 and an empty list when no door
                // applies. The check below turns both cases into removal.
                List<ZKAuthorizationRow> authRes = ZKAuthorizationRow.Calculate(employee, user, doorsCount, doors);
                // Пользователь не открывает ни одного прохода? Если он где-то раньше открывал - вычищаем его из СПР панели. 
                if (authRes == null || authRes.Count == 0)
                {
                    return getRemoving(employee, useTemplates, ref auth, ref templates);
                }

                auth.AddRange(authRes);

                if (useTemplates)
                {
                    // With templates on, a user without fingerprint data gets a template removal
                    // row, so any templates left on the panel for that Pin are deleted.
                    List<ZKTemplateRow> templatesTemp = ZKTemplateRow.Convert(user, false);
                    if (templatesTemp.Count > 0)
                    {
                        templates.AddRange(templatesTemp);
                    }
                    else
                    {
                        templates.Add(ZKTemplateRow.ConvertForRemoving(employee));
                    }
                }

                // Dates are encoded as YYYYMMDD or as seconds according to the controller's
                // UserDatesType. Group is 0, and the user is passed as active, because blocked and
                // expired users have already returned above.
                return create(card, employee, user.PinCode, 0,
                    userDatesType == UserDatesType.YYYYMMDD ?
                        limitDateTimeYYYYMMDD(user.Begin, false) : limitDateTime(user.Begin, false),
                    userDatesType == UserDatesType.YYYYMMDD ?
                        limitDateTimeYYYYMMDD(user.Expired, true) : limitDateTime(user.Expired, true),
                    false);
            }

            /// <summary>
            /// Конвертировать пользователя для удаления.
            /// </summary>
            internal static ZKUserRow ConvertForRemoving(User user)
            {
                // Returns a Pin-only removal row. A null user or a non-numeric Id gives null,
                // which callers skip.
                uint employee;
                if (user != null && uint.TryParse(user.Id, out employee))
                {
                    return createForRemoving(employee);
                }
                return null;
            }

            /// <summary>
            /// Конвертировать пользователя для обычной загрузки.
            /// </summary>
            internal static ZKUserRow Convert(User user, UserDatesType userDatesType)
            {
                // Unlike ConvertFull, this adds no authorization or template rows. A blocked or
                // expired user still gets a row, but with the Pin column only.
                uint employee;
                if (user == null || !uint.TryParse(user.Id, out employee))
                {
                    return null;
                }

                uint card = 0;
                foreach (User.Card c in user.Cards)
                {
                    ushort facility, code;
                    if (ushort.TryParse(c.Facility, out facility)
                        && ushort.TryParse(c.Code, out code))
                    {
                        card = ((uint)facility << 16) | code;
                        if (card != 0 && card != uint.MaxValue)
                        {
                            break;
                        }
                    }
                }

                // The expiry is compared with local time, so a past Expired value is handled the
                // same as a block.
                bool isRemoving = user.IsBlocked || (user.Expired.HasValue && user.Expired.Value < DateTime.Now);

                return create(card, employee, user.PinCode, 0,
                        userDatesType == UserDatesType.YYYYMMDD ?
                            limitDateTimeYYYYMMDD(user.Begin, false) : limitDateTime(user.Begin, false),
                        userDatesType == UserDatesType.YYYYMMDD ?
                            limitDateTimeYYYYMMDD(user.Expired, true) : limitDateTime(user.Expired, true),
                        isRemoving);
            }
        }

        /// <summary>
        /// Row of the fingerprint template table, one row per finger of a user. Its delete list is
        /// the Pin alone, the same key for every finger of that user.
        /// </summary>
        private class ZKTemplateRow : ZKTableRow
        {
            private static readonly string DBC_PIN = "Pin";
            private static readonly string DBC_FINGER_ID = "FingerID";
            private static readonly string DBC_VALID = "Valid";
            private static readonly string DBC_TEMPLATE = "Template";

            private ZKTemplateRow(uint key, IEnumerable<ITableRowValue> insertValues, IEnumerable<ITableRowValue> deleteValues)
                : base(DBTables.Users, key, insertValues, deleteValues)
            { }

            /// <summary>
            /// Создать запись для удаления всех шаблонов пользователя.
            /// </summary>
            /// <param name="employee">ID пользователя</param>
            /// <returns>Запись.</returns>
            private static ZKTemplateRow createForRemoving(uint employee)
            {
                if (employee == 0)
                {
                    throw new ArgumentException(@"Wrong user ID!");
                }
                ZKStringValue key = new ZKStringValue(DBC_PIN, employee.ToString());
                return new ZKTemplateRow(employee, Enumerable.Empty<ITableRowValue>(), new List<ITableRowValue> { key });
            }

            private static ZKTemplateRow create(uint employee, uint fpid, byte[] template)
            {
                if (employee == 0)
                {
                    throw new ArgumentException(@"Wrong user ID!");
                }
                // The finger index must be 0 to 9 and is stored one higher in FingerID, so index 0
                // becomes 1 and index 9 becomes 10. Valid is always written as 1.
                if (fpid > 9)
                {
                    throw new ArgumentException($@"Invalid fingerprint ID: {fpid}!");
                }
                ZKStringValue key = new ZKStringValue(DBC_PIN, employee.ToString());
                return new ZKTemplateRow(employee, new List<ITableRowValue>
                                                   {
                                                       key,
                                                       new ZKIntegerValue(DBC_FINGER_ID,
                                                           fpid + 1),
                                                       new ZKIntegerValue(DBC_VALID, 1),
                                                       new ZKBinaryValue(DBC_TEMPLATE, template)
                                                   }, new List<ITableRowValue> { key });
            }

            /// <summary>
            /// Entry point for the Pin-only removal row; id 0 throws ArgumentException.
            /// </summary>
            internal static ZKTemplateRow ConvertForRemoving(uint employee)
            {
                return createForRemoving(employee);
            }

            /// <summary>
            /// Пересчитать шаблоны пользователя.
            /// </summary>
            /// <param name="user">Пользователь</param>
            /// <param name="isRemoving">Неконкретный запрос из контроллера на очистку записей</param>
            internal static List<ZKTemplateRow> Convert(User user, bool isRemoving)
            {
                // Reads the user's fingerprints as a JSON array from the zk_fingerprints extended
                // parameter. Returns null for a null user or a bad Id, one removal row when
                // isRemoving is set, and an empty list when there is no usable data.
                uint userId;
                if (user == null || !uint.TryParse(user.Id, out userId))
                {
                    return null;
                }
                List<ZKTemplateRow> templates = new List<ZKTemplateRow>();
                if (isRemoving)
                {
                    templates.Add(createForRemoving(userId));
                    return templates;
                }

                string templateData = user.ExtendedParams["zk_fingerprints"];
                if (string.IsNullOrEmpty(templateData))
                {
                    return templates;
                }
                FPData[] templatesArray = Newtonsoft.Json.JsonConvert.DeserializeObject<FPData[]>(templateData);
                // The array must have exactly ten entries, one per finger slot, and at least one
                // entry with non-empty FingerData; otherwise the list stays empty.
                if (templatesArray == null || templatesArray.Length != 10 || templatesArray.All(fp => fp == null || fp.FingerData == null || fp.FingerData.Length == 0))
                {
                    return templates;
                }

                Dictionary<uint, byte[]> results = new Dictionary<uint, byte[]>();
                // The slot index becomes the finger id. Example: data only in slots 0 and 6 gives
                // two rows, with FingerID 1 and 7. Empty slots are skipped.
                for (uint i = 0; i < 10; i++)
                {
                    if (templatesArray[i] == null || templatesArray[i].FingerData == null || templatesArray[i].FingerData.Length == 0)
                    {
                        continue;
                    }

                    templates.Add(create(userId, i, templatesArray[i].FingerData));
                }

                return templates;
            }
        }

        /// <summary>
        /// Row of the authorization table: one row per panel time zone, holding a bit mask of the
        /// doors the user may open in that zone. Delete rows match on Pin alone.
        /// </summary>
        private class ZKAuthorizationRow : ZKTableRow
        {
            private static readonly string DBC_PIN = "Pin";
            private static readonly string DBC_AUTH_TZ = "AuthorizeTimezoneId";
            private static readonly string DBC_AUTH_DOORS = "AuthorizeDoorId";

            private ZKAuthorizationRow(uint key, IEnumerable<ITableRowValue> insertValues, IEnumerable<ITableRowValue> deleteValues)
                : base(DBTables.Authorizations, key, insertValues, deleteValues)
            {

            }

            private static ZKAuthorizationRow create(uint employee, uint timezone, ulong door)
            {
                // The time zone id must be at least 1, matching ZKTimeZoneRow ids, where 1 is the
                // all-day zone. door is the mask with bit n-1 set for door number n.
                if (employee == 0 || timezone < 1)
                {
                    throw new ArgumentException(@"Wrong user ID or timezone!");
                }
                ZKStringValue key = new ZKStringValue(DBC_PIN, employee.ToString());
                return new ZKAuthorizationRow(employee,
                    new List<ITableRowValue>
                    {
                        key,
                        new ZKIntegerValue(DBC_AUTH_TZ, timezone),
                        new ZKIntegerValue(DBC_AUTH_DOORS, door)
                    },
                    new List<ITableRowValue> { key });
            }

            /// <summary>
            /// Pin-only removal row; id 0 throws ArgumentException.
            /// </summary>
            internal static ZKAuthorizationRow ConvertForRemoving(uint employee)
            {
                if (employee == 0)
                {
                    throw new ArgumentException(@"Wrong user ID or timezone!");
                }
                return new ZKAuthorizationRow(employee,
                    Enumerable.Empty<ITableRowValue>(),
                    new List<ITableRowValue> { new ZKStringValue(DBC_PIN, employee.ToString()) });
            }

            /// <summary>
            /// Used by the full upload. With doorsCount 0 it grants time zone 1 with an empty door
            /// mask; otherwise it follows the same steps as Calculate. A bad Id is traced when the
            /// user exists and yields null.
            /// </summary>
            internal static List<ZKAuthorizationRow> Convert(User user, uint doorsCount, IEnumerable<Devices.Door> doors)
            {
                uint employee;
                if (user == null || !uint.TryParse(user.Id, out employee))
                {
                    if (user != null)
                    {
                        Trace.WriteLine($@"ZK SPR user {user.Id} ({user.Name}): bad ID!");
                    }
                    return null;
                }
                if (doorsCount == 0)
                {
                    return new List<ZKAuthorizationRow>
                           {create(employee, 1, 0)};
                }

                List<ZKAuthorizationRow> result = new List<ZKAuthorizationRow>();
                // Only doors numbered 1 to doorsCount count, sorted by number. The first of these
                // sets the only access point type accepted below.
                List<Devices.Door> usefulDoors =
                    doors.Where(d => d.Number > 0 && d.Number <= doorsCount)
                        .OrderBy(d => d.Number)
                        .ToList();
                // Нет проходов или любые проходы запрещены?
                if (usefulDoors.Count == 0 || user.IsNeverLevel)
                {
                    // An empty list here makes the full upload skip the user.
                    Trace.WriteLine($@"ZK SPR user {user.Id} ({user.Name}): no useful levels!");
                    return result;
                }

                // Полный доступ ко всем "подходящим" проходам для пользователя
                string doorType = usefulDoors.First().CoreType;
                // An always-level user gets one row in zone 1 with every useful door set. Example:
                // doors 1, 2 and 4 give the mask 1 | 2 | 8 = 11.
                if (user.IsAlwaysLevel)
                {
                    result.Add(create(employee, 1, usefulDoors.Aggregate((ulong)0, (s, d) => s | ((ulong)1 << (int)(d.Number - 1)))));
                    return result;
                }

                // Access points with TimeZone -2, or of another type, are dropped. The rest are
                // matched to a useful door by CoreId, unmatched ones are dropped, and each door
                // keeps its distinct time zone values. Door numbers must be unique among the
                // matched doors, because ToDictionary throws on a repeated key.
                Dictionary<byte, List<int>> doorToTimeZones =
                        SprParser.Get().GetAccessPoints(user, true)
                            .Where(ap => ap.TimeZone != -2 && ap.Type == doorType)
                            .GroupBy(ap =>
                                usefulDoors.FirstOrDefault(d => d.CoreId == ap.Id))
                            .Where(g => g.Key != null)
                            .ToDictionary(
                                g => g.Key.Number,
                                g => g.Select(ap => ap.TimeZone).Distinct().ToList());
                if (doorToTimeZones.Count == 0)
                {
                    Trace.WriteLine($@"ZK SPR user {user.Id} ({user.Name}): no useful levels(*)!");
                    return result;
                }

                // Reduces each door to one time zone: -1 replaces all others; otherwise only the
                // first value is kept and the rest are reported in the trace. The value lists may
                // be changed inside the loop because the dictionary itself is not modified.
                foreach (KeyValuePair<byte, List<int>> k in doorToTimeZones)
                {
                    if (k.Value.Contains(-1))
                    {
                        if (k.Value.Count > 0)
                        {
                            k.Value.Clear();
                            k.Value.Add(-1);
                        }
                    }
                    else if (k.Value.Count > 1)
                    {
                        k.Value.RemoveRange(1, k.Value.Count - 1);
                        Trace.WriteLine(
                            $@"ZK SPR user {user.Id} ({user.Name}), door {k.Key} : 'multitimezone', will be used: {k.Value.First()}");
                    }
                }

                // Groups doors by panel zone id: -1 becomes 1, and any other value n becomes n +
                // 1, matching ZKTimeZoneRow.Convert. For each door the group ORs in bit Number-1.
                // Example: door 1 with -1 and doors 2 and 4 with zone 3 give zone 1 with mask 1
                // and zone 4 with mask 2 | 8 = 10.
                Dictionary<int, ulong> doorsToTimezone = doorToTimeZones.GroupBy(k =>
                    k.Value.First() == -1 ? 1 : k.Value.First() + 1, k => k.Key)
                    .ToDictionary(g => g.Key, g => g.Aggregate((ulong)0, (s, b) => s | ((ulong)1 << (b - 1))));

                // One row per distinct zone, so one user can have several rows that share the same
                // Pin.
                result.AddRange(doorsToTimezone.Select(tztd => create(employee, (uint)tztd.Key, tztd.Value)));
                return result;
            }
            /// <summary>
            /// Получить записи на панель.
            /// </summary>
            /// <param name="employee">Абонент.</param>
            /// <param name="doorsCount">Количество проходов сервера.</param>
            /// <param name="doors">Распределение проходов для панелей ZK.</param>
            /// <returns>Данные доступа.</returns>
            internal static List<ZKAuthorizationRow> Calculate(uint employee, User user, uint doorsCount, IEnumerable<Devices.Door> doors)
            {
                // Same steps as Convert, but for an already parsed employee id. It returns null
                // when doorsCount is 0, and ConvertFull treats that as no access.
                if (doorsCount == 0)
                {
                    return null;
                }

                List<ZKAuthorizationRow> result = new List<ZKAuthorizationRow>();
                // Рабочие проходы панели.
                List<Devices.Door> usefulDoors =
                    doors.Where(d => d.Number > 0 && d.Number <= doorsCount)
                        .OrderBy(d => d.Number)
                        .ToList();
                // Нет проходов или любые проходы запрещены?
                if (usefulDoors.Count == 0 || user.IsNeverLevel)
                {
                    Trace.WriteLine($@"ZK SPR user {user.Id} ({user.Name}): no useful levels!");
                    return result;
                }

                // Полный доступ ко всем "подходящим" проходам для пользователя
                string doorType = usefulDoors.First().CoreType;
                // Same mask rule as in Convert: bit Number-1 for each useful door, all in zone 1.
                if (user.IsAlwaysLevel)
                {
                    result.Add(create(employee, 1, usefulDoors.Aggregate((ulong)0, (s, d) => s | ((ulong)1 << (int)(d.Number - 1)))));
                    return result;
                }

                // Maps each useful door to its distinct access point zones exactly as Convert
                // does.
                Dictionary<byte, List<int>> doorToTimeZones =
                        SprParser.Get().GetAccessPoints(user, true)
                            .Where(ap => ap.TimeZone != -2 && ap.Type == doorType)
                            .GroupBy(ap =>
                                usefulDoors.FirstOrDefault(d => d.CoreId == ap.Id))
                            .Where(g => g.Key != null)
                            .ToDictionary(
                                g => g.Key.Number,
                                g => g.Select(ap => ap.TimeZone).Distinct().ToList());
                if (doorToTimeZones.Count == 0)
                {
                    Trace.WriteLine($@"ZK SPR user {user.Id} ({user.Name}): no useful levels(*)!");
                    return result;
                }

                // Leaves each door with -1 alone or with its first zone only, as in Convert.
                foreach (KeyValuePair<byte, List<int>> k in doorToTimeZones)
                {
                    if (k.Value.Contains(-1))
                    {
                        if (k.Value.Count > 0)
                        {
                            k.Value.Clear();
                            k.Value.Add(-1);
                        }
                    }
                    else if (k.Value.Count > 1)
                    {
                        k.Value.RemoveRange(1, k.Value.Count - 1);
                        Trace.WriteLine(
                            $@"ZK SPR user {user.Id} ({user.Name}), door {k.Key} : 'multitimezone', will be used: {k.Value.First()}");
                    }
                }

                // Builds one door mask per panel zone id with the same -1 to 1 and n to n + 1
                // mapping as Convert.
                Dictionary<int, ulong> doorsToTimezone = doorToTimeZones.GroupBy(k =>
                    k.Value.First() == -1 ? 1 : k.Value.First() + 1, k => k.Key)
                    .ToDictionary(g => g.Key, g => g.Aggregate((ulong)0, (s, b) => s | ((ulong)1 << (b - 1))));

                // One authorization row for each resulting zone.
                result.AddRange(doorsToTimezone.Select(tztd => create(employee, (uint)tztd.Key, tztd.Value)));
                return result;
            }
        }

        /// <summary>
        /// Row of the time zone table: a zone id and up to three encoded intervals per weekday.
        /// Deletes match on TimezoneId.
        /// </summary>
        private class ZKTimeZoneRow : ZKTableRow
        {
            /// <summary>
            /// Maps each day index to its three interval columns, from index 0 for Monday to index
            /// 6 for Sunday. Convert tests the same index as a bit of Timezone.Interval.Day, so bit
            /// 0 is Monday.
            /// </summary>
            private static readonly IReadOnlyDictionary<int, List<string>> _dayToOptions =
                new Dictionary<int, List<string>>
                {
                    {
                        0,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_MON_TIME_1, ZKSPR.DBC_MON_TIME_2,
                            ZKSPR.DBC_MON_TIME_3
                        })
                    },
                    {
                        1,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_TUE_TIME_1, ZKSPR.DBC_TUE_TIME_2,
                            ZKSPR.DBC_TUE_TIME_3
                        })
                    },
                    {
                        2,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_WED_TIME_1, ZKSPR.DBC_WED_TIME_2,
                            ZKSPR.DBC_WED_TIME_3
                        })
                    },
                    {
                        3,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_THU_TIME_1, ZKSPR.DBC_THU_TIME_2,
                            ZKSPR.DBC_THU_TIME_3
                        })
                    },
                    {
                        4,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_FRI_TIME_1, ZKSPR.DBC_FRI_TIME_2,
                            ZKSPR.DBC_FRI_TIME_3
                        })
                    },
                    {
                        5,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_SAT_TIME_1, ZKSPR.DBC_SAT_TIME_2,
                            ZKSPR.DBC_SAT_TIME_3
                        })
                    },
                    {
                        6,
                        new List<string>(new[]
                        {
                            ZKSPR.DBC_SUN_TIME_1, ZKSPR.DBC_SUN_TIME_2,
                            ZKSPR.DBC_SUN_TIME_3
                        })
                    }
                };

            internal static ZKTimeZoneRow CreateAlways()
            {
                // Zone id 1 with one interval of 2359 on each of the seven days. Under the
                // encoding of intervalToZKInterval that is begin 0, meaning 00:00, in the high
                // half and end 2359, meaning 23:59, in the low half.
                return Create(1,
                    Enumerable.Range(0, 7).ToDictionary(i => i, i => new List<uint> { 2359 }));
            }

            /// <summary>
            /// Only the first three intervals of a day are written, since each day has three
            /// columns; further intervals are dropped.
            /// </summary>
            private static readonly int MAX_INTERVALS_COUNT = 3;

            private ZKTimeZoneRow(uint key, IEnumerable<ITableRowValue> insertValues, IEnumerable<ITableRowValue> deleteValues)
                : base(DBTables.TimeZones, key, insertValues, deleteValues)
            { }

            private static ZKTimeZoneRow Create(uint id, Dictionary<int, List<uint>> dayToZKIntervals)
            {
                List<byte> insertData = new List<byte>();
                // Id 0 is refused. A day missing from dayToZKIntervals, or with an empty list,
                // adds no columns.
                if (id == 0)
                {
                    throw new ArgumentException(@"Wrong timezone ID!");
                }

                List<ITableRowValue> added = new List<ITableRowValue>
                                             {
                                                 new ZKIntegerValue(DBC_TZ_ID, id)
                                             };

                // Interval i of a day goes into that day's slot i + 1, in list order.
                foreach (KeyValuePair<int, List<string>> dayOption in _dayToOptions)
                {
                    List<uint> intervals;
                    if (dayToZKIntervals.TryGetValue(dayOption.Key, out intervals))
                    {
                        added.AddRange(
                            Enumerable.Range(0, Math.Min(ZKTimeZoneRow.MAX_INTERVALS_COUNT, intervals.Count))
                                .Select(i => new ZKIntegerValue(dayOption.Value[i], intervals[i])));
                    }
                }

                List<ITableRowValue> removed = new List<ITableRowValue>
                                               {
                                                   new ZKIntegerValue(DBC_TZ_ID, id)
                                               };
                return new ZKTimeZoneRow(id, added, removed);
            }

            private static uint intervalToZKInterval(Timezone.Interval interval)
            {
                // Packs an interval as HHMM begin in the high 16 bits and HHMM end in the low 16
                // bits. Example: 08:30 to 17:45 gives 830 << 16 | 1745 = 54396625.
                return (uint)((interval.BeginTime.Hour * 100 + interval.BeginTime.Minute) << 16 |
                      (interval.EndTime.Hour * 100 + interval.EndTime.Minute));
            }

            internal static ZKTimeZoneRow Convert(Timezone timezone)
            {
                // Zone numbers outside 1 to 255 are not converted, and the callers drop the null.
                if (timezone.Number < 1 || timezone.Number > 255)
                {
                    return null;
                }
                List<Timezone.Interval> intervals = new List<Timezone.Interval>(timezone.Intervals);
                // Shift-work intervals are converted and appended after the regular ones, and both
                // kinds compete for the three slots of a day.
                intervals.AddRange(timezone.ShiftworkIntervals.Select(si => Timezone.Interval.FromShiftwork(si)));

                // Builds one list for each day index from 0 to 6, holding the intervals whose Day
                // mask has bit i set. Example: a Day value of binary 0011111 places the interval
                // on indexes 0 to 4.
                Dictionary<int, List<uint>> dayToZKIntervals =
                    Enumerable.Range(0, 7)
                        .ToDictionary(
                            i => i,
                            i =>
                                intervals.Where(drarerex => (drarerex.Day & 1 << i) != 0)
                                    .Select(drarerex => intervalToZKInterval(drarerex))
                                    .ToList());

                // The id is shifted up by one so that id 1 stays with CreateAlways; number 1
                // becomes id 2.
                return Create((uint)timezone.Number + 1, dayToZKIntervals);
            }
        }

        /// <summary>
        /// Base for every row type. The constructor turns the insert and delete values into text
        /// rows and column lists once. getTableModifyAction and getTableModifyReacts work only with
        /// these strings.
        /// </summary>
        private abstract class ZKTableRow
        {
            internal readonly string DBTableName;
            internal readonly uint Key;

            /// <summary>
            /// Comma-joined, sorted names of the insert and delete columns. They group rows into
            /// one SDK call and tell rows with data from delete-only rows.
            /// </summary>
            internal readonly string InsertOptions;
            internal readonly string DeleteOptions;
            /// <summary>
            /// Tab-separated Column=Value pairs; each row becomes one line when a group is joined
            /// with CRLF.
            /// </summary>
            internal string InsertRawData;
            internal string DeleteRawData;

            protected ZKTableRow(string dbTableName, uint key, IEnumerable<ITableRowValue> insertValues,
                IEnumerable<ITableRowValue> deleteValues)
            {
                DBTableName = dbTableName;
                Key = key;

                // The sets keep each column name once, even if a value list repeats a column.
                HashSet<string> insertColumns = new HashSet<string>();
                HashSet<string> deleteColumns = new HashSet<string>();

                StringBuilder insertRow = new StringBuilder();
                // Values are written in column name order, so rows with the same columns share one
                // layout. Example: Pin 15 with CardNo 786777 gives CardNo=786777, a tab, then
                // Pin=15.
                foreach (ITableRowValue i in insertValues.OrderBy(v => v.ColumnName))
                {
                    insertColumns.Add(i.ColumnName);
                    if (insertRow.Length > 0)
                    {
                        insertRow.Append("\t");
                    }
                    insertRow.AppendFormat("{0}={1}", i.ColumnName, i.GetString());
                }

                StringBuilder deleteRow = new StringBuilder();
                foreach (ITableRowValue i in deleteValues.OrderBy(v => v.ColumnName))
                {
                    deleteColumns.Add(i.ColumnName);
                    if (deleteRow.Length > 0)
                    {
                        deleteRow.Append("\t");
                    }
                    deleteRow.AppendFormat("{0}={1}", i.ColumnName, i.GetString());
                }

                // OrderBy uses the current culture's string order here and when writing the
                // values, so the column list and the text row follow the same sequence.
                InsertOptions =
                    string.Join(
                        ",",
                        insertColumns.OrderBy(x => x));
                DeleteOptions =
                    string.Join(
                        ",",
                        deleteColumns.OrderBy(x => x));

                InsertRawData = insertRow.ToString();
                DeleteRawData = deleteRow.ToString();
            }
        }

        /// <summary>
        /// Byte rows are equal when their sequences match element by element. The hash is the sum
        /// of the bytes, so rows with the same bytes in another order share a hash and Equals tells
        /// them apart. Example: 1,2 and 2,1 both hash to 3.
        /// </summary>
        private sealed class RowEqualityComparer : IEqualityComparer<IReadOnlyList<byte>>
        {
            #region Члены IEqualityComparer<byte>

            public bool Equals(IReadOnlyList<byte> x, IReadOnlyList<byte> y)
            {
                return x.SequenceEqual(y);
            }

            public int GetHashCode(IReadOnlyList<byte> obj)
            {
                return obj.Sum(x => x);
            }

            #endregion
        }

        #endregion
    }
}
