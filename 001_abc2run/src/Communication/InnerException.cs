/*
 * Wraps an exception with an empty message of its own and reports the wrapped exception's message
 * instead. With no inner exception, it falls back to that empty base message.
 */
using System;

namespace abc_2_run.Communication
{
    /// <summary>Родитель внутренних исключений. Упавших с нашей стороны.</summary>
    public class InnerException : Exception
    {
        /// <summary>Создать объект</summary>
        public InnerException(Exception innerException)
            : base(string.Empty, innerException)
        {
        }

        public override string Message
        {
            get
            {
                if (InnerException == null) { return base.Message; }

                return InnerException.Message;
            }
        }
    }
}
