/*
 * Exception that carries an integer Code alongside its message. Its constructor is protected, so
 * only subclasses can create one.
 */
using System;

namespace ScAPI
{
    public class Exception : System.Exception
    {
        public readonly int Code;
        protected Exception(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}
