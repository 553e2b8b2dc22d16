/*
 * Holds device type codes 0 to 3. NOT_USED shares the value 0 with READER, so an equality test
 * cannot tell them apart.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    static class RsDevType
    {
        internal const int READER   = 0;
        internal const int IOX16    = 1;
        internal const int OSDP     = 2;
        internal const int FACE     = 3;
        internal const int NOT_USED = 0;
    }
}
