/*
 * Holds the schema derived by reflection for SQL Server Compact storage. SqlCeColumnInfo describes
 * one mapped property: its column name and a value converter chosen from the property type or the
 * attribute. SqlCeDatabaseInfo keeps one table description per record type. SqlCeTableInfo.Create
 * calls SqlCeColumnInfo.Create for each property, and table descriptions are registered here under
 * typeof(TRecord) and read back with the same type argument. Everything is computed from
 * attributes, and no member here touches the database.
 */
using JaldeRen.Storage.Collections;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace JaldeRen.Storage.Database.SqlCe.Info
{
    /// <summary>
    /// One mapped column; instances come only from Create and are shared by the table and index
    /// descriptions.
    /// </summary>
    internal class SqlCeColumnInfo
    {
        /// <summary>
        /// プロパティの型を取得します。
        /// </summary>
        internal Type ColumnType { get; private set; }

        /// <summary>
        /// 変数名を取得します。
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// 値の変換を取得します。
        /// </summary>
        internal IDatabaseValueConverter ValueConverter { get; private set; }

        /// <summary>
        /// プロパティの型と型判読用のクラスのキー値のリスト。
        /// </summary>
        private static Dictionary<Type, Type> _valueConverterDictionary = new Dictionary<Type, Type>()
        {
            { typeof(bool), typeof(Database.SqlCe.Info.ValueConverters.BoolSqlCeValueConverter) },
            { typeof(sbyte), typeof(Database.SqlCe.Info.ValueConverters.SByteSqlCeValueConverter) },
            { typeof(byte), typeof(Database.SqlCe.Info.ValueConverters.ByteSqlCeValueConverter) },
            { typeof(short), typeof(Database.SqlCe.Info.ValueConverters.ShortSqlCeValueConverter) },
            { typeof(ushort), typeof(Database.SqlCe.Info.ValueConverters.UShortSqlCeValueConverter) },
            { typeof(int), typeof(Database.SqlCe.Info.ValueConverters.IntSqlCeValueConverter) },
            { typeof(uint), typeof(Database.SqlCe.Info.ValueConverters.UIntSqlCeValueConverter) },
            { typeof(long), typeof(Database.SqlCe.Info.ValueConverters.LongSqlCeValueConverter) },
            { typeof(ulong), typeof(Database.SqlCe.Info.ValueConverters.ULongSqlCeValueConverter) },
            { typeof(float), typeof(Database.SqlCe.Info.ValueConverters.FloatSqlCeValueConverter) },
            { typeof(double), typeof(Database.SqlCe.Info.ValueConverters.DoubleSqlCeValueConverter) },
            { typeof(Guid), typeof(Database.SqlCe.Info.ValueConverters.GuidSqlCeValueConverter) },
            { typeof(DateTime), typeof(Database.SqlCe.Info.ValueConverters.DateTimeSqlCeValueConverter) },
            { typeof(string),typeof( Database.SqlCe.Info.ValueConverters.StringSqlCeValueConverter) }
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private SqlCeColumnInfo()
        {
            // Members start null; Create fills them, or returns null instead when the property is
            // not mapped.
            this.ColumnType = null;
            this.Name = null;
            this.ValueConverter = null;
        }

        public static SqlCeColumnInfo Create(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentNullException("propertyInfo");
            }

            var sqlCeColumnInfo = new SqlCeColumnInfo();
            // The type is recorded before the attribute check, but for an unmapped property the
            // partly filled object is discarded.
            sqlCeColumnInfo.ColumnType = propertyInfo.PropertyType;

            var databaseColumnAttribute = propertyInfo.GetCustomAttribute<DatabaseColumnAttribute>();

            if (databaseColumnAttribute == null)
            {
                // Null rather than an exception marks a property without DatabaseColumnAttribute,
                // and table building skips such properties.
                return null;
            }

            sqlCeColumnInfo.Name = databaseColumnAttribute.Name;

            // 適切な変換エンジンを探します。

            Type databaseValueConverterType = null;

            // An explicit converter type on the attribute overrides the built-in table, letting a
            // column use a type the table lacks.
            if (databaseColumnAttribute.TypeConverter != null)
            {
                databaseValueConverterType = databaseColumnAttribute.TypeConverter;
            }
            else
            {
                // The lookup is by exact property type, so an int? or enum property, absent from
                // the table, fails here unless the attribute names a converter.
                if (!_valueConverterDictionary.TryGetValue(propertyInfo.PropertyType, out databaseValueConverterType))
                {
                    throw new ArgumentException(string.Format("Type \"{0}\" for property \"{1}\" not found.", typeof(IDatabaseValueConverter).FullName, propertyInfo.Name));
                }
            }

            // 変換エンジンのインスタンスを生成して格納します。

            try
            {
                // Every converter is built through a constructor taking the attribute's Length as
                // an int. A converter type without such a constructor, or one not implementing
                // IDatabaseValueConverter, ends in the InvalidOperationException below.
                sqlCeColumnInfo.ValueConverter = (IDatabaseValueConverter)Activator.CreateInstance(databaseValueConverterType, databaseColumnAttribute.Length);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(string.Format("Can not create instance of {0} as IDatabaseValueConverter.", databaseValueConverterType.FullName), exception);
            }

            return sqlCeColumnInfo;
        }
    }
}

namespace JaldeRen.Storage.Database.SqlCe.Info
{
    /// <summary>
    /// Database schema information.
    /// </summary>
    internal class SqlCeDatabaseInfo
    {
        /// <summary>
        /// Hash table of <see cref="SqlCeTableInfo"/>.
        /// </summary>
        private HashTable<Type, object> _tableHashTable = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SqlCeDatabaseInfo()
        {
            // Values are stored as object because each entry is a SqlCeTableInfo of a different
            // TRecord.
            _tableHashTable = new HashTable<Type, object>();
        }

        /// <summary>
        /// Judge contains table info.
        /// </summary>
        /// <typeparam name="TRecord">The table type.</typeparam>
        /// <returns>Result.</returns>
        public bool Contains<TRecord>()
        {
            return _tableHashTable.ContainsKey(typeof(TRecord));
        }

        /// <summary>
        /// Add table info.
        /// </summary>
        /// <typeparam name="TRecord">Record type.</typeparam>
        /// <param name="tableInfo">Table info.</param>
        public void AddTableInfo<TRecord>(SqlCeTableInfo<TRecord> tableInfo)
        {
            if (tableInfo == null)
            {
                throw new ArgumentNullException("tableInfo");
            }

            // A false result from TryAdd is reported as the record type already being registered,
            // so each type is described once.
            if (!_tableHashTable.TryAdd(typeof(TRecord), tableInfo))
            {
                throw new ArgumentException(string.Format("Table \"{0}\" already exists.", typeof(TRecord).FullName), "TRecord");
            }
        }

        /// <summary>
        /// Get table info.
        /// </summary>
        /// <typeparam name="TRecord">The table type.</typeparam>
        /// <returns></returns>
        public SqlCeTableInfo<TRecord> GetTableInfo<TRecord>()
        {
            object objectTableInfo = null;

            // An unregistered record type is an ArgumentException here, not a null result.
            if (!_tableHashTable.TryGetValue(typeof(TRecord), out objectTableInfo))
            {
                throw new ArgumentException(string.Format("Not found table \"{0}\".", typeof(TRecord).FullName), "TRecord");
            }

            // The cast matches because AddTableInfo<TRecord> is the only writer and keys each
            // entry by the same TRecord.
            return objectTableInfo as SqlCeTableInfo<TRecord>;
        }
    }
}
