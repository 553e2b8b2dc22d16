/*
 * Maps Guid properties to the SQL type "uniqueidentifier" and hands values through untouched in
 * both directions. The length it is constructed with is not used.
 */
namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    internal class GuidSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// マッピングタイプ用の文字列。
        /// </summary>
        private readonly string _text = null;

        public GuidSqlCeValueConverter(int length)
        {
            _text = string.Format("uniqueidentifier");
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
