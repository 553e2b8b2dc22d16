/*
 * Gives field positions and upper limits for a host PC item, which holds nine fields.
 */
namespace Lorroto.VertXUtils
{
    class HostPCConsts
    {
        internal const string HOST_PC_ASTERISK = "*";
        internal const int ID_POS = 0;
        internal const int WAIT_TIME_POS = 1;
        internal const int MAX_PING_POS = 2;
        internal const int USERNAME_POS = 3;
        internal const int SCRIPT_POS = 4;
        internal const int IP_ADDRESS_POS = 5;
        internal const int COMM_CHANNEL_POS = 6;
        /// <summary>
        /// No constant names position 7, so SHARED_SEED_POS is 8 and HOST_PC_ITEM_LEN is 9.
        /// </summary>
        internal const int SHARED_SEED_POS = 8;
        internal const int HOST_PC_ITEM_LEN = 9;
        internal const int WAIT_TIME_MAX_VALUE = 120;
        internal const int MAX_PINGS_MAX_VALUE = 99;
        internal const int SHARED_SEED_MAX_VALUE = 200;
    }
}
