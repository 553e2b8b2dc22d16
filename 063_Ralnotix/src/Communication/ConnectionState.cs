namespace Ralnotix.Communication
{
    /// <summary>
    /// Connection states.
    /// </summary>
    internal enum ConnectionState
    {
        /// <summary>
        /// state unknown
        /// </summary>
        Undefined,
        /// <summary>
        /// connection established
        /// </summary>
        Connected,
        /// <summary>
        /// connection lost without close
        /// </summary>
        Lost,
        /// <summary>
        /// Connection closed
        /// </summary>
        Disconnected,

    }
}
