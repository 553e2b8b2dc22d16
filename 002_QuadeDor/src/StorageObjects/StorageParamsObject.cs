using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Объект системы с параметрами из конфигурации
    /// </summary>
    internal abstract class StorageParamsObject : StorageObject, IStorageObject
    {
        /// <summary>
        /// Описание столбца БД для параметра объекта
        /// </summary>
        internal readonly Info DBInfo;

        internal IReadOnlyDictionary<string, string> Parameters { get; private set; }

        #region IStorageObject impl

        string IStorageObject.Name
        {
            get
            {
                return Name;
            }
        }

        string IStorageObject.CoreId
        {
            get
            {
                return CoreId;
            }
        }

        string IStorageObject.OwnerId { get; }

        IReadOnlyDictionary<string, string> IStorageObject.ExtendedParams
        {
            get { return Parameters; }
        }

        #endregion

        /// <summary>
        /// Конструктор для получения с сервера
        /// </summary>
        protected StorageParamsObject(Info info, string coreId, Guid coreGuid, Msg paramsMsg)
            :base(info.CoreType, coreId, coreGuid, info.TypeName)
        {
            this.DBInfo = info;
            if (this.DBInfo != null)
            {
                // Every custom column gets an entry keyed by its name, with the value taken from
                // the message parameter of the same name, so the dictionary keys always match
                // CustomColumns.
                Parameters = DBInfo.CustomColumns
                    .Select(c => c.Name)
                    .ToDictionary(k => k, v => paramsMsg.GetParam(v));
            }
        }

        /// <summary>
        /// Конструктор для получения из БД
        /// </summary>
        protected StorageParamsObject(Info info, string coreId, Guid coreGuid, Dictionary<string, string> paramsSync)
            : base(info.CoreType, coreId, coreGuid, info.TypeName)
        {
            this.DBInfo = info;
            // The dictionary is stored as passed, not copied, so later changes to it by the caller
            // show through Parameters.
            this.Parameters = paramsSync;
        }

        /// <summary>
        /// Получить словарь со значениями параметров из списка значений, полученных из БД
        /// </summary>
        protected static Dictionary<string, string> getCustomParams(Info info, List<string> values)
        {
            // The row holds the common columns first, then the custom ones in CustomColumns order.
            // For 5 common and 3 custom columns the row must have 8 values, and custom column i is
            // read from index 5 + i.
            if (values.Count == info.ExpectedCommonColumns.Count + info.CustomColumns.Count)
            {
                return Enumerable.Range(0, info.CustomColumns.Count)
                    .ToDictionary(i => info.CustomColumns[i].Name, i => values[info.ExpectedCommonColumns.Count + i]);
            }
            // Null signals a row whose column count does not match this type's layout.
            return null;
        }

        /// <summary>
        /// Конструктор копии объекта
        /// </summary>
        protected StorageParamsObject(StorageParamsObject source)
            :base(source)
        {
            DBInfo = source.DBInfo;
            // The copy gets its own dictionary so editing the clone's parameters does not change
            // the source.
            Parameters = source.Parameters.ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// Обновить объект
        /// </summary>
        internal override void Update(Msg updatedParams, Storage storage)
        {
            base.Update(updatedParams, storage);
            // All custom parameters are replaced from the update message, not merged, so every
            // custom column is re-read.
            Parameters = DBInfo.CustomColumns.Select(c => c.Name).ToDictionary(k => k, v => updatedParams.GetParam(v));
        }

        internal void UpdateParameters(IEnumerable<KeyValuePair<string, string>> parameters)
        {
            // Replaces the whole parameter set; keys not in the sequence are lost, and a duplicate
            // key throws.
            Parameters = parameters.ToDictionary(p => p.Key, p => p.Value);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Объект, описывающий параметры объекта ядра
        /// </summary>
        internal class Info
        {
            /// <summary>
            /// Тип объекта ядра
            /// </summary>
            internal readonly string CoreType;

            /// <summary>
            /// Название типа в сообщениях
            /// </summary>
            internal readonly string TypeName;

            /// <summary>
            /// Иконка объекта
            /// </summary>
            internal readonly Image Icon;

            /// <summary>
            /// Контроль названий стандартных столбцов
            /// </summary>
            internal readonly IReadOnlyList<string> ExpectedCommonColumns;

            /// <summary>
            /// Описания стандартных столбцов
            /// </summary>
            internal readonly IReadOnlyList<DBColumn> ExistedCommonColumns;

            /// <summary>
            /// Описания дополнительных столбцов
            /// </summary>
            internal readonly IReadOnlyList<DBColumn> CustomColumns;

            /// <summary>
            /// Конструктор
            /// </summary>
            internal Info(string coreType, string typeName, Image icon, IEnumerable<string> expectedCommonColumns, IEnumerable<DBColumn> commonColumns, IEnumerable<DBColumn> customColumns)
            {
                CoreType = coreType;
                TypeName = typeName;
                Icon = icon;
                ExpectedCommonColumns = expectedCommonColumns.ToList();
                ExistedCommonColumns = commonColumns.ToList();
                CustomColumns = customColumns.ToList();
            }

            /// <summary>
            /// Описание столбца в БД
            /// </summary>
            internal class DBColumn
            {
                /// <summary>
                /// Название столбца, оно же и название параметра на сервере
                /// </summary>
                internal readonly string Name;
                /// <summary>
                /// Тип данных
                /// </summary>
                internal readonly FieldDBTypes DataType;
                /// <summary>
                /// Максимальная длина
                /// </summary>
                internal readonly int? MaxLength;
                /// <summary>
                /// Тип данных ole-db
                /// </summary>
                internal readonly OleDbType OleType;
                /// <summary>
                /// Максимальная длина ole-db
                /// </summary>
                internal readonly int OleLimit;

                /// <summary>
                /// This overload leaves OleType and OleLimit at their default values.
                /// </summary>
                internal DBColumn(string name, FieldDBTypes dataType, int? maxLength = null)
                {
                    Name = name;
                    DataType = dataType;
                    MaxLength = maxLength;
                }

                internal DBColumn(string name, OleDbType oleType, FieldDBTypes dataType, int oleLimit, int? maxLength = null)
                {
                    Name = name;
                    DataType = dataType;
                    MaxLength = maxLength;
                    OleType = oleType;
                    OleLimit = oleLimit;
                }

                public override string ToString()
                {
                    return MaxLength.HasValue 
                        ? string.Format("{0}, {1}, {2}", Name, DataType, MaxLength.Value) 
                        : string.Format("{0}, {1}", Name, DataType);
                }
            }
        }
    }
}
