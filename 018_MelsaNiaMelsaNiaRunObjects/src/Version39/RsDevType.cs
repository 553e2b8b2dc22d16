/*
 * Integer device type codes, where NOT_USED shares 0 with READER, so 0 alone cannot tell them
 * apart.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class RsDevType
    {
        internal const int READER = 0;
        internal const int IOX16 = 1;
        internal const int OSDP = 2;
        internal const int FACE = 3;

        internal const int NOT_USED = 0;
    }
}
