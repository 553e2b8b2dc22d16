/*
 * Defines an activity-state enum, the codes for refused and granted access requests, and the RS
 * device type numbers for the Version44 namespace.
 */
using MelsaNia.MelsaNiaRun.Objects.Version44.Packets;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    enum ActiveState
    {
        /// <summary>
        /// UNKNOWN is pinned to -1 and the members after it count up implicitly, giving INACTIVE 0,
        /// ACTIVE 1 and BLOCKED 2. Inserting a member shifts every value that follows it.
        /// </summary>
        UNKNOWN = -1,
        INACTIVE,
        ACTIVE,
        BLOCKED
    };

    static class NegativeAccessRequestTypes
    {
        /// <summary>
        /// The codes are declared uint, which allows SecondFactorDoNotMatch to take
        /// UInt32.MaxValue, 4294967295.
        /// </summary>
        internal const uint Zero = 0;
        internal const uint SuspeciousBehavior = 1;
        internal const uint RepeatedRequestCancelled = 2;
        internal const uint AccessDeniedNoPin = 3;
        internal const uint AccessCodeNotAllowed = 20;
        internal const uint SecondFactorDoNotMatch = UInt32.MaxValue;
    }

    static class PositiveAccessRequestTypes
    {
        /// <summary>
        /// These are int, and the values 1 and 2 also appear among the negative codes, so a number
        /// alone does not say which class it came from.
        /// </summary>
        internal const int Card = 1;
        internal const int AccessCode = 2;
    }

    static class RsDevType
    {
        internal const int READER = 0;
        internal const int IOX16 = 1;
        internal const int OSDP = 2;
        internal const int FACE = 3;
        /// <summary>
        /// NOT_USED and READER both equal 0, so a stored 0 matches both.
        /// </summary>
        internal const int NOT_USED = 0;
    }
}
