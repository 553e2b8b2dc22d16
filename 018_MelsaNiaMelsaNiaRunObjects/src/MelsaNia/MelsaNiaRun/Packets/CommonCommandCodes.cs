/*
 * Two integer command codes written in hex: 0x11 is 17 and 0x20 is 32.
 */
namespace MelsaNia.MelsaNiaRun.Packets
{
    internal static class CommonCommandCodes
    {
        internal const int GET_FIRMWARE_VERSION = 0x11;
        internal const int GET_INFO = 0x20;
    }
}
