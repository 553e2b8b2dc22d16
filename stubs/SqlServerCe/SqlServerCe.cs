// Stand-in for System.Data.SqlServerCe (the SQL Server Compact provider and its native engine),
// which can't be had: only the members part 023 calls. A database is one file (Data Source) holding
// its tables, columns, unique indexes and rows; every change is written back to the file. Commands
// understand the statements 023 sends: CREATE/DROP TABLE, CREATE UNIQUE INDEX, the
// INFORMATION_SCHEMA queries for columns, tables and indexes, and TableDirect access to a table,
// optionally through an index (Seek). Values are stored in the column's type; error numbers are
// the engine's (25114 file exists, 25016 duplicate key).
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    public enum ResultSetOptions { None = 0, Updatable = 1, Scrollable = 2, Sensitive = 4, Insensitive = 8 }
    public enum DbSeekOptions { FirstEqual = 1, LastEqual = 2, AfterEqual = 3, After = 4, BeforeEqual = 5, Before = 6 }

    public class SqlCeError
    {
        public int NativeError { get; }
        public string Message { get; }
        internal SqlCeError(int nativeError, string message) { NativeError = nativeError; Message = message; }
    }

    public class SqlCeErrorCollection
    {
        readonly List<SqlCeError> _errors = new List<SqlCeError>();
        internal SqlCeErrorCollection(SqlCeError error) { _errors.Add(error); }
        public int Count => _errors.Count;
        public SqlCeError this[int index] => _errors[index];
    }

    public class SqlCeException : Exception
    {
        public SqlCeErrorCollection Errors { get; }
        internal SqlCeException(int nativeError, string message) : base(message)
        {
            Errors = new SqlCeErrorCollection(new SqlCeError(nativeError, message));
        }
    }

    [Serializable]
    class Table
    {
        public string Name;
        public List<string[]> Columns = new List<string[]>();                     // name, type, length
        public Dictionary<string, string[]> Indexes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        public List<object[]> Rows = new List<object[]>();

        public int Column(string name) { return Columns.FindIndex(c => string.Equals(c[0], name, StringComparison.OrdinalIgnoreCase)); }
    }

    /// <summary>One database file, shared by every connection to it in this process.</summary>
    class Database
    {
        static readonly Dictionary<string, Database> open = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
        readonly string _path;
        internal readonly Dictionary<string, Table> Tables;

        Database(string path, Dictionary<string, Table> tables) { _path = path; Tables = tables; }

        internal static string PathOf(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object source;
            if (!builder.TryGetValue("Data Source", out source))
                throw new ArgumentException("No Data Source in the connection string.");
            return Path.GetFullPath(source.ToString().Trim());
        }

        internal static void Create(string path)
        {
            lock (open)
            {
                if (File.Exists(path))
                    throw new SqlCeException(25114, "The file already exists.");
                new Database(path, new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase)).Save();
            }
        }

        internal static Database Open(string path)
        {
            lock (open)
            {
                Database db;
                if (open.TryGetValue(path, out db))
                    return db;
                if (!File.Exists(path))
                    throw new SqlCeException(25046, "The database file cannot be found.");
                using (var file = File.OpenRead(path))
                    db = new Database(path, (Dictionary<string, Table>)new BinaryFormatter().Deserialize(file));
                open[path] = db;
                return db;
            }
        }

        internal void Save()
        {
            using (var file = File.Create(_path))
                new BinaryFormatter().Serialize(file, Tables);
        }

        internal Table Get(string name)
        {
            Table table;
            if (!Tables.TryGetValue(name.Trim('[', ']'), out table))
                throw new SqlCeException(25046, "The specified table does not exist. [ " + name + " ]");
            return table;
        }

        /// <summary>The row converted to the column types; a clash on a unique index throws 25016.</summary>
        internal object[] Check(Table table, object[] row, object[] replaced)
        {
            var values = new object[table.Columns.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = Convert(row[i], table.Columns[i][1]);
            foreach (var index in table.Indexes.Values)
            {
                var cols = index.Select(table.Column).ToArray();
                if (table.Rows.Any(r => r != replaced && cols.All(c => Equals(r[c], values[c]))))
                    throw new SqlCeException(25016, "A duplicate value cannot be inserted into a unique index.");
            }
            return values;
        }

        internal static object Convert(object value, string type)
        {
            if (value == null || value is DBNull)
                throw new SqlCeException(25005, "The column cannot contain null values.");
            switch (type)
            {
                case "bit": return System.Convert.ToBoolean(value);
                case "tinyint": return System.Convert.ToByte(value);
                case "smallint": return System.Convert.ToInt16(value);
                case "int": return System.Convert.ToInt32(value);
                case "bigint": return System.Convert.ToInt64(value);
                case "real": return System.Convert.ToSingle(value);
                case "float": return System.Convert.ToDouble(value);
                case "datetime": return System.Convert.ToDateTime(value);
                case "uniqueidentifier": return value is Guid ? value : new Guid(value.ToString());
                default: return System.Convert.ToString(value);
            }
        }
    }

    public class SqlCeEngine : IDisposable
    {
        readonly string _connectionString;
        public SqlCeEngine(string connectionString) { _connectionString = connectionString; }
        public void CreateDatabase() { Database.Create(Database.PathOf(_connectionString)); }
        public void Dispose() { }
    }

    public class SqlCeConnection : IDisposable
    {
        readonly string _path;
        internal Database Database;

        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { _path = Database.PathOf(connectionString); }
        public void Open()
        {
            if (_path == null)
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            Database = Database.Open(_path);
        }
        public void Close() { Database = null; }
        public void Dispose() { Close(); }
        public SqlCeCommand CreateCommand() { return new SqlCeCommand(this); }
    }

    public class SqlCeParameterCollection
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public void AddWithValue(string name, object value) { Values[name] = value; }
        public void Clear() { Values.Clear(); }
    }

    public class SqlCeCommand : IDisposable
    {
        readonly SqlCeConnection _connection;
        public CommandType CommandType { get; set; }
        public string CommandText { get; set; }
        public string IndexName { get; set; }
        public SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        internal SqlCeCommand(SqlCeConnection connection) { _connection = connection; }
        public void Dispose() { }

        Database db
        {
            get
            {
                if (_connection.Database == null)
                    throw new InvalidOperationException("The connection is not open.");
                return _connection.Database;
            }
        }

        string param(string name)
        {
            object value;
            if (!Parameters.Values.TryGetValue(name, out value))
                throw new SqlCeException(25900, "Parameter " + name + " is not set.");
            return value.ToString();
        }

        static readonly RegexOptions ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        public SqlCeDataReader ExecuteReader()
        {
            var text = CommandText.Trim();
            var rows = new List<object[]>();
            lock (db)
            {
                Table table;
                if (Regex.IsMatch(text, @"^SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA\.COLUMNS WHERE TABLE_NAME\s*=\s*@tableName$", ci))
                {
                    if (db.Tables.TryGetValue(param("@tableName"), out table))
                        rows.AddRange(table.Columns.Select(c => new object[] { c[0], c[1], c[2] == null ? (object)DBNull.Value : int.Parse(c[2]) }));
                }
                else if (Regex.IsMatch(text, @"^SELECT TOP\s*\(1\) \* FROM INFORMATION_SCHEMA\.INDEXES WHERE TABLE_NAME\s*=\s*@tableName AND INDEX_NAME\s*=\s*@indexName$", ci))
                {
                    string[] columns;
                    if (db.Tables.TryGetValue(param("@tableName"), out table) && table.Indexes.TryGetValue(param("@indexName"), out columns))
                        rows.Add(new object[] { table.Name, param("@indexName"), columns[0] });
                }
                else if (Regex.IsMatch(text, @"^SELECT COUNT\(\*\) FROM INFORMATION_SCHEMA\.TABLES WHERE TABLE_NAME\s*=\s*@tableName$", ci))
                    rows.Add(new object[] { db.Tables.ContainsKey(param("@tableName")) ? 1 : 0 });
                else
                    throw new SqlCeException(25501, "There was an error parsing the query. [ " + text + " ]");
            }
            return new SqlCeDataReader(rows);
        }

        public object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public int ExecuteNonQuery()
        {
            var text = CommandText.Trim();
            Match m;
            lock (db)
            {
                if ((m = Regex.Match(text, @"^DROP TABLE (.+)$", ci)).Success)
                {
                    var name = m.Groups[1].Value.Trim();
                    if (name.StartsWith("[")) name = name.Substring(1, name.Length - 2).Replace("]]", "]");
                    if (!db.Tables.Remove(name))
                        throw new SqlCeException(25046, "The specified table does not exist. [ " + name + " ]");
                }
                else if ((m = Regex.Match(text, @"^CREATE TABLE \[?(\w+)\]? \((.+)\)$", ci)).Success)
                {
                    if (db.Tables.ContainsKey(m.Groups[1].Value))
                        throw new SqlCeException(25504, "The table already exists. [ " + m.Groups[1].Value + " ]");
                    var table = new Table { Name = m.Groups[1].Value };
                    foreach (var col in m.Groups[2].Value.Split(','))
                    {
                        var c = Regex.Match(col.Trim(), @"^\[?(\w+)\]? (\w+)(?:\((\d+)\))?( NOT NULL)?$", ci);
                        if (!c.Success)
                            throw new SqlCeException(25501, "There was an error parsing the query. [ " + col + " ]");
                        table.Columns.Add(new[] { c.Groups[1].Value, c.Groups[2].Value.ToLowerInvariant(), c.Groups[3].Success ? c.Groups[3].Value : null });
                    }
                    db.Tables[table.Name] = table;
                }
                else if ((m = Regex.Match(text, @"^CREATE UNIQUE INDEX \[?(\w+)\]? ON \[?(\w+)\]?\((.+)\)$", ci)).Success)
                {
                    var table = db.Get(m.Groups[2].Value);
                    var columns = m.Groups[3].Value.Split(',').Select(s => s.Trim().Trim('[', ']')).ToArray();
                    if (columns.Any(c => table.Column(c) < 0) || table.Indexes.ContainsKey(m.Groups[1].Value))
                        throw new SqlCeException(25501, "There was an error parsing the query. [ " + text + " ]");
                    var cols = columns.Select(table.Column).ToArray();
                    if (table.Rows.GroupBy(r => string.Join("\0", cols.Select(c => r[c]))).Any(g => g.Count() > 1))
                        throw new SqlCeException(25016, "A duplicate value cannot be inserted into a unique index.");
                    table.Indexes[m.Groups[1].Value] = columns;
                }
                else
                    throw new SqlCeException(25501, "There was an error parsing the query. [ " + text + " ]");
                db.Save();
            }
            return 0;
        }

        /// <summary>TableDirect: the rows of the table named by CommandText, in the order of IndexName when set.</summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            if (CommandType != CommandType.TableDirect)
                throw new NotSupportedException("Only TableDirect result sets are supported.");
            lock (db)
            {
                var table = db.Get(CommandText);
                int[] order = null;
                if (!string.IsNullOrEmpty(IndexName))
                {
                    string[] columns;
                    if (!table.Indexes.TryGetValue(IndexName, out columns))
                        throw new SqlCeException(25078, "The specified index does not exist. [ " + IndexName + " ]");
                    order = columns.Select(table.Column).ToArray();
                }
                return new SqlCeResultSet(db, table, order, (options & ResultSetOptions.Updatable) != 0);
            }
        }
    }

    public class SqlCeDataReader : IDisposable
    {
        readonly List<object[]> _rows;
        int _pos = -1;
        internal SqlCeDataReader(List<object[]> rows) { _rows = rows; }
        public bool Read() { return ++_pos < _rows.Count; }
        public object GetValue(int i) { return _rows[_pos][i]; }
        public string GetString(int i) { return (string)GetValue(i); }
        public int GetInt32(int i) { return (int)GetValue(i); }
        public void Dispose() { }
    }

    public class SqlCeUpdatableRecord
    {
        internal object[] Values;
        internal SqlCeUpdatableRecord(int count) { Values = new object[count]; }
        public int SetValues(params object[] values) { Array.Copy(values, Values, Values.Length); return Values.Length; }
        public void SetByte(int ordinal, byte value) { Values[ordinal] = value; }
        public void SetInt16(int ordinal, short value) { Values[ordinal] = value; }
        public void SetInt32(int ordinal, int value) { Values[ordinal] = value; }
        public void SetInt64(int ordinal, long value) { Values[ordinal] = value; }
        public void SetString(int ordinal, string value) { Values[ordinal] = value; }
    }

    public class SqlCeResultSet : IDisposable
    {
        readonly Database _db;
        readonly Table _table;
        readonly int[] _index;
        readonly bool _updatable;
        readonly List<object[]> _rows;
        int _pos = -1;

        internal SqlCeResultSet(Database db, Table table, int[] index, bool updatable)
        {
            _db = db; _table = table; _index = index; _updatable = updatable;
            _rows = index == null ? table.Rows.ToList()
                : table.Rows.OrderBy(r => r, Comparer<object[]>.Create((a, b) => compare(a, b))).ToList();
        }

        int compare(object[] a, object[] b)
        {
            foreach (var c in _index)
            {
                int d = Comparer<object>.Default.Compare(a[c], b[c]);
                if (d != 0) return d;
            }
            return 0;
        }

        public int FieldCount => _table.Columns.Count;

        public bool Read() { return ++_pos < _rows.Count; }

        public int GetValues(object[] values)
        {
            Array.Copy(current, values, Math.Min(values.Length, FieldCount));
            return FieldCount;
        }

        public byte GetByte(int ordinal) { return (byte)current[ordinal]; }
        public short GetInt16(int ordinal) { return (short)current[ordinal]; }
        public int GetInt32(int ordinal) { return (int)current[ordinal]; }
        public long GetInt64(int ordinal) { return (long)current[ordinal]; }
        public string GetString(int ordinal) { return (string)current[ordinal]; }

        object[] current
        {
            get
            {
                if (_pos < 0 || _pos >= _rows.Count)
                    throw new InvalidOperationException("No current row.");
                return _rows[_pos];
            }
        }

        /// <summary>Only FirstEqual: places the cursor before the first row whose index columns equal the values.</summary>
        public bool Seek(DbSeekOptions options, params object[] values)
        {
            if (_index == null)
                throw new InvalidOperationException("Seek needs IndexName.");
            if (options != DbSeekOptions.FirstEqual)
                throw new NotSupportedException(options.ToString());
            var key = new object[FieldCount];
            for (int i = 0; i < _index.Length; i++)
                key[_index[i]] = Database.Convert(values[i], _table.Columns[_index[i]][1]);
            var found = _rows.FindIndex(r => compare(r, key) == 0);
            if (found < 0)
                return false;
            _pos = found - 1;
            return true;
        }

        public SqlCeUpdatableRecord CreateRecord() { return new SqlCeUpdatableRecord(FieldCount); }

        void writable()
        {
            if (!_updatable)
                throw new InvalidOperationException("The result set is not updatable.");
        }

        public void Insert(SqlCeUpdatableRecord record)
        {
            writable();
            lock (_db)
            {
                var row = _db.Check(_table, record.Values, null);
                _table.Rows.Add(row);
                _db.Save();
            }
        }

        object[] _pending;

        public int SetValues(params object[] values)
        {
            writable();
            _pending = (object[])values.Clone();
            return values.Length;
        }

        public void Update()
        {
            writable();
            lock (_db)
            {
                var old = current;
                var row = _db.Check(_table, _pending ?? old, old);
                _table.Rows[_table.Rows.IndexOf(old)] = row;
                _rows[_pos] = row;
                _pending = null;
                _db.Save();
            }
        }

        public void Delete()
        {
            writable();
            lock (_db)
            {
                _table.Rows.Remove(current);
                _rows.RemoveAt(_pos--);
                _db.Save();
            }
        }

        public void Dispose() { }
    }
}
