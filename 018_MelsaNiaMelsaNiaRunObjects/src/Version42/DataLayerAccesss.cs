/*
 * Holds integer codes for refused access requests and for RS device types; they are plain int
 * constants, not enums, so any int can stand where they are compared.
 */
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    static class NegativeAccessRequestTypes
    {
        internal const int SuspeciousBehavior = 1;
        internal const int RepeatedRequestCancelled = 2;
        internal const int AccessDeniedNoPin = 3;
    }
    static class RsDevType
    {
        internal const int READER = 0;
        internal const int IOX16 = 1;
        internal const int OSDP = 2;
        internal const int FACE = 3;
        /// <summary>
        /// NOT_USED and READER both equal 0, so a stored 0 cannot tell the two apart.
        /// </summary>
        internal const int NOT_USED = 0;
    }
   
}
