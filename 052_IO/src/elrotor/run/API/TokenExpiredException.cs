/*
 * Exception type with an optional message and no extra state.
 */
using System;

namespace elrotor.run.API
{
    class TokenExpiredException : Exception
    {
        public TokenExpiredException() { }

        public TokenExpiredException(string message)
            : base(message)
        {
        }
    }
}
