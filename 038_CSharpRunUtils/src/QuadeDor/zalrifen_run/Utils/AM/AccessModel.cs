// The driver's access-model pieces that AMConverter reads and no part holds: written from their
// callers there.
using System;
using System.Collections.Generic;
using JaldeRen;

namespace QuadeDor.zalrifen_run
{
    /// <summary>Which user data the driver writes to a terminal.</summary>
    [Flags]
    internal enum Support
    {
        None = 0,
        Pin = 1,
        Card = 2,
        Finger = 4,
        Face = 8
    }
}

namespace QuadeDor.zalrifen_run.Utils.AM
{
    /// <summary>A zone of doors locked and unlocked by two core time zones.</summary>
    internal class LockUnlockZone
    {
        internal int LockTimeZoneId { get; private set; }
        internal int UnlockTimeZoneId { get; private set; }
        /// <summary>The zone's doors: core door id to its number in the zone.</summary>
        internal IReadOnlyDictionary<string, uint> DoorIds { get; private set; }

        internal LockUnlockZone(int lockTimeZoneId, int unlockTimeZoneId, IReadOnlyDictionary<string, uint> doorIds)
        {
            LockTimeZoneId = lockTimeZoneId;
            UnlockTimeZoneId = unlockTimeZoneId;
            DoorIds = doorIds;
        }
    }

    /// <summary>Cards a person holds beyond his own (custom identifiers), by person id.</summary>
    internal sealed class CustomIds
    {
        internal static readonly CustomIds Instance = new CustomIds();

        internal Dictionary<string, List<User.Card>> UserCards { get; private set; }

        private CustomIds()
        {
            UserCards = new Dictionary<string, List<User.Card>>();
        }
    }
}
