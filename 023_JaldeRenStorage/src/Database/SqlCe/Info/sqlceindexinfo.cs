/*
 * Builds, once per index type, the description of a unique index over a record table. The index
 * name comes from DatabaseIndexAttribute on TIndex, the columns from
 * DatabaseIndexingColumnAttribute on its properties, and a compiled function turns a TIndex value
 * into the key array. Each indexed property is matched to a column already present in
 * SqlCeTableInfo, so the table info must be built first. SqlCeTable uses the column list to write
 * CREATE UNIQUE INDEX and the key array to Seek, so both follow the same property order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace JaldeRen.Storage.Database.SqlCe.Info
{
    internal class SqlCeIndexInfo<TRecord, TIndex>
    {
        /// <summary>
        /// Index(Key) name.
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// Columns.
        /// </summary>
        internal ReadOnlyCollection<SqlCeColumnInfo> ColumnInfoCollection { get; private set; }

        /// <summary>
        /// Mapping function.
        /// </summary>
        internal Func<TIndex, object[]> ClrToSqlFunc { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        private SqlCeIndexInfo()
        {
        }

        /// <summary>
        /// Validates TIndex against the table and compiles the key function, raising every failure
        /// as an ArgumentException naming TIndex. For a TIndex with properties A (int) and B
        /// (string), the function returns new object[] { convA.ClrToSql((object)x.A),
        /// convB.ClrToSql((object)x.B) }.
        /// </summary>
        public static SqlCeIndexInfo<TRecord, TIndex> Create(SqlCeTableInfo<TRecord> tableInfo)
        {
            // キーの型に付いている属性を検索する。

            var databaseIndexAttribute = typeof(TIndex).GetCustomAttribute<DatabaseIndexAttribute>();

            if (databaseIndexAttribute == null)
            {
                throw new ArgumentException(string.Format("Attrinbute \"{0}\" attribute not found.", typeof(DatabaseIndexAttribute).FullName), "TIndex");
            }

            var sqlCeIndexInfo = new SqlCeIndexInfo<TRecord, TIndex>();

            sqlCeIndexInfo.Name = databaseIndexAttribute.Name;

            // 各プロパティに付いている属性を調査します。

            var indexColumns = new List<SqlCeColumnInfo>();
            var indexPropertyExpression = Expression.Parameter(typeof(TIndex));
            var sqlToClrArrayExpressionList = new List<Expression>();

            // Non-public instance properties are included too; properties without the indexing
            // attribute are skipped.
            foreach (var propertyInfo in typeof(TIndex).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var databaseIndexingColumnAttribute = propertyInfo.GetCustomAttribute<DatabaseIndexingColumnAttribute>();

                if (databaseIndexingColumnAttribute != null)
                {
                    // 既に登録されているかどうかを調べます。

                    if (indexColumns.Exists(x => x.Name == databaseIndexingColumnAttribute.Name))
                    {
                        throw new ArgumentException(string.Format("Column \"{0}\"(\"{1}\") is duplicate.", databaseIndexingColumnAttribute.Name, propertyInfo.Name), "TIndex");
                    }

                    // リストに登録されているかどうかを調べます。

                    var sqlCeColumnInfo = tableInfo.ColumnInfoCollection.FirstOrDefault(x => x.Name == databaseIndexingColumnAttribute.Name);

                    // The column is looked up by its database name among the table's columns, so
                    // an index can only use columns the record type maps.
                    if (sqlCeColumnInfo == null)
                    {
                        throw new ArgumentException(string.Format("Column \"{0}\"(\"{1}\") not found.", databaseIndexingColumnAttribute.Name, propertyInfo.Name), "TIndex");
                    }

                    // 型が一致するかどうかを調べます。

                    if (propertyInfo.PropertyType != sqlCeColumnInfo.ColumnType)
                    {
                        // Raised when the types differ in any way, for example an int property
                        // over a long column or an int? property over an int column.
                        throw new ArgumentException(string.Format("Type mismatch column \"{0}\"(\"{1}\")", databaseIndexingColumnAttribute.Name, propertyInfo.Name), "TIndex");
                    }

                    // Reusing the table's SqlCeColumnInfo shares its converter, so key values are
                    // converted exactly as stored column values are.
                    indexColumns.Add(sqlCeColumnInfo);

                    // ラムダ式を作成します。

                    // いかのような形を作りたい

                    // column[0].ValueConverter.ClrToSql(this.TextR);

                    sqlToClrArrayExpressionList.Add(Expression.Convert(Expression.Call(Expression.Constant(sqlCeColumnInfo.ValueConverter), "ClrToSql", null, Expression.Convert(Expression.Property(indexPropertyExpression, propertyInfo), typeof(object))), typeof(object)));
                }
            }

            // A TIndex with the class attribute but no indexing properties is rejected, since the
            // index needs at least one column.
            if (indexColumns.Count == 0)
            {
                throw new ArgumentException(string.Format("Columns(attriburtes \"{0}\") not found.", typeof(DatabaseIndexAttribute).FullName), "TIndex");
            }

            // 各データを格納します。

            sqlCeIndexInfo.ColumnInfoCollection = new ReadOnlyCollection<SqlCeColumnInfo>(indexColumns);

            // ラムダ式を作成します。

            sqlCeIndexInfo.ClrToSqlFunc = Expression.Lambda<Func<TIndex, object[]>>(Expression.NewArrayInit(typeof(object), sqlToClrArrayExpressionList), indexPropertyExpression).Compile();

            return sqlCeIndexInfo;
        }
    }
}
