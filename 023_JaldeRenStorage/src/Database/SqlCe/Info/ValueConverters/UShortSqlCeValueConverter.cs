namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    /// <summary>
    /// Converts ushort to SMALLINT.
    /// </summary>
    internal class UShortSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// The SQL type text is fixed when the converter is built and never changes afterwards.
        /// </summary>
        private readonly string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="UShortSqlCeValueConverter"/> class.
        /// </summary>
        public UShortSqlCeValueConverter(
            int length)
        {
            // The length argument is ignored. A ushort is kept in a signed SMALLINT column by
            // reinterpreting its bits.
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
            // The value must be a boxed short. Stored -1 becomes 65535.
            return unchecked((ushort)(short)value);
        }

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        public object ClrToSql(
            object value)
        {
            // The value must be a boxed ushort. For example 65535 is stored as -1, and 32768 as
            // -32768.
            return unchecked((short)(ushort)value);
        }
    }
}
