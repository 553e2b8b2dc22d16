/*
 * Object type names used to identify notice sources such as gate, panel, area, zone and output.
 */
namespace Zenbebex.SPC.run.Intellect.Notices
{
    internal static class Objects
    {
        internal const string MITAVIA = "MITAVIA";
        internal const string ZENBEBEX_GATE = "ZENBEBEX_GATE";
        internal const string ZENBEBEX_PANEL = "ZENBEBEX_PANEL";
        internal const string ZENBEBEX_AREA = "ZENBEBEX_AREA";
        internal const string ZENBEBEX_ZONE = "ZENBEBEX_ZONE";
        internal const string ZENBEBEX_OUTPUT = "ZENBEBEX_OUTPUT";
    }
}
