/*
 * Sealed internal exception that carries no message or data.
 */
using System;

namespace safekey.run.Protocol
{
    internal sealed class InvalidCrcException : Exception
    {
        public InvalidCrcException()
        {
        }
    }
}
