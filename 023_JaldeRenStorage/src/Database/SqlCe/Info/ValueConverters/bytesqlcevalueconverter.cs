/*
 * Maps byte properties to the SQL type "tinyint" and passes values through unchanged in both
 * directions. The length argument it is constructed with plays no part in the result.
 */
namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    internal class ByteSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// マッピングタイプ用の文字列。
        /// </summary>
        private readonly string _text = null;

        public ByteSqlCeValueConverter(int length)
        {
            _text = string.Format("tinyint");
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
