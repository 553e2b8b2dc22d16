namespace Ralnotix.Communication
{
    /// <summary>
    /// Delegate for notice event.
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">event arguments</param>
    internal delegate void NoticeEvent(object sender, NoticeEventArgs e);
}
