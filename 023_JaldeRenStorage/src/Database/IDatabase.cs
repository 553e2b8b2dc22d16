using System;

namespace JaldeRen.Storage.Database
{
    /// <summary>
    /// Represents database.
    /// </summary>
    public interface IDatabase : IDisposable
    {
        /// <summary>
        /// Creates database.
        /// </summary>
        void Create();

        /// <summary>
        /// Create connection to database.
        /// </summary>
        IDatabaseConnection CreateConnection();
    }
}
