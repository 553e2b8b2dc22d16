namespace JaldeRen.Storage
{
    /// <summary>
    /// Both methods require a class record type with a parameterless constructor.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Creates table.
        /// </summary>
        ITable<TRecord> CreateTable<TRecord>() where TRecord : class, new();

        /// <summary>
        /// Gets table if exists.
        /// </summary>
        ITable<TRecord> GetTable<TRecord>() where TRecord : class, new();
    }
}
