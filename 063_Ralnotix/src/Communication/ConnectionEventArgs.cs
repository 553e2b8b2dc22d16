using System;

namespace Ralnotix.Communication
{
    /// <summary>
    /// CConnection state change notice args.
    /// </summary>
    class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets connection instance.
        /// </summary>
        internal Connection Connection { get; private set; }
        /// <summary>
        /// Gets new connection state.
        /// </summary>
        internal ConnectionState State { get; private set; }
        /// <summary>
        /// Gets state change description.
        /// </summary>
        internal string Description { get; private set; }

        /// <summary>
        /// Constructor with event args initialisation.
        /// </summary>
        /// <param name="connection">Connection</param>
        /// <param name="state">Connection state</param>
        /// <param name="description">event description</param>
        internal ConnectionEventArgs(Connection connection, ConnectionState state, string description)
        {
            // The connection instance is passed so handlers can tell which link a state change
            // belongs to; it may already be disposed when Lost or Disconnected is raised.
            Connection = connection;
            State = state;
            Description = description;
        }
    }
}
