/*
 * Maps double properties to the SQL type "float" and returns every value unchanged in both
 * directions. The constructor's length argument does not affect the SQL type.
 */
namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    internal class DoubleSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// マッピングタイプ用の文字列。
        /// </summary>
        private readonly string _text = null;

        public DoubleSqlCeValueConverter(int lengthe)
        {
            _text = string.Format("float");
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
