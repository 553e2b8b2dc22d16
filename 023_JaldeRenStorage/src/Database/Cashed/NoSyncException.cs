using System;

namespace JaldeRen.Storage.Database.Cashed
{
    /// <summary>
    /// Represents exception that is thrown when memory database and database are no synchronized.
    /// </summary>
    public class NoSyncException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoSyncException"/> class.
        /// </summary>
        public NoSyncException() : base("No sync.")
        {
        }
    }
}
