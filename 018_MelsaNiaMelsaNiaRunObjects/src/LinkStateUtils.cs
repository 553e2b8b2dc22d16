namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class LinkStateUtils
    {
        /// <summary>
        /// INACTIVE and UPDATING count as connected alongside LINK_SET.
        /// </summary>
        internal static bool IsConnected(LinkState state)
        {
            return (state == LinkState.LINK_SET || state == LinkState.UPDATING || state == LinkState.INACTIVE);
        }
    }
}
