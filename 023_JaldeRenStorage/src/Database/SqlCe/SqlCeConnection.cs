/*
 * Runs schema setup and table access over one SQL CE connection, sharing the table registry and
 * reader-writer lock of its database with the other connections that database creates.
 * CreateTable, under the write lock, keeps an existing table whose columns already match the
 * record type, otherwise drops and recreates it, and then registers the table info. GetTable only
 * reads that registry under the read lock, so CreateTable must have run for the type first.
 * Commands run on the inner connection, so Open must be called before creating tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlServerCe;
using System.Threading;
using JaldeRen.Storage.Database.SqlCe.Info;
using JaldeRen.Storage.Threading;

namespace JaldeRen.Storage.Database.SqlCe
{
    internal class SqlCeConnection : IDatabaseConnection
    {
        private System.Data.SqlServerCe.SqlCeConnection _connection;
        /// <summary>
        /// The registry and the lock belong to the SqlCeDatabase that made this connection, and
        /// Dispose leaves both alone.
        /// </summary>
        private SqlCeDatabaseInfo _sqlCeDatabaseInfo;
        private ReaderWriterLockSlim _readerWriterLock;
        private bool _disposed;

        public SqlCeConnection(string connectionString, SqlCeDatabaseInfo sqlCeDatabaseInfo, ReaderWriterLockSlim readerWriterLock)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException(nameof(connectionString));
            }

            if (sqlCeDatabaseInfo == null)
            {
                throw new ArgumentNullException(nameof(sqlCeDatabaseInfo));
            }

            if (readerWriterLock == null)
            {
                throw new ArgumentNullException(nameof(readerWriterLock));
            }

            _connection = new System.Data.SqlServerCe.SqlCeConnection(connectionString);
            _sqlCeDatabaseInfo = sqlCeDatabaseInfo;
            _readerWriterLock = readerWriterLock;

            _disposed = false;
        }

        public void Open()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }

        public ITable<TRecord> CreateTable<TRecord>() where TRecord : class, new()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            // The write lock spans the registry check, the schema work and the registration, so
            // two connections cannot set up the same table at once.
            using (_readerWriterLock.Write())
            {
                if (_sqlCeDatabaseInfo.Contains<TRecord>())
                {
                    throw new ArgumentException($"Table \"{typeof(TRecord).FullName}\" already exists.", nameof(TRecord));
                }

                var tableInfo = SqlCeTableInfo<TRecord>.Create();

                try
                {
                    using (SqlCeCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;

                        command.CommandText = "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME=@tableName";
                        command.Parameters.AddWithValue("@tableName", tableInfo.Name);

                        using (var reader = command.ExecuteReader())
                        {
                            // Maps each column name to its SQL type text; nvarchar gets its length
                            // appended, e.g. length 50 gives nvarchar(50), so it can be compared
                            // with converter SqlType strings.
                            var sqlTypes = new Dictionary<string, string>();
                            while (reader.Read())
                            {
                                if (reader.GetString(1) == "nvarchar")
                                {
                                    sqlTypes.Add(reader.GetString(0), $"nvarchar({reader.GetInt32(2)})");
                                }
                                else
                                {
                                    sqlTypes.Add(reader.GetString(0), reader.GetString(1));
                                }
                            }

                            // The existing table and its rows are reused only when the column
                            // counts match and each record column exists with identical type text;
                            // an extra or retyped column falls through to the rebuild below.
                            if (sqlTypes.Count == tableInfo.ColumnInfoCollection.Count
                                && tableInfo.ColumnInfoCollection.All(ci => sqlTypes.ContainsKey(ci.Name) && sqlTypes[ci.Name] == ci.ValueConverter.SqlType))
                            {
                                _sqlCeDatabaseInfo.AddTableInfo(tableInfo);
                                return new SqlCeTable<TRecord>(_connection, tableInfo, _readerWriterLock);
                            }
                        }

                        // The @tableName parameter is still attached here, so the count uses the
                        // same name; it is cleared afterwards because DROP and CREATE take no
                        // parameters.
                        command.CommandText = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME=@tableName";
                        var tableCount = Convert.ToInt32(command.ExecuteScalar());
                        command.Parameters.Clear();
                        if (tableCount != 0)
                        {
                            // A mismatched table is dropped along with its data; the name is
                            // bracket-quoted with ] doubled, e.g. a]b becomes [a]]b].
                            command.CommandText = string.Format("DROP TABLE [{0}]", tableInfo.Name.Replace("]", "]]"));
                            command.ExecuteNonQuery();
                        }

                        // Every column is declared NOT NULL with the type text from its value
                        // converter, in the order of the column info collection.
                        command.CommandText = string.Format("CREATE TABLE [{0}] ({1})", 
                            tableInfo.Name.Replace("]", "]]"), 
                            string.Join(", ", tableInfo.ColumnInfoCollection.Select(x => string.Format("[{0}] {1} NOT NULL", x.Name.Replace("]", "]]"), x.ValueConverter.SqlType))));
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the query, the drop or the create surfaces as
                    // SqlCeInnerException, and the table info is then not registered.
                    throw new SqlCeInnerException(ex);
                }

                _sqlCeDatabaseInfo.AddTableInfo(tableInfo);
                return new SqlCeTable<TRecord>(_connection, tableInfo, _readerWriterLock);
            }
        }

        public ITable<TRecord> GetTable<TRecord>() where TRecord : class, new()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            using (_readerWriterLock.Read())
            {
                var tableInfo = _sqlCeDatabaseInfo.GetTableInfo<TRecord>();
                return new SqlCeTable<TRecord>(_connection, tableInfo, _readerWriterLock);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first call disposes the inner connection and later calls return early;
        /// afterwards Open, CreateTable and GetTable throw ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _connection.Dispose();
            }

            _disposed = true;
        }
    }
}
