/*
 * Maps bool properties to the SQL type "bit" and passes values through unchanged in both
 * directions. SqlCeColumnInfo creates it with the column length, which this converter does not
 * use.
 */
namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    internal class BoolSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// マッピングタイプ用の文字列。
        /// </summary>
        private readonly string _text = null;

        public BoolSqlCeValueConverter(int length)
        {
            _text = string.Format("bit");
        }

        public string SqlType
        {
            get
            {
                return _text;
            }
        }

        public object SqlToClr(object value)
        {
            return value;
        }

        public object ClrToSql(object value)
        {
            return value;
        }
    }
}
