/*
 * Protocol limits and timings. The two timeouts serve as timer intervals in milliseconds, and the
 * zone and door counts equal the repeat counts in the state-reply patterns.
 */
namespace QuadeDor.run.Protocol
{
    class Consts
    {
        internal const int RECONNECT_TIMEOUT = 15000;
        internal const int CHECK_EVENT_TIMEOUT = 1500;
        internal const int READ_EVENT_TIMEOUT = 100;
        internal const int BUFFER_LENGTH = 1024;
        internal const int MAX_ZONE_COUNT = 240;
        internal const int MAX_DOOR_COUNT = 31;
        internal const int MAX_AREA_COUNT = 240;
        internal const string UNKNOWN_DOOR_ID = "UKN";
        internal const int MAX_LOG_NUMBER = 118;
    }
}
