namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts uint to INT.
    /// </summary>
    internal class UIntSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="UIntSqlCeValueConverter"/> class.
        /// </summary>
        public UIntSqlCeValueConverter(
            int length)
        {
            // The length argument is ignored. A uint is kept in a signed INT column by
            // reinterpreting its bits.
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
            // The value must be a boxed int. Unchecked reinterpretation maps stored -1 back to
            // 4294967295.
            return unchecked((uint)(int)value);
        }

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        public object ClrToSql(
            object value)
        {
            // The value must be a boxed uint. Values above 2147483647 are stored as negatives, for
            // example 4294967295 becomes -1, so SQL ordering differs from uint ordering.
            return unchecked((int)(uint)value);
        }
    }
}
