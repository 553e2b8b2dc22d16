namespace JaldeRen.Storage.Database
{
    /// <summary>
    /// Converts value to SQL and vice versa.
    /// </summary>
    public interface IDatabaseValueConverter
    {
        /// <summary>
        /// Returns SQL type.
        /// </summary>
        string SqlType { get; }

        /// <summary>
        /// Converts SQL to CLR.
        /// </summary>
        object SqlToClr(object value);

        /// <summary>
        /// Converts CLR to SQL.
        /// </summary>
        object ClrToSql(object value);
    }
}
