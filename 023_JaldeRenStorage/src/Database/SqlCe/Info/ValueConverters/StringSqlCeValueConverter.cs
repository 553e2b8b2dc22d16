namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts string to NVARCHAR(length) or NTEXT.
    /// </summary>
    internal class StringSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringSqlCeValueConverter"/> class.
        /// </summary>
        public StringSqlCeValueConverter(
            int length)
        {
            // Lengths from 1 to 4000 inclusive get a sized column. For example, 4000 gives
            // nvarchar(4000), while 0, a negative value or 4001 gives ntext.
            if (length >= 1 && length <= 4000)
            {
                _text = $"nvarchar({length})";
            }
            else
            {
                _text = $"ntext";
            }
        }

        /// <summary>
        /// Returns SQL type.
        /// </summary>
        public string SqlType
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// Converts SQL to CLR.
        /// </summary>
        public object SqlToClr(
            object value)
        {
            // Strings need no conversion in either direction.
            return value;
        }

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        public object ClrToSql(
            object value)
        {
            return value;
        }
    }
}
