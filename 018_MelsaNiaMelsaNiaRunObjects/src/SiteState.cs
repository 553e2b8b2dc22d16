// Missing from the part (written from SiteManager, which publishes it as the CYROVEX_SITE state).
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal enum SiteState
    {
        NORMAL,
        GAPB_ENABLE,
        GAPB_TEMP_DISABLE,
    }
}
