/*
 * Exception type for channel failures. TcpChannel wraps the errors from its connection and stream
 * operations in one, with the original as the inner exception.
 */
using System;

namespace MelsaNia.MelsaNiaRun.Channel
{
    internal class ChannelException : Exception
    {
        internal ChannelException()
            : base()
        {
        }

        internal ChannelException(string message)
            : base(message)
        {

        }

        internal ChannelException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
