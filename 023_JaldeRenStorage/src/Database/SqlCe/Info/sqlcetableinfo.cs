/*
 * Builds the table description for one record type from DatabaseTableAttribute and
 * DatabaseColumnAttribute: the table name, the mapped columns in property order, and two compiled
 * functions that convert between a TRecord and a row array. Array position i corresponds to the
 * i-th mapped column in both directions, so the row values SqlCeTable reads and writes must follow
 * that same order. The description also holds the registry of index descriptions, which SqlCeTable
 * fills through AddIndexInfo after creating each index and reads through GetIndexInfo.
 */
using JaldeRen.Storage.Collections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace JaldeRen.Storage.Database.SqlCe.Info
{
    /// <summary>
    /// Database schema information.
    /// </summary>
    /// <typeparam name="TRecord">The table type.</typeparam>
    internal class SqlCeTableInfo<TRecord>
    {
        /// <summary>
        /// Table name.
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// Columns.
        /// </summary>
        internal ReadOnlyCollection<SqlCeColumnInfo> ColumnInfoCollection { get; private set; }

        /// <summary>
        /// Mapping function.
        /// </summary>
        internal Func<object[], TRecord> SqlToClrFunc { get; private set; }

        /// <summary>
        /// Mapping function.
        /// </summary>
        internal Func<TRecord, object[]> ClrToSqlFunc { get; private set; }

        /// <summary>
        /// Hash table of <see cref="SqlCeIndexInfo{TRecord, TIndex}"/>.
        /// </summary>
        private HashTable<Type, object> _indexInfoHashTable = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        private SqlCeTableInfo()
        {
        }

        /// <summary>
        /// Judge contains <see cref="SqlCeIndexInfo{TRecord, TIndex}"/>.
        /// </summary>
        /// <typeparam name="TIndex">The index type</typeparam>
        /// <returns>Result.</returns>
        public bool ContainsIndexinfo<TIndex>()
        {
            // Create sets this registry on every instance, since the constructor is private.
            return _indexInfoHashTable.ContainsKey(typeof(TIndex));
        }

        /// <summary>
        /// Add table info.
        /// </summary>
        /// <typeparam name="TIndex">Index type.</typeparam>
        /// <param name="indexInfo">Index info.</param>
        public void AddIndexInfo<TIndex>(SqlCeIndexInfo<TRecord, TIndex> indexInfo)
        {
            if (indexInfo == null)
            {
                throw new ArgumentNullException("indexInfo");
            }

            // Keyed by typeof(TIndex), so there is one description per index type, and a second
            // registration is an ArgumentException.
            if (!_indexInfoHashTable.TryAdd(typeof(TIndex), indexInfo))
            {
                throw new ArgumentException(string.Format("Index \"{0}\" already exists.", typeof(TIndex).FullName), "TIndex");
            }
        }

        /// <summary>
        /// Get contains<see cref="SqlCeIndexInfo{TRecord, TIndex}"/>.
        /// </summary>
        /// <typeparam name="TIndex">The index type</typeparam>
        /// <returns>The <see cref="SqlCeIndexInfo{TRecord, TIndex}"/> object.</returns>
        public SqlCeIndexInfo<TRecord, TIndex> GetIndexInfo<TIndex>()
        {
            object objectIndexInfo = null;

            if (!_indexInfoHashTable.TryGetValue(typeof(TIndex), out objectIndexInfo))
            {
                throw new ArgumentException(string.Format("Index \"{0}\" not found.", typeof(TIndex).FullName), "TIndex");
            }

            // AddIndexInfo is the only writer and keys by the same TIndex, so the cast matches.
            return objectIndexInfo as SqlCeIndexInfo<TRecord, TIndex>;
        }

        /// <summary>
        /// Create SQL table.
        /// </summary>
        /// <returns>SQL table.</returns>
        public static SqlCeTableInfo<TRecord> Create()
        {
            // The record type must carry the table attribute; its Name becomes the table name that
            // SqlCeTable uses as CommandText.
            var databaseTableAttribute = typeof(TRecord).GetCustomAttribute<DatabaseTableAttribute>();

            if (databaseTableAttribute == null)
            {
                throw new ArgumentException(string.Format("Attribute \"{0}\" not found.", typeof(DatabaseTableAttribute).FullName), "TRecord");
            }

            var sqlCeTableInfo = new SqlCeTableInfo<TRecord>();

            sqlCeTableInfo.Name = databaseTableAttribute.Name;

            // 各プロパティに付いている属性を調査します。テーブル構成のネタを取得します。

            var columns = new List<SqlCeColumnInfo>();

            // Parameter of the row-to-record lambda: the object[] of column values.
            var sqlValuesExpression = Expression.Parameter(typeof(object[]));
            var sqlMemberBindingList = new List<MemberAssignment>();

            // Parameter of the record-to-row lambda: the TRecord being written.
            var clrValueExpression = Expression.Parameter(typeof(TRecord));
            var sqlToClrArrayExpressionList = new List<Expression>();

            foreach (var propertyInfo in typeof(TRecord).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var sqlCeColumnScheme = SqlCeColumnInfo.Create(propertyInfo);

                // Null means the property has no DatabaseColumnAttribute and is not mapped.
                if (sqlCeColumnScheme != null)
                {
                    // 既に登録されているかどうかを調べます。

                    if (columns.Exists(x => x.Name == sqlCeColumnScheme.Name))
                    {
                        // Two properties naming the same column are rejected, compared by database
                        // column name.
                        throw new ArgumentException(string.Format("Column \"{0}\"(\"{1}\") is duplicate.", sqlCeColumnScheme.Name, propertyInfo.Name), "TRecord");
                    }

                    columns.Add(sqlCeColumnScheme);

                    // Count is read before this binding is added, so it equals this column's
                    // position. With Id then Name mapped, the record is built as Id =
                    // (int)conv0.SqlToClr(values[0]), Name = (string)conv1.SqlToClr(values[1]).
                    // The setter is taken through the declaring type, where non-public setters are
                    // found, so the property needs a setter.
                    sqlMemberBindingList.Add(Expression.Bind(propertyInfo.DeclaringType.GetProperty(propertyInfo.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetMethod, Expression.Convert(Expression.Call(Expression.Constant(sqlCeColumnScheme.ValueConverter), "SqlToClr", null, Expression.ArrayAccess(sqlValuesExpression, Expression.Constant(sqlMemberBindingList.Count))), propertyInfo.PropertyType)));

                    // いかのような形を作りたい

                    // column[0].ValueConverter.ClrToSql(this.TextR);

                    sqlToClrArrayExpressionList.Add(Expression.Call(Expression.Constant(sqlCeColumnScheme.ValueConverter), "ClrToSql", null, Expression.Convert(Expression.Property(clrValueExpression, propertyInfo), typeof(object))));
                }
            }

            // A record type with no mapped property is rejected.
            if (columns.Count == 0)
            {
                throw new ArgumentException(string.Format("Not found properties with attribute \"{0}\" for type \"{1}\"", typeof(SqlCeColumnInfo).FullName, typeof(TRecord).FullName));
            }

            // 各データを格納します。

            sqlCeTableInfo.ColumnInfoCollection = new ReadOnlyCollection<SqlCeColumnInfo>(columns);

            // ラムダ式を作成します。

            sqlCeTableInfo.SqlToClrFunc = Expression.Lambda<Func<object[], TRecord>>(Expression.MemberInit(Expression.New(typeof(TRecord).GetConstructor(new Type[] { })), sqlMemberBindingList), sqlValuesExpression).Compile();
            // For the same example this builds new object[] { conv0.ClrToSql((object)r.Id),
            // conv1.ClrToSql((object)r.Name) }, in the same column order as the reader. Boxing
            // each property to object matches the converters' object parameter.
            sqlCeTableInfo.ClrToSqlFunc = Expression.Lambda<Func<TRecord, object[]>>(Expression.NewArrayInit(typeof(object), sqlToClrArrayExpressionList), clrValueExpression).Compile();

            // Created last, so only a fully built description gets an index registry.
            sqlCeTableInfo._indexInfoHashTable = new HashTable<Type, object>();

            return sqlCeTableInfo;
        }
    }
}
