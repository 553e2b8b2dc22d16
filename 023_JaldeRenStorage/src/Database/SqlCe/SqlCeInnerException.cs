/*
 * Wraps a SQL CE failure, prefixing its message and keeping it as InnerException.
 */
using System;

namespace JaldeRen.Storage.Database.SqlCe
{
    public class SqlCeInnerException : Exception
    {
        public SqlCeInnerException(Exception innerException) : base($"SqlCe inner exception: {innerException.Message}", innerException)
        {
            
        }
    }
}
