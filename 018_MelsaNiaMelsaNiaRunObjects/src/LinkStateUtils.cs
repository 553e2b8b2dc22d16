namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class LinkStateUtils
    {
        /// <summary>
        /// INACTIVE and UPDATING count as connected alongside LINK_SET and LINK_SET_SECURED.
        /// </summary>
        internal static bool IsConnected(LinkState state)
        {
            return (state == LinkState.LINK_SET || state == LinkState.LINK_SET_SECURED || state == LinkState.UPDATING || state == LinkState.INACTIVE);
        }
    }
}
