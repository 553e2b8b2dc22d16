namespace Ralnotix.Communication
{
    /// <summary>
    /// Delegate for finished datagram event.
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="args">event arguments</param>
    internal delegate void PacketEvent(object sender, PacketEventArgs args);
}
