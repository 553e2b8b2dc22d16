namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts ulong to BIGINT.
    /// </summary>
    internal class ULongSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="ULongSqlCeValueConverter"/> class.
        /// </summary>
        public ULongSqlCeValueConverter(
            int length)
        {
            // The length argument is ignored. A ulong is kept in a signed BIGINT column by
            // reinterpreting its bits.
            _text = $"bigint";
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
            // The value must be a boxed long. Stored -1 becomes 18446744073709551615.
            return unchecked((ulong)(long)value);
        }

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        public object ClrToSql(
            object value)
        {
            // The value must be a boxed ulong. Values above long.MaxValue are stored as negatives,
            // so SQL comparisons see them as smaller.
            return unchecked((long)(ulong)value);
        }
    }
}
