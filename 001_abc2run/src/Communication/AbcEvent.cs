/*
 * Declares the enumerations of the Communication namespace: lift modes, relay cause, effect and
 * type, zone status and type, event kind, and a byte-wide bit mask of card changes. None refers to
 * another, and every member carries an explicit number, so reordering members keeps each number
 * unchanged.
 */
using System;

namespace abc_2_run.Communication
{
    internal enum AbcLiftMode
    {
        Unknown = 0,
        Open = 1,
        Close = 2,
        Duty = 3
    }

    internal enum AbcGrcRelayCause
    {
        GroupAlarm = 0,
        GroupUmmask = 1,
        GroupMask = 2,
        ZoneAlarm = 3,
        ZoneNotNorm = 4,
        ZoneNorm = 5,
        ZoneUnmask = 6,
        ZoneMask = 7
    }

    internal enum AbcGrcRelayEffect
    {
        Permanently = 0,
        PermanentlyWithProlongation = 1,
        ProgrammTime = 2,
        ProgrammTimeWithRestart = 3
    }

    internal enum AbcGrcRelayType
    {
        Zone = 0,
        Operator = 1,
        Unuse = 2
    }

    internal enum AbcGrcZoneStatusType
    {
        Unknown = 0,
        Guard = 1,
        Alarm = 2,
        ShortSc = 3,
        Disrupt = 4,
        Ready = 5,
        NotReady = 6
    }

    internal enum AbcGrcZoneType
    {
        Ignore = 0,
        /// <summary>
        /// Undefined is a second name for 0, so Enum.ToString on 0 may give either name.
        /// </summary>
        Undefined = Ignore,
        Moment = 1,
        WithDelayIO = 2,
        Internal = 3
    }

    internal enum AbcEventType
    {
        Event = 0,
        ReaderAccessRequestEvent = 1,
    }

    /// <summary>
    /// Each member takes one bit of the byte, 1 to 64; for example Status | CurrentZone is 5.
    /// </summary>
    [Flags]
    internal enum AbcCardChangeMask : byte
    {
        Status = 1 << 0,
        AccessLevel = 1 << 1,
        CurrentZone = 1 << 2,
        LiftAccessLevel = 1 << 3,
        PinCodeChange = 1 << 4,
        LastSate = 1 << 5,
        GuardLevel = 1 << 6
    }

}
