using System;
using System.Diagnostics;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Connection event raise helper.
    /// </summary>
    internal static class ConnectionEventExt
    {
        /// <summary>
        /// Raise connection event
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="args">event args</param>
        /// <returns>result</returns>
        internal static bool Raise(this ConnectionEvent handler, object sender, ConnectionEventArgs args)
        {
            // A null handler means no subscribers and counts as success.
            if (handler != null)
            {
                try
                {
                    // Subscribers run synchronously on the raising thread; in the connection loop
                    // this is the loop's own continuation, so a slow handler delays reading and
                    // reconnecting.
                    handler(sender, args);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("ConnectionEvent:handler:{0}", ex.Message);
                    // Handler failures are traced and swallowed so a faulty subscriber cannot
                    // break the connect loop.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Raise event.
        /// </summary>
        /// <param name="handler">Event handler</param>
        /// <param name="sender">Event sender</param>
        /// <param name="connection">Connection instance</param>
        /// <param name="state">New connection state</param>
        /// <returns>Result</returns>
        internal static bool Raise(this ConnectionEvent handler, object sender, Connection connection, ConnectionState state)
        {
            // A null description is passed through to the event args unchanged.
            return Raise(handler, sender, connection, state, null);
        }

        /// <summary>
        /// Raise event.
        /// </summary>
        /// <param name="handler">Event handler</param>
        /// <param name="sender">Event sender</param>
        /// <param name="connection">Connection instance</param>
        /// <param name="state">New connection state</param>
        /// <param name="description">Change state description</param>
        /// <returns>Result</returns>
        internal static bool Raise(this ConnectionEvent handler, object sender, Connection connection, ConnectionState state, string description)
        {
            return Raise(handler, sender, new ConnectionEventArgs(connection, state, description));
        } 
    }
}
