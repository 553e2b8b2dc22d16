namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts sbyte to TINYINT.
    /// </summary>
    internal class SByteSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="SByteSqlCeValueConverter"/> class.
        /// </summary>
        public SByteSqlCeValueConverter(
            int length)
        {
            // The length argument is ignored. The column is TINYINT, so the bits are stored as a
            // byte.
            _text = $"tinyint";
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
            // The value is unboxed as byte first, so it must be a boxed byte or the cast throws.
            // Unchecked reinterpretation turns stored 255 back into -1, and 128 into -128.
            return unchecked((sbyte)(byte)value);
        }

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        public object ClrToSql(
            object value)
        {
            // The value must be a boxed sbyte. For example -1 is stored as 255, which keeps all 8
            // bits and round-trips through SqlToClr.
            return unchecked((byte)(sbyte)value);
        }
    }
}
