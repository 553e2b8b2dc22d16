/*
 * Implements ITable over one SQL Server Compact table using TableDirect result sets, converting
 * rows to and from TRecord with the compiled functions of SqlCeTableInfo. Reads take the read side
 * of the supplied ReaderWriterLockSlim and changes take the write side, so lookups may run
 * together while inserts, updates, deletes and index creation each run alone. Lookups by key go
 * through an index type TIndex, which must first be registered with CreateIndex. Database failures
 * are rethrown wrapped in SqlCeInnerException, except a duplicate key on Add, which becomes a
 * false result.
 */
using JaldeRen.Storage.Database.SqlCe.Info;
using JaldeRen.Storage.Threading;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;

namespace JaldeRen.Storage.Database.SqlCe
{
    /// <summary>
    /// Database of SQL Server Compact Edition.
    /// </summary>
    /// <typeparam name="TRecord">Record type.</typeparam>
    internal class SqlCeTable<TRecord> : ITable<TRecord> where TRecord : class, new()
    {
        /// <summary>
        /// Duplicate key updating error no.
        /// </summary>
        private const int SSCE_M_KEYDUPLICATE = 25016;

        /// <summary>
        /// SQL Server Compact Edition connection object.
        /// </summary>
        private System.Data.SqlServerCe.SqlCeConnection _connection = null;

        /// <summary>
        /// Database schema information.
        /// </summary>
        private SqlCeTableInfo<TRecord> _sqlCeTableInfo = null;

        /// <summary>
        /// Reader and writer lock.
        /// </summary>
        private ReaderWriterLockSlim _readerWriterLock = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        internal SqlCeTable(System.Data.SqlServerCe.SqlCeConnection connection, SqlCeTableInfo<TRecord> sqlCeTableInfo, ReaderWriterLockSlim readerWriterLock)
        {
            // Connection, description and lock are all required; they are held, not created, and
            // nothing here disposes them.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (sqlCeTableInfo == null)
            {
                throw new ArgumentNullException("sqlCeTableInfo");
            }

            if (readerWriterLock == null)
            {
                throw new ArgumentNullException("readerWriterLock");
            }

            _connection = connection;
            _sqlCeTableInfo = sqlCeTableInfo;
            _readerWriterLock = readerWriterLock;
        }

        /// <summary>
        /// Create index.
        /// </summary>
        /// <typeparam name="TIndex">Column object which meta info attached.</typeparam>
        public void CreateIndex<TIndex>() where TIndex : class, new()
        {
            // The write lock spans the existence check and the registration, so two callers cannot
            // both register the same TIndex.
            using (_readerWriterLock.Write())
            {
                if (_sqlCeTableInfo.ContainsIndexinfo<TIndex>())
                {
                    throw new ArgumentException(string.Format("Index \"{0}\" already exists.", typeof(TIndex).FullName), "TIndex");
                }

                // Built before the try, so attribute or column errors surface as ArgumentException
                // rather than SqlCeInnerException.
                var sqlCeIndexInfo = SqlCeIndexInfo<TRecord, TIndex>.Create(_sqlCeTableInfo);

                // Indexを作成します。

                try
                {
                    // 見つからなかったら作成します。

                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        // An index of this name already present on the table is adopted without
                        // checking its columns.
                        command.CommandText = "SELECT TOP(1) * FROM INFORMATION_SCHEMA.INDEXES WHERE TABLE_NAME = @tableName AND INDEX_NAME = @indexName";
                        command.Parameters.AddWithValue("@tableName", _sqlCeTableInfo.Name);
                        command.Parameters.AddWithValue("@indexName", sqlCeIndexInfo.Name);

                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                _sqlCeTableInfo.AddIndexInfo<TIndex>(sqlCeIndexInfo);

                                // Returning inside the using blocks still disposes the reader and
                                // command and releases the lock.
                                return;
                            }
                        }

                        // Clears the name parameters so the CREATE statement runs with none.
                        command.Parameters.Clear();
                        // Names from attributes are placed into the statement text directly, since
                        // identifiers cannot be passed as parameters; they are bracketed like the table's own
                        // names. Example: index "IX_A" on table "T" over columns "A" and "B" gives
                        // "CREATE UNIQUE INDEX [IX_A] ON [T]([A], [B])".
                        command.CommandText = string.Format("CREATE UNIQUE INDEX [{0}] ON [{1}]({2})", sqlCeIndexInfo.Name.Replace("]", "]]"), _sqlCeTableInfo.Name.Replace("]", "]]"), string.Join(", ", sqlCeIndexInfo.ColumnInfoCollection.Select(x =>
                        {
                            return "[" + x.Name.Replace("]", "]]") + "]";
                        })));
                        // Created as UNIQUE, so a later Add that repeats a key returns false, and
                        // a seek on this index finds at most one row.
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception exception)
                {
                    // Any failure here leaves TIndex unregistered, so CreateIndex can be called
                    // again.
                    throw new SqlCeInnerException(exception);
                }

