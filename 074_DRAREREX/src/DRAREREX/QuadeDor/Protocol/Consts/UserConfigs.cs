/*
 * Sixteen user option flags, one bit each of a 16-bit value, from AllowUserMenu in bit 0 to
 * DisarmFirst in bit 15; combine with bitwise OR, so AllowArming | AllowDisarming is 0x0300.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{
    [Flags]
    internal enum UserConfigs : UInt16
    { 
        AllowUserMenu = 0x0001,
        EngineerProgramming = 0x0002,
        DualCode = 0x0004,
        VacationCode = 0x0008,
        ActivateDoorStrike = 0x0010,
        CallRemotePC = 0x0020,
        DuressCode = 0x0040,
        ReportOpenClose = 0x0080,
        AllowArming = 0x0100,
        AllowDisarming = 0x0200,
        AllowOmitting = 0x0400,
        AllowEngineerReset = 0x0800,
        LocalArming = 0x1000,
        LocalDisarming = 0x2000,
        AutoYes = 0x4000,
        DisarmFirst = unchecked((UInt16)0x8000)
    }

}
