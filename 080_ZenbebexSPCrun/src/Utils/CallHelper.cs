/*
 * Helpers that raise event delegates only when they are non-null, so callers can pass an event
 * that has no subscribers. Each family has a static form and an extension form with the sender
 * first, and the extension forms forward to the static ones. The data and key/value forms wrap
 * their arguments in the matching EventArgs type. The AsyncCall forms run the handler on the
 * thread pool without waiting for it.
 */
using System;
using System.Threading.Tasks;
using Zenbebex.SPC.run.Utils.EventArgs;

namespace Zenbebex.SPC.run.Utils
{
    public static class CallHelper
    {
        /// <summary>
        /// Raises the handler with System.EventArgs.Empty as its argument.
        /// </summary>
        public static void Call(EventHandler handler, object sender)
        {
            Call(handler, sender, System.EventArgs.Empty);
        }

        /// <summary>
        /// The delegate arrives as a parameter, so the null check and the call use the same
        /// delegate reference even if subscribers change in the meantime.
        /// </summary>
        public static void Call(EventHandler handler, object sender, System.EventArgs argument)
        {
            if (handler != null)
            {
                handler(sender, argument);
            }
        }

        public static void Call<TEventArgs>(EventHandler<TEventArgs> handler, object sender, TEventArgs args) where TEventArgs : System.EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Wraps the data in a new DataEventArgs for each call.
        /// </summary>
        public static void Call<TData>(DataEventHandler<TData> handler, object sender, TData data)
        {
            if (handler != null)
            {
                handler(sender, new DataEventArgs<TData>(data));
            }
        }

        public static void Call<TKey, TValue>(KeyValueDataEventHandler<TKey, TValue> handler, object sender, TKey key, TValue value)
        {
            if (handler != null)
            {
                handler(sender, new KeyValueDataEventArgs<TKey, TValue>(key, value));
            }
        }

        /// <summary>
        /// Extension form, written as sender.Call(handler). TransportBase uses this form to raise
        /// OnReceiveMessage.
        /// </summary>
        public static void Call(this object sender, EventHandler handler)
        {
            Call(handler, sender, System.EventArgs.Empty);
        }

        public static void Call(this object sender, EventHandler handler, System.EventArgs argument)
        {
            Call(handler, sender, argument);
        }

        public static void Call<TEventArgs>(this object sender, EventHandler<TEventArgs> handler, TEventArgs argument)
            where TEventArgs : System.EventArgs
        {
            Call(handler, sender, argument);
        }

        public static void Call<TData>(this object sender, DataEventHandler<TData> handler, TData data)
        {
            Call(handler, sender, data);
        }

        public static void Call<TKey, TValue>(this object sender, KeyValueDataEventHandler<TKey, TValue> handler, TKey key, TValue value)
        {
            Call(handler, sender, key, value);
        }

        /// <summary>
        /// Fire and forget: the Task is not returned, so the caller can neither wait for the
        /// handler nor see its exceptions.
        /// </summary>
        public static void AsyncCall<T1, T2>(Action<T1, T2> handler, T1 arg1, T2 arg2)
        {
            if (handler != null)
            {
                new Action(() => handler(arg1, arg2)).AsyncInvoke();
            }
        }

        public static void AsyncCall<T1, T2, T3>(Action<T1, T2, T3> handler, T1 arg1, T2 arg2, T3 arg3)
        {
            if (handler != null)
            {
                new Action(() => handler(arg1, arg2, arg3)).AsyncInvoke();
            }
        }

        public static void AsyncCall<T1, T2, T3, T4>(Action<T1, T2, T3, T4> handler, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            if (handler != null)
            {
                new Action(() => handler(arg1, arg2, arg3, arg4)).AsyncInvoke();
            }
        }

        /// <summary>
        /// Starts the action on the default task scheduler and returns its Task.
        /// </summary>
        public static Task AsyncInvoke(this Action action)
        {
            return Task.Factory.StartNew(action);
        }
    }
}
