using System;

namespace JaldeRen.Storage.Database
{
    /// <summary>
    /// Represents database connection.
    /// </summary>
    public interface IDatabaseConnection : IDataProvider, IDisposable
    {
        /// <summary>
        /// Opens database's connection.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes database's connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Creates table.
        /// </summary>
        new ITable<TRecord> CreateTable<TRecord>() where TRecord : class, new();

        /// <summary>
        /// Gets table if exists.
        /// </summary>
        new ITable<TRecord> GetTable<TRecord>() where TRecord : class, new();
    }
}