                // Registration happens only after the index exists in the database.
                _sqlCeTableInfo.AddIndexInfo<TIndex>(sqlCeIndexInfo);
            }
        }

        /// <summary>
        /// Gets all records.
        /// </summary>
        /// <returns></returns>
        public List<TRecord> GetAll()
        {
            // The read lock lets several GetAll and FindByIndex calls run together while excluding
            // writers.
            using (_readerWriterLock.Read())
            {
                try
                {
                    var list = new List<TRecord>();

                    using (var command = _connection.CreateCommand())
                    {
                        // TableDirect opens the table named by CommandText directly and returns
                        // its columns in the table's own order.
                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = _sqlCeTableInfo.Name;

                        using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
                        {
                            while (resultSet.Read())
                            {
                                // Sized by the result set, not by the mapped columns. SqlToClrFunc
                                // reads positions 0 to n-1, so the table's columns must start with
                                // the mapped ones in property order.
                                var sqlValues = new object[resultSet.FieldCount];
                                resultSet.GetValues(sqlValues);
                                // Each row yields a new TRecord, and an empty table gives an empty
                                // list.
                                var clrType = _sqlCeTableInfo.SqlToClrFunc(sqlValues);
                                list.Add(clrType);
                            }
                        }
                    }

                    return list;
                }
                catch (Exception exception)
                {
                    throw new SqlCeInnerException(exception);
                }
            }
        }

        /// <summary>
        /// Remove all records.
        /// </summary>
        public void RemoveAll()
        {
            // Rows are deleted one at a time through an updatable cursor rather than by a DELETE
            // statement; an empty table is left as it is.
            using (_readerWriterLock.Write())
            {
                try
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = _sqlCeTableInfo.Name;

                        using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
                        {
                            while (resultSet.Read())
                            {
                                resultSet.Delete();
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new SqlCeInnerException(exception);
                }
            }
        }

        /// <summary>
        /// Add record.
        /// </summary>
        /// <param name="record">record</param>
        /// <returns>Result.</returns>
        public bool Add(TRecord record)
        {
            using (_readerWriterLock.Write())
            {
                try
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = _sqlCeTableInfo.Name;

                        using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
                        {
                            // CreateRecord gives a blank row shaped like the table, and SetValues
                            // fills it by position from ClrToSqlFunc in mapped-column order.
                            var sqlCeUpdatableRecord = resultSet.CreateRecord();
                            sqlCeUpdatableRecord.SetValues(_sqlCeTableInfo.ClrToSqlFunc(record));

                            // A row that breaks a unique index makes Insert throw SqlCeException.
                            resultSet.Insert(sqlCeUpdatableRecord);
                        }
                    }

                    return true;
                }
                catch (SqlCeException exception)
                {
                    // SqlCeExceptionを調査して、重複キーエラーならfalseを返します。

                    if (exception.Errors.Count == 1 && exception.Errors[0].NativeError == SSCE_M_KEYDUPLICATE)
                    {
                        // Only an exception carrying exactly one error with the duplicate-key
                        // native code counts. With two errors, even if one is that code, the
                        // exception is wrapped and rethrown.
                        return false;
                    }

                    throw new SqlCeInnerException(exception);
                }
                catch (Exception exception)
                {
                    throw new SqlCeInnerException(exception);
                }
            }
        }

        /// <summary>
        /// Update record by index.
        /// </summary>
        /// <typeparam name="TIndex">Column object which meta info attached.</typeparam>
        /// <param name="indexValue">Index value.</param>
        /// <param name="updateFunc">Update function</param>
        /// <returns>Record which before updated. If not found, return null.</returns>
        public TRecord UpdateByIndex<TIndex>(TIndex indexValue, Func<TRecord, TRecord> updateFunc) where TIndex : class, new()
        {
            using (_readerWriterLock.Write())
            {
                // Outside the try: an index never registered with CreateIndex gives
                // ArgumentException, not SqlCeInnerException.
                var indexInfo = _sqlCeTableInfo.GetIndexInfo<TIndex>();

                try
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = _sqlCeTableInfo.Name;
                        // Setting IndexName orders the cursor by that index so Seek can use it.
                        command.IndexName = indexInfo.Name;

                        using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
                        {
                            // Key values come out in the index's column order. For example, a
                            // TIndex with A = 1 and B = "x" over columns A and B gives { 1, "x" },
                            // matching the column list of CREATE UNIQUE INDEX.
                            var sqlIndex = indexInfo.ClrToSqlFunc(indexValue);

                            // Seek only positions the cursor on the match; Read is needed to make
                            // that row current, and both must succeed.
                            if (resultSet.Seek(DbSeekOptions.FirstEqual, sqlIndex) && resultSet.Read())
                            {
                                var sqlSrcValues = new object[resultSet.FieldCount];
                                resultSet.GetValues(sqlSrcValues);
                                var clrType = _sqlCeTableInfo.SqlToClrFunc(sqlSrcValues);

                                // updateFunc receives the record read from the row; whatever it
                                // returns is converted and written over every mapped column, key
                                // columns included.
                                var updatedClrType = updateFunc(clrType);
                                var sqlDestValues = _sqlCeTableInfo.ClrToSqlFunc(updatedClrType);

                                resultSet.SetValues(sqlDestValues);
                                // Update commits the values set on the current row.
                                resultSet.Update();

                                // Returns the object built from the row before the write.
                                return clrType;
                            }

                            // No matching row: nothing is written, and default(TRecord) is null
                            // because TRecord is a class.
                            return default(TRecord);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions thrown by updateFunc are wrapped here as well.
                    throw new SqlCeInnerException(exception);
                }
            }
        }

        /// <summary>
        /// Remove by index.
        /// </summary>
        /// <typeparam name="TIndex">Column object which meta info attached.</typeparam>
        /// <param name="indexValue">Index value.</param>
        /// <returns>Record which before removed. If not found, return null.</returns>
        public TRecord RemoveByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            using (_readerWriterLock.Write())
            {
                // 指定のindexを探します。

                var indexInfo = _sqlCeTableInfo.GetIndexInfo<TIndex>();

                try
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = _sqlCeTableInfo.Name;
                        command.IndexName = indexInfo.Name;

                        using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
                        {
                            var sqlValues = indexInfo.ClrToSqlFunc(indexValue);

                            // Same seek as in UpdateByIndex: the first row equal to the key
                            // becomes current after Read.
                            if (resultSet.Seek(DbSeekOptions.FirstEqual, sqlValues) && resultSet.Read())
                            {
                                // Read values.

                                var sqlDestValues = new object[resultSet.FieldCount];
                                // Values are read before Delete so the removed row can still be
                                // returned.
                                resultSet.GetValues(sqlDestValues);
                                var clrDestValue = _sqlCeTableInfo.SqlToClrFunc(sqlDestValues);

                                // Delete current record.

                                resultSet.Delete();

                                return clrDestValue;
                            }

                            // Nothing is deleted when the key is absent.
                            return default(TRecord);
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new SqlCeInnerException(exception);
                }
            }
        }

        /// <summary>
        /// Find by index.
        /// </summary>
        /// <typeparam name="TIndex">Column object which meta info attached.</typeparam>
        /// <param name="indexValue">Index value</param>
        /// <returns>Record object. If not found, return null.</returns>
        public TRecord FindByIndex<TIndex>(TIndex indexValue) where TIndex : class, new()
        {
            using (_readerWriterLock.Read())
            {
                // 指定のindexを探します。

                var indexInfo = _sqlCeTableInfo.GetIndexInfo<TIndex>();

                try
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = _sqlCeTableInfo.Name;
                        command.IndexName = indexInfo.Name;

                        // A read-only cursor is enough for a lookup, unlike the updatable ones in
                        // UpdateByIndex and RemoveByIndex.
                        using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
                        {
                            var sqlValues = indexInfo.ClrToSqlFunc(indexValue);

                            if (resultSet.Seek(DbSeekOptions.FirstEqual, sqlValues) && resultSet.Read())
                            {
                                // Read values.

                                var sqlDestValues = new object[resultSet.FieldCount];
                                resultSet.GetValues(sqlDestValues);
                                var clrDestValue = _sqlCeTableInfo.SqlToClrFunc(sqlDestValues);

                                return clrDestValue;
                            }

                            // Null when no row has the key.
                            return default(TRecord);
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new SqlCeInnerException(exception);
                }
            }
        }
    }
}
