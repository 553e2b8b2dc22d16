namespace Ralnotix.Communication
{
    /// <summary>
    /// Delegate for connection state change event.
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">event arguments</param>
    internal delegate void ConnectionEvent(object sender, ConnectionEventArgs e);
}
