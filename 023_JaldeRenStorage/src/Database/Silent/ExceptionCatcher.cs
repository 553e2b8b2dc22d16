using System;

namespace JaldeRen.Storage.Database.Silent
{
    /// <summary>
    /// Catches exception.
    /// </summary>
    internal class ExceptionCatcher
    {
        /// <summary>
        /// Occurs when exception is thrown.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> Exception;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionCatcher"/> class.
        /// </summary>
        public ExceptionCatcher()
        {
        }

        /// <summary>
        /// Executes action and catches exception.
        /// </summary>
        /// <param name="action">
        /// Underlying action.
        /// </param>
        internal void InvokeAction(Action action)
        {
            try
            {
                // Every exception thrown by the action is swallowed and reported only through the
                // event. With no subscriber it is lost entirely.
                action();
            }
            catch (Exception exception)
            {
                onException(exception);
            }
        }

        /// <summary>
        /// Executes function and catches exception.
        /// </summary>
        /// <typeparam name="TResult">Type of function's result.</typeparam>
        /// <param name="func">
        /// Underlying function.
        /// </param>
        /// <param name="defaultValue">
        /// Default value of function's result.
        /// </param>
        /// <returns>Result of underlying function or default value.</returns>
        internal TResult InvokeFunc<TResult>(Func<TResult> func, TResult defaultValue)
        {
            try
            {
                // On an exception the caller cannot tell a failure apart from a real result equal
                // to defaultValue.
                return func();
            }
            catch (Exception exception)
            {
                onException(exception);
                return defaultValue;
            }
        }

        private void onException(Exception exception)
        {
            // The handler is copied to a local so that an unsubscribe on another thread between
            // the null check and the call cannot cause a null invocation.
            EventHandler<ExceptionEventArgs> Exception = this.Exception;
            if (Exception != null)
            {
                Exception.Invoke(this, new ExceptionEventArgs(exception));
            }
        }
    }
}
