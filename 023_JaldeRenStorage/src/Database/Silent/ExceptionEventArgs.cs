using System;

namespace JaldeRen.Storage.Database.Silent
{
    /// <summary>
    /// Provides event data with an exception.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets exception.
        /// </summary>
        public Exception Exception
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="exception">
        /// An exception.
        /// </param>
        public ExceptionEventArgs(Exception exception)
        {
            // The event always carries a non-null exception, so handlers need not check for null.
            if (exception == null)
            {
                throw new ArgumentNullException($"{nameof(exception)}");
            }

            Exception = exception;
        }
    }
}
