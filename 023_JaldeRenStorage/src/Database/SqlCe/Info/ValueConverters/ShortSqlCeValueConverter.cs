namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts short to SMALLINT.
    /// </summary>
    internal class ShortSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortSqlCeValueConverter"/> class.
        /// </summary>
        public ShortSqlCeValueConverter(
            int length)
        {
            // The length argument is ignored, because a SMALLINT column has no size.
            _text = $"smallint";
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
            // The value passes through unchanged because short maps directly to SMALLINT.
            return value;
        }

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        public object ClrToSql(
            object value)
        {
            // The value passes through unchanged, so a null or DBNull reaches the database as
            // given.
            return value;
        }
    }
}
