/*
 * Event arguments that report the result of a subscribe, unsubscribe or property read as a status
 * code with a message.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    class SubscribeStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Each operation has a success and a fail member, and None is the first, default value.
        /// </summary>
        internal enum Errors
        {
            None,
            SubscribeSuccess,
            SubscribeFail,
            UnsubscribeSuccess,
            UnsubscribeFail,
            ReadPropertiesSuccess,
            ReadPropertiesFail,
        }

        internal Errors Error { get; private set; }
        internal string Message { get; private set; }

        public SubscribeStatusEventArgs(Errors error, string message) : base()
        {
            Error = error;
            Message = message;
        }
    }
}
