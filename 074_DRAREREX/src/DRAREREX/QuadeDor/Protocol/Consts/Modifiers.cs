/*
 * Eight modifier flags, one bit each of a byte, from OwnCodeChange at 0x01 to NVMLocking at 0x80.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{
    [Flags]
    internal enum Modifiers : byte
    {
        OwnCodeChange = 0x01,
        ChangeChimeZone = 0x02,
        ChangeTimers = 0x04,
        SystemTests = 0x08,
        UserSetup = 0x10,
        UDLAccess = 0x20,
        NewEngineerAccess = 0x40,
        NVMLocking = 0x80,
    }

}
