namespace MelsaNia.MelsaNiaRun.Objects
{
    /// <summary>
    /// Connection state of a device; the numbers are explicit so stored or exchanged values keep
    /// their meaning if members are reordered.
    /// </summary>
    internal enum LinkState
    {
        UNKNOWN = 0,
        LINK_SET = 1,
        LINK_LOST = 2,
        INACTIVE = 3,
        UPDATING = 4,
        LINK_SET_SECURED = 5,
        LINK_DISABLED = 6,
        /// <summary>Before the first connection attempt (a controller holder starts in it).</summary>
        LINK_WAITING = 7,
    }
}
