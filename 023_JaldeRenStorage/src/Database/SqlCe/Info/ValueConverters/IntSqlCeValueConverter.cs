namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts int to INT.
    /// </summary>
    internal class IntSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntSqlCeValueConverter"/> class.
        /// </summary>
        public IntSqlCeValueConverter(
            int length)
        {
            // The length argument is ignored, because an INT column has no size.
            _text = $"int";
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
            // The value passes through unchanged because int maps directly to INT.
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
